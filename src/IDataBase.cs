/*
 * Reads and writes the public properties of a derived data class, in turn, to and from a
 * BinaryHelper stream. Load and Save walk the same GetProperties() sequence and apply the same
 * type tests. A file written by Save is therefore read back field by field only when the property
 * set and its order match on both sides. Lists of int, float or string go through as one
 * comma-joined string. Properties of any other type are logged and skipped by both methods, so
 * they take no bytes in the stream.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 数据基类
/// </summary>
public abstract class IDataBase
{
    /// <summary>
    /// 以字节流文件读取相应数据
    /// </summary>
    public virtual void Load(BinaryHelper helper)
    {
        // Each property consumes the next value in the stream. Adding, removing or retyping a
        // property shifts every value after it, so files written before such a change no longer
        // line up.
        foreach (PropertyInfo info in this.GetType().GetProperties())
        {
            if (info.PropertyType == typeof(string))
            {
                info.SetValue(this, helper.ReadString(), null);
            }
            else if (info.PropertyType == typeof(int))
            {
                info.SetValue(this, helper.ReadInt(), null);
            }
            else if (info.PropertyType == typeof(float))
            {
                info.SetValue(this, helper.ReadFloat(), null);
            }
            else if (info.PropertyType == typeof(bool))
            {
                info.SetValue(this, helper.ReadBool(), null);
            }
            else if (info.PropertyType == typeof(short))
            {
                // Shorts are read as an int and narrowed, so a value outside the short range wraps
                // on the cast.
                info.SetValue(this, (short)helper.ReadInt(), null);
            }
            //int/float/string 集合
            else if (info.PropertyType == typeof(List<int>))
            {
                // The list arrives as a single string split on commas; for example "4,8,15"
                // becomes a List<int> of three items.
                info.SetValue(this, ConvertorTool.StringToList_Int(helper.ReadString(), ','), null);
            }
            else if (info.PropertyType == typeof(List<float>))
            {
                info.SetValue(this, ConvertorTool.StringToList_Float(helper.ReadString(), ','), null);
            }
            else if (info.PropertyType == typeof(List<string>))
            {
                info.SetValue(this, ConvertorTool.StringToList_String(helper.ReadString(), ','), null);
            }
            else
            {
                // Nothing is read for this property, which keeps the stream aligned with Save's
                // matching skip.
                Debug.Log("不支持的类型：" + info.PropertyType + " " + info.Name);
            }
        }
    }

    /// <summary>
    /// 将相应数据写入字节流文件
    /// </summary>
    public virtual void Save(BinaryHelper helper)
    {
        foreach (PropertyInfo info in this.GetType().GetProperties())
        {
            if (info.PropertyType == typeof(string))
            {
                helper.Write(info.GetValue(this, null) as string);
            }
            else if (info.PropertyType == typeof(int))
            {
                helper.Write((int)info.GetValue(this, null));
            }
            else if (info.PropertyType == typeof(float))
            {
                helper.Write((float)info.GetValue(this, null));
            }
            else if (info.PropertyType == typeof(bool))
            {
                helper.Write((bool)info.GetValue(this, null));
            }
            else if (info.PropertyType == typeof(short))
            {
                helper.Write((short)info.GetValue(this, null));
            }
            //int/float/string 集合
            else if (info.PropertyType == typeof(List<int>))
            {
                // The list is joined with "," into one string so that Load's comma split can
                // rebuild it.
                helper.Write(ConvertorTool.ListToString(info.GetValue(this, null) as List<int>, ","));
            }
            else if (info.PropertyType == typeof(List<float>))
            {
                helper.Write(ConvertorTool.ListToString(info.GetValue(this, null) as List<float>, ","));
            }
            else if (info.PropertyType == typeof(List<string>))
            {
                helper.Write(ConvertorTool.ListToString(info.GetValue(this, null) as List<string>, ","));
            }
            else
            {
                Debug.Log("不支持的类型：" + info.PropertyType + " " + info.Name);
            }
        }
    }
}
