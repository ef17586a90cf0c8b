/*
 * Builds the CalvesSortGame scene: a calf sequence of the three cattle looks kept as a prefab, and
 * three cow sequences with boxed looks four units apart at y 1, each showing its first look.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] cattle = { "black", "brown", "spotted" };

    /// <summary>A calf of one variant and three cows of the same variants.</summary>
    public static void CalvesSortGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<CalvesSortGame>("CalvesSortGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.vealPrefab = Scene.Seq("calf", 0, -3, prefabs, false, cattle);
        game.cows = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            game.cows[i] = Scene.Seq("cow" + (i + 1), -4 + i * 4, 1, null, true, cattle);
        }
    }
}
