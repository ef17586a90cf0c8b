/*
 * Mouse and collider events for game objects. MouseEventProccessor is a single object, created on
 * first use by any MouseEventTarget's Awake. Each frame it finds the collider under the pointer
 * and collects the nearest MouseEventSystem and SequenceMouseEvent on it or its parents. It raises
 * enter, over and exit (when enabled), then down, up and click on those targets, which forward
 * them to their own C# events. ColliderEventSystem forwards 2D trigger and collision enters as
 * events.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// MOUSE_DOWN is another name for DOWN with the same value, so the two compare equal and cannot
    /// both be cases in one switch.
    /// </summary>
    public enum MouseEventType { DOWN, MOUSE_DOWN = DOWN, UP, CLICK, ENTER, OVER, EXIT }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T c = gameObject.GetComponent<T>();
            // The != goes through Unity's object comparison, so a destroyed component counts as
            // missing and a new one is added.
            return c != null ? c : gameObject.AddComponent<T>();
        }
    }

    /// <summary>What the processor raises mouse events on; it makes sure a processor exists.</summary>
    public abstract class MouseEventTarget : MonoBehaviour
    {
        void Awake()
        {
            // Reading Instance is enough to create the processor the first time, so any target in
            // the scene turns mouse handling on.
            _ = MouseEventProccessor.Instance;
        }

        internal abstract void Raise(MouseEventType type);
    }

    /// <summary>Mouse events for its own object (the target is that object).</summary>
    public class MouseEventSystem : MouseEventTarget
    {
        public event System.Action<GameObject, MouseEventType> MouseEvent;

        internal override void Raise(MouseEventType type)
        {
            if (MouseEvent != null) MouseEvent(gameObject, type);
        }
    }

    /// <summary>Mouse events for an ObjectSequence's object, with the sequence as target.</summary>
    public class SequenceMouseEvent : MouseEventTarget
    {
        public event System.Action<ObjectSequence, MouseEventType> MouseEvent;

        internal override void Raise(MouseEventType type)
        {
            // GetComponent runs on each raise; with no ObjectSequence on the object, listeners
            // receive null.
            if (MouseEvent != null) MouseEvent(GetComponent<ObjectSequence>(), type);
        }
    }

    /// <summary>
    /// Each frame finds the collider under the pointer and raises events on the nearest
    /// MouseEventSystem and the nearest SequenceMouseEvent found on that object or its parents.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        static MouseEventProccessor _instance;

        public bool captureMouseMouveEvents;

        List<MouseEventTarget> _over = new List<MouseEventTarget>();
        List<MouseEventTarget> _down = new List<MouseEventTarget>();

        public static MouseEventProccessor Instance
        {
            get
            {
                // Unity's == also treats a destroyed processor as null, so a new one is made after
                // the old object is gone.
                if (_instance == null)
                    _instance = new GameObject("MouseEventProccessor").AddComponent<MouseEventProccessor>();
                return _instance;
            }
        }

        void Update()
        {
            // The point converts to a Vector2 for the raycast, dropping z. A zero direction makes
            // the cast a point test that returns the collider at that spot, or none.
            Vector3 point = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
            List<MouseEventTarget> now = TargetsAt(Physics2D.Raycast(point, Vector2.zero).collider);

            // With this off, no enter, over or exit events are raised, but _over is still updated
            // below. Turning it on while the pointer rests on a target therefore gives OVER, not
            // ENTER, on the first frame.
            if (captureMouseMouveEvents)
            {
                // Exits go out before enters and overs, and the null check skips targets destroyed
                // since the last frame.
                foreach (MouseEventTarget t in _over)
                    if (t != null && !now.Contains(t)) t.Raise(MouseEventType.EXIT);
                foreach (MouseEventTarget t in now)
                    t.Raise(_over.Contains(t) ? MouseEventType.OVER : MouseEventType.ENTER);
            }
            _over = now;

            // If press and release fall in the same frame, DOWN runs first and sets _down, so the
            // same frame then raises UP and CLICK.
            if (Input.GetMouseButtonDown(0))
            {
                foreach (MouseEventTarget t in now) t.Raise(MouseEventType.DOWN);
                _down = now;
            }
            if (Input.GetMouseButtonUp(0))
            {
                foreach (MouseEventTarget t in now)
                {
                    t.Raise(MouseEventType.UP);
                    // CLICK needs the same target under the pointer at both press and release. For
                    // example, pressing on A and releasing on B gives B an UP only, and A gets
                    // nothing.
                    if (_down.Contains(t)) t.Raise(MouseEventType.CLICK);
                }
                // Cleared on every release, so a later release without a fresh press cannot click.
                _down = new List<MouseEventTarget>();
            }
        }

        static List<MouseEventTarget> TargetsAt(Collider2D hit)
        {
            List<MouseEventTarget> targets = new List<MouseEventTarget>();
            // No collider under the pointer gives an empty list, which makes everything in _over
            // receive EXIT.
            if (hit == null) return targets;
            MouseEventSystem mes = null;
            SequenceMouseEvent sme = null;
            // Walks from the hit object up through every parent, and each kind keeps the first
            // (nearest) one found. At most two targets come back, with MouseEventSystem first.
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                if (mes == null) mes = t.GetComponent<MouseEventSystem>();
                if (sme == null) sme = t.GetComponent<SequenceMouseEvent>();
            }
            if (mes != null) targets.Add(mes);
            if (sme != null) targets.Add(sme);
            return targets;
        }
    }

    /// <summary>Passes on its object's 2D trigger and collision enters.</summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event System.Action<ColliderEventSystem, Collider2D> TriggerEntered;
        public event System.Action<ColliderEventSystem, Collider2D> ColliderEntered;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (TriggerEntered != null) TriggerEntered(this, other);
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // Only the other collider is passed on; the contact data in the Collision2D is
            // dropped.
            if (ColliderEntered != null) ColliderEntered(this, collision.collider);
        }
    }
}
