/*
 * Produces a shuffled copy of a list by moving one random element at a time from a working copy
 * into the result, so the input list keeps its order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Casino_BlackJack {
    public static class Shuffler
    {
        public static List<T> ShuffleList<T>(List<T> list)
        {
            List<T> buffer = new List<T>(list);
            List<T> retVal = new List<T>();
            while (buffer.Count > 0)
            {
                // Range with int arguments excludes the upper bound, so i is always a valid index
                // into the shrinking buffer.
                int i = UnityEngine.Random.Range(0, buffer.Count);
                T item = buffer[i];

                retVal.Add(item);
                buffer.RemoveAt(i);
            }
            return retVal;
        }
    }
}
