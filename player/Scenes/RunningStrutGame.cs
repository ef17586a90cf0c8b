/*
 * Builds the running game. A RunningStrutGame component gets three scrolling layers (clouds,
 * houses, grass), two house sequences, three obstacles under the grass, a trigger detector and the
 * runner. StrutDuckHelper sits on the runner's object and reads the runner's animator every frame
 * to move the body.
 */
using UnityEngine;
using EduUtils.Visual;

/// <summary>
/// Stands in for the engine's animation: the duck animation ("strut_down_good") would lower the
/// runner's body, so this lowers it while that state plays and puts it back after.
/// </summary>
public class StrutDuckHelper : MonoBehaviour
{
    public Animator animator;
    public Transform body;

    /// <summary>
    /// Runs every frame, so the body follows the animator's state at once. It also forces local x
    /// and z to 0, so any other sideways offset on the body is undone each frame.
    /// </summary>
    void Update()
    {
        body.localPosition = new Vector3(0, animator.currentState == "strut_down_good" ? -1 : 0, 0);
    }
}

public static partial class Scenes
{
    /// <summary>
    /// The runner at x -4; a detector ahead of it; under the grass three obstacles (ground, high,
    /// ground) 12 apart, read at 1 s, 4 s and 7 s and reaching the runner 0.75 s later; 9 s of run.
    /// </summary>
    public static void RunningStrutGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<RunningStrutGame>("RunningStrutGame", 0, 0);
        game.gameClips = Scene.Clips("bump", "jump", "duck");
        game.puffFX = Scene.Fx("puff", prefabs);
        game.cloudsTransform = Scene.Obj("clouds", 0, 0).transform;
        Scene.Obj("cloud1", -3, 4, game.cloudsTransform);
        Scene.Obj("cloud2", 3, 4.5f, game.cloudsTransform);
        game.housesTransform = Scene.Obj("houses", 0, 0).transform;
        game.houseSequences = new ObjectSequence[2];
        for (int i = 0; i < 2; i++)
        {
            game.houseSequences[i] = Scene.Seq("house" + (i + 1), -2 + 6 * i, 1, game.housesTransform, false, "house_red", "house_blue", "house_green");
        }
        game.grassesTransform = Scene.Obj("grass", 0, -3).transform;
        var types = new[] { ObstacleTypeEnum.DOWN, ObstacleTypeEnum.UP, ObstacleTypeEnum.DOWN };
        game.obstacleSequences = new ObjectSequence[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            bool up = types[i] == ObstacleTypeEnum.UP;
            // The obstacles sit at x 4, 16 and 28. The middle one, the UP type, sits higher at y
            // -1.4, and the two ground ones at -2.6. Each takes the two variant names of its type.
            var obstacle = Scene.Seq("obstacle" + (i + 1), 4 + 12 * i, up ? -1.4f : -2.6f, game.grassesTransform, true, up ? new[] { "branch", "bird" } : new[] { "log", "stone" });
            // The type is on the sequence object, while the tag goes on its children, so reading
            // the type from a tagged child means going to that child's parent.
            obstacle.gameObject.AddComponent<ObstacleType>().obstacleType = types[i];
            foreach (GameObject child in obstacle.children)
            {
                child.tag = "obstacleType";
            }
            game.obstacleSequences[i] = obstacle;
        }
        // All three layers start at x 0 and move for 9 s. Clouds go 4, houses 12 and grass 36,
        // about 0.44, 1.33 and 4 units a second. At 4 a second, obstacles 12 apart pass any point
        // 3 s apart.
        game.cloudsEndPositionX = -4;
        game.housesEndPositionX = -12;
        game.grassesEndPositionX = -36;
        game.cloudsMoveDuration = game.housesMoveDuration = game.grassesMoveDuration = 9;
        game.obstacleTypeDetector = Scene.Box("detector", -1, -2);
        game.obstacleTypeDetector.GetComponent<BoxCollider2D>().size = new Vector2(1, 3);
        // A trigger, so obstacles pass through it and raise trigger events instead of being
        // stopped.
        game.obstacleTypeDetector.GetComponent<BoxCollider2D>().isTrigger = true;

        game.strutTransform = Scene.Obj("strut", -4, -2).transform;
        game.strutAnimator = game.strutTransform.gameObject.AddComponent<Animator>();
        game.strutAnimator.stateLengths["strut_jumping_good_reverse"] = 0.4f;
        game.strutBody = Scene.Box("body", -4, -2, game.strutTransform);
        game.strutBody.GetComponent<BoxCollider2D>().isTrigger = true;
        game.strutSmoke = Scene.Obj("smoke", -4.5f, -2.5f, game.strutTransform);
        game.strutSmoke.SetActive(false);
        game.happyFaces = new[] { Scene.Obj("happy", -4, -1, game.strutTransform) };
        game.sadFaces = new[] { Scene.Obj("sad", -4, -1, game.strutTransform) };
        // Only the happy face and no smoke show at start; the sad face stays hidden until switched
        // on.
        game.sadFaces[0].SetActive(false);
        // The helper's Update reads both of these fields every frame, so both must be set here
        // before its first frame.
        var helper = game.strutTransform.gameObject.AddComponent<StrutDuckHelper>();
        helper.animator = game.strutAnimator;
        helper.body = game.strutBody.transform;
    }
}
