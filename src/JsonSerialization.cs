/*
 * Lets Unity's serializer handle a dictionary by mirroring it into parallel key and value lists.
 * OnBeforeSerialize copies the dictionary into the lists, and OnAfterDeserialize rebuilds the
 * dictionary from them pairwise.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 序列化字典
/// </summary>
public class JsonSerialization<TK, TV> : ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TK> keys;
    [SerializeField]
    private List<TV> values;

    /// <summary>
    /// Not serialized itself; it exists only through the constructor or OnAfterDeserialize.
    /// </summary>
    private Dictionary<TK, TV> datas;

    /// <summary>
    /// 转为字典对象
    /// </summary>
    public Dictionary<TK, TV> ToDic()
    {
        return datas;
    }

    /// <summary>
    /// 字典转序列化
    /// </summary>
    public JsonSerialization(Dictionary<TK, TV> dic)
    {
        datas = dic;
    }

    /// <summary>
    /// Unity序列化前回调
    /// </summary>
    public void OnBeforeSerialize()
    {
        keys = new List<TK>(datas.Keys);
        values = new List<TV>(datas.Values);
    }

    /// <summary>
    /// Unity反序列化后回调
    /// </summary>
    public void OnAfterDeserialize()
    {
        // Pairs are matched by index up to the shorter list, so surplus keys or values are
        // dropped. A repeated key makes Add throw.
        int count = Mathf.Min(keys.Count, values.Count);
        datas = new Dictionary<TK, TV>(count);
        for (int i = 0; i < count; ++i)
        {
            datas.Add(keys[i], values[i]);
        }
    }
}
