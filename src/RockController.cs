/*
 * Moves a rock over a grid one cell per tween and keeps it going in a straight line until it
 * reaches an exit, an intersection, a spot with no cell ahead or an OBJECT cell. Move finds the
 * next cell from _currentCell, tweens to it and, on completion, either stops and shows arrows or
 * calls itself again. The arrows sit in _arrows in Direction order, so the index of a clicked
 * arrow becomes the new direction. SetRockDirection switches the visible child of _root before
 * PlayAnimationBasedOnTargetDirection plays a clip on that child's Animator.
 */
using UnityEngine;
using UnityEngine.Rendering;
using EduUtils.Events;
using System;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.GameUtil;
using UnityEngine.Events;

public class RockController : MonoBehaviour 
{
    /// <summary>
    /// Order must match _arrows and the array in ShowArrows, since their indexes are cast to this
    /// enum.
    /// </summary>
    public enum Direction { UP = 0, RIGHT, DOWN, LEFT };

    public ObjectSequence _root;

    public GameObject[] _arrows;

    public RockGrid _grid;
    public RockCell _startCell;

    public SortingGroup _sortGroup;

    /// <summary>
    /// Seconds per one-cell move, so higher values move the rock more slowly.
    /// </summary>
    public float _speed = 1f;

    private RockCell _currentCell;

    private Animator _rockAnimator;

    public event UnityAction OnExitCellReached;
    public event UnityAction ArrowClick; 

    public void Start()
    {
        //register input
        foreach(GameObject arrow in _arrows)
        {
            arrow.AddComponent<MouseEventSystem>().MouseEvent += OnArrowClick;
        }

        _currentCell = _startCell;

        foreach(GameObject arrow in _arrows)
        {
            arrow.SetActive(false);
        }

        // Each run starts with the rock walking right from _startCell.
        Move(Direction.RIGHT);
    }

    public void Stop()
    {
        // Kills the running tween without completing it, so its callback does not run and the rock
        // halts where it is.
        transform.DOKill();
    }

