/*
 * A black sprite that fades in, holds and fades out with DOTween, raising FadeEvent when it
 * becomes fully black and again when fully clear. CreateFadeScreen starts it either opaque or
 * transparent.
 */
using UnityEngine;
using DG.Tweening;

namespace EduUtils.Visual.FadeScreen
{
    public enum FadeState { VISIBLE, INVISIBLE }

    /// <summary>A full-screen black sprite that covers the scene while it changes.</summary>
    public class FadeScreen : MonoBehaviour
    {
        public event System.Action<FadeScreen, FadeState> FadeEvent;

        public static FadeScreen CreateFadeScreen(FadeState start, string sortingLayerName)
        {
            GameObject go = new GameObject("FadeScreen");
            // Scaled 100 in x and y so that it spans a large area around the origin.
            go.transform.localScale = new Vector3(100, 100, 1);
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sortingLayerName = sortingLayerName;
            sr.color = new Color(0, 0, 0, start == FadeState.VISIBLE ? 1 : 0);
            return go.AddComponent<FadeScreen>();
        }

        /// <summary>
        /// Fades to opaque over fade seconds and raises VISIBLE, then waits hold seconds, fades
        /// back over fade seconds and raises INVISIBLE. With fade 0.5 and hold 1, the whole run
        /// takes 2 s. VISIBLE listeners run while the screen is fully black.
        /// </summary>
        public void FadeInOut(float fade, float hold)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            sr.DOFade(1, fade).OnComplete(() =>
            {
                Raise(FadeState.VISIBLE);
                // SetDelay places the hold before the fade-out begins.
                sr.DOFade(0, fade).SetDelay(hold).OnComplete(() => Raise(FadeState.INVISIBLE));
            });
        }

        void Raise(FadeState state)
        {
            if (FadeEvent != null) FadeEvent(this, state);
        }
    }
}
