/*
 * Binds the generic grid types to RockCell, with RockCellArray as a column and RockGrid as the
 * grid.
 */
using System;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Interface;

[Serializable]
public partial class RockCellArray : GridColumnGeneric<RockCell>
{
    
}

public class RockGrid : GridRepGenereic<RockCell, RockCellArray>
{
}
