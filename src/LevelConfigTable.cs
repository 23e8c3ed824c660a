/*
 * Builds a table of level records keyed by Level from a byte array. Load hands the bytes to
 * ReadData, which reads a record count and then that many records through one BinaryHelper. Lookup
 * then queries the result, and it needs Load to have run first because m_list is null until then.
 */
using System.Collections.Generic;

public class LevelConfigTable {

    public Dictionary<int, LevelConfigData> m_list { get; protected set; }
    /// <summary>
    /// Returns null instead of throwing when no record has this id.
    /// </summary>
    public LevelConfigData Lookup(int id)
    {
        LevelConfigData config = null;
        m_list.TryGetValue(id, out config);
        return config;
    }

    public void Load(byte[] bytes)
    {
        m_list = ReadData(bytes);
    }

    private Dictionary<int, LevelConfigData> ReadData(byte[] bytes)
    {
        Dictionary<int, LevelConfigData> table = new Dictionary<int, LevelConfigData>();
        using (BinaryHelper helper = new BinaryHelper(bytes))
        {
            // A count of zero yields an empty table.
            int len = helper.ReadInt();
            for (int i = 0; i < len; i++)
            {
                LevelConfigData setting = new LevelConfigData();
                setting.Load(helper);
                // Add throws on a duplicate Level, so two records with the same level fail the
                // whole load.
                table.Add(setting.Level, setting);
            }
        }
        return table;
    }
}
