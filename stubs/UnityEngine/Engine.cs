// Engine stand-in (UnityEngine): not Unity; the host's frame loop, messages, copies and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameDelta = 0.02f;

        public static TextWriter Out { get; set; } = Console.Out;

        internal class Pending
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static long frame;
        internal static double now;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Live root objects, oldest first.
        public static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && g.tr.p == null).ToArray();

        // As loading another scene: every object goes at once, without messages.
        public static void Reset()
        {
            foreach (GameObject g in objects)
                g.destroyed = true;
            foreach (Component c in comps)
            {
                c.on = false;
                c.destroyed = true;
            }
            foreach (Coroutine co in routines)
                co.done = true;
            objects.Clear();
            comps.Clear();
            doomed.Clear();
            invokes.Clear();
            routines.Clear();
            frame = 0;
            now = Time.time = 0;
            Time.deltaTime = FrameDelta;
            Input.Reset();
            Cursor.Reset();
        }

        public static void Step()
        {
            // Every frame lasts exactly FrameDelta and runs FixedUpdate and the physics step once;
            // Unity may run them zero or several times a frame and measures frame time.
            frame++;
            now = Math.Round(frame * (double)FrameDelta, 6);
            Time.time = (float)now;
            Time.deltaTime = FrameDelta;
            foreach (Component c in comps.ToArray())
                if (c.on && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            Phase("FixedUpdate");
            Physics2D.Step(FrameDelta);
            Phase("Update");
            foreach (Pending i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || now + 1e-5 < i.at)
                    continue;
                if (i.rate > 0 && i.owner)
                    i.at += i.rate;
                else
                    invokes.Remove(i);
                if (i.owner)
                    Send(i.owner, i.method);
            }
            Resume(false);
            Phase("LateUpdate");
            Resume(true);
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                if (o.destroyed)
                    continue;
                if (o is GameObject g)
                {
                    g.tr.p?.kids.Remove(g.tr);
                    Kill(g);
                }
                else if (o is Component c)
                {
                    Off(c);
                    c.go.comps.Remove(c);
                }
                else
                    o.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            Input.EndFrame();
        }

        static void Phase(string message)
        {
            foreach (Component c in comps.ToArray())
                if (c.on && c.started)
                    Send(c, message);
        }

        static void Kill(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                Off(c);
            g.destroyed = true;
            foreach (Transform t in g.tr.kids.ToArray())
                Kill(t.go);
        }

        /// <summary>
        /// Sends only OnDisable: OnDestroy, which Unity sends to every destroyed script, is never
        /// called here.
        /// </summary>
        static void Off(Component c)
        {
            if (c.on)
            {
                c.on = false;
                Send(c, "OnDisable");
            }
            c.destroyed = true;
        }

        // Resumes due coroutines: those waiting for the frame's end, or the others.
        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                    co.done = true;
                else if (endOfFrame ? frame >= co.frame : frame > co.frame && now + 1e-5 >= co.at)
                    Run(co);
            }
            routines.RemoveAll(co => co.done);
        }

        internal static void Run(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frame;
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, a Coroutine
            // included, waits one frame here; Unity waits for a yielded Coroutine to finish.
            co.at = now + ((co.wait as WaitForSeconds)?.seconds ?? 0);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in routines)
                if ((object)co.owner == owner)
                    co.done = true;
        }

        internal static void Refresh(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
                c.Sync();
            foreach (Transform t in g.tr.kids.ToArray())
                Refresh(t.go);
        }

        // Calls the method of that name declared nearest to the component's own class, if any.
        internal static void Send(Component c, string message, object arg = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message);
                methods[(type, message)] = m;
            }
            // DoNotWrapExceptions lets a script's exception escape Step and end the frame early;
            // Unity logs it and goes on with the other scripts.
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        // Instantiate: copies the original's whole object with its children and components.
        internal static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject from = original as GameObject ?? (original as Component).go;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Object> all = new List<Object>();
            Collect(from, map, all);
            foreach (Object o in all)
                CopyFields(o, map[o], map);
            GameObject root = (GameObject)map[from];
            root.tr.p = null;
            root.name += "(Clone)";
            foreach (Object o in all)
            {
                if (map[o] is GameObject g)
                    objects.Add(g);
                else if (map[o] is Component c)
                {
                    c.awoken = c.started = c.on = false;
                    comps.Add(c);
                }
            }
            if (place)
            {
                root.tr.localPosition = position;
                root.tr.localRotation = rotation;
            }
            Refresh(root);
            return (T)map[original];
        }

        static void Collect(GameObject g, Dictionary<object, object> map, List<Object> all)
        {
            foreach (Object o in g.comps.Prepend<Object>(g))
            {
                map[o] = RuntimeHelpers.GetUninitializedObject(o.GetType());
                all.Add(o);
            }
            foreach (Transform t in g.tr.kids)
                Collect(t.go, map, all);
        }

        /// <summary>
        /// Copies every field, private and unserialized ones too; Unity's Instantiate copies only
        /// serialized fields.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Copy(f.GetValue(from), map));
        }

        // Objects of the copied hierarchy map to their copies; arrays, lists and [Serializable]
        // classes of the game are copied deep; events are dropped; the rest is shared.
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Delegate)
                return null;
            if (map.TryGetValue(v, out object done))
                return done;
            Type t = v.GetType();
            if (v is Array a && t.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Copy(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object e in (IList)v)
                    copy.Add(Copy(e, map));
                return copy;
            }
            if (v is Object || !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true)
                return v;
            object c = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = c;
            CopyFields(v, c, map);
            return c;
        }
    }
}
