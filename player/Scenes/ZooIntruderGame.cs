using UnityEngine;
using EduUtils;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] intruders = { "fox", "wolf", "bear" };
    static readonly string[] zooAnimals = { "cow", "sheep", "pig", "goat", "horse" };

    /// <summary>
    /// Five animals in a row (click them by their place: animal1..animal5); child 0 the intruder
    /// sequence, child 1 the normal one, each variant with a collider and a FaceLook (even
    /// variants face left). Few intruders, so ones that ran off are shown again later.
    /// </summary>
    public static void ZooIntruderGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<ZooIntruderGame>("ZooIntruderGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad");
        game.ParticleSystemCleaner = Scene.Fx("stars", prefabs);
        game._rounds = 4;
        game.animals = new ObjectSequence[5];
        for (int i = 0; i < 5; i++)
        {
            float x = -6 + i * 3;
            game.animals[i] = Scene.Add<ObjectSequence>("animal" + (i + 1), x, 0);
            foreach (ObjectSequence kind in new[] { Scene.Seq("intruder", x, 0, game.animals[i].transform, true, intruders),
                Scene.Seq("normal", x, 0, game.animals[i].transform, true, zooAnimals) })
            {
                for (int v = 0; v < kind.transform.childCount; v++)
                {
                    kind.transform.GetChild(v).gameObject.AddComponent<FaceLook>().faceLook = v % 2 == 0 ? FaceLookEnum.FACELOOK_LEFT : FaceLookEnum.FACELOOK_RIGHT;
                }
            }
        }
    }
}
