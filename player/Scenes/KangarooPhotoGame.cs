/*
 * Builds the KangarooPhotoGame scene: clips, a photo cursor sprite, the photo prefab, three
 * kangaroo slots, three big photo points above them, and toPhoto small photo points stacked at the
 * right edge.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    static readonly string[] rooKinds = { "grey", "red" };
    static readonly string[] rooPlaces = { "left", "middle", "right" };

    /// <summary>
    /// Three slots, each holding a grey and a red kangaroo; a kangaroo's variant is its place (set
    /// here), each variant with a head of two faces. The photo prefab holds place, then kind.
    /// </summary>
    public static void KangarooPhotoGame()
    {
        Transform prefabs = Scene.Prefabs();
        var game = Scene.Add<KangarooPhotoGame>("KangarooPhotoGame", 0, 0);
        game.badFXClip = Scene.Clip("bad");
        game.clickFXClip = Scene.Clip("click");
        game.photoSpot = Scene.Obj("photoCursor", 0, 0).transform;
        game.photoSpot.gameObject.AddComponent<SpriteRenderer>();
        // The prefab's children are the places, each a sequence of the two kinds, so a photo picks
        // its place first and its kind second.
        var photo = Scene.Add<ObjectSequence>("photo", 0, 0, prefabs);
        foreach (string place in rooPlaces)
        {
            Scene.Seq(place, 0, 0, photo.transform, false, rooKinds);
        }
        game.kanagarooPhotoPrefab = photo;
        game.toPhoto = 3;
        game.kangaroo = new ObjectSequence[3];
        game.bigPhotos = new Transform[3];
        game.smallPhotosTransform = new Transform[game.toPhoto];
        for (int i = 0; i < 3; i++)
        {
            float x = -4 + i * 4;
            game.kangaroo[i] = Scene.Add<ObjectSequence>("slot" + (i + 1), x, -2);
            foreach (string kind in rooKinds)
            {
                // Each slot holds a grey and a red kangaroo, each a sequence over the three
                // places. setCurrentChildIndex(i) makes slot i show its own place, so slot 2 shows
                // right.
                var roo = Scene.Seq(kind + (i + 1), x, -2, game.kangaroo[i].transform, false, rooPlaces);
                roo.gameObject.AddComponent<Kangaroo>();
                roo.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
                roo.setCurrentChildIndex(i);
                foreach (Transform variant in roo.transform)
                {
                    // Every place variant gets its own head sequence of face and photoFace, with
                    // face shown as built.
                    Scene.Seq("head", x, -1.5f, variant, false, "face", "photoFace");
                }
            }
            game.bigPhotos[i] = Scene.Obj("bigPhoto" + (i + 1), x, 2).transform;
        }
        for (int i = 0; i < game.toPhoto; i++)
        {
            game.smallPhotosTransform[i] = Scene.Obj("smallPhoto" + (i + 1), 8, 3 - i * 1.5f).transform;
            // Small photos sit at x 8 and y 3, 1.5 and 0, scaled to 0.4. There is one per photo to
            // take, which is why this loop runs to toPhoto and not to 3.
            game.smallPhotosTransform[i].localScale = new Vector3(0.4f, 0.4f, 1);
        }
        game.simlationDuration = 2;
        game.photoVisibleTime = 1;
    }
}
