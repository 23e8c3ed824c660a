using UnityEngine;
using ui.framework;


/// <summary>
/// Parameters for the guide overlay, passed to UICtrlGuide.Open.
/// </summary>
public class GuideData : UIDataBase
{
    /// <summary>
    /// 引导对象
    /// </summary>
    public GameObject Guide_Object;

    /// <summary>
    /// 引导内容
    /// </summary>
    public string Tips_Content;

    /// <summary>
    /// 引导框显示位置，1表示上方，0表示下方
    /// </summary>
    public int Tips_Position;

    /// <summary>
    /// 引导框与对象的距离
    /// </summary>
    public float Tips_Distance;

    /// <summary>
    /// 接口实现
    /// </summary>
    public override void Reset()
    {
        
    }
}
