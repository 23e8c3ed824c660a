/*
 * Runs the top information bar: red-packet coin count, cash balance, life count with a refill
 * countdown, user level and head picture, plus buttons that call into AndroidManager. Open must
 * store the UITopInfomation data first, because Refresh and ResetLayout read its TypeEnum to
 * choose the Home or Game layout. Most updates arrive as GCEventType events, while the proxy pulls
 * icon world positions through GetLifePos, GetCoinPos and GetCashPos. Tick refreshes the life
 * display about once a second and ends a temporary hide. m_OpeningGuide links TryOpenWithdrawGuide
 * to the next click on the withdraw button.
 */
using System;
using Core;
using UnityEngine;
using ui.framework;
using UnityEngine.UI;

public class UICtrlTopInfomation : UICtrlBase<UIViewTopInfomation,UIProxyTopInfomation>
{
   
    private bool m_TempHideAnimFlag;//临时隐藏动画 标记
    private float m_TempHideAnimTimer;//动画计时器
    /// <summary>
    /// Length in seconds of the current temporary hide, set by OnTempHideUI. Tick shows the root
    /// again once m_TempHideAnimTimer reaches it.
    /// </summary>
    private float m_TempHideAnimLength;
    private float m_Timer;//倒计时 计时器
    private const int INTERVAL_TIME = 1;//倒计时间隔
    private UITopInfomation m_UIData;
    /// <summary>
    /// Home and Game pairs that ResetLayout applies as a set. Only these sizes and positions, the
    /// head visibility and the red-packet icon choice differ between the two layouts.
    /// </summary>
    private readonly Vector2 HOME_COIN_BG_SIZE = new Vector2(289, 69.5f);
    private readonly Vector2 GAME_COIN_BG_SIZE = new Vector2(255.4f, 69.5f);
    private readonly Vector2 HOME_COIN_POS = new Vector2(326.83f, -86.9f);
    private readonly Vector2 GAME_COIN_POS = new Vector2(351.7f, -86.9f);
    private readonly Vector2 HOME_CASH_POS = new Vector2(111.55f, -84f);
    private readonly Vector2 GAME_CASH_POS = new Vector2(130, -84f);
    private readonly Vector2 HOME_LIFE_POS = new Vector2(-126.8199f, -85.59998f);
    private readonly Vector2 GAME_LIFE_POS = new Vector2(-121f, -84f);
    /// <summary>
    /// True while the withdraw guide opened by TryOpenWithdrawGuide is up. The next click on the
    /// withdraw button clears it, closes UICtrlGuide and reports the guide click.
    /// </summary>
    private bool m_OpeningGuide;

 
    public override void Open(UIDataBase data)
    {
        this.m_UIData = (UITopInfomation)data;
        RegisterEvents();
        Show();
        Refresh();
        // Starts with the cash block hidden and the level badge off. Later OnRefreshCashRedPacket
        // and OnRefreshUserLevelEvent events show them.
        OnRefreshCashRedPacket(false, 0);
        OnRefreshUserLevelEvent(0);
        this.m_Timer = 0;
    }
 
