// Engine stand-in (UnityEngine): not Unity; rendering held as data only (colours, sorting, animation states, cursor).
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        public string currentState;
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();

        public void Play(string state) => currentState = state;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
            => new AnimatorStateInfo { length = currentState != null && stateLengths.TryGetValue(currentState, out float l) ? l : 0 };
    }

    public class ParticleSystem : Component
    {
        public float duration;
        float end = -1;

        void OnEnable() => end = Time.time + duration;

        public bool IsAlive() => Time.time < end;
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Size is ignored; Unity allocates the pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static Texture2D current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;

        internal static void Reset() => current = null;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the position unchanged, unlike Unity, which maps screen pixels through the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
