/*
 * Shows the level-complete screen. Open wires up the buttons and the "OnLoadNextLevelEvent" event,
 * places the savings pot, and asks the top-information proxy for the life icon position, which
 * arrives later in OnReceived. It then fills the texts, progress bar and reward icons from
 * LevelManager's upgrade data. Next Level checks power and hands off to AndroidManager. When
 * "OnLoadNextLevelEvent" fires, an energy icon flies from the life position to the button; on
 * arrival the level starts and the screen destroys itself. Back opens the home screen and destroys
 * this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ui.framework;

/// <summary>
/// 关卡结束界面
/// </summary>
public class UICtrlComplete : UICtrlBase<UIViewComplete ,UIProxyComplete>
{
    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Show();
        Refresh();
        LoadSavingPotUI();

        UIProxyTopInfomation proxyTopInfomation = UIManager.Instance.GetProxy<UIProxyTopInfomation>();
        if(proxyTopInfomation != null)
            proxyTopInfomation.Request<SessionContent>((int)SessionRoute.RequestLifePos, OnReceived);

        // The mask goes on here and is cleared again by RefreshUI on the next line.
        SetMask(true);
        RefreshUI(Singleton<LevelManager>.Instance.CurrentUpgradeLevelDeSerialData);
    }

    private void LoadSavingPotUI()
    {
        Utils.LoadSavingPotUI(View.SavingPotRoot.transform.position, Vector3.one, false, false);
    }

    private void SetMask(bool flag)
    {
        View.MaskObj.SetActive(flag);
    }

    public override void OnViewNotify(int state)
    {

    }

    public override void OnProxyNotify(int state)
    {

    }

    public override void RegisterEvents()
    {
        base.RegisterEvents();

        AddUIEvent(View.BackBtn, OnBackBtnClick, "onClick");
        AddUIEvent(View.NextLevelBtn, OnNextLevelBtnClick, "onClick");
        AddEvent("OnLoadNextLevelEvent", OnLoadNextLevelEvent);
    }

    public override void UnRegisterEvents()
    {
        base.UnRegisterEvents();

        RemoveUIEvent(View.BackBtn, OnBackBtnClick, "onClick");
        RemoveUIEvent(View.NextLevelBtn, OnNextLevelBtnClick, "onClick");
        RemoveEvent("OnLoadNextLevelEvent", OnLoadNextLevelEvent);
    }

    /// <summary>
    /// 根据接收的数据刷新UI
    /// </summary>
    private void RefreshUI(UpgradeLevelDeSerialData data)
    {
        // Example: current_level 6 and future_first_reward_level 10 show "第5关"; the percent is
        // 0.5, so the bar is 370+40=410 wide and the unlock text gets a count of 5.
        int showLevel = data.current_level - 1;
        SetMask(false);
        View.PassLevelTxt.text = "第" + showLevel + "关";

        int unLockLevel = data.future_first_reward_level;
        View.ProgressMidTxt.text = "第" + unLockLevel + "关";
        View.ProgressMaxTxt.text = "第" + data.future_second_reward_level + "关";

        float oriWidth = m_OriProgress;
        float percent = showLevel / (float)unLockLevel;
        // The bar width is the 370 base plus up to REMIND_PROGRESS (80) scaled by how far the
        // shown level is toward the first reward level.
        View.ProgressFgRect.sizeDelta = new Vector2(oriWidth + REMIND_PROGRESS * percent, View.ProgressFgRect.sizeDelta.y);

        int count = unLockLevel - showLevel;

        Utils.RefreshUnLockTxt(View.UnLockRedPacketTxt, count, data.future_first_reward_type, false);

        RefreshRewardIcon(View.MidRewardImg, data.future_first_reward_type, data.future_first_reward_skin_level);
        RefreshRewardIcon(View.MaxRewardImg, data.future_second_reward_type, data.future_second_reward_skin_level);
    }

    /// <summary>
    /// 刷新Icon
    /// </summary>
    /// <param name="skinType">外观类型,5=红包</param>
    /// <param name="skinLevel">外观等级</param>
    private void RefreshRewardIcon(Image rewardImg, int skinType, int skinLevel)
    {
        string path = string.Empty;
        
        // Type 5 uses one fixed red-packet icon. Types 1 to 4 pick a skin folder and append
        // skinLevel. Any other type leaves only the level digits as the path.
        if (skinType == 5)
        {
            path = "Images/Common/ui_common_icon_hb1";
        }
        else
        {
            if (skinType == 1)
            {
                path = "Images/RoleSkin/ui_role_";
            }
            else if (skinType == 4)
            {
                path = "Images/MountSkin/ui_mount_";
            }
            else if (skinType == 3)
            {
                path = "Images/HouseSkin/ui_house_";
            }
            else if (skinType == 2)
            {
                path = "Images/TreeSkin/ui_tree_";
            }

            path = path + skinLevel;
        }
        
        Sprite skin = Resources.Load<Sprite>(path);
        // If the sprite fails to load, the image keeps whatever sprite it had.
        if (skin != null)
        {
            rewardImg.sprite = skin;
            RectTransform rewardRect = rewardImg.transform as RectTransform;
            if (null != rewardRect)
            {
                // Native size is applied first, so the scale below is computed from the sprite's
                // own pixel size.
                rewardImg.SetNativeSize();

                float scale = 1.0f;
                // Mount levels in m_smallMountLevel get a flat half scale. Other icons are scaled
                // so their longer side is 120; for example, a 240x160 sprite gets 0.5.
                if (path.Contains("ui_mount_") && m_smallMountLevel.Contains(skinLevel))
                {
                    scale = 0.5f;
                }
                else
                {
                    float maxValue = Mathf.Max(rewardRect.rect.width, rewardRect.rect.height);
                    float maxSize = 120;
                    scale = maxSize / maxValue;
                }
                
                rewardRect.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    public override void Refresh()
    {
        
    }

    void OnNextLevelBtnClick(GameObject obj)
    {
        // With no status data the click does nothing. With power above zero it asks to start the
        // next level; otherwise it asks for the more-power dialog.
        if (HomeManager.Instance.GameStatusData == null)
            return;

        if (HomeManager.Instance.GameStatusData.current_power > 0)
        {
            AndroidManager.OnClickStartNextLevel();
        }
        else
        {
            AndroidManager.OnShowMorePowerDialog();
        }
    }

    private void OnLoadNextLevelEvent()
    {
        SetMask(true);
        // The energy icon flies from m_LifePos, which stays Vector3.zero until the proxy reply
        // arrives.
        Utils.OnPlayEnergyFlyAnimation(View.gameObject.transform, m_LifePos, View.NextLevelBtn.transform.position, OnEnergyArrivedCallback);
    }

    private void OnEnergyArrivedCallback()
    {
        // Switches the top bar to its game layout, asks it to hide for TOP_TEMP_HIDE_LENGTH
        // seconds, starts the level, then tears this screen down.
        SetMask(false);
        Utils.ResetTopInfomationLayout(TopInfomationTypeEnum.Game, true);
        EventDispatcher.Notify("OnHideTopUIAnim", TOP_TEMP_HIDE_LENGTH);
        Singleton<LevelManager>.Instance.StartLevel();
        Close();
        OnDestroy();
    }

    /// <summary>
    /// 点击回首页.
    /// </summary>
    void OnBackBtnClick(GameObject obj)
    {
        Utils.ResetTopInfomationLayout(TopInfomationTypeEnum.Home, true);
        // Home is opened before this screen is destroyed; the two Android notifications follow.
        UIManager.Instance.OpenUI<UICtrlHome>(null, UIPopDefinitionEnum.UNDEFINED);

        OnDestroy();

        AndroidManager.OnClickUpgradeLevelResultPageHome();
        AndroidManager.OnBackToHome();
    }

    private float m_OriProgress = 370;
    private const float REMIND_PROGRESS = 80;

    public override void OnReceived(int sessionId, SessionContent content)
    {
        SessionRoute route = (SessionRoute)sessionId;
        switch (route)
        {
            case SessionRoute.RequestLifePos:
                {
                    // Only the life-position route is handled; a null content leaves m_LifePos
                    // unchanged.
                    SessionLifeCoinPos sessionLifePos = (SessionLifeCoinPos)content;
                    if (sessionLifePos != null)
                    {
                        m_LifePos = sessionLifePos.LifePos;
                    }
                    break;
                }
        }
    }

    public override void Close()
    {
        
    }

    private Vector3 m_LifePos = Vector3.zero;

    private const string LEVEL_STR = "第";
    private const string LEVEL_STR1 = "关";

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlComplete>();
        base.Destroy(true);
    }
    private const float TOP_TEMP_HIDE_LENGTH = 0.45f;

    private List<int> m_smallMountLevel;
    /// <summary>
    /// Mount skin levels 1, 2, 6, 7 and 8 are drawn at half scale in RefreshRewardIcon instead of
    /// being fitted to 120.
    /// </summary>
    public UICtrlComplete()
    {
        List<int> smallMountLevel = new List<int>();
        smallMountLevel.Add(1);
        smallMountLevel.Add(2);
        smallMountLevel.Add(6);
        smallMountLevel.Add(7);
        smallMountLevel.Add(8);
        m_smallMountLevel = smallMountLevel;
    }
}