    public override void OnProxyNotify(int state)
    {

    }
    public override void RegisterEvents()
    {
        base.RegisterEvents();
        Proxy.RequestLifePosContent += GetLifePos;
        Proxy.RequestCoinPosContent += GetCoinPos;
        Proxy.RequestCashPosContent += GetCashPos;
        AddUIEvent(View.TixianBtn, OnTixianBtnClick, "onClick");
        AddUIEvent(View.LifeParentRect.gameObject, OnLifeClick);
        AddUIEvent(View.HeadParent, OnHeadClick, "onClick");
        AddUIEvent(View.CashTiXianBtn, OnCashTiXianBtnClick, "onClick");
        AddEvent<int>(GCEventType.OnRefreshCoinCountEvent, OnRefreshCoinCount);
        // A game status change reruns Refresh, which reloads coin, head, life and layout together.
        AddEvent(GCEventType.OnRefreshGameStatus, Refresh);
        AddEvent(GCEventType.OnShowWithDrawGuideEvent, TryOpenWithdrawGuide);
        AddEvent(GCEventType.OnTryOpenWithdrawGuide, TryOpenWithdrawGuide);
        AddEvent(GCEventType.OnResetTopInfomationLayout, ResetLayout);
        AddEvent<float>(GCEventType.OnTempHideUI, OnTempHideUI);
        AddEvent<int,bool>(GCEventType.OnHightObj, SetHightBtn);
        AddEvent<bool,float>(GCEventType.OnRefreshCashRedPacket, OnRefreshCashRedPacket);
        AddEvent<int>(GCEventType.OnRefreshUserLevelEvent, OnRefreshUserLevelEvent);
        AddEvent<ShowAnimType, string>(GCEventType.OnRefreshShowAnimCoinEvent, OnRefreshShowAnimCoinEvent);
    }
    public override void UnRegisterEvents()
    {
        base.UnRegisterEvents();
        Proxy.RequestLifePosContent -= GetLifePos;
        Proxy.RequestCoinPosContent -= GetCoinPos;
        Proxy.RequestCashPosContent -= GetCashPos;
        RemoveUIEvent(View.TixianBtn, OnTixianBtnClick, "onClick");
        RemoveUIEvent(View.LifeParentRect.gameObject, OnLifeClick);
        RemoveUIEvent(View.HeadParent, OnHeadClick, "onClick");
        RemoveUIEvent(View.CashTiXianBtn, OnCashTiXianBtnClick, "onClick");
        RemoveEvent<int>(GCEventType.OnRefreshCoinCountEvent, OnRefreshCoinCount);
        RemoveEvent(GCEventType.OnRefreshGameStatus, Refresh);
        RemoveEvent(GCEventType.OnShowWithDrawGuideEvent, TryOpenWithdrawGuide);
        RemoveEvent(GCEventType.OnTryOpenWithdrawGuide, TryOpenWithdrawGuide);
        RemoveEvent(GCEventType.OnResetTopInfomationLayout, ResetLayout);
        RemoveEvent<float>(GCEventType.OnTempHideUI, OnTempHideUI);
        RemoveEvent<int, bool>(GCEventType.OnHightObj, SetHightBtn);
        RemoveEvent<bool, float>(GCEventType.OnRefreshCashRedPacket, OnRefreshCashRedPacket);
        RemoveEvent<int>(GCEventType.OnRefreshUserLevelEvent, OnRefreshUserLevelEvent);
        RemoveEvent<ShowAnimType, string>(GCEventType.OnRefreshShowAnimCoinEvent, OnRefreshShowAnimCoinEvent);
    }

    /// <summary>
    /// Only RED_PACKET and CASH change text here, and RED_PACKET writes to the coin label. Other
    /// types are ignored, such as INGOT, which the saving pot handles from the same event.
    /// </summary>
    private void OnRefreshShowAnimCoinEvent(ShowAnimType type, string value)
    {
        if (type == ShowAnimType.RED_PACKET)
        {
            View.CoinCount.text = value;
        }
        else if(type == ShowAnimType.CASH)
        {
            View.CashCount.text = value + "元";
        }
    }

    private void OnRefreshUserLevelEvent(int level)
    {
        // A level of zero or below hides the badge, which is how Open starts it.
        if (level > 0)
        {
            View.LevelParent.SetActive(true);
            View.Level.text = level.ToString();
        }
        else
        {
            View.LevelParent.SetActive(false);
        }
    }

    private void OnCashTiXianBtnClick(GameObject obj)
    {
        AndroidManager.OnClickCashRedPacketEnter();
    }

    private void OnRefreshCashRedPacket(bool enable,float total)
    {
        View.CashParentRect.gameObject.SetActive(enable);
        if (enable)
        {
            var result = Utils.GetRightFormatValueStr(total);
            View.CashCount.text = result + "元";
        }
        else
        {
            View.CashCount.text = String.Empty;
        }
    }