    private void OnArrowClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // An arrow's position in _arrows is its Direction; the third arrow means DOWN.
            Move((Direction)Array.IndexOf(_arrows, target));
            ArrowClick();
        }
    }

    private void Move(Direction direction)
    {
        SetRockDirection(direction);

        //hide all arrows
        foreach(GameObject arrow in _arrows)
        {
            arrow.SetActive(false);
        }

        RockCell nextCell = GetNextCell(direction);

        // An OBJECT cell blocks the way: the rock stays put and idles, and the arrows for its own
        // cell show again.
        if(nextCell.cellState == RockCell.CellState.OBJECT)
        {
            ShowArrows(_currentCell);
            PlayAnimationBasedOnTargetDirection(direction, true);
        }
        else
        {
            PlayAnimationBasedOnTargetDirection(direction, false);
            // Draw order is set before the tween, so the rock is already layered for its target
            // cell while it moves.
            SetSortingOrder(nextCell);
            transform.DOMove(nextCell._position, _speed).SetEase(Ease.Linear).OnComplete(() => {
                // _currentCell changes only on arrival, so GetNextCell and ShowArrows always work
                // from a reached cell.
                _currentCell = nextCell;

                if (_currentCell.isExitCell)
                {
                    Debug.Log("Level done!");
                    PlayAnimationBasedOnTargetDirection(direction, true);

                    if (OnExitCellReached == null) return;

                    OnExitCellReached();
                }
                else if (_currentCell.isIntersection || !CanGoForward(direction, _currentCell))
                {
                    ShowArrows(_currentCell);
                    PlayAnimationBasedOnTargetDirection(direction, true);
                }
                else
                {
                    // Keeps going straight; each step starts the next from its own completion
                    // callback.
                    Move(direction);
                }
            });
        }
    }

    private void PlayAnimationBasedOnTargetDirection(RockController.Direction direction, bool idlePosition)
    {
        string animation = "rock_idle";

        switch (direction)
        {
            case RockController.Direction.UP:
                animation = idlePosition ? "rock_spate_idle" : "rock_spate_walking";
                break;
            case RockController.Direction.DOWN:
                animation = idlePosition ? "rock_fata_idle" : "rock_fata_walking";
                break;
            case RockController.Direction.RIGHT:
            case RockController.Direction.LEFT:
                animation = idlePosition ? "rock_idle" : "rock_walking";
                break;
        }

        // Fetched each time because SetRockDirection may have switched the visible child.
        _rockAnimator = _root.CurrentChild.GetComponent<Animator>();
        _rockAnimator.Play(animation);
    }

    private void SetRockDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.RIGHT:
            case Direction.LEFT:
                _root.setCurrentChildIndex(0);
                Vector3 scale = _root.CurrentChild.transform.localScale;
                // Child 0 serves both sides, and LEFT mirrors it with an x scale of -1.
                scale.x = (direction == Direction.LEFT) ? -1: 1;
                _root.CurrentChild.transform.localScale = scale;
                break;
            case Direction.UP:
                _root.setCurrentChildIndex(2);
                break;
            case Direction.DOWN:
                _root.setCurrentChildIndex(1);
                break;
        }
    }

    private void ShowArrows(RockCell cell)
    {
        var cellCoord = _grid.getPositionOfDirectChild(cell);
        // An arrow shows only where a neighbour exists and is EMPTY, in Direction order.
        bool[] arrows = new bool[] {
            _grid.getAbove(cellCoord) && _grid.getAbove(cellCoord).cellState == RockCell.CellState.EMPTY,       //UP
            _grid.getToRight(cellCoord) && _grid.getToRight(cellCoord).cellState == RockCell.CellState.EMPTY,       //RIGHT
            _grid.getBelow(cellCoord) && _grid.getBelow(cellCoord).cellState == RockCell.CellState.EMPTY,       //DOWN 
            _grid.getToLeft(cellCoord) && _grid.getToLeft(cellCoord).cellState == RockCell.CellState.EMPTY,        //LEFT
        };

        // Needs _arrows to hold no more than four entries, one per Direction.
        for(int i=0; i<_arrows.Length; i++)
        {
            _arrows[i].SetActive(arrows[i]);
        }
    }

    private bool CanGoForward(Direction direction, RockCell cell)
    {
        switch (direction)
        {
            case Direction.UP:
                return _grid.getAbove(_grid.getPositionOfDirectChild(cell));
            case Direction.RIGHT:
                return _grid.getToRight(_grid.getPositionOfDirectChild(cell));
            case Direction.DOWN:
                return _grid.getBelow(_grid.getPositionOfDirectChild(cell));
            case Direction.LEFT:
                return _grid.getToLeft(_grid.getPositionOfDirectChild(cell));
        }

        return false;
    }

    private void SetSortingOrder(RockCell cell)
    {
        // The order is the number after the first underscore in the cell name, so a cell named c_5
        // sorts at 5; any other form makes int.Parse throw.
        int order = int.Parse(cell.name.Split('_')[1]);
        _sortGroup.sortingOrder = order;
    }

    private RockCell GetNextCell(Direction direction)
    {
        GridPoint cellCoord = _grid.getPositionOfDirectChild(_currentCell);
        // Stays at -1,-1 only if direction matches none of the cases.
        GridPoint nextCellCoord = new GridPoint(-1, -1);
        switch (direction)
        {
            case Direction.UP:
                nextCellCoord = _grid.getPositionAbove(cellCoord);
                break;
            case Direction.RIGHT:
                nextCellCoord = _grid.getPositionToRight(cellCoord);
                break;
            case Direction.DOWN:
                nextCellCoord = _grid.getPositionBelow(cellCoord);
                break;
            case Direction.LEFT:
                nextCellCoord = _grid.getPositionToLeft(cellCoord);
                break;
        }

        // The first index is the column, x, and the second is the row, y.
        return _grid[nextCellCoord.x][nextCellCoord.y];
    }
}
