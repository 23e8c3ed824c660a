/*
 * Converts separator-joined table fields to typed lists and back. The int and float parsers both
 * split through StringToList_String, so each inherits its empty-string rule. ListToString is their
 * reverse and formats with the invariant culture, as they parse with it.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Turns the tables' joined strings into lists and back; an empty string is an empty list.
/// </summary>
public class ConvertorTool
{
    public static List<int> StringToList_Int(string str, char separator)
    {
        List<int> ret = new List<int>();
        foreach (string item in StringToList_String(str, separator))
        {
            // "1,2,3" with ',' gives [1, 2, 3]. An item that is not a number throws
            // FormatException, and so does the empty item from "1,,2".
            ret.Add(int.Parse(item, CultureInfo.InvariantCulture));
        }
        return ret;
    }

    public static List<float> StringToList_Float(string str, char separator)
    {
        List<float> ret = new List<float>();
        foreach (string item in StringToList_String(str, separator))
        {
            ret.Add(float.Parse(item, CultureInfo.InvariantCulture));
        }
        return ret;
    }

    public static List<string> StringToList_String(string str, char separator)
    {
        // Without this, Split would turn "" into a list holding one empty string.
        if (string.IsNullOrEmpty(str))
        {
            return new List<string>();
        }
        return new List<string>(str.Split(separator));
    }

    /// <summary>
    /// A null list gives an empty string.
    /// </summary>
    public static string ListToString<T>(List<T> list, string separator)
    {
        if (list == null)
        {
            return string.Empty;
        }
        List<string> items = new List<string>();
        foreach (T item in list)
        {
            // The invariant culture writes 1.5 as "1.5", which StringToList_Float reads back the
            // same on any machine.
            items.Add(string.Format(CultureInfo.InvariantCulture, "{0}", item));
        }
        return string.Join(separator, items);
    }
}
