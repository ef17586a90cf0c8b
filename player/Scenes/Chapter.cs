using UnityEngine;
using EduUtils.Events;
using EduUtils.Interface;

public static partial class Scenes
{
    public const int chapters = 4;

    /// <summary>
    /// The chapter screen opened on chapter n (from 1): its indicator, a button a chapter (white
    /// when done, that is before n; grey otherwise) with a highlight child, the title letters and
    /// the cursor, which the scene's UI events turn to the hand over a button.
    /// </summary>
    public static void Chapter(int n)
    {
        InterfacePlayList.ActionList.currentChapterIndex = n - 1;
        var cursor = Scene.Add<UICursor>("cursor", 0, 0);
        cursor.cursorTexture = new Texture2D(32, 32) { name = "hand" };
        var capitol = Scene.Add<TaffInterfaceCapitol>("capitol", 0, 0);
        var names = new string[chapters];
        for (int i = 0; i < chapters; i++)
        {
            names[i] = "chapter" + (i + 1);
        }
        capitol.capIndicator = Scene.Seq("indicator", 0, 4, capitol.transform, false, names);
        for (int i = 0; i < chapters; i++)
        {
            GameObject button = Scene.Box("button" + (i + 1), -4.5f + i * 3, 0, capitol.transform, 2);
            button.GetComponent<SpriteRenderer>().color = i < n - 1 ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1);
            button.AddComponent<TaffInterfaceCapButton>();
            Scene.Obj("highlight" + (i + 1), -4.5f + i * 3, 0, button.transform).SetActive(false);
            button.AddComponent<MouseEventSystem>().MouseEvent += (target, type) =>
            {
                if (type == MouseEventType.ENTER)
                {
                    cursor.ShowHand();
                }
                else if (type == MouseEventType.EXIT)
                {
                    cursor.HideHand();
                }
            };
        }
        var title = Scene.Add<TaffLetterAnimation>("title", 0, 2.5f);
        string word = "ZOO";
        title.letters = new Transform[word.Length];
        for (int i = 0; i < word.Length; i++)
        {
            title.letters[i] = Scene.Obj(word[i] + "_" + (i + 1), -1 + i, 2.5f, title.transform).transform;
        }
        title.scaleValue = 1.3f;
        title.duration = 0.2f;
        title.scaleDuration = 0.2f;
        title.ease = DG.Tweening.Ease.Linear;
        title.time = 0.5f;
        title.repeatRate = 2f;
    }
}
