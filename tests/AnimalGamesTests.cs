/*
 * Drives four animal games and one ClickableAnimal case through Play, a scripted player of clicks
 * and waits, choosing right and wrong answers from what each scene shows. Each game test clicks
 * one wrong answer twice and expects the bad sound only once, then plays the rounds with right
 * answers and ends with Won.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

/// <summary>AnimalPenSort, ZooIntruderGame, FindAnimalFamilyGame and AnimalYardGame, played through the player.</summary>
public class AnimalGamesTests
{
    /// <summary>
    /// The silhouette counts as small when its shown name starts with "1"; the small pen is
    /// returned when that matches right, so such a silhouette gives smallPen for right and largePen
    /// for wrong.
    /// </summary>
    static string Pen(bool right)
    {
        bool small = Play.Shown("silhouette(Clone)").StartsWith("1");
        return small == right ? "click smallPen" : "click largePen";
    }

    [Fact]
    public void AnimalPenSort_AWrongPenShakesOnce_TenAnimalsInTheirPensWin()
    {
        var play = new Play("AnimalPenSort");
        string wrong = Pen(false);
        // The same wrong pen is clicked again after half a second, and only one bad sound is
        // expected.
        play.Do(wrong, "wait 0.5", wrong);
        Assert.Equal(1, play.Count("sound bad"));
        for (int i = 0; i < 10; i++)
        {
            play.Do(Pen(true));
        }
        Assert.DoesNotContain("colour", play.Look());
        play.Do("wait 1");
        Assert.Equal(10, play.Count("sound good"));
        play.Won();
    }

    static ObjectSequence[] ZooAnimals(string shown)
    {
        return Object.FindObjectsOfType<ObjectSequence>().Where(s => s.name.StartsWith("animal") && s.CurrentChild.name == shown).ToArray();
    }

    [Fact]
    public void ZooIntruderGame_ANormalAnimalShakesOnce_IntrudersRunOffAndComeBackInPlace()
    {
        Random.InitState(3); // a seed under which an intruder that ran off is shown again later
        var play = new Play("ZooIntruderGame");
        string wrong = "click " + ZooAnimals("normal")[0].name;
        play.Do(wrong, "wait 0.6", wrong);
        Assert.Equal(1, play.Count("sound bad"));
        for (int round = 0; round < 4; round++)
        {
            foreach (ObjectSequence animal in ZooAnimals("intruder").Concat(ZooAnimals("normal")))
            {
                // Each animal's shown child is itself a sequence; the child it shows must share
                // the animal's x, which is how an intruder that ran off is checked to be back in
                // place.
                Transform shown = animal.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform;
                Assert.Equal(animal.transform.position.x, shown.position.x);
            }
            foreach (ObjectSequence intruder in ZooAnimals("intruder"))
            {
                play.Do("click " + intruder.name, "wait 1.2");
            }
            play.Do("wait 3");
        }
        play.Won();
    }

    static string FamilyBox(bool right)
    {
        string animal = Play.Shown("animal");
        // Box i is right when its first member shows the same name as the animal; the first box
        // whose match equals right is picked, so with the animal in family2_1, right gives box2
        // and wrong gives box1.
        return "click box" + Enumerable.Range(1, 3).First(i => (Play.Shown("family" + i + "_1") == animal) == right);
    }

    [Fact]
    public void FindAnimalFamilyGame_AWrongBoxShakesOnce_EachAnimalToItsFamily()
    {
        var play = new Play("FindAnimalFamilyGame");
        string wrong = FamilyBox(false);
        string right = FamilyBox(true);
        // The right box clicked while the wrong one shakes does not count.
        play.Do(wrong, right, "wait 0.5", wrong, right, "wait 4.5");
        Assert.Equal(1, play.Count("sound bad"));
        Assert.Equal(1, play.Count("Good"));
        for (int round = 0; round < 2; round++)
        {
            play.Do(FamilyBox(true), "wait 4.5");
        }
        Assert.Equal(3, play.Count("Good"));
        play.Won();
    }

    /// <summary>The animal the voice named last, among those shown.</summary>
    static string Asked(Play play)
    {
        string[] shown = Object.FindObjectsOfType<ClickableAnimal>().Select(a => a._name).ToArray();
        // Splitting on '\n' leaves a '\r' on lines ended by "\r\n", so it is trimmed before
        // comparing; Last throws if no line names a shown animal.
        return play.Log.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Last(l => shown.Contains(l));
    }

    [Fact]
    public void AnimalYardGame_RelistensWhenQuiet_AWrongAnimalOnce_EachNamedAnimalColoured()
    {
        var play = new Play("AnimalYardGame");
        string asked = Asked(play);
        // Two relistens a second apart must each replay the asked name, so its sound is counted
        // twice.
        play.Do("click relisten", "wait 1", "click relisten");
        Assert.Equal(2, play.Count("sound " + asked));
        string wrong = "click " + Object.FindObjectsOfType<ClickableAnimal>().First(a => a._name != asked)._name;
        play.Do(wrong, "wait 0.6", wrong);
        Assert.Equal(1, play.Count("sound bad"));
        for (int i = 0; i < 8; i++)
        {
            play.Do("click " + Asked(play), "wait 2");
        }
        Assert.Equal(8, play.Count("sound good"));
        play.Won();
    }

    [Fact]
    public void ClickableAnimal_ShownAgain_OneClickRaisesOnClickOnce()
    {
        var play = new Play("AnimalYardGame");
        ClickableAnimal big1 = Object.FindObjectsOfType<ClickableAnimal>().First(a => a.name == "big1");
        // Setting the current index again stands for the animal being shown anew; one click after
        // it must still raise OnClick exactly once.
        big1.animalChild.setCurrentChildIndex(big1.animalChild.CurrentChildIndex);
        int clicks = 0;
        big1.OnClick += animal => clicks++;
        play.Do("click " + big1._name);
        Assert.Equal(1, clicks);
    }
}
