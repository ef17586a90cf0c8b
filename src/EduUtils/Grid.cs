/*
 * A grid of cells held as columns on a MonoBehaviour, with lookup of a cell's position and of its
 * four neighbours. GridColumnGeneric only gives the column array a serializable generic name, so
 * it can stand as TColumn.
 */
using UnityEngine;
using EduUtils.Common;

namespace EduUtils.GameUtil
{
    public struct GridPoint
    {
        public int x, y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [System.Serializable]
    public class GridColumnGeneric<T> : MultiDimensionalArray<T>
    {
        public GridColumnGeneric(int size) : base(size)
        {
        }
    }

    /// <summary>
    /// Cells held as columns: this[x][y]. Row y = 0 is the top row, so "above" is y - 1.
    /// The getPosition* give the neighbour's point even off the grid; the get* give null there.
    /// </summary>
    public class GridRepGenereic<TCell, TColumn> : MonoBehaviour where TColumn : GridColumnGeneric<TCell>
    {
        public TColumn[] columns;

        public TColumn this[int x]
        {
            get { return columns[x]; }
        }

        /// <summary>
        /// Searches by reference through every column, each top to bottom, and returns the first
        /// match or (-1, -1) if absent. A value-type TCell is boxed anew on each comparison, so it
        /// never matches.
        /// </summary>
        public GridPoint getPositionOfDirectChild(TCell cell)
        {
            for (int x = 0; x < columns.Length; x++)
                for (int y = 0; y < columns[x].Length; y++)
                    if (ReferenceEquals(columns[x][y], cell)) return new GridPoint(x, y);
            return new GridPoint(-1, -1);
        }

        /// <summary>
        /// No range check here: the point above (3, 0) is (3, -1).
        /// </summary>
        public GridPoint getPositionAbove(GridPoint p) { return new GridPoint(p.x, p.y - 1); }
        public GridPoint getPositionBelow(GridPoint p) { return new GridPoint(p.x, p.y + 1); }
        public GridPoint getPositionToLeft(GridPoint p) { return new GridPoint(p.x - 1, p.y); }
        public GridPoint getPositionToRight(GridPoint p) { return new GridPoint(p.x + 1, p.y); }

        public TCell getAbove(GridPoint p) { return At(getPositionAbove(p)); }
        public TCell getBelow(GridPoint p) { return At(getPositionBelow(p)); }
        public TCell getToLeft(GridPoint p) { return At(getPositionToLeft(p)); }
        public TCell getToRight(GridPoint p) { return At(getPositionToRight(p)); }

        /// <summary>
        /// Out of range on either axis gives default(TCell), which is null for reference cells.
        /// Columns may differ in length, so y is checked against that column's own Length. For
        /// example, getAbove((2, 0)) asks for (2, -1) and gets default.
        /// </summary>
        TCell At(GridPoint p)
        {
            if (p.x < 0 || p.x >= columns.Length || p.y < 0 || p.y >= columns[p.x].Length) return default(TCell);
            return columns[p.x][p.y];
        }
    }
}
