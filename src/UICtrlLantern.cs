/*
 * Floats a clickable lantern from below the screen to above it. Open computes the path and stays
 * hidden until OnRefreshLantern arrives, after which ShowLantern reports creation and Refresh
 * restarts the motion. Each tick moves it straight up with a sine sway, and it hides on reaching
 * the target or on a click, reporting either one to AndroidManager.
 */
using ui.framework;
using UnityEngine;

public class UICtrlLantern : UICtrlBase<UIViewLantern>
{
    private bool m_isMove = false;
    private Vector2 m_startPos;
    private Vector2 m_targetPos;
    private Vector2 m_Direct;
    private float m_Timer;
    private float m_xOffPrecent = 0.2f;
    private float SPEED = 180;
    const float X_OFF = 1.5f;

    public override void Open(UIDataBase data)
    {
        InitPos();
        RegisterEvents();
        Hide();
    }

    /// <summary>
    /// The start is half the lantern's height below the bottom edge and the target the same
    /// distance above the top edge, both shifted left by 20% of half the width. E.g. height 1920,
    /// width 1080 and lantern 200 give a start of (-108, -1060) and a target of (-108, 1060).
    /// </summary>
    private void InitPos()
    {
        var heigth = View.MainRoot_Trans.rect.height;
        var width = View.MainRoot_Trans.rect.width;
        var balloonHeight = View.SelfRect.sizeDelta.y;
        var startYOff = -heigth / 2 - balloonHeight / 2;
        var startXOff = -(width / 2 * m_xOffPrecent);
        m_startPos = new Vector2(startXOff, startYOff);
        m_targetPos = new Vector2(startXOff, (heigth / 2 + balloonHeight / 2));

        m_Direct = (m_targetPos - m_startPos).normalized;
    }

    public override void OnViewNotify(int state) { }

    public override void RegisterEvents()
    {
        AddUIEvent(View.SelfRect.gameObject, OnLanternClick);
        AddEvent(GCEventType.OnRefreshLantern, OnRefreshLantern);
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.SelfRect.gameObject, OnLanternClick);
        RemoveEvent(GCEventType.OnRefreshLantern, OnRefreshLantern);
    }

    private void OnRefreshLantern()
    {
        ShowLantern();
    }

    /// <summary>
    /// Ignored while already showing, so a repeated event does not restart a lantern in flight.
    /// </summary>
    public void ShowLantern(){
        if(IsActive){
            return;
        }

        AndroidManager.OnCreateBalloonRedPacketSuccess();

        Show();
        Refresh();
    }

    public void HideLantern(){
        Hide();
        m_isMove=false;
        m_Timer=0;
    }

    private void OnLanternClick(GameObject obj)
    {
        HideLantern();
        AndroidManager.OnClickBalloonRedPacket();
    }

    public override void Tick()
    {
        if (m_isMove)
        {
            if (IsArrivedTarget()){
                HideLantern();
				AndroidManager.OnBalloonRedPacketGone();
				return;
			}

            // Each tick adds SPEED times the step upward plus Sin(elapsed) * 1.5 sideways.
            View.SelfRect.anchoredPosition += m_Direct * Time.fixedDeltaTime * SPEED + new Vector2(GetXOff(),0);
        }
    }

    private bool IsArrivedTarget(){
        if(View.SelfRect.anchoredPosition.y >= m_targetPos.y){
            return true;
        }
        return false;
    }

    private float GetXOff(){
        m_Timer += Time.fixedDeltaTime;
        return Mathf.Sin(m_Timer) * X_OFF;
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void Refresh()
    {
        m_isMove = true;
        View.SelfRect.anchoredPosition = m_startPos;
        m_Timer = 0;
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlLantern>();
        Destroy();
    }
}
