/*
 * Drives a game from text commands. Start builds a scene and runs one frame. Do turns each command
 * line into mouse input and frame steps. Step advances Engine one frame at a time until Ended is
 * set. The static constructor subscribes once to GameHost.Died and sets Ended and Result on the
 * runner held in current, which is the last one constructed.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using EduUtils.Interface;

/// <summary>
/// The host's loop: steps the engine stand-in at its fixed frame and carries out the typed
/// commands. The game's log and sounds reach Engine.Out; die ends the run.
/// </summary>
public class Runner
{
    public bool Ended;
    public uint Result;
    readonly TextWriter output;
    static Runner current;

    static Runner()
    {
        // The handler is registered once for the whole type, not once per instance, and reaches
        // only the newest runner through current.
        GameHost.Died += result =>
        {
            current.Ended = true;
            current.Result = result;
        };
    }

    public Runner(TextWriter output)
    {
        this.output = output;
        // Engine.Out and current are shared static state, so constructing a second runner
        // redirects both to it.
        Engine.Out = output;
        current = this;
    }

    /// <summary>Builds the named scene and lets its first frame run.</summary>
    public static Runner Start(string game, TextWriter output)
    {
        var runner = new Runner(output);
        Scenes.Build(game);
        runner.Step(1);
        return runner;
    }

    public void Step(int frames)
    {
        // Ended is checked before every frame, so a death partway through stops the remaining
        // frames.
        for (int i = 0; i < frames && !Ended; i++)
        {
            Engine.Step();
        }
    }

    public void Wait(float seconds)
    {
        // Seconds become whole frames by rounding. If FrameDelta were 0.02, wait 1 would give 50
        // frames. A wait under half a frame gives 0 frames, and a negative wait runs none.
        Step((int)System.Math.Round(seconds / Engine.FrameDelta));
    }

    /// <summary>Carries out one command line; unknown ones are told, not fatal.</summary>
    public void Do(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended)
        {
            return;
        }
        // rest is everything after the command word, with inner spaces kept, so click Main Camera
        // looks up Main Camera even though words split it in two.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "look":
                Look.Print(output);
                return;
            case "click":
                GameObject target = Look.Find(rest);
                if (target == null)
                {
                    output.WriteLine("no active object named " + rest);
                    return;
                }
                // A click moves the pointer for one frame, then press and release take one frame
                // each, so the game sees the hover, the button down and the button up on separate
                // frames. Release is skipped if the press ends the run.
                Input.mousePosition = Look.ClickPoint(target);
                Step(1);
                Do("press");
                Do("release");
                return;
            case "point":
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    Input.mousePosition = new Vector3(x, y, 0);
                    Step(1);
                    return;
                }
                // A point or wait with bad arguments breaks out to the help line, as any unknown
                // command word does.
                break;
            case "press":
            case "release":
                Input.SetMouseButton(words[0] == "press");
                Step(1);
                return;
            case "wait":
                if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Wait(seconds);
                    return;
                }
                break;
        }
        output.WriteLine("commands: look, click NAME, point X Y, press, release, wait SECONDS");
    }
}
