/*
 * Builds the paintball scene: three bushes with two hole objects each, a peek point above each
 * hole, and the squirrel sequence with its collider, renderer and eyes. The colours appear both as
 * a shown sequence and as a spot prefab. Both are made from the same three names, so a colour's
 * index means the same in each.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] paintColours = { "red", "green", "blue" };

    /// <summary>
    /// Three bushes of two holes each (a hole's child is where the squirrel peeks); the squirrel,
    /// the only collider; the colours (one hit each); the aim.
    /// </summary>
    public static void SquarrelPaintballGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<SquarrelPaintballGame>("SquarrelPaintballGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad", "hooray");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.hidingPlaceTransforms = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var bush = Scene.Add<SpriteRenderer>("bush" + (i + 1), -4 + 4 * i, -1);
            // Each bush draws on its own sorting layer, foreground1 to foreground3.
            bush.sortingLayerName = "foreground" + (i + 1);
            for (int j = 0; j < 2; j++)
            {
                // Holes sit 1 unit either side of their bush. Bush i is at x -4 + 4i, and its
                // holes are at -5 + 4i and -3 + 4i. For example, bush2 (i 1) is at 0, with holes
                // at -1 and 1.
                float x = -5 + 4 * i + 2 * j;
                // The inner call makes the hole under the bush first; the peek point then goes
                // under the hole, 1.2 above it (y 0.2 against -1).
                Scene.Obj("peek", x, 0.2f, Scene.Obj("bush" + (i + 1) + "_hole" + (j + 1), x, -1, bush.transform).transform);
            }
            game.hidingPlaceTransforms[i] = bush.transform;
        }
        game.squarrelSequence = Scene.Seq("squirrel", 0, -1, null, false, "peeking", "laughing", "giggling", "blinking", "hit", "splashed");
        game.squarrelSequence.gameObject.AddComponent<BoxCollider2D>();
        game.squarrelSpriteRenderer = game.squarrelSequence.gameObject.AddComponent<SpriteRenderer>();
        // The eyes go under the squirrel's first child, so they show only while that child is
        // active. Reading children here also activates child 0 if no index was set yet.
        game.squarrelEyes = Scene.Add<SpriteRenderer>("eyes", 0, -1, game.squarrelSequence.children[0].transform);
        game.coloredSpotsSequence = Scene.Seq("colours", 0, 4.5f, null, false, paintColours);
        game.coloredSpotsPrefab = Scene.Seq("spot", 0, 0, prefabs, false, paintColours);
        game.aimTransform = Scene.Add<SpriteRenderer>("aim", 0, 0).transform;
    }
}