    /// <summary>
    /// Index 0 highlights the life block and index 1 the coin block. Any other index passes null to
    /// Utils.SetHightBtn. The black mask follows the same flag in every case.
    /// </summary>
    private void SetHightBtn(int index,bool flag)
    {
        GameObject btn = null;
        if (index == 0)
        {
            btn = View.LifeParentRect.gameObject;
        }
        else if (index == 1)
        {
            btn = View.CoinParent;
        }

        Utils.SetHightBtn(btn, flag);
        SetBlackMask(flag);
    }

    private void OnTempHideUI(float tmpHideTime)
    {
       
        // Each call restarts the hide with its own length, replacing any hide that is still in
        // progress.
        m_TempHideAnimLength = tmpHideTime;
        m_TempHideAnimFlag = true;
        m_TempHideAnimTimer = 0;
        HideRoot();

    }

    private void OnHeadClick(GameObject obj)
    {
        AndroidManager.OnClickHeadImg();
    }

    private void OnLifeClick(GameObject obj)
    {
        AndroidManager.OnShowPowerDescDialog();
    }

    private void OnTixianBtnClick(GameObject obj)
    {
        AndroidManager.OnClickCoinValue();
        // The coin value click is reported every time. The guide is closed and its click reported
        // only when TryOpenWithdrawGuide opened it.
        if (m_OpeningGuide)
        {
            m_OpeningGuide = false;
            UIManager.Instance.CloseUI<UICtrlGuide>();
            AndroidManager.OnClickWithdrawGuide();
        }
    }
    private void OnRefreshCoinCount(int curCount)
    {
        RefreshCoin(curCount);
    }

    public override void OnViewNotify(int state)
    {

    }
    public override void Close()
    {
    }


    public override void Refresh()
    {
        RefreshCoin(HomeManager.Instance.GetCoinCount);
        RefreshHead();
        RefreshLife();
        // ResetLayout reads m_UIData, so Refresh depends on Open having stored the data first.
        ResetLayout();
    }
    private void HideRoot()
    {
        View.Root.SetActive(false);
    }
    private void ShowRoot()
    {
        View.Root.SetActive(true);
    }

    private void ResetLayout()
    {
        // Any TypeEnum other than Home or Game leaves the layout as it is.
        if (this.m_UIData.TypeEnum == TopInfomationTypeEnum.Home)
        {
            View.HeadParent.SetActive(true);
            View.RedPacketIconBig.SetActive(false);
            View.RedPacketIconSmall.SetActive(true);
            View.CoinBgTrs.sizeDelta = HOME_COIN_BG_SIZE;
            View.CoinParentRect.anchoredPosition = HOME_COIN_POS;
            View.CashParentRect.anchoredPosition = HOME_CASH_POS;
            View.LifeParentRect.anchoredPosition = HOME_LIFE_POS;
        }
        else if (this.m_UIData.TypeEnum == TopInfomationTypeEnum.Game)
        {
            View.HeadParent.SetActive(false);
            View.RedPacketIconBig.SetActive(true);
            View.RedPacketIconSmall.SetActive(false);
            View.CoinBgTrs.sizeDelta = GAME_COIN_BG_SIZE;
            View.CoinParentRect.anchoredPosition = GAME_COIN_POS;
            View.CashParentRect.anchoredPosition = GAME_CASH_POS;
            View.LifeParentRect.anchoredPosition = GAME_LIFE_POS;
        }
    }
    private void RefreshCoin(int curCount)
    {
        View.CoinCount.text = curCount.ToString();
    }
    private void RefreshHead()
    {
        // A cached picture is loaded directly. Otherwise it is downloaded first and loaded only if
        // OnDownloadHeaderCallback reports success, so a failed download leaves the current sprite
        // in place.
        if (Singleton<User>.Instance.HaveTargetPicture(HomeManager.Instance.GetHeadURL))
        {
            LoadLocalHeader();
        }
        else
        {
            Singleton<User>.Instance.OnDownloadHeaderPicture(HomeManager.Instance.GetHeadURL, OnDownloadHeaderCallback);
        }
    }

