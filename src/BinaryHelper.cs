using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the tables' binary format: little-endian ints and floats, bools as one byte,
/// strings as UTF-8 with a length prefix. A table is its row count followed by the rows.
/// </summary>
public class BinaryHelper : IDisposable
{
    private MemoryStream m_stream;
    private BinaryReader m_reader;
    private BinaryWriter m_writer;

    /// <summary>
    /// For writing; GetBytes gives what was written.
    /// </summary>
    public BinaryHelper()
    {
        m_stream = new MemoryStream();
        m_writer = new BinaryWriter(m_stream, Encoding.UTF8);
    }

    public BinaryHelper(byte[] bytes)
    {
        m_stream = new MemoryStream(bytes);
        m_reader = new BinaryReader(m_stream, Encoding.UTF8);
    }

    public int ReadInt()
    {
        return m_reader.ReadInt32();
    }

    public float ReadFloat()
    {
        return m_reader.ReadSingle();
    }

    public string ReadString()
    {
        return m_reader.ReadString();
    }

    public bool ReadBool()
    {
        return m_reader.ReadBoolean();
    }

    public void Write(string value)
    {
        m_writer.Write(value ?? string.Empty);
    }

    public void Write(int value)
    {
        m_writer.Write(value);
    }

    public void Write(float value)
    {
        m_writer.Write(value);
    }

    public void Write(bool value)
    {
        m_writer.Write(value);
    }

    public byte[] GetBytes()
    {
        m_writer.Flush();
        return m_stream.ToArray();
    }

    public void Dispose()
    {
        m_stream.Dispose();
    }
}
