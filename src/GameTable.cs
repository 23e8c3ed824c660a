/*
 * Keeps loaded game tables in static properties and fills them. AsyncLoadTable is a coroutine that
 * loads the icon table, then the audio table, skipping any already loaded. It steps
 * ResourceManager's asset iterator by hand and shares one AsyncLoadBundleData for both loads. It
 * ends by marking that data finished and notifying GameTableLoadFinish. ReloadTable rereads the
 * existing tables synchronously.
 */
using System.Collections;
using UnityEngine;

public class GameTable
{
    public static AudiosTable AudiosTableAsset { get; set; }

    public static IconTable IconTableAsset { get; set; }
    public static LevelConfigTable LevelConfigTableAsset { get; set; }

    public static IEnumerator AsyncLoadTable(AsyncLoadBundleData loaddata)
    {
        if (IconTableAsset == null)
        {
            loaddata.Reset();
            var iter = ResourceManager.Instance.AsyncLoadAsset<TextAsset>(ResourceType.Table, "IconTable", loaddata);
            // The inner iterator is advanced here instead of being yielded to directly, so the
            // loop can stop as soon as loaddata.IsFinished is set and then read retObj. The Reset
            // before each load keeps the previous finished flag from ending this loop at once.
            while (true)
            {
                iter.MoveNext();
                if (loaddata.IsFinished)
                    break;
                yield return iter.Current;
            }
            TextAsset textAsset = (loaddata.retObj as TextAsset);
            IconTableAsset = new IconTable();
            IconTableAsset.Load(textAsset.bytes);
        }

        if (AudiosTableAsset == null)
        {
            loaddata.Reset();
            var iter = ResourceManager.Instance.AsyncLoadAsset<TextAsset>(ResourceType.Table, "AudiosTable", loaddata);
            while (true)
            {
                iter.MoveNext();
                if (loaddata.IsFinished)
                    break;
                yield return iter.Current;
            }
            TextAsset textAsset = (loaddata.retObj as TextAsset);
            AudiosTableAsset = new AudiosTable();
            AudiosTableAsset.Load(textAsset.bytes);
        }
        
        // After both tables, one frame passes before IsFinished is set true, so a caller waiting
        // on loaddata sees it finish even when both tables were already loaded.
        loaddata.Reset();

        yield return null;

        loaddata.IsFinished = true;

        EventDispatcher.Notify("GameTableLoadFinish");
    }

    /// <summary>
    /// 重表(多次退回首页时)
    /// </summary>
    public static void ReloadTable()
    {
        // Only tables already created are reloaded, and each Load replaces that table's
        // dictionary. UnloadResource runs last, after both loads have read their bytes.
        if (IconTableAsset != null)
        {
            var textAsset = ResourceManager.Instance.LoadAsset<TextAsset>(ResourceType.Table, "IconTable");
            IconTableAsset.Load(textAsset.bytes);
        }

        if (AudiosTableAsset != null)
        {
            var textAsset = ResourceManager.Instance.LoadAsset<TextAsset>(ResourceType.Table, "AudiosTable");
            AudiosTableAsset.Load(textAsset.bytes);
        }
        
        ResourceManager.Instance.UnloadResource();
    }
}
