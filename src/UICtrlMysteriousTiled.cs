/*
 * Places a grid tile at its row and column, sizes it, and reports its red-packet type to
 * AndroidManager once the data is set.
 */
using UnityEngine;
using ui.framework;

public class UICtrlMysteriousTiled : UICtrlTiled
{
    private int TiledWidth = 105;
    private int TiledGap = 5;

    private int m_Guid;
    private int m_redPacketTypeId;

    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Show();
    }

    public override void RegisterEvents()
    {
        
    }

    public override void UnRegisterEvents()
    {
        
    }

    public override void InitTiledData(TiledDataModel data)
    {
        m_Guid = data.Guid;
        // Each cell steps by width plus gap, 110 units, with a 15-unit nudge, and rows run
        // downward: column 2, row 1 gives (235, -125).
        int x = (TiledWidth + TiledGap) * data.Col + 15;//让其稍微对准
        int y = -(TiledWidth + TiledGap) * data.Row - 15;//让其稍微对准
        View.SelfRectTransform.anchoredPosition = new Vector2(x, y);
        View.SelfRectTransform.sizeDelta = new Vector2(TiledWidth, TiledWidth);
        m_redPacketTypeId = data.GetRedPacketType();

        AndroidManager.OnCrossWordBubbleShow(m_redPacketTypeId);
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlMysteriousTiled>();
        Destroy();
    }
}
