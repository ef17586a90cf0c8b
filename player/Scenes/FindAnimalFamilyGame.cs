/*
 * Builds the FindAnimalFamilyGame scene: the animal sequence at the top, then three three-unit
 * boxes at x -5, 0 and 5. Each box has a go point at its centre and three half-scale family
 * sequences of all five animals side by side.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] familyAnimals = { "cat", "dog", "duck", "pig", "hen" };

    /// <summary>The animal above three boxes; each box holds a family of three (small, so the animal shrinks to it) and a point it flies to.</summary>
    public static void FindAnimalFamilyGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<FindAnimalFamilyGame>("FindAnimalFamilyGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad");
        game.starsFX = Scene.Fx("stars", prefabs);
        game.numberOfGames = 3;
        game.animalSequence = Scene.Seq("animal", 0, 3, null, false, familyAnimals);
        game.animalTransform = game.animalSequence.transform;
        game.animalFamilies = new MultiDimensionalSpriteArray[3];
        game.familyBoxes = new GameObject[3];
        game.goPoints = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            float x = -5 + i * 5;
            game.familyBoxes[i] = Scene.Box("box" + (i + 1), x, -2, null, 3);
            // The point is a root object, not a child of the box, although it sits at the same
            // place.
            game.goPoints[i] = Scene.Obj("point" + (i + 1), x, -2).transform;
            game.animalFamilies[i] = new MultiDimensionalSpriteArray(3);
            for (int j = 0; j < 3; j++)
            {
                game.animalFamilies[i][j] = Scene.Seq("family" + (i + 1) + "_" + (j + 1), x - 1 + j, -2.5f, game.familyBoxes[i].transform, false, familyAnimals);
                // A local scale of 0.5 halves each family member, and the row from x - 1 to x + 1
                // fits inside the box's three-unit collider.
                game.animalFamilies[i][j].transform.localScale = new Vector3(0.5f, 0.5f, 1);
            }
        }
    }
}
