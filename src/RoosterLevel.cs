/*
 * Holds one level's rooster, which RoosterGrainGame.ShowLevel makes current.
 */
using UnityEngine;
using EduUtils.Common;
using EduUtils.Visual;

public class RoosterLevel : MonoBehaviour
{
    public ObjectSequence rooster;
}
