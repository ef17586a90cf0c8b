/*
 * Plays each moving game end to end through Play, which starts the game in a Runner and collects
 * every printed line. Each test feeds commands such as wait, click, point, press and release, then
 * checks how often a line was printed and what the live scene shows. Line counts cover the whole
 * log so far, so a count that stays the same after later commands means no new line of that kind
 * appeared. Most tests end with Play.Won, which asserts that the runner ended with result 1,
 * printed once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

/// <summary>The rock, rooster, runner, squirrel and turtle games, played through the player.</summary>
public class MovingGamesTests
{
    [Fact]
    public void RockLabirintGame_StopsBeforeAStone_ReloadRebuilds_TheWayOutWins()
    {
        var play = new Play("RockLabirintGame");
        play.Do("wait 1", "click arrow_right", "wait 1.5");
        Assert.Null(Look.Find("arrow_right"));
        Assert.NotNull(Look.Find("arrow_left"));
        play.Do("click reload", "wait 3");
        // After the reload, the rock is expected back at an x of -1.
        Assert.Equal(-1, Look.Find("rock").transform.position.x);
        play.Do("click arrow_up", "wait 1", "click arrow_right", "wait 3");
        Assert.Equal(3, play.Count("sound click"));
        Assert.Equal(1, play.Count("Level done!"));
        play.Won();
    }

    static void Drop(Play play, float x)
    {
        // The int cast truncates toward zero, so an x of -2.7 points at column -2. Press and
        // release come after the pointer has settled.
        play.Do("point " + (int)x + " 0", "wait 1.5", "press", "release", "wait 1.2");
    }

    [Fact]
    public void RoosterGrainGame_AGrainInThePuddleSparkles_EachRoosterFed()
    {
        var play = new Play("RoosterGrainGame");
        // Negating the rooster's x aims at the mirrored spot, away from the rooster.
        Drop(play, -Look.Find("rooster").transform.position.x);
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Equal("sad", Play.Shown("rooster"));
        Assert.Contains("sparkles_", play.Look());
        play.Do("wait 1.5");
        for (int level = 0; level < 2; level++)
        {
            Drop(play, Look.Find("rooster").transform.position.x);
            play.Do("wait 3");
        }
        // Only the two fed roosters count here, because the puddle drop printed "sound bad"
        // instead.
        Assert.Equal(2, play.Count("sound good"));
        play.Won();
    }

    [Fact]
    public void RunningStrutGame_AnObstacleHitsOnce_ThenDuckAndJump()
    {
        var play = new Play("RunningStrutGame");
        play.Do("wait 2");
        Assert.Equal(1, play.Count("sound bump"));
        Assert.NotNull(Look.Find("sad"));
        play.Do("wait 2.2", "press", "release", "wait 3", "press", "release", "wait 3");
        Assert.Equal(1, play.Count("sound duck"));
        Assert.Equal(1, play.Count("sound jump"));
        // The bump count is still 1, so the duck and the jump avoided both later obstacles.
        Assert.Equal(1, play.Count("sound bump"));
        play.Won();
    }

    [Fact]
    public void RunningStrutGame_GroundObstaclesOfOneKindOnly_TheRunStillEnds()
    {
        // The log is never read; only Result is checked.
        var runner = new Runner(new StringWriter());
        Scenes.Build("RunningStrutGame");
        var game = Object.FindObjectsOfType<RunningStrutGame>()[0];
        // Sequences 0 and 2 are swapped for log sequences at x 4 and 28 (4 + 12 * i), both tagged
        // DOWN.
        foreach (int i in new[] { 0, 2 })
        {
            game.obstacleSequences[i].gameObject.SetActive(false);
            game.obstacleSequences[i] = Scene.Seq("logs" + i, 4 + 12 * i, -2.6f, game.grassesTransform, true, "log");
            game.obstacleSequences[i].gameObject.AddComponent<ObstacleType>().obstacleType = ObstacleTypeEnum.DOWN;
        }
        runner.Wait(10);
        Assert.Equal(1u, runner.Result);
    }

    [Fact]
    public void SquarrelPaintballGame_AMissMakesItLaugh_ASpotOfEachColour()
    {
        var play = new Play("SquarrelPaintballGame");
        Look.Find("bush1").AddComponent<BoxCollider2D>(); // a click on it is neither hit nor miss
        play.Do("wait 1", "click bush1", "point 0 4", "press", "release", "wait 0.2");
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Contains(Play.Shown("squirrel"), new[] { "laughing", "giggling" });
        play.Do("wait 2");
        for (int hit = 0; hit < 3; hit++)
        {
            play.Do("click squirrel", "wait 2.5");
        }
        Assert.Equal(3, play.Count("sound good"));
        var spots = Object.FindObjectsOfType<ObjectSequence>().Where(s => s.name == "spot(Clone)");
        // Three distinct shown children across the spot clones means one spot of each colour.
        Assert.Equal(3, spots.Select(s => s.CurrentChild.name).Distinct().Count());
        play.Won();
    }

    [Fact]
    public void TurtleDiveGame_ACreatureSpinsItWhenNotHeld_HoldingDivesDownAndBack()
    {
        var play = new Play("TurtleDiveGame");
        play.Do("press", "wait 0.5", "release", "wait 1.5");
        Assert.Equal(1, play.Count("sound bump"));
        Assert.NotEqual(0, Look.Find("turtle").transform.rotation.eulerAngles.z);
        play.Do("wait 1", "press", "wait 16");
        // Holding for 16 seconds adds no bump.
        Assert.Equal(1, play.Count("sound bump"));
        Assert.True(play.Count("sound blink") > 0);
        play.Won();
    }
}
