/*
 * Builds the rooster-and-grain scene. A RoosterGrainGame component gets its clips, effects, a
 * lower bound, a grain prefab and two levels built by RoosterLevelOf. The levels mirror each
 * other. level1 has its rooster at x -2, its puddle at 2 and its wall at 5. level2 swaps those
 * sides and starts its puddle on child index 1.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>Two inactive levels, each a rooster, a puddle and a destroyer wall; a grain prefab.</summary>
    public static void RoosterGrainGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<RoosterGrainGame>("RoosterGrainGame", 0, 0);
        game.goodFXClip = Scene.Clip("good");
        game.badFXClip = Scene.Clip("bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.sparkles = new[] { Scene.Fx("sparkles_mud", prefabs), Scene.Fx("sparkles_water", prefabs) };
        game.min_Y = -4;
        game.grainPrefab = Scene.Box("grain", 0, 3, prefabs, 0.4f);
        // Kinematic, so gravity and collisions do not move the grain; it goes only where code
        // places it.
        game.grainPrefab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        game.levels = new[] { RoosterLevelOf("level1", -2, 0), RoosterLevelOf("level2", 2, 1) };
    }

    /// <summary>The rooster at x, the puddle (showing its puddle-th child) and the wall across from it.</summary>
    static RoosterLevel RoosterLevelOf(string name, float x, int puddle)
    {
        var level = Scene.Add<RoosterLevel>(name, 0, 0);
        Scene.Off(level.gameObject);
        level.rooster = Scene.Seq("rooster", x, -2, level.transform, false, "calm", "looking", "pecking", "happy", "sad");
        level.rooster.tag = "rooster";
        level.rooster.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        var puddles = Scene.Seq("puddle", -x, -3, level.transform, true, "mud", "water");
        puddles.setCurrentChildIndex(puddle);
        // Every puddle variant is tagged, not only the shown one, so the tag holds whichever child
        // is active.
        foreach (GameObject p in puddles.children)
        {
            p.tag = "puddle";
        }
        GameObject wall = Scene.Box("wall", -x * 2.5f, -1, level.transform);
        wall.tag = "destroyer_wall";
        // A tall, narrow box of 1 wide by 4 high, placed at 2.5 times the puddle's x on the same
        // side: 5 for level1 and -5 for level2.
        wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 4);
        return level;
    }
}
