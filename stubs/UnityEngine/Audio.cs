// Engine stand-in (UnityEngine): not Unity; sound is a printed line and a playing time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        int samples, frequency;

        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float end = -1;

        public bool isPlaying => Time.time < end;

        public void Play()
        {
            if (clip == null)
                return;
            // Nothing is heard: isPlaying only counts down the clip's length.
            Engine.Out.WriteLine("sound " + clip.name);
            end = Time.time + clip.length;
        }

        public void Stop() => end = -1;
    }
}
