/// <summary>
/// One row of the audio table, with fields filled from the binary table data.
/// </summary>
public class AudiosTableData : IDataBase
{
    #region Properties

    /// <summary>
    /// id
    /// </summary>
    public int ID { get; protected set; }

    /// <summary>
    /// 音频名
    /// </summary>
    public string Name { get; protected set; }
    
    /// <summary>
    /// 默认音量
    /// </summary>
    public float Volume { get; protected set; }
    
    /// <summary>
    /// 音乐时间限制
    /// </summary>
    public float LimitTime { get; protected set; }
    
    /// <summary>
    /// 音频使用场景
    /// </summary>
    public int UseScene { get; protected set; }

    #endregion
}
