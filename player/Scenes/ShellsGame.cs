/*
 * Builds the shells game: a ShellsGame component gets its clips and stars effect, a shell prefab
 * sequence whose first child is the odd one, four spawn points 3 apart at x -4.5, -1.5, 1.5 and
 * 4.5, and toAsk set to 3.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>Four shells at their spawn points, one odd (the prefab's child 0).</summary>
    public static void ShellsGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<ShellsGame>("ShellsGame", 0, 0);
        game.goodFXClip = Scene.Clip("good");
        game.badFXClip = Scene.Clip("bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.shellPrefab = Scene.Seq("shell", 0, 0, prefabs, true, "odd", "shell_a", "shell_b", "shell_c");
        game.spawnPositions = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            game.spawnPositions[i] = Scene.Obj("spawn" + (i + 1), -4.5f + i * 3, 0).transform;
        }
        game.toAsk = 3;
    }
}
