/*
 * A single SoundManager object keeps clips grouped into named layers and in one flat list. Each
 * SoundClip makes its own AudioSource on the manager's object the first time it plays and reuses
 * it afterwards. reset stops everything and destroys that object, so the next getInstance starts
 * empty. CleanUp removes sources that are not playing, and a later Play creates a new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>A clip known to the manager; it plays through an AudioSource on the manager's object.</summary>
    public class SoundClip
    {
        public AudioClip clip;
        /// <summary>
        /// Null until the first Play and again after CleanUp; IsPlaying and StopAll treat null as
        /// not playing.
        /// </summary>
        internal AudioSource source;
        SoundManager _manager;

        internal SoundClip(AudioClip clip, SoundManager manager)
        {
            this.clip = clip;
            _manager = manager;
        }

        public float Length
        {
            get { return clip.length; }
        }

        public void Play()
        {
            // One source per clip, so playing a clip that is still sounding restarts it rather
            // than overlapping.
            if (source == null)
            {
                source = _manager.gameObject.AddComponent<AudioSource>();
                source.clip = clip;
            }
            source.Play();
        }
    }

    public class SoundLayer
    {
        public string name;
        public List<SoundClip> sounds = new List<SoundClip>();

        public SoundClip getSoundByName(string clipName)
        {
            // Returns the first clip whose asset name matches, or null.
            return sounds.Find(s => s.clip.name == clipName);
        }
    }

    /// <summary>Holds the game's sounds by layer; one per game (reset() forgets them all).</summary>
    public class SoundManager : MonoBehaviour
    {
        static SoundManager _instance;

        List<SoundLayer> _layers = new List<SoundLayer>();
        List<SoundClip> _sounds = new List<SoundClip>();

        public static SoundManager getInstance()
        {
            // Unity's == counts a destroyed manager as null, so a new one is made once the old
            // object is gone.
            if (_instance == null)
                _instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            return _instance;
        }

        public static void reset()
        {
            if (_instance != null)
            {
                // Sources stop before the object goes. Destroy takes effect at frame end, but
                // _instance is cleared at once, so getInstance builds a fresh manager immediately.
                _instance.StopAll();
                Destroy(_instance.gameObject);
            }
            _instance = null;
        }

        public SoundLayer getLayerByName(string name)
        {
            return _layers.Find(l => l.name == name);
        }

        /// <summary>
        /// Layers are created on first use by name; adding the same clip twice gives two SoundClips
        /// with separate sources.
        /// </summary>
        public SoundClip addSound(AudioClip clip, string layer)
        {
            SoundLayer l = getLayerByName(layer);
            if (l == null)
            {
                l = new SoundLayer { name = layer };
                _layers.Add(l);
            }
            SoundClip s = new SoundClip(clip, this);
            l.sounds.Add(s);
            _sounds.Add(s);
            return s;
        }

        public List<SoundClip> addSounds(AudioClip[] clips, string layer)
        {
            List<SoundClip> list = new List<SoundClip>();
            foreach (AudioClip clip in clips) list.Add(addSound(clip, layer));
            return list;
        }

        public void Play(SoundClip sound)
        {
            sound.Play();
        }

        public bool IsPlaying(SoundClip sound)
        {
            return sound.source != null && sound.source.isPlaying;
        }

        public void StopAll()
        {
            foreach (SoundClip s in _sounds)
                if (s.source != null) s.source.Stop();
        }

        /// <summary>Removes the players of sounds that have ended.</summary>
        public void CleanUp()
        {
            foreach (SoundClip s in _sounds)
            {
                // A paused source also reports not playing, so it is removed too. The reference is
                // dropped now, though Destroy finishes at frame end, so the next Play adds a new
                // source.
                if (s.source != null && !s.source.isPlaying)
                {
                    Destroy(s.source);
                    s.source = null;
                }
            }
        }
    }
}
