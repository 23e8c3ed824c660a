/*
 * Defines the icon table. IconTableData reads one row from a BinaryHelper, and IconTable reads a
 * row count then that many rows into a dictionary keyed by ID. Lookup returns null for unknown
 * IDs. The two sprite getters load the normal or light sprite through ResourceManager, returning
 * null when the row or a required name is missing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表子元素
/// </summary>
public class IconTableData : IDataBase
{
    #region Properties

    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; protected set; }

    /// <summary>
    /// 图集名
    /// </summary>
    public string AtlasName { get; protected set; }

    /// <summary>
    /// 图片名
    /// </summary>
    public string IconName { get; protected set; }

    /// <summary>
    /// 亮色图集名
    /// </summary>
    public string IconLightAtlasName { get; protected set; }

    /// <summary>
    /// 亮色图片名
    /// </summary>
    public string IconLightName { get; protected set; }

    #endregion

    /// <summary>
    /// Read order must match the byte layout: one int ID, then four strings (atlas, icon, light
    /// atlas, light icon). Reading out of order shifts every later row.
    /// </summary>
    public override void Load(BinaryHelper helper)
    {
        ID = helper.ReadInt();
        AtlasName = helper.ReadString();
        IconName = helper.ReadString();
        IconLightAtlasName = helper.ReadString();
        IconLightName = helper.ReadString();
    }
}

public class IconTable
{
    /// <summary>
    /// 表数据列表
    /// </summary>
    public Dictionary<int, IconTableData> m_list { get; protected set; }

    /// <summary>
    /// 读表数据
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    private Dictionary<int, IconTableData> ReadData(byte[] bytes)
    {
        Dictionary<int, IconTableData> ret = new Dictionary<int, IconTableData>();
        using (var helper = new BinaryHelper(bytes))
        {
            int count = helper.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                var elem = new IconTableData();
                elem.Load(helper);
                // Add throws on a duplicate ID, so one repeated ID aborts the whole read and Load
                // leaves m_list at its previous value.
                ret.Add(elem.ID, elem);
            }
        }
        return ret;
    }

    /// <summary>
    /// 加载配置表
    /// </summary>
    /// <param name="bytes"></param>
    public void Load(byte[] bytes)
    {
        m_list = ReadData(bytes);
    }

    /// <summary>
    /// 查表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public IconTableData Lookup(int id)
    {
        IconTableData retVal;
        // m_list must have been set by Load; an unknown ID leaves retVal at its default of null.
        m_list.TryGetValue(id, out retVal);
        return retVal;
    }

    /// <summary>
    /// 获取正常的图标,灰图
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Sprite GetIcon(int id)
    {
        IconTableData data = Lookup(id);
        // Unlike GetLightIcon, only the icon name is checked here; AtlasName is passed to
        // LoadSprite as it is.
        if (data == null || string.IsNullOrEmpty(data.IconName))
            return null;
        return ResourceManager.Instance.LoadSprite(data.AtlasName, data.IconName);
    }

    /// <summary>
    /// 获取亮色的图标
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Sprite GetLightIcon(int id)
    {
        IconTableData data = Lookup(id);
        if (data == null || string.IsNullOrEmpty(data.IconLightName) || string.IsNullOrEmpty(data.IconLightAtlasName))
            return null;
        return ResourceManager.Instance.LoadSprite(data.IconLightAtlasName, data.IconLightName);
    }
}
