/*
 * Builds the AnimalPenSort scene. The effect prefab and the silhouette prefab go under the
 * inactive prefabs holder. Two box pens each parent five sequences of all ten animal looks. The
 * first five entries of penAnimals belong to the small pen and the last five to the large pen.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] penAnimals = { "1mouse", "1hen", "1cat", "1rabbit", "1duck", "2cow", "2horse", "2pig", "2sheep", "2goat" };

    /// <summary>The small pen (side 1) and the large pen (side 2), each showing its five animals greyed; the silhouette asks.</summary>
    public static void AnimalPenSort()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<AnimalPenSort>("AnimalPenSort", 0, 0);
        game.gameClips = Scene.Clips("good", "bad", "end");
        game.bigFlowersFX = Scene.Fx("bigFlowers", prefabs);
        game.shapePrefab = Scene.Seq("silhouette", 0, 4, prefabs, false, penAnimals);
        game.fullColor = Color.white;
        game.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
        game.sides = new GameObject[2];
        game.smallAnimals = new ObjectSequence[5];
        game.largeAnimals = new ObjectSequence[5];
        for (int s = 0; s < 2; s++)
        {
            game.sides[s] = Scene.Box(s == 0 ? "smallPen" : "largePen", -4 + s * 8, -1, null, 6);
            ObjectSequence[] pen = s == 0 ? game.smallAnimals : game.largeAnimals;
            for (int i = 0; i < 5; i++)
            {
                // Each pen holds rows of three and two: i % 3 gives the column and i < 3 gives the
                // row. For the large pen with i = 4, x = -6 + 8 + 2 = 4 and y = -2.
                pen[i] = Scene.Seq((s == 0 ? "small" : "large") + (i + 1), -6 + s * 8 + i % 3 * 2, i < 3 ? 0 : -2, game.sides[s].transform, false, penAnimals);
                // s * 5 + i picks the pen's own animal, so slot 2 of the large pen shows entry 7,
                // 2pig.
                pen[i].setCurrentChildIndex(s * 5 + i);
            }
        }
    }
}
