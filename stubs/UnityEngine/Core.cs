// Engine stand-in (UnityEngine): not Unity; objects, components, transforms, time and input.
#pragma warning disable 660, 661
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Clone(original, true, position, rotation);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
                Engine.doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        bool self = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            Engine.objects.Add(this);
            Engine.comps.Add(tr);
        }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (tr.p == null || tr.p.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value)
                return;
            self = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            comps.Add(c);
            Engine.comps.Add(c);
            c.Sync();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T t)
                    return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Gather(found, includeInactive);
            return found.ToArray();
        }

        void Gather<T>(List<T> found, bool all)
        {
            if (!all && !activeInHierarchy)
                return;
            found.AddRange(comps.OfType<T>());
            foreach (Transform t in tr.kids)
                t.go.Gather(found, all);
        }

        // For the physics step: sends a message to the live components of go.
        internal static void SendMessageTo(GameObject go, string message, object arg)
        {
            foreach (Component c in go.comps.ToArray())
                if (c.on)
                    Engine.Send(c, message, arg);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        internal virtual bool Enabled => true;

        // Sends Awake, OnEnable and OnDisable as the component's object and enabled state change.
        internal void Sync()
        {
            if (destroyed || !go.activeInHierarchy && !on)
                return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            bool live = go.activeInHierarchy && Enabled;
            if (live == on)
                return;
            on = live;
            if (!live && !go.activeInHierarchy)
                Engine.StopCoroutines(this);
            Engine.Send(this, live ? "OnEnable" : "OnDisable");
        }
    }

    public class Behaviour : Component
    {
        bool en = true;

        public bool enabled
        {
            get => en;
            set { en = value; Sync(); }
        }

        internal override bool Enabled => en;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, at = Engine.now + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        // Runs the routine up to its first yield at once, as Unity does; none on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity also logs an error when the object is inactive; here null comes back silently.
            if (!gameObject.activeInHierarchy)
                return null;
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(co);
            Engine.Run(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal long frame;
        internal double at;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Rotation and scale do not turn or stretch child positions beyond a per-axis scale.
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => p == null ? localPosition : p.position + Vector3.Scale(localPosition, p.lossyScale);
            set => localPosition = p == null ? value : Div(value - p.position, p.lossyScale);
        }

        public Quaternion rotation
        {
            // Rotations compose by adding Euler angles, which matches Unity's quaternion product
            // only when both turn about one shared axis, such as z alone in 2D.
            get => p == null ? localRotation : Quaternion.Euler(p.rotation.eulerAngles + localRotation.eulerAngles);
            set => localRotation = p == null ? value : Quaternion.Euler(value.eulerAngles - p.rotation.eulerAngles);
        }

        public Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
        public Transform root => p == null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Transform parent
        {
            get => p;
            set => SetParent(value);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            p?.kids.Remove(this);
            p = parent;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            Engine.Refresh(go);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static float Div(float a, float b) => b == 0 ? a : a / b;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always FrameDelta here; Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime { get; internal set; } = Engine.FrameDelta;
    }

    public static class Input
    {
        static bool held, down, up;

        /// <summary>
        /// Settable here so the host can move the pointer; in Unity this property is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Only button 0 is ever reported; buttons 1 and 2, which Unity reads, always give false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        // Host side: Down/Up hold for the next Step only.
        public static void SetMouseButton(bool pressed)
        {
            if (pressed == held)
                return;
            held = pressed;
            down |= pressed;
            up |= !pressed;
        }

        internal static void EndFrame() => down = up = false;

        internal static void Reset()
        {
            held = false;
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}
