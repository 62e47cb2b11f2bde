/*
 * Adds emptiness, last-element and removing helpers to lists. None of them checks for an empty
 * list, so Last, Pop, PopFront and PopRand each throw an index error on one.
 */
using System.Collections.Generic;

namespace Utils
{
    public static class ListExtensions
    {
        public static bool Empty<T>(this List<T> list)
        {
            return list.Count == 0;
        }

        public static T Last<T>(this IList<T> list)
        {
            // Works on any IList, arrays included: a count of 3 reads index 2.
            return list[list.Count - 1];
        }

        // Removes and returns the last element.
        public static T Pop<T>(this List<T> list)
        {
            T last = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return last;
        }

        // Removes and returns the first element.
        public static T PopFront<T>(this List<T> list)
        {
            T first = list[0];
            // RemoveAt(0) shifts every remaining element down one place, so the cost grows with
            // the list's length.
            list.RemoveAt(0);
            return first;
        }

        // Removes and returns an element at random.
        public static T PopRand<T>(this List<T> list)
        {
            // Unity's integer Range excludes the upper bound, so the index falls in 0..Count-1.
            int index = UnityEngine.Random.Range(0, list.Count);
            T picked = list[index];
            list.RemoveAt(index);
            return picked;
        }
    }
}
