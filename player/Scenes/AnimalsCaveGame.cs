/*
 * Builds the AnimalsCaveGame scene: good and bad clips, a stars prefab, a root spot sequence of
 * the four cave animals, and three two-unit box stones three units apart. Each stone parents its
 * own four-animal sequence at the same point.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] caveAnimals = { "bear", "fox", "owl", "bat" };

    /// <summary>The spot shows the animal asked for; three stones each hold an animal.</summary>
    public static void AnimalsCaveGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<AnimalsCaveGame>("AnimalsCaveGame", 0, 0);
        game.goodFXClip = Scene.Clip("good");
        game.badFXClip = Scene.Clip("bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.animalsSpot = Scene.Seq("spot", 0, 3, null, false, caveAnimals);
        game.stones = new GameObject[3];
        game.animals = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            game.stones[i] = Scene.Box("stone" + (i + 1), -3 + i * 3, -1, null, 2);
            game.animals[i] = Scene.Seq("animal" + (i + 1), -3 + i * 3, -1, game.stones[i].transform, false, caveAnimals);
        }
        game.toAsk = 3;
    }
}
