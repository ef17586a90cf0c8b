using System.IO;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

/// <summary>Starts a game through the player and reads what it printed.</summary>
public class Play
{
    public readonly StringWriter Log = new StringWriter();
    public readonly Runner Runner;

    public Play(string game)
    {
        Runner = Runner.Start(game, Log);
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Runner.Do(command);
        }
    }

    /// <summary>The game ended with result 1, printed once.</summary>
    public void Won()
    {
        Assert.True(Runner.Ended);
        Assert.Equal(1u, Runner.Result);
        Assert.Equal(1, Count("result 1"));
    }

    /// <summary>How often a line was printed so far.</summary>
    public int Count(string line)
    {
        return Log.ToString().Split('\n').Count(l => l.TrimEnd('\r') == line);
    }

    public string Look()
    {
        var text = new StringWriter();
        global::Look.Print(text);
        return text.ToString();
    }

    /// <summary>The shown child of the live sequence named so.</summary>
    public static string Shown(string sequence)
    {
        return Object.FindObjectsOfType<ObjectSequence>().First(s => s.name == sequence).CurrentChild.name;
    }
}
