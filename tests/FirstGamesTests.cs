/*
 * Plays the shells, cave and calves games and checks the chapter screen through Play, reading
 * shown sprites to pick right and wrong answers. Each game test repeats one wrong answer, expects
 * a single bad sound, and then wins with three right rounds.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

/// <summary>The chapter screen and the first three games, played through the player.</summary>
public class FirstGamesTests
{
    [Fact]
    public void ShellsGame_APlainShellTurnsGreyOnce_TheOddShellsWin()
    {
        var play = new Play("ShellsGame");
        // The name shown by the first shell that is not showing "odd" serves as the plain answer;
        // both clicks come with no wait between.
        string plain = Object.FindObjectsOfType<ObjectSequence>().First(s => s.name == "shell(Clone)" && s.CurrentChild.name != "odd").CurrentChild.name;
        play.Do("click " + plain, "click " + plain);
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Contains(" grey ", play.Look());
        for (int round = 0; round < 3; round++)
        {
            play.Do("click odd", "wait 3");
        }
        Assert.Equal(3, play.Count("sound good"));
        play.Won();
    }

    static int Stone(bool holdingTheSpotAnimal)
    {
        string asked = Play.Shown("spot");
        // Stone i is chosen by whether animal i shows the same sprite as the spot, so false gives
        // the first stone whose animal differs.
        return Enumerable.Range(1, 3).First(i => (Play.Shown("animal" + i) == asked) == holdingTheSpotAnimal);
    }

    [Fact]
    public void AnimalsCaveGame_AWrongStoneShakesOnce_TheRightStonesWin()
    {
        var play = new Play("AnimalsCaveGame");
        string wrong = "click stone" + Stone(false);
        play.Do(wrong, "wait 0.5", wrong);
        Assert.Equal(1, play.Count("sound bad"));
        for (int round = 0; round < 3; round++)
        {
            play.Do("click stone" + Stone(true), "wait 3");
        }
        Assert.Equal(3, play.Count("Good!"));
        play.Won();
    }

    static string Cow(bool ofTheCalf)
    {
        string calf = Play.Shown("calf(Clone)");
        // Same choice as Stone, matching each cow's sprite against the calf's.
        return "click cow" + Enumerable.Range(1, 3).First(i => (Play.Shown("cow" + i) == calf) == ofTheCalf);
    }

    [Fact]
    public void CalvesSortGame_AWrongCowOnce_EachCalfUnderItsCow()
    {
        var play = new Play("CalvesSortGame");
        string wrong = Cow(false);
        play.Do(wrong, "wait 0.5", wrong);
        Assert.Equal(1, play.Count("sound bad"));
        for (int round = 0; round < 3; round++)
        {
            play.Do(Cow(true), "wait 3");
        }
        Assert.Equal(3, play.Count("sound good"));
        play.Won();
    }

    [Fact]
    public void Chapter_ShowsItsIndicator_HighlightsDoneButtonsOnly_PulsesLetters_ShowsTheHand()
    {
        var play = new Play("Chapter 3");
        Assert.Equal("chapter3", Play.Shown("indicator"));
        play.Do("click button1");
        Assert.Contains("highlight1", play.Look());
        Assert.Contains("cursor: hand", play.Look());
        // After the pointer moves to (0, -5), the highlight and the hand cursor are expected gone.
        play.Do("point 0 -5");
        Assert.DoesNotContain("highlight1", play.Look());
        Assert.Contains("cursor: default", play.Look());
        play.Do("click button4");
        Assert.DoesNotContain("highlight4", play.Look());
        play.Do("wait 0.6");
        // After 0.6 s the letter Z_1 is expected scaled above 1 along x.
        Assert.True(Look.Find("Z_1").transform.localScale.x > 1);
    }
}
