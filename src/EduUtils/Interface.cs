/*
 * Hands a game's end to its host: GenericMainGameScript keeps a set of wrong answers already given
 * and, on die, logs the result, disables itself and passes the result to GameHost.Died listeners.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Interface
{
    public enum ResultState { Completed = 1 }

    public enum ExitCode { WIN = 1 }

    /// <summary>Where a game's end is handed to whoever started it (the player).</summary>
    public static class GameHost
    {
        public static event System.Action<uint> Died;

        internal static void Raise(uint result)
        {
            if (Died != null) Died(result);
        }
    }

    public class GenericMainGameScript<T> : MonoBehaviour
    {
        HashSet<T> _badAnswers = new HashSet<T>();

        public bool IsUniqueBadAnswer(T answer)
        {
            return !_badAnswers.Contains(answer);
        }

        /// <summary>
        /// HashSet.Add returns false for a repeat, so the caller learns whether this wrong answer
        /// is new; IsUniqueBadAnswer asks the same question without recording anything.
        /// </summary>
        public bool RegisterBadAnswer(T answer)
        {
            return _badAnswers.Add(answer);
        }

        public void ResetBadAnswers()
        {
            _badAnswers.Clear();
        }

        public void die(uint result)
        {
            Debug.Log("result " + result);
            // Disabled before listeners run, so this component's Update stops even if a listener
            // throws.
            enabled = false;
            GameHost.Raise(result);
        }
    }

    public static class InterfacePlayList
    {
        public static class ActionList
        {
            public static int currentChapterIndex;
        }
    }
}

namespace EduUtils.Interface.CapitolInterface
{
    public class CapitolInterface : MonoBehaviour
    {
    }
}
