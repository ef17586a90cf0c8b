// Tween replacement (DG.Tweening): not DOTween; the DO... calls on transforms and sprites.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 to)
        {
            Tweener t = new Tweener { target = target, duration = duration, get = get, set = set, to = to };
            TweenRunner.Add(t);
            return t;
        }

        public static Tweener DOMove(this Transform tr, Vector3 to, float duration)
            => Make(tr, duration, () => tr.position, v => tr.position = v, to);

        public static Tweener DOMoveX(this Transform tr, float to, float duration)
            => Make(tr, duration, () => tr.position, v => tr.position = new Vector3(v.x, tr.position.y, tr.position.z), new Vector3(to, 0, 0));

        public static Tweener DOMoveY(this Transform tr, float to, float duration)
            => Make(tr, duration, () => tr.position, v => tr.position = new Vector3(tr.position.x, v.y, tr.position.z), new Vector3(0, to, 0));

        public static Tweener DOLocalMove(this Transform tr, Vector3 to, float duration)
            => Make(tr, duration, () => tr.localPosition, v => tr.localPosition = v, to);

        public static Tweener DOLocalMoveY(this Transform tr, float to, float duration)
            => Make(tr, duration, () => tr.localPosition, v => tr.localPosition = new Vector3(tr.localPosition.x, v.y, tr.localPosition.z), new Vector3(0, to, 0));

        public static Tweener DOScale(this Transform tr, Vector3 to, float duration)
            => Make(tr, duration, () => tr.localScale, v => tr.localScale = v, to);

        public static Tweener DOScale(this Transform tr, float to, float duration) => tr.DOScale(new Vector3(to, to, to), duration);

        public static Tweener DOScaleX(this Transform tr, float to, float duration)
            => Make(tr, duration, () => tr.localScale, v => tr.localScale = new Vector3(v.x, tr.localScale.y, tr.localScale.z), new Vector3(to, 0, 0));

        public static Tweener DORotate(this Transform tr, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = Make(tr, duration, () => tr.rotation.eulerAngles, v => tr.rotation = Quaternion.Euler(v), to);
            t.wrap = mode == RotateMode.Fast;
            return t;
        }

        /// <summary>
        /// Returns a single Tweener with a sine-shaped upward offset, where DOTween's DOJump
        /// returns a Sequence; there is also no snapping argument here.
        /// </summary>
        public static Tweener DOJump(this Transform tr, Vector3 to, float jumpPower, int numJumps, float duration)
        {
            Tweener t = tr.DOMove(to, duration);
            t.offset = p => new Vector3(0, jumpPower * Math.Abs((float)Math.Sin(Math.PI * numJumps * p)), 0);
            return t;
        }

        public static Tweener DOShakePosition(this Transform tr, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => tr.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping, fadeOut);

        /// <summary>
        /// The randomness and snapping arguments are ignored: the offset is a regular sine swing
        /// along strength, where DOTween shakes in random directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform tr, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Shake(tr.DOMove(Vector3.zero, duration), strength, vibrato, fadeOut);

        public static Tweener DOShakeRotation(this Transform tr, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
            => Shake(tr.DORotate(Vector3.zero, duration, RotateMode.FastBeyond360), new Vector3(0, 0, strength), vibrato, true);

        // Swings about the start, vibrato times a second, and ends where it began.
        static Tweener Shake(Tweener t, Vector3 strength, int vibrato, bool fadeOut)
        {
            t.toStart = true;
            float d = t.duration;
            t.offset = p => strength * ((float)Math.Sin(2 * Math.PI * vibrato * d * p) * (fadeOut ? 1 - p : 1));
            return t;
        }

        public static Tweener DOFade(this SpriteRenderer sr, float to, float duration)
            => Make(sr, duration, () => new Vector3(sr.color.a, 0, 0), v => sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, v.x), new Vector3(to, 0, 0));

        /// <summary>
        /// Returns nothing and takes no complete argument, where DOTween's DOKill returns the
        /// number of tweens killed and can complete them first.
        /// </summary>
        public static void DOKill(this Component c)
        {
            TweenRunner.Kill(c);
            TweenRunner.Kill(c.transform);
        }
    }
}
