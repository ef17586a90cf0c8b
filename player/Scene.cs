using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

/// <summary>
/// What a scene file would hold, built by hand: blank art (names, positions, colliders and
/// colours only). Roots are made inactive and activated together by Activate, so that every
/// field is set before Awake, as a loaded scene has them.
/// </summary>
public static class Scene
{
    static readonly List<GameObject> roots = new List<GameObject>();
    static readonly HashSet<GameObject> off = new HashSet<GameObject>();

    public static void Clear()
    {
        Engine.Reset();
        roots.Clear();
        off.Clear();
        var cam = Obj("Main Camera", 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<EDUCam>();
    }

    public static GameObject Obj(string name, float x, float y, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, float x, float y, Transform parent = null) where T : Component
    {
        return Obj(name, x, y, parent).AddComponent<T>();
    }

    /// <summary>A clickable piece: a sprite with a box collider.</summary>
    public static GameObject Box(string name, float x, float y, Transform parent = null, float size = 1f)
    {
        var go = Obj(name, x, y, parent);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }

    /// <summary>A sequence whose children are sprites (with colliders when boxed); child 0 shows.</summary>
    public static T Seq<T>(string name, float x, float y, Transform parent, bool boxed, params string[] children) where T : ObjectSequence
    {
        var seq = Add<T>(name, x, y, parent);
        for (int i = 0; i < children.Length; i++)
        {
            var child = boxed ? Box(children[i], x, y, seq.transform) : Obj(children[i], x, y, seq.transform);
            if (!boxed)
            {
                child.AddComponent<SpriteRenderer>();
            }
            child.SetActive(i == 0);
        }
        return seq;
    }

    public static ObjectSequence Seq(string name, float x, float y, Transform parent, bool boxed, params string[] children)
    {
        return Seq<ObjectSequence>(name, x, y, parent, boxed, children);
    }

    /// <summary>A holder that never runs: what is under it is a prefab.</summary>
    public static Transform Prefabs()
    {
        var holder = Obj("prefabs", 0, 0);
        Off(holder);
        return holder.transform;
    }

    /// <summary>An effect prefab: a short particle system that cleans up after itself.</summary>
    public static ParticleSystemCleaner Fx(string name, Transform prefabs)
    {
        var go = Obj(name, 0, 0, prefabs);
        go.AddComponent<ParticleSystem>().duration = 0.5f;
        return go.AddComponent<ParticleSystemCleaner>();
    }

    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    public static AudioClip[] Clips(params string[] names)
    {
        var clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            clips[i] = Clip(names[i]);
        }
        return clips;
    }

    /// <summary>Keeps a root inactive when the scene starts.</summary>
    public static void Off(GameObject go)
    {
        off.Add(go);
        go.SetActive(false);
    }

    /// <summary>The scene is loaded: every root not kept off becomes active, in order.</summary>
    public static void Activate()
    {
        foreach (var go in roots)
        {
            if (!off.Contains(go))
            {
                go.SetActive(true);
            }
        }
    }
}
