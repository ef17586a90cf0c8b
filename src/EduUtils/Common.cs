/*
 * Shared helpers: the face direction enum, an in-place shuffle, a list of a transform's direct
 * children, an inspector marker, and a serializable array wrapper that indexes and enumerates like
 * the array it holds.
 */
using UnityEngine;

namespace EduUtils
{
    public enum FaceLookEnum { FACELOOK_LEFT, FACELOOK_RIGHT }
}

namespace EduUtils.ResourceManagement { }
namespace EduUtils.XMLData { }
namespace EduUtils.Animation { }

namespace EduUtils.Common
{
    public static class ArrayUtils
    {
        /// <summary>
        /// Fisher–Yates shuffle: i walks from the last slot down to 1, swapping each with a random
        /// slot at or below it. Random.Range with ints excludes its max, hence i + 1. For length 3,
        /// slot 2 swaps with 0..2, then slot 1 with 0..1. Arrays of length 0 or 1 are left as they
        /// are.
        /// </summary>
        public static void randomize<T>(ref T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T t = array[i];
                array[i] = array[j];
                array[j] = t;
            }
        }
    }

    public static class TransformExtensions
    {
        public static GameObject[] GetChildrenAsGameObjects(this Transform transform)
        {
            // Direct children only, in transform order; a transform with no children gives an
            // empty array.
            GameObject[] result = new GameObject[transform.childCount];
            for (int i = 0; i < result.Length; i++)
                result[i] = transform.GetChild(i).gameObject;
            return result;
        }
    }

    /// <summary>Inspector marker only.</summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }

    /// <summary>A serializable T[]: one row of a two-dimensional array in the inspector.</summary>
    [System.Serializable]
    public class MultiDimensionalArray<T> : System.Collections.Generic.IEnumerable<T>
    {
        /// <summary>
        /// The indexer, Length and both enumerators all read this field, so assigning a new array
        /// changes what they see.
        /// </summary>
        public T[] values;

        public MultiDimensionalArray(int size)
        {
            values = new T[size];
        }

        public T this[int i]
        {
            get { return values[i]; }
            set { values[i] = value; }
        }

        public int Length
        {
            get { return values.Length; }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // The cast selects the generic enumerator of T[], since the array's own GetEnumerator
            // returns only the non-generic one.
            return ((System.Collections.Generic.IEnumerable<T>)values).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }
}
