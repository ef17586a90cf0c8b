/*
 * Random draws from an integer pool without repeats. RandomRule holds the pool min..max, the
 * blocked numbers and the last draw. Randomizer picks from what is free and blocks the pick. When
 * nothing is left, it either throws or, with refill, clears the blocks and starts over.
 * TimeCalculator turns a distance into a duration at one fixed speed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>The pool min..max (both included) and which of its numbers are blocked.</summary>
    public class RandomRule
    {
        int _min, _max, _lastBlock;
        HashSet<int> _blocked = new HashSet<int>();

        public RandomRule(int min, int max)
        {
            _min = min;
            _max = max;
        }

        /// <summary>
        /// Builds the free list anew on each call; min above max gives an empty list.
        /// </summary>
        internal List<int> Free()
        {
            List<int> free = new List<int>();
            for (int i = _min; i <= _max; i++)
                if (!_blocked.Contains(i)) free.Add(i);
            return free;
        }

        internal void SetLast(int n)
        {
            // Before any draw _lastBlock is 0, the same value a real draw of 0 leaves.
            _lastBlock = n;
        }

        public bool hasNumbersLeft() { return getNumbersLeft() > 0; }

        public int getNumbersLeft() { return Free().Count; }

        public int getLastBlock() { return _lastBlock; }

        public void addBlock(int n) { _blocked.Add(n); }

        public void Reset() { _blocked.Clear(); }
    }

    /// <summary>Draws numbers of a pool at random, each at most once until the pool is reset.</summary>
    public class Randomizer
    {
        public RandomRule randomRule;
        bool _refill;

        /// <summary>
        /// The pool is the indices 0..Length-1 of the array, not the items themselves; an empty
        /// array gives 0..-1, an empty pool.
        /// </summary>
        public Randomizer(System.Array items, bool refill = false) : this(0, items.Length - 1, refill)
        {
        }

        public Randomizer(int min, int max, bool refill = false)
        {
            randomRule = new RandomRule(min, max);
            _refill = refill;
        }

        /// <summary>
        /// With block false, the number is recorded as last but stays free, so it can come again.
        /// For example, pool 0..2 with 0 and 2 blocked leaves [1], so 1 is returned and blocked.
        /// The next call then throws, or with refill resets and draws from all three.
        /// </summary>
        public int getRandom(bool block = true)
        {
            List<int> free = randomRule.Free();
            if (free.Count == 0)
            {
                if (!_refill) throw new System.InvalidOperationException("Randomizer: no numbers left");
                randomRule.Reset();
                free = randomRule.Free();
            }
            int n = free[Random.Range(0, free.Count)];
            if (block) randomRule.addBlock(n);
            randomRule.SetLast(n);
            return n;
        }
    }

    /// <summary>Times moves so that every move keeps one speed: distance per time.</summary>
    public class TimeCalculator
    {
        float _distance, _time;

        public TimeCalculator(float distance, float time)
        {
            _distance = distance;
            _time = time;
        }

        public float calcTime(Vector3 from, Vector3 to)
        {
            // Time scales with distance: built with distance 2 and time 1, a move of 6 units takes
            // 3 s.
            return Vector3.Distance(from, to) / _distance * _time;
        }
    }
}
