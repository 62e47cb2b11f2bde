/*
 * Dictionary keyed by range starts: a missing key reads the value of the largest smaller key, so
 * with keys 0 and 10, key 7 reads the value at 0.
 */
using System.Collections.Generic;

public class RangeDictionary<TValue> : Dictionary<int, TValue>
{

    public TValue this[int key]
    {
        get
        {
            if (ContainsKey(key))
                return base[key];
            else
            {
                int nearest = int.MinValue;
                foreach (int k in Keys)
                {
                    if (k > nearest && k < key)
                        nearest = k;
                }
                // Below all keys, returns default unless int.MinValue itself is a key.
                return ContainsKey(nearest) ? base[nearest] : default(TValue);
            }
        }
        set
        {
            base[key] = value;
        }
    }

    public bool IsStartOfRange(int i)
    {
        return ContainsKey(i);
    }
}
