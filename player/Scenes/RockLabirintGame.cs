/*
 * Builds the RockLabirintGame scene from the text grids in rockLevels. Each level becomes an
 * inactive RockLevel holding a RockGrid and a RockController. RockLevelOf reads the rows column by
 * column and makes one two-look cell per character. It marks the stones, the intersection and the
 * exit, and places the rock on the start cell. It then gives the rock its looks and four arrow
 * boxes one unit around it.
 */
using UnityEngine;
using UnityEngine.Rendering;
using EduUtils.Visual;

public static partial class Scenes
{
    // Rows top first: S start, E exit, + intersection, X a stone, . empty. Both levels are
    // solved the same way: right, up, right (down is a dead end, right again is blocked).
    static readonly string[][] rockLevels =
    {
        new[] { "...E", "S+.X", "X.XX" },
        new[] { "X..E", "S+.X", "X.XX" },
    };

    /// <summary>Two inactive levels, one picked at start; the reload button rebuilds it.</summary>
    public static void RockLabirintGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<RockLabirintGame>("RockLabirintGame", 0, 0);
        game.goodFXClip = Scene.Clip("good");
        game.clickFXClip = Scene.Clip("click");
        game.starsFX = Scene.Fx("stars", prefabs);
        game._reloadButton = Scene.Box("reload", 6, 4);
        game._levels = new RockLevel[rockLevels.Length];
        for (int i = 0; i < rockLevels.Length; i++)
        {
            game._levels[i] = RockLevelOf("level" + (i + 1), rockLevels[i]);
        }
    }

    static RockLevel RockLevelOf(string name, string[] rows)
    {
        var level = Scene.Add<RockLevel>(name, 0, 0);
        Scene.Off(level.gameObject);
        var grid = Scene.Add<RockGrid>("grid", 0, 0, level.transform);
        var rock = Scene.Add<RockController>("rock", 0, 0, level.transform);
        // The column count comes from the first row, so every row must be at least that long or
        // rows[y][x] throws.
        grid.columns = new RockCellArray[rows[0].Length];
        for (int x = 0; x < grid.columns.Length; x++)
        {
            grid.columns[x] = new RockCellArray(rows.Length);
            for (int y = 0; y < rows.Length; y++)
            {
                char c = rows[y][x];
                // Cell (x, y) sits at (-3 + 2x, 2 - 2y), so row 0 is at the top, and its name
                // number is y * columns + x. The S at row 1, column 0 of a four-wide grid is
                // cell_4 at (-3, 0).
                var cell = Scene.Seq<RockCell>("cell_" + (y * grid.columns.Length + x), -3 + 2 * x, 2 - 2 * y, grid.transform, false, "empty", "stone");
                if (c == 'X')
                {
                    cell.setCurrentChildIndex(1);
                    cell.cellState = RockCell.CellState.OBJECT;
                }
                cell.isIntersection = c == '+';
                cell.isExitCell = c == 'E';
                if (c == 'S')
                {
                    rock._startCell = cell;
                    // If a grid has no S, _startCell is never set and the rock, with its looks and
                    // arrows, stays at the origin.
                    rock.transform.position = cell._position;
                }
                grid.columns[x][y] = cell;
            }
        }
        // p is read after the grid loop, so the looks and arrows are placed at the start cell's
        // position.
        Vector3 p = rock.transform.position;
        level._rock = rock;
        rock._grid = grid;
        rock._speed = 0.4f;
        rock._sortGroup = rock.gameObject.AddComponent<SortingGroup>();
        rock._root = Scene.Seq("looks", p.x, p.y, rock.transform, false, "rock_side", "rock_front", "rock_back");
        foreach (GameObject look in rock._root.children)
        {
            look.AddComponent<Animator>();
        }
        string[] arrows = { "arrow_up", "arrow_right", "arrow_down", "arrow_left" };
        // dx and dy match the arrows array index by index: up (0, 1), right (1, 0), down (0, -1),
        // left (-1, 0), each one unit from the rock.
        float[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        rock._arrows = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            rock._arrows[i] = Scene.Box(arrows[i], p.x + dx[i], p.y + dy[i], rock.transform, 0.8f);
        }
        return level;
    }
}
