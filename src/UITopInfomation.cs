/*
 * Holds the top bar's layout choice: TypeEnum selects Home or Game positions, and Reset returns it
 * to Home.
 */
using UnityEngine;

using Core;
using ui.framework;

public class UITopInfomation : UIDataBase
{
    private TopInfomationTypeEnum m_typeEnum;
    public TopInfomationTypeEnum TypeEnum
    {
        get { return m_typeEnum; }
        set { m_typeEnum = value; }
    }

    public override void Reset()
    {
        this.m_typeEnum = TopInfomationTypeEnum.Home;
    }
}
