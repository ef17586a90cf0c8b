/*
 * Plays the ball, banana, chick-counting and kangaroo games through Play, finding each right
 * answer from the log, a private field or the objects in the scene. Each test first gives a wrong
 * answer and expects one bad sound, then plays the full set of rounds and ends with Won.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The ball, banana, chick and kangaroo games, played through the player.</summary>
public class CountingGamesTests
{
    static string Asked(Play play)
    {
        // Takes the last "Asking for: " line and drops those 12 characters, so "Asking for:
        // circle" gives "circle"; Trim also removes a trailing '\r'.
        return play.Log.ToString().Split('\n').Last(l => l.StartsWith("Asking for: ")).Substring(12).Trim();
    }

    [Fact]
    public void BallWayGame_AWrongShapeTurnsGreyOnce_TheBallRollsIntoEachAskedShape()
    {
        var play = new Play("BallWayGame");
        string wrong = "click " + new[] { "circle", "square", "triangle" }.First(s => s != Asked(play));
        play.Do(wrong, wrong);
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Contains(" grey ", play.Look());
        for (int round = 0; round < 3; round++)
        {
            play.Do("click " + Asked(play), "wait 3");
        }
        Assert.Equal(3, play.Count("sound hooray"));
        play.Won();
    }

    [Fact]
    public void EatBananasGame_AWrongBananaSaddensTheDinoOnce_AllTenEaten()
    {
        // With seed 0 the last banana left shows the name asked for just before it.
        Random.InitState(0);
        var play = new Play("EatBananasGame");
        var game = Object.FindObjectsOfType<EatBananasGame>()[0];
        FieldInfo index = typeof(EatBananasGame).GetField("currentBananaIndex", BindingFlags.NonPublic | BindingFlags.Instance);
        // currentBananaIndex is zero-based and banana names start at 1, so the right banana is
        // index+1 and the wrong one is the next, wrapping: index 3 gives banana5, index 9 gives
        // banana1.
        string wrong = "click banana" + (((int)index.GetValue(game) + 1) % 10 + 1);
        play.Do("wait 1", wrong, wrong);
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Equal("sad", Play.Shown("dinoLooks"));
        play.Do("wait 2");
        for (int round = 0; round < 10; round++)
        {
            play.Do("click banana" + ((int)index.GetValue(game) + 1), "wait 5");
        }
        Assert.Equal(10, play.Count("sound munch"));
        play.Won();
    }

    static int Chicks()
    {
        return Object.FindObjectsOfType<Chicken>().Length;
    }

    [Fact]
    public void HenChicksCountGame_AWrongNumberSaddensThenScaresTheHen_EachCountRight()
    {
        var play = new Play("HenChicksCountGame");
        // Chicks() % 4 + 1 never equals a count from 1 to 4: 3 chicks give button4 and 4 chicks
        // give button1.
        play.Do("wait 5", "click button" + (Chicks() % 4 + 1));
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Equal("sad", Play.Shown("hen"));
        play.Do("wait 1.1");
        Assert.Equal("scared", Play.Shown("hen"));
        for (int round = 0; round < 4; round++)
        {
            play.Do("click button" + Chicks(), "wait 8");
        }
        Assert.Equal(4, play.Count("Good!"));
        play.Won();
    }

    static string Roo(bool up)
    {
        // With up true this picks a kangaroo both risen and in place; with false, one that is
        // neither.
        return "click " + Object.FindObjectsOfType<Kangaroo>().First(k => k.isActive == up && k.isInCorrectPosition == up).name;
    }

    [Fact]
    public void KangarooPhotoGame_ADownKangarooIsBadOnce_ThreePhotosOfRisenOnes()
    {
        var play = new Play("KangarooPhotoGame");
        play.Do("wait 0.5");
        string down = Roo(false);
        play.Do(down, down);
        Assert.Equal(1, play.Count("sound bad"));
        for (int photo = 0; photo < 3; photo++)
        {
            play.Do(Roo(true), "wait 2.5");
        }
        Assert.Equal(3, play.Count("sound click"));
        play.Won();
    }
}
