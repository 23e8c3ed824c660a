/*
 * Drives a small saving-pot widget that shows an ingot count, can appear after a half-second
 * delay, and reports its icon's screen position and taps to AndroidManager. Open stores the
 * UISavingPot data, shows the view, subscribes to events and only then calls Refresh, which
 * applies that data. Tick finishes a pending delayed show. The count text comes either from raw
 * float values formatted by GetFormatValueStr or from preformatted strings sent with
 * ShowAnimType.INGOT. The proxy can ask for the ingot's world position through OnGetSavingPotPos.
 */
using System;
using UnityEngine;
using ui.framework;
using Core;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class UICtrlSavingPot : UICtrlBase<UIViewSavingPot, UIProxySavingPot>
{
    private UISavingPot m_uiData;
    /// <summary>
    /// Set from the data in Refresh. While it is true, Tick accumulates m_Timer and reveals
    /// MainRoot_Trans once the timer reaches DELAY_SHOW_TIME.
    /// </summary>
    private bool m_isDelayShow;
    private float m_Timer;
    private const float DELAY_SHOW_TIME = 0.5f;

    public override void Open(UIDataBase data)
    {
        m_uiData = (UISavingPot)data;
        Show();
        RegisterEvents();
        Refresh();
    }

    public override void Tick()
    {
        if (m_isDelayShow)
        {
            // Adds Time.fixedDeltaTime on every Tick, so the delay depends on how many Ticks run,
            // not on real frame time.
            m_Timer += Time.fixedDeltaTime;
            if (m_Timer >= DELAY_SHOW_TIME)
            {
                m_isDelayShow = false;
                View.MainRoot_Trans.gameObject.SetActive(true);
            }
        }
    }

    public override void Refresh()
    {
        View.BgObj.SetActive(m_uiData.IsShwoBg);
        View.MainRoot_Trans.localScale = m_uiData.Scale;
        m_isDelayShow = m_uiData.IsDelayShow;
        // With a delay the root starts hidden and Tick shows it later; without one it is shown at
        // once.
        View.MainRoot_Trans.gameObject.SetActive(!m_isDelayShow);
        View.IconRoot.transform.position = m_uiData.Pos;
        // Unity screen coordinates start at the bottom left, so y is flipped with Screen.height
        // before the truncated integer position is passed to AndroidManager.
        var screenPos = Camera.main.WorldToScreenPoint(View.IconRoot.transform.position);
        AndroidManager.SetIngotsIconPosition((int)screenPos.x, (int)(Screen.height - screenPos.y));
        // Resetting here makes every Refresh restart the delay from zero.
        m_Timer = 0;
    }

    public override void OnViewNotify(int state)
    {
    }

    public override void OnProxyNotify(int state)
    {
    }

    public override void RegisterEvents()
    {
        Proxy.RequestSavingPotPosEvent += OnGetSavingPotPos;
        AddEvent<float>(GCEventType.OnSetIngotsValueEvent, OnSetIngostValueEvent);
        AddUIEvent(View.IconRoot.gameObject, OnIconClick);
        AddEvent<ShowAnimType, string>(GCEventType.OnRefreshShowAnimCoinEvent, OnRefreshCoinCount);
        AddEvent(GCEventType.OnPlaySavingPotCollectAnimEvent, OnPlaySavingPotCollectAnimEvent);
        AddEvent(GCEventType.OnAllAnimEndEvent, OnPlaySavingPotIdleAnim);
    }

    public override void UnRegisterEvents()
    {
        Proxy.RequestSavingPotPosEvent -= OnGetSavingPotPos;
        RemoveEvent<float>(GCEventType.OnSetIngotsValueEvent, OnSetIngostValueEvent);
        RemoveUIEvent(View.IconRoot.gameObject, OnIconClick);
        RemoveEvent<ShowAnimType, string>(GCEventType.OnRefreshShowAnimCoinEvent, OnRefreshCoinCount);
        RemoveEvent(GCEventType.OnPlaySavingPotCollectAnimEvent, OnPlaySavingPotCollectAnimEvent);
        RemoveEvent(GCEventType.OnAllAnimEndEvent, OnPlaySavingPotIdleAnim);
    }

    private void OnPlaySavingPotIdleAnim()
    {
        View.Anim.Play("Anim_UI_SavingPot_idle");
    }

    private void OnPlaySavingPotCollectAnimEvent()
    {
        View.Anim.Play("Anim_Common_collect");
    }

    private void OnRefreshCoinCount(ShowAnimType type, string value)
    {
        if (type == ShowAnimType.INGOT)
        {
            View.SavingPotCount.text = value;
        }
    }

    private void OnIconClick(GameObject obj)
    {
        AndroidManager.OnClickIngotsIcon();
    }

    private void OnSetIngostValueEvent(float value)
    {
        View.SavingPotCount.text = GetFormatValueStr(value);
    }

    private string GetFormatValueStr(float val)
    {
        string str = String.Empty;
        
        int ratio = HomeManager.Instance.GameStatusData.ingot_ratio;
        // Values at or above the ingot ratio are divided by it and get the 元 suffix; smaller
        // values show as the raw number. With a ratio of 10000, 25000 becomes
        // Utils.GetRightFormatValueStr(2.5) plus the suffix, while 800 shows as "800".
        if (val >= ratio)
        {
            str = Utils.GetRightFormatValueStr(val / ratio) + "元";
        }
        else
        {
            str = val.ToString();
        }
        return str;
    }

    /// <summary>
    /// Boxes the ingot image's world position as object to match the proxy's request delegate.
    /// </summary>
    private object OnGetSavingPotPos()
    {
        return View.SavingPotIngot.transform.position;
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlSavingPot>();
        Destroy(true);
    }
}
