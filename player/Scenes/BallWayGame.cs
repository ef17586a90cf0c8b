/*
 * Builds the BallWayGame scene and adds BallRoller, which moves the ball in place of physics.
 * Three columns four units apart each get a trigger shape box at y -3 and a PathWay at y 2 with
 * two DoorWays that open at 90 degrees. Every frame, BallRoller finds the first way whose gates
 * have all reached their opening angle. It moves the ball to that way and then into the way's
 * shape at a fixed speed.
 */
using System;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] ballShapes = { "circle", "square", "triangle" };

    /// <summary>The ball on top, a way with two gates down to each shape, the relisten button.</summary>
    public static void BallWayGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<BallWayGame>("BallWayGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad", "hooray");
        game.shapeClips = Scene.Clips(ballShapes);
        game._stars = Scene.Fx("stars", prefabs);
        game.relistenButton = Scene.Box("relisten", 7, 4);
        game.ball = Scene.Seq("ball", 0, 4, null, false, "ball_red", "ball_blue", "ball_green").gameObject;
        game.ball.tag = "ball";
        game.ball.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        game.shapes = new GameObject[3];
        game.ways = new PathWay[3];
        for (int i = 0; i < 3; i++)
        {
            float x = -4 + i * 4;
            game.shapes[i] = Scene.Box(ballShapes[i], x, -3, null, 1.5f);
            game.shapes[i].GetComponent<BoxCollider2D>().isTrigger = true;
            game.ways[i] = Scene.Add<PathWay>("way" + (i + 1), x, 2);
            game.ways[i].gates = new DoorWay[2];
            for (int g = 0; g < 2; g++)
            {
                game.ways[i].gates[g] = Scene.Add<DoorWay>("gate" + (i + 1) + "_" + (g + 1), x, 1 - g * 2, game.ways[i].transform);
                game.ways[i].gates[g].openingAngle = 90;
            }
        }
        var roller = Scene.Add<BallRoller>("ballRoller", 0, 0);
        roller.ball = game.ball.transform;
        roller.ways = game.ways;
        roller.shapes = game.shapes;
    }
}

/// <summary>
/// Stands in for the engine's physics: the ball rolls down the way whose gates are all open
/// (to the way's top, then down into its shape), once each time a way opens.
/// </summary>
public class BallRoller : MonoBehaviour
{
    public Transform ball;
    public PathWay[] ways;
    public GameObject[] shapes;
    public float speed = 8;
    int way = -1, leg;

    void Update()
    {
        // This is the index of the first way in which every gate's z angle is within 0.5 of its
        // openingAngle, or -1 if there is none. A way with no gates counts as open, because All is
        // true on an empty list.
        int open = Array.FindIndex(ways, w => w.gates.All(g => Math.Abs(g.transform.rotation.eulerAngles.z - g.openingAngle) < 0.5f));
        // Any change of open way, including a change back to -1, restarts at leg 0. While the same
        // way stays open, leg is never reset, so the ball rolls only once per opening.
        if (open != way)
        {
            way = open;
            leg = 0;
        }
        // Leg 0 heads to the way's position and leg 1 to the shape. After both legs the ball stays
        // put until a different way opens.
        if (way < 0 || leg > 1)
        {
            return;
        }
        Vector3 to = leg == 0 ? ways[way].transform.position : shapes[way].transform.position;
        Vector3 left = to - ball.position;
        float step = speed * Time.deltaTime;
        // The ball snaps to the target when the target is within one frame's step, so it never
        // overshoots. With speed 8 and a deltaTime of 0.02, each step is 0.16, so a one-unit gap
        // takes 7 frames.
        if (left.magnitude <= step)
        {
            ball.position = to;
            leg++;
        }
        else
        {
            // The direction is normalised and scaled to one step. left.magnitude is above step
            // here, so the division is never by zero.
            ball.position += left / left.magnitude * step;
        }
    }
}
