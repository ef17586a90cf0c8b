// Engine stand-in (UnityEngine): not Unity; log, random numbers, attributes and event delegates.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public class SerializeField : System.Attribute { }

    public abstract class PropertyAttribute : System.Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.UI
{
    // A namespace that only `using` lines name needs a type to exist in another assembly.
    internal class Placeholder { }
}
