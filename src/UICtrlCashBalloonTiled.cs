/*
 * Controls one grid tile for a cash red-packet prop. InitTiledData places and sizes the tile from
 * its row and column, then reports successful creation to AndroidManager; clicking the tile
 * reports the click and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using ui.framework;

public class UICtrlCashBalloonTiled : UICtrlTiled
{
    private int TiledWidth = 105;
    private int TiledGap = 5;

    private int m_Guid;
    private bool IsCashBalloon;
    
    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Show();
    }

    public override void RegisterEvents()
    {
        AddUIEvent(View.CashBalloonObj, OnClickTiled, "onClick");
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.CashBalloonObj, OnClickTiled, "onClick");
    }

    private void OnClickTiled(GameObject obj)
    {
        AndroidManager.OnClickRedPacketProp();
        Hide();
    }

    public override void InitTiledData(TiledDataModel data)
    {
        // Guid and the cash flag are kept from the tile data.
        m_Guid = data.Guid;
        IsCashBalloon = data.IsCashRedPacket;
        // 每格设置大小以及位置.
        // 预先设置考虑格子的间隔.
        int xPos = (TiledWidth + TiledGap) * data.Col + 15;
        int yPos = -(TiledWidth + TiledGap) * data.Row - 15;
        View.SelfRectTransform.anchoredPosition = new Vector2(xPos, yPos);
        View.SelfRectTransform.sizeDelta = new Vector2(TiledWidth, TiledWidth);

        // 创建成功.
        AndroidManager.OnCreateRedPacketPropSuccess();
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        base.Destroy(true);
    }
}
