/*
 * Data type with no fields; its Reset has nothing to clear.
 */
using UnityEngine;
using ui.framework;

public class UIHome : UIDataBase
{
    /// <summary>
    /// 接口实现
    /// </summary>
    public override void Reset()
    {
        
    }
}