    private void LoadLocalHeader()
    {
         Singleton<User>.Instance.TryGetUserHeaderSprite(HomeManager.Instance.GetHeadURL, (sprite) =>
        {
            // Guards against the view or image being gone by the time the sprite callback runs.
            if (View != null && View.HeadImg != null)
            {
                View.HeadImg.sprite = sprite;
            }
        });
    }
    private void OnDownloadHeaderCallback(bool success)
    {
        if (success)
        {
            LoadLocalHeader();
        }
    }
    private void RefreshLife()
    {
        var curLife = HomeManager.Instance.CurLife;
        var maxLife = HomeManager.Instance.MaxLife;
        var nextLifeRemindTime = HomeManager.Instance.NextLifeRemindTime;
        View.LifeCount.text = curLife.ToString();
        // Below the maximum, the countdown to the next life is shown. At or above the maximum, the
        // full marker replaces it.
        if (curLife < maxLife)
        {
            View.FullLifeObj.SetActive(false);
            View.LifeRemindTime.gameObject.SetActive(true);
            View.LifeRemindTime.text = Utils.GetMinuteSecondFormat(nextLifeRemindTime);
        }
        else
        {
            View.FullLifeObj.SetActive(true);
            View.LifeRemindTime.gameObject.SetActive(false);
        }
    }
    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlTopInfomation>();
        base.Destroy(true);
    }
    public override void Tick()
    {
        base.Tick();

        // Nothing counts until game status is initialised, so neither a life refresh nor the end
        // of a temporary hide can happen before then.
        if(HomeManager.Instance.GameStatusInitFlag == false)
        {
            return;
        }
        // The check comes before deltaTime is added, so the life refresh happens on the first Tick
        // after a full second has built up. m_Timer then resets to zero, dropping the extra
        // fraction.
        if (m_Timer >= INTERVAL_TIME)
        {
            RefreshLife();
            m_Timer = 0;
        }
     
        m_Timer += Time.deltaTime;
        
        if (m_TempHideAnimFlag)
        {
            // The same ordering applies here. With a 2-second hide, the root reappears on the
            // first Tick after the timer reaches 2, and then both hide fields reset.
            if (m_TempHideAnimTimer >= m_TempHideAnimLength)
            {
                m_TempHideAnimFlag = false;
                ShowRoot();
                m_TempHideAnimLength = 0;
                m_TempHideAnimTimer = 0;

            }
            m_TempHideAnimTimer += Time.deltaTime;
        }
    }



    /// <summary>
    /// Marks the guide as open before opening UICtrlGuide on the withdraw button, then reports to
    /// AndroidManager that the guide was shown.
    /// </summary>
    private void TryOpenWithdrawGuide()
    {
        m_OpeningGuide = true;
        GuideData data = new GuideData
        {
            Guide_Object = View.TixianBtn,
            Tips_Content = "赚取的红包在这里<color=\"orange\">提现</color>哦",
            Tips_Position = 0,
            Tips_Distance = 0.8f
        };
        UIManager.Instance.OpenUI<UICtrlGuide>(data);
        AndroidManager.OnShowWithdrawGuideSuccess();
    }
    public object GetLifePos()
    {
        return View.LifeIconRect.position;
    }
    public object GetCoinPos()
    {
        // Chooses the icon from the app state, not from m_UIData.TypeEnum. The Home layout shows
        // the small icon and the Game layout the big one.
        if (Singleton<AppFacade>.Instance.CurStateType == ENState.HOME)
        {
            return View.RedPacketIconSmall.transform.position;
        }
        else
        {
            return View.RedPacketIconBig.transform.position;
        }
    }

    public object GetCashPos()
    {
        return View.CashIconObj.transform.position;
    }

    private void SetBlackMask(bool flag)
    {
        View.BlackMask.SetActive(flag);
    }
}
