using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// The sea (3 s of holding to the bottom), the turtle on its lane, and a creature crossing that
    /// lane from side to side: sent at 1 s and every 3 s, past the turtle 0.8 s later.
    /// </summary>
    public static void TurtleDiveGame()
    {
        var game = Scene.Add<TurtleDiveGame>("TurtleDiveGame", 0, 0);
        game.gameClips = Scene.Clips("into_shell", "out_of_shell", "bump", "blink");
        game.bgMoveSpeed = 3;
        game.bgMovePositionY = 8;
        game.enemyStartMovingTime = 1;
        game.enemySpawnTimer = 3;
        game.enemyLeftPositionX = -6;
        game.enemyMovespeed = 2;
        game.bgTransform = Scene.Obj("sea", 0, 0).transform;
        Scene.Obj("surface", 0, 4, game.bgTransform);
        Scene.Obj("seabed", 0, -8, game.bgTransform);
        game.turtle = Scene.Box("turtle", 0, 1);
        game.turtle.GetComponent<BoxCollider2D>().isTrigger = true;
        game.turtleTransform = game.turtle.transform;
        game.turtleAnimator = game.turtle.AddComponent<Animator>();
        game.turtlePartsRenderers = new[]
        {
            Scene.Add<SpriteRenderer>("shell", 0, 1, game.turtleTransform),
            Scene.Add<SpriteRenderer>("head", 0.5f, 1, game.turtleTransform),
        };
        game.enemySequence = Scene.Seq("enemy", 6, 1, null, true, "fish", "crab", "jellyfish");
        game.enemyTransform = game.enemySequence.transform;
        foreach (GameObject creature in game.enemySequence.children)
        {
            creature.tag = "enemy";
        }
    }
}
