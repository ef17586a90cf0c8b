/*
 * Builds the AnimalYardGame scene: the game, its stars prefab, a one-second clip for each animal
 * and a relisten box, then four ClickableAnimals in a row. Each ClickableAnimal holds two
 * ObjectSequences, big and small. Each of these holds one boxed plain/coloured sequence for every
 * animal of that yard, so every animal is built in both sizes.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] bigYard = { "cow", "horse", "pig", "sheep" };
    static readonly string[] smallYard = { "hen", "duck", "cat", "rabbit" };

    /// <summary>
    /// Two big and two small ClickableAnimals (child 0 big, child 1 small, each the sequence of its
    /// animals; each animal plain or coloured, with a collider); a voice clip an animal (1 s); relisten.
    /// </summary>
    public static void AnimalYardGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<AnimalYardGame>("AnimalYardGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.animalClips = new AudioClip[8];
        for (int i = 0; i < 4; i++)
        {
            // Clips are indexed with the big yard at 0 to 3 and the small yard at 4 to 7, in array
            // order, so index 5 is duck.
            game.animalClips[i] = Scene.Clip(bigYard[i], 1);
            game.animalClips[4 + i] = Scene.Clip(smallYard[i], 1);
        }
        game.relistenButton = Scene.Box("relisten", 0, 3);
        game.toAsk = 2;
        game.bigYardAnimals = new ClickableAnimal[2];
        game.smallYardAnimals = new ClickableAnimal[2];
        for (int i = 0; i < 4; i++)
        {
            // The four animals sit at x -6, -2, 2 and 6. The first two are the big ones and the
            // last two the small ones.
            float x = -6 + i * 4;
            var animal = Scene.Add<ClickableAnimal>((i < 2 ? "big" : "small") + (i % 2 + 1), x, 0);
            foreach (string size in new[] { "big", "small" })
            {
                var sizes = Scene.Add<ObjectSequence>(size, x, 0, animal.transform);
                foreach (string name in size == "big" ? bigYard : smallYard)
                {
                    Scene.Seq(name, x, 0, sizes.transform, true, "plain", "coloured");
                }
            }
            if (i < 2)
            {
                game.bigYardAnimals[i] = animal;
            }
            else
            {
                // Small animals are switched to child 1, the small set. The big ones are left as
                // built.
                animal.setCurrentChildIndex(1);
                game.smallYardAnimals[i - 2] = animal;
            }
        }
    }
}
