/*
 * Shows one child of its object at a time and reports changes through CurrentChildChanged. The
 * child array is read once, on first use, and cached, so children added or removed later are not
 * seen. Reading children, CurrentChildIndex or CurrentChild before any index is set activates
 * child 0 and hides the rest, without raising the event.
 */
using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows one of its direct children at a time. The children are taken when first needed;
    /// until an index is set, the first use shows child 0 alone.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public event System.Action<ObjectSequence, uint> CurrentChildChanged;

        GameObject[] _children;
        uint _index;
        bool _shown;

        public GameObject[] children
        {
            get
            {
                if (_children == null)
                {
                    _children = new GameObject[transform.childCount];
                    for (int i = 0; i < _children.Length; i++)
                        _children[i] = transform.GetChild(i).gameObject;
                    // _children is already assigned at this point, so Show's own reads of children
                    // return at once instead of coming back into this branch.
                    if (!_shown) Show(0);
                }
                return _children;
            }
        }

        public uint CurrentChildIndex
        {
            get
            {
                if (!_shown) Show(0);
                return _index;
            }
        }

        public GameObject CurrentChild
        {
            get { return children[(int)CurrentChildIndex]; }
        }

        public void setCurrentChildIndex(int index)
        {
            // A negative int casts to a very large uint that matches no child, so every child is
            // hidden.
            setCurrentChildIndex((uint)index);
        }

        /// <summary>
        /// Shows first and raises after, so listeners already see the new child active. The event
        /// fires even when the index is unchanged.
        /// </summary>
        public void setCurrentChildIndex(uint index)
        {
            Show(index);
            if (CurrentChildChanged != null) CurrentChildChanged(this, index);
        }

        public void setRandomCurrentChildIndex()
        {
            // The int Random.Range excludes its max, so any index from 0 to Length - 1 can come
            // out, the current one included.
            setCurrentChildIndex(Random.Range(0, children.Length));
        }

        void Show(uint index)
        {
            _shown = true;
            _index = index;
            for (int i = 0; i < children.Length; i++)
                children[i].SetActive(i == index);
        }
    }
}
