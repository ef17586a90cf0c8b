/*
 * Builds the HenChicksCountGame scene: the hen's four-mood sequence, a nest spawn point, a Chicken
 * prefab with bob settings, and four spots and four number boxes.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] chickLooks = { "yellow", "white", "brown", "black" };

    /// <summary>The hen with her chick prefab (a look holds legs and a body that bobs), four spots, buttons 1-4.</summary>
    public static void HenChicksCountGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<HenChicksCountGame>("HenChicksCountGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad", "hop");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.hen = Scene.Seq("hen", -6, 0, null, false, "sleeping", "scared", "happy", "sad");
        game.spawnPoint = Scene.Obj("nest", -6, -1).transform;
        var chick = Scene.Seq<Chicken>("chick", 0, 0, prefabs, false, chickLooks);
        // Each of the chick's four looks gets its own legs and body renderers. They are added
        // after Seq, so they sit under that look.
        foreach (Transform look in chick.transform)
        {
            Scene.Obj("legs", 0, 0, look).AddComponent<SpriteRenderer>();
            Scene.Obj("body", 0, 0, look).AddComponent<SpriteRenderer>();
        }
        chick.y_bottom = -0.2f;
        chick.duration = 0.2f;
        chick.jumpPower = 1;
        chick.jumpDuration = 0.5f;
        game.chickenPrefab = chick;
        // The number of spots and buttons follows the number of looks, four. Spots sit at x -2 to
        // 4 and buttons at -3 to 3, one unit to the left of each spot.
        int n = chickLooks.Length;
        game.positions = new Transform[n];
        game.numberButtons = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            game.positions[i] = Scene.Obj("spot" + (i + 1), -2 + i * 2, -1).transform;
            game.numberButtons[i] = Scene.Box("button" + (i + 1), -3 + i * 2, -4);
        }
    }
}
