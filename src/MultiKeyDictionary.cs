/*
 * A two-level dictionary: an outer key selects an inner dictionary, and an inner key selects the
 * value.
 */
using System.Collections.Generic;


/// <summary>
/// 具有两个Key的字典
/// </summary>
/// <typeparam name="T1">key1类型</typeparam>
/// <typeparam name="T2">key2类型</typeparam>
/// <typeparam name="T3">value类型</typeparam>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Hides the base indexer. Reading a missing outer key creates and stores an empty inner
    /// dictionary, so lookups never return null but do grow the outer dictionary.
    /// </summary>
    public new Dictionary<T2,T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> val;
            this.TryGetValue(key, out val);
            return val;
        }
    }

    /// <summary>
    /// Checks both keys without the indexer, so a miss adds no empty inner dictionary.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> val;
        this.TryGetValue(key1, out val);
        if (val == null)
            return false;
        return val.ContainsKey(key2);
    }
}
