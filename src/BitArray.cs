/*
 * Stores one flag per skin as single bits packed into 32-bit words, in order to save favourites.
 * Bit n lives in word n/32. Calls that reach past the stored words read as false and are ignored
 * on write.
 */
using System;

/// <summary>
///   <para>用于收藏皮肤保存</para>
/// </summary>
[Serializable]
public class BitArray
{
    /// <summary>
    /// Number of words that get and Set may touch. It is zero when the array was built from null.
    /// </summary>
    private int m_size; // 长度
    public uint[] m_array;

    // 初始化
    public BitArray(uint def, int size = 1)
    {
        m_size = size;
        m_array = new uint[size];
        for (int i = 0; i < m_array.Length; i++)
        {
            m_array[i] = def;
        }
    }

    // 直接赋值
    public BitArray(uint[] def)
    {
        m_size = def != null ? def.Length : 0;
        m_array = def;
    }

    // 获得指定皮肤的收藏情况
    public bool get(int bits)
    {
        // The word index comes from integer division, and the shift amount is masked by C# to its
        // low five bits. For example, bits = 37 gives pos 1 and tests bit 5 of m_array[1].
        var pos = bits / 32;
        if (pos >= m_size)
        { return false; }

        if ((m_array[pos] & (1u << bits)) >> bits == 1)
        { return true; }

        return false;
    }

    // 设置指定皮肤的收藏情况
    public void Set(bool flag, int bits)
    {
        var pos = bits / 32;
        if (pos >= m_size)
        { return; }

        if (flag)
        {
            m_array[pos] = m_array[pos] | (uint)(1 << bits);
        }
        else
        {
            m_array[pos] = m_array[pos] & (uint)(~(1 << bits));
        }
    }

    // 拷贝数据
    public void Copy(BitArray bit)
    {
        // Takes the other instance's array reference rather than its contents, so later Set calls
        // on either instance show up in both.
        m_array = bit.m_array;
        m_size = bit.m_size;
    }
}
