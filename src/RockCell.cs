/*
 * A grid cell sequence whose shown child decides whether the cell is empty or holds an object.
 * Awake sets the sorting order of every child sprite from the object's name. LateUpdate keeps
 * cellState and isBlocked in step with the current child index each frame.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Common;
using System;

public class RockCell : ObjectSequence {

	public bool isBlocked;
	public bool isIntersection;
	public bool isExitCell;

	[SerializeField] private SpriteRenderer[] _cellRenderers;

	public enum CellState { EMPTY, OBJECT };

	public CellState cellState;
	
	int lastIndex = 0;

	public Vector3 _position
	{
		get{ return transform.position; }
	}

	public void Awake()
	{
		_cellRenderers = GetComponentsInChildren<SpriteRenderer> (true);

		foreach(SpriteRenderer item in _cellRenderers)
		{
			// The name must have an integer after the first underscore, or Split or Parse throws.
			// Example: a cell named "Cell_12" puts all its sprites at sorting order 12, including
			// inactive ones, since true is passed.
			int _layerIndex =  Int32.Parse(name.Split('_')[1]);
			item.sortingOrder = _layerIndex;
		}
	}

	public void LateUpdate()
	{
		// lastIndex starts at 0, matching the default EMPTY state, so a cell that never leaves
		// child 0 stays EMPTY.
		if (lastIndex != CurrentChildIndex) {
			lastIndex = (int)CurrentChildIndex;

			// Child 0 is the empty look; any other index counts as an object and blocks the cell.
			cellState = (lastIndex == 0) ? CellState.EMPTY : CellState.OBJECT;
		}

		isBlocked = (cellState == CellState.OBJECT);
	}

}

public partial class RockCellArray
{
	public RockCellArray(int size) : base(size){

	}
}
