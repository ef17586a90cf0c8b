/*
 * Builds the EatBananasGame scene: clips, a stars prefab, a relisten box, a dino root holding a
 * three-look sequence and a nose point, and ten bananas in holders two units apart at y -3.
 */
using System.Linq;
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] bananaColours = { "yellow", "green", "red", "brown", "orange" };

    /// <summary>Ten bananas in a row under holders (big and small in turn), the dino above them.</summary>
    public static void EatBananasGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<EatBananasGame>("EatBananasGame", 0, 0);
        game.gameClips = Scene.Clips("good", "bad", "munch");
        game.sizeBananaClips = Scene.Clips("banana", "big", "small");
        game.colorBananaClips = Scene.Clips(bananaColours);
        game.starsFX = Scene.Fx("stars", prefabs);
        game.relistenButton = Scene.Box("relisten", 8, 4);
        var dino = Scene.Obj("dino", 0, 0);
        game.dinoTransform = dino.transform;
        game.dinoSequence = Scene.Seq("dinoLooks", 0, 0, dino.transform, false, "normal", "sad", "eating");
        game.dinoNosePoint = Scene.Obj("nose", 1, 1, dino.transform).transform;
        // This makes ten looks, five big then five small in bananaColours order, so look k + 5 is
        // the small form of look k.
        string[] looks = bananaColours.Select(c => "big_" + c).Concat(bananaColours.Select(c => "small_" + c)).ToArray();
        game.bananaSequences = new ObjectSequence[10];
        for (int i = 0; i < 10; i++)
        {
            float x = -9 + i * 2;
            var holder = Scene.Obj("holder" + (i + 1), x, -3);
            var banana = Scene.Seq("banana" + (i + 1), x, -3, holder.transform, false, looks);
            banana.gameObject.AddComponent<BoxCollider2D>();
            // Even slots are Big and odd slots Small, alternating from x -9. The collider sits on
            // the banana sequence itself, not on any one look.
            banana.gameObject.AddComponent<BananaType>().bananaType = i % 2 == 0 ? BananaType.BananaTypes.Big : BananaType.BananaTypes.Small;
            game.bananaSequences[i] = banana;
        }
        game.timeCalcMoveDistance = 4;
    }
}
