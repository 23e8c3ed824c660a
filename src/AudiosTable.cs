/*
 * Holds audio rows keyed by ID: Load parses table bytes into a new dictionary and Lookup reads
 * from it, so Load must run first.
 */
using System.Collections.Generic;

public class AudiosTable
{
    #region Properties

    public Dictionary<int, AudiosTableData> m_list { get; protected set; }

    #endregion

    #region Open methods

    /// <summary>
    /// 查表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AudiosTableData Lookup(int id)
    {
        AudiosTableData retVal = null;
        // An unknown ID leaves retVal null, so callers get null rather than an exception.
        m_list.TryGetValue(id, out retVal);
        return retVal;
    }

    /// <summary>
    /// 加载表信息
    /// </summary>
    /// <param name="bytes"></param>
    public void Load(byte[] bytes)
    {
        m_list = ReadData(bytes);
    }

    #endregion

    private Dictionary<int, AudiosTableData> ReadData(byte[] bytes)
    {
        Dictionary<int, AudiosTableData> ret = new Dictionary<int, AudiosTableData>();
        using (var helper = new BinaryHelper(bytes))
        {
            // The layout is an int row count followed by that many rows, each read by the row's
            // own Load. Add throws on a duplicate ID, which leaves m_list unchanged.
            int count = helper.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                var elem = new AudiosTableData();
                elem.Load(helper);
                ret.Add(elem.ID, elem);
            }
        }
        return ret;
    }
}
