/*
 * Runs the home screen. Open first wires button and dispatcher events, then spawns the balloon,
 * lantern and saving-pot widgets and asks the top-information proxy for the life-coin position. It
 * then sizes the background and fills every widget from HomeManager data. Most taps are passed to
 * AndroidManager, and the answers come back as named events that call the matching Refresh method.
 * A skin upgrade runs as a timed sequence in Tick: the effect appears, the new sprite swaps in at
 * 0.3 seconds, and at one second the effect hides, the input mask clears and the upgrade button is
 * re-checked.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UICtrlHome : UICtrlBase<UIViewHome, UIProxyHome>
{
    /// <summary>
    /// Animation state played on the red-packet button's animator when it is clicked.
    /// </summary>
    const string RED_PACKET_CLICK_ANIM = "Anim_RedPacketButton_Click";

    /// <summary>
    /// Sprite paths for the upgrade button; RefreshUpdateBtn uses UPDATE_AD when need_watch_ad is
    /// set and UPDATE_NORMAL otherwise.
    /// </summary>
    const string UPDATE_NORMAL = "Images/FlashUI/ui_home_button_shengji1";
    const string UPDATE_AD = "Images/FlashUI/ui_home_button_shengji2";

    /// <summary>
    /// Rich-text pieces joined in RefreshRedpacketTip: with a non-zero gap it builds STR + gap +
    /// STR1 + cash + STR2, and with a zero gap it builds STR3 + cash + STR2, so the amounts sit
    /// inside the red colour tags and the cash figure also sits inside the size-60 tag.
    /// </summary>
    const string RED_PACKET_STR = "再赚<Color=#d53a26>";
    const string RED_PACKET_STR1 = "元</color>可提现<color=#d53a26><size=60>";
    const string RED_PACKET_STR2 = "元</size></color>";
    const string RED_PACKET_STR3 = "可提现<color=#d53a26><size=60>";

    /// <summary>
    /// Role tip anchored position, indexed by level minus one; with 7 entries, levels above 7 leave
    /// the tip where it already was.
    /// </summary>
    private Vector3[] m_RoleTipPos = new Vector3[] { new Vector3(-226, -11, 0), new Vector3(-226, -11, 0), new Vector3(-226, -11, 0), new Vector3(-226, -11, 0), new Vector3(-226, -11, 0), new Vector3(-257, -11, 0), new Vector3(-293, -11, 0) };
    /// <summary>
    /// Effect scales in the order role, tree, house, mount, as PlayUpSkinAnim reads them by index.
    /// </summary>
    private Vector3[] m_UpEffObjScals = new Vector3[] { new Vector3(1.25f, 1.25f, 1.25f), new Vector3(0.88f, 0.88f, 0.88f), new Vector3(1.24f, 1.24f, 1.24f), new Vector3(1f, 1f, 1f) };
    /// <summary>
    /// Role title text, indexed by level minus one; its 15 entries are bounds-checked apart from
    /// m_RoleTipPos, so levels 8 to 15 still get a title.
    /// </summary>
    private string[] m_OffcialName = new string[] { "乞丐", "穷书生", "童生", "秀才", "举人", "探花", "榜眼", "状元", "九品芝麻官", "八品监察御史", "七品县令", "六品太学博士", "五品翰林学士", "四品中书侍郎", "三品吏部尚书" };

    /// <summary>
    /// Seconds sent with OnTempHideUI when a level starts.
    /// </summary>
    const float TOP_TEMP_HIDE_LENGTH = 0.45f;

    /// <summary>
    /// Same object as View, cached in Open before RegisterEvents so the event wiring can reach the
    /// buttons.
    /// </summary>
    private UIViewHome m_SubView;

    /// <summary>
    /// Upgrade-button pulse: the timer counts fixed steps while the button is visible and restarts
    /// the pulse each time it reaches UP_BTN_EFFECT_TIME.
    /// </summary>
    private bool m_UpBtnEffectFlag;
    private float m_UpBtnEffectTimer;
    const float UP_BTN_EFFECT_TIME = 1.8f;

    /// <summary>
    /// Upgrade sequence state: a successful result raises the flag, and Tick advances the time,
    /// swaps the sprite once at SKIN_CHANGE_ANIM_LENGTH (guarded by m_SKinChangeFlag) and ends the
    /// sequence at SKIN_UP_ANIM_LENGTH.
    /// </summary>
    private bool m_SkinUpAnimFlag;
    private float m_SkinUpAnimTime;
    const float SKIN_CHANGE_ANIM_LENGTH = 0.3f;
    private bool m_SKinChangeFlag;
    const float SKIN_UP_ANIM_LENGTH = 1f;

    /// <summary>
    /// Level and type from the last successful upgrade, kept until Tick applies them.
    /// </summary>
    private int m_TmpSkinLevel;
    private int m_TmpSkinType;
    const string LV = "Lv";

    /// <summary>
    /// Start point of the energy-fly animation; it stays zero until the proxy answers
    /// RequestLifePos.
    /// </summary>
    private Vector3 m_LifePos = Vector3.zero;

    /// <summary>
    /// One effect object per skin type, created on first use and afterwards only reshown or hidden.
    /// </summary>
    private Dictionary<int, GameObject> m_SkinUpEffObjDic = new Dictionary<int, GameObject>();

    /// <summary>
    /// The order matters: m_SubView must be set before RegisterEvents reads its buttons.
    /// </summary>
    public override void Open(UIDataBase data)
    {
        m_SubView = View;

        RegisterEvents();
        LoadUI();
        InitData();
        Show();

        RefreshBGSize();
        RefreshUI();
    }

    private void LoadUI()
    {
        LoadBalloonUI();
        LoadLanternUI();
        LoadSavingPotUI();
    }

    private void InitData()
    {
        InitLifePosData();
    }

    /// <summary>
    /// Resets the balloon's static UIData and sets bounce movement before loading, so the clone
    /// made under this view reads a fresh setup.
    /// </summary>
    private void LoadBalloonUI()
    {
        UICtrlBalloon.UIData.Reset();
        UICtrlBalloon.UIData.MoveType = BalloonMoveType.BOUNCE;
        var balloon = UIManager.Instance.Load<UICtrlBalloon>();
        Instantiate<UICtrlBalloon>(balloon, View.transform);
    }

    private void LoadLanternUI()
    {
        var lantern = UIManager.Instance.Load<UICtrlLantern>();
        Instantiate<UICtrlLantern>(lantern, View.transform);
    }

    private void LoadSavingPotUI()
    {
        Utils.LoadSavingPotUI(View.SavingPotRoot.transform.position, Vector3.one);
    }

    public override void OnViewNotify(int state)
    {

    }

    public override void Close()
    {

    }

    public override void Refresh()
    {

    }

    public override void OnProxyNotify(int state)
    {

    }

    /// <summary>
    /// The answer arrives later in OnReceived; with no proxy, m_LifePos stays zero.
    /// </summary>
    private void InitLifePosData()
    {
        var proxy = UIManager.Instance.GetProxy<UIProxyTopInfomation>();
        if (proxy != null)
        {
            proxy.Request<SessionContent>((int)SessionRoute.RequestLifePos, OnReceived);
        }
    }

    /// <summary>
    /// Stretches the bottom background to half the main root height plus the middle piece's local
    /// Y; e.g. a height of 1920 with Y = -200 gives 960 - 200 = 760.
    /// </summary>
    private void RefreshBGSize()
    {
        float bgYOffset = m_SubView.BG_Middle.localPosition.y;

        float mainHeight = View.MainRoot_Trans.rect.height;

        m_SubView.BG_Bottom.sizeDelta = new Vector2(0, mainHeight * 0.5f + bgYOffset);
    }

    /// <summary>
    /// Redraws every home widget from current HomeManager data; OnRefreshHomePage also calls this.
    /// </summary>
    public void RefreshUI()
    {
        RefreshRedPacketBtn();
        RefreshUpdateBtn();
        RefreshSkin();

        RefreshRedpacketTip();
        OnRefreshTaskEntryRedEvent();

        RefreshUnLockTxt();
    }

    /// <summary>
    /// Level 0 hides the text. Otherwise the remaining count includes the reward level itself:
    /// reward at 10 with 7 passed gives 10 - 7 + 1 = 4.
    /// </summary>
    private void RefreshUnLockTxt()
    {
        var level = HomeManager.Instance.GameStatusFirstRewardLevel;

        if (level == 0)
        {
            View.UnLockTxt.gameObject.SetActive(false);
        }
        else
        {
            View.UnLockTxt.gameObject.SetActive(true);

            var remainLevel = (level - HomeManager.Instance.GameStatusPassLevel) + 1;
            Utils.RefreshUnLockTxt(View.UnLockTxt, remainLevel, HomeManager.Instance.GameStatusFirstRewardType, true);
        }
    }

    private void RefreshRedpacketTip()
    {
        var refreshWithdrawBubbleData = HomeManager.Instance.RefreshWithdrawBubbleData;

        if (refreshWithdrawBubbleData.visible)
        {
            // The shared builder is cleared before either branch appends to it.
            Utils.StrBuilder.Clear();
            View.RedPacketTipParent.SetActive(true);
            // A gap of the string "0" shows only the cash amount and runs the tip animation; any
            // other gap shows how much more is needed, with the animation stopped.
            if (refreshWithdrawBubbleData.next_cash_diff == "0")
            {
                View.RedPacketTipAnim.enabled = true;
                View.RedPacketTipTxt.text = Utils.StrBuilder.Append(RED_PACKET_STR3).Append(refreshWithdrawBubbleData.cash_num).Append(RED_PACKET_STR2).ToString();
            }
            else
            {
                View.RedPacketTipAnim.enabled = false;
                View.RedPacketTipTxt.text = Utils.StrBuilder.Append(RED_PACKET_STR).Append(refreshWithdrawBubbleData.next_cash_diff).Append(RED_PACKET_STR1).Append(refreshWithdrawBubbleData.cash_num).Append(RED_PACKET_STR2).ToString();
            }
        }
        else
        {
            View.RedPacketTipParent.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing until the game status has arrived, then applies all four skin levels.
    /// </summary>
    private void RefreshSkin()
    {
        GameStatusSerialClass gameStatus =  HomeManager.Instance.GameStatusData;
        if (gameStatus == null)
            return;
        OnRefreshSkin(gameStatus.user_unlock_level, (int)SkinType.OfficialPosition);
        OnRefreshSkin(gameStatus.cash_cow_unlock_level, (int)SkinType.Tree);//刷新树的
        OnRefreshSkin(gameStatus.house_unlock_level, (int)SkinType.House);
        OnRefreshSkin(gameStatus.car_unlock_level, (int)SkinType.Mount);//刷新坐骑的
    }

    /// <summary>
    /// Each subscription has a matching removal in UnRegisterEvents; the tree image and TreePopBtn
    /// share one handler.
    /// </summary>
    public override void RegisterEvents()
    {
        base.RegisterEvents();
        AddUIEvent(m_SubView.Update_Button, OnClickUpdateButton);
        AddUIEvent(m_SubView.RankBtn, OnClickRankBtn);
        AddUIEvent(m_SubView.TaskBtn, OnTaskBtnClick);
        AddUIEvent(m_SubView.RedPacketBtn, OnRedPacketBtnClick);
        AddUIEvent(m_SubView.Tree.gameObject, OnTreeBtnClick);
        AddUIEvent(m_SubView.StartGameBtn, OnClickStartGame);
        AddUIEvent(m_SubView.TreePopBtn, OnTreeBtnClick);

        AddUIEvent(m_SubView.RedPacketTipParent, OnRedpacketTipObj);

        AddEvent<SkinUpgradeResultSerialClass>("OnSkinUpgradeResult", OnSkinUpgradeResult);
        AddEvent("OnRefreshHomePage", OnRefreshHomePage);
        AddEvent("OnShowPlayGuideEvent", TryOpenNewGuide);
        AddEvent("OnRefreshRedPacketBtn", RefreshRedPacketBtn);
        AddEvent("OnLoadNextLevelEvent", OnLoadNextLevelEvent);
        AddEvent("OnRefreshTaskEntryRedEvent", OnRefreshTaskEntryRedEvent);

        AddEvent("OnRefreshRedPacketTip", RefreshRedpacketTip);
        AddEvent("OnRefreshUpdateSkinBtn", RefreshUpdateBtn);
    }

    public override void UnRegisterEvents()
    {
        base.UnRegisterEvents();
        RemoveUIEvent(m_SubView.Update_Button, OnClickUpdateButton);
        RemoveUIEvent(m_SubView.RankBtn, OnClickRankBtn);
        RemoveUIEvent(m_SubView.TaskBtn, OnTaskBtnClick);
        RemoveUIEvent(m_SubView.RedPacketBtn, OnRedPacketBtnClick);
        RemoveUIEvent(m_SubView.Tree.gameObject, OnTreeBtnClick);
        RemoveUIEvent(m_SubView.StartGameBtn, OnClickStartGame);
        RemoveUIEvent(m_SubView.TreePopBtn, OnTreeBtnClick);

        RemoveUIEvent(m_SubView.RedPacketTipParent, OnRedpacketTipObj);

        RemoveEvent<SkinUpgradeResultSerialClass>("OnSkinUpgradeResult", OnSkinUpgradeResult);
        RemoveEvent("OnRefreshHomePage", OnRefreshHomePage);
        RemoveEvent("OnShowPlayGuideEvent", TryOpenNewGuide);
        RemoveEvent("OnRefreshRedPacketBtn", RefreshRedPacketBtn);
        RemoveEvent("OnLoadNextLevelEvent", OnLoadNextLevelEvent);
        RemoveEvent("OnRefreshTaskEntryRedEvent", OnRefreshTaskEntryRedEvent);

        RemoveEvent("OnRefreshRedPacketTip", RefreshRedpacketTip);
        RemoveEvent("OnRefreshUpdateSkinBtn", RefreshUpdateBtn);
    }

    private void OnRefreshTaskEntryRedEvent()
    {
        View.TaskBtnRed.SetActive(HomeManager.Instance.GetTaskEntryRedPointFlag());
    }

    private void OnRefreshHomePage()
    {
        // Clears the input mask, then redraws everything.
        Utils.SetMask(false);
        RefreshUI();
    }

    private void OnRedpacketTipObj(GameObject obj)
    {
        AndroidManager.OnClickWithdrawBubble();
    }

    private void OnTreeBtnClick(GameObject obj)
    {
        AndroidManager.OnClickTree(HomeManager.Instance.IsCanShakeTree());
    }

    /// <summary>
    /// A null result only drops the mask. On success it stores the target, starts the sequence that
    /// Tick runs and shows the effect, and the mask stays on until Tick ends. On failure it drops
    /// the mask and re-checks the button that OnClickUpdateButton hid.
    /// </summary>
    private void OnSkinUpgradeResult(SkinUpgradeResultSerialClass data)
    {
        if (data == null)
        {
            Utils.SetMask(false);
            return;
        }

        if (data.success)
        {
            m_TmpSkinLevel = data.upgrade_skin_level;
            m_TmpSkinType = data.upgrade_skin_type;
            m_SkinUpAnimFlag = true;
            m_SkinUpAnimTime = 0;

            PlayUpSkinAnim(m_TmpSkinType);
        }
        else
        {
            Utils.SetMask(false);
            RefreshUpdateBtn();
        }
    }

    /// <summary>
    /// An unknown type leaves the parent null and the scale at one.
    /// </summary>
    private void PlayUpSkinAnim(int skinType)
    {
        Transform skinParent = null;
        Vector3 scale = Vector3.one;
        if (skinType == (int)SkinType.OfficialPosition)
        {
            skinParent = View.RoleUpEffParent;
            scale = m_UpEffObjScals[0];
        }
        else if (skinType == (int)SkinType.Tree)
        {
            skinParent = View.TreeUpEffParent;
            scale = m_UpEffObjScals[1];
        }
        else if (skinType == (int)SkinType.House)
        {
            skinParent = View.HouseUpEffParent;
            scale = m_UpEffObjScals[2];
        }
        else if (skinType == (int)SkinType.Mount)
        {
            skinParent = View.MountUpEffParent;
            scale = m_UpEffObjScals[3];
        }
        LoadUpSkinEffect(skinParent, scale, skinType);
    }

    /// <summary>
    /// Reuses this type's cached effect or clones View.SkinUpEffObj under the parent, then resets
    /// position and scale so it replays in place.
    /// </summary>
    private void LoadUpSkinEffect(Transform parent, Vector3 scal, int skinType)
    {
        GameObject upSkinEffectObj = null;
        if (!m_SkinUpEffObjDic.TryGetValue(skinType, out upSkinEffectObj))
        {
            upSkinEffectObj = Instantiate(View.SkinUpEffObj, parent);
            m_SkinUpEffObjDic.Add(skinType, upSkinEffectObj);
        }

        upSkinEffectObj.SetActive(true);
        upSkinEffectObj.transform.localPosition = Vector3.zero;
        upSkinEffectObj.transform.localScale = scal;
    }

    private void HideUpSkinEffect(int skinType)
    {
        GameObject upSkinEffectObj = null;

        if (m_SkinUpEffObjDic.TryGetValue(skinType, out upSkinEffectObj))
        {
            upSkinEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// Loads path prefix plus level, e.g. tree level 3 reads "Images/TreeSkin/ui_tree_3", and sizes
    /// the image to it. For the role it also sets "Lv" + level, the tip position and the title. A
    /// missing sprite or unknown type drops the mask and leaves the image as it was.
    /// </summary>
    private void OnRefreshSkin(int skinLevel, int skinType)
    {
        string path = "";
        Image image = null;

        if (skinType == (int)SkinType.OfficialPosition)
        {
            path = "Images/RoleSkin/ui_role_";
            image = m_SubView.RoleImg;
            m_SubView.RoleLevelTxt.text = LV + skinLevel;

            int roleIndex = skinLevel - 1;
            if (roleIndex >= 0 && roleIndex < m_RoleTipPos.Length)
            {
                m_SubView.RoleTipRect.anchoredPosition = m_RoleTipPos[roleIndex];
            }

            if (roleIndex >= 0 && roleIndex < m_OffcialName.Length)
            {
                m_SubView.RoleOfficialTxt.text = m_OffcialName[roleIndex];
            }
        }
        else if (skinType == (int)SkinType.Tree)
        {
            path = "Images/TreeSkin/ui_tree_";
            image = m_SubView.Tree;
        }
        else if (skinType == (int)SkinType.House)
        {
            path = "Images/HouseSkin/ui_house_";
            image = m_SubView.HouseImg;
        }
        else if (skinType == (int)SkinType.Mount)
        {
            path = "Images/MountSkin/ui_mount_";
            image = m_SubView.Mount;
        }

        if (image != null)
        {

            var sprite = Resources.Load<Sprite>(path + (skinLevel));

            if (sprite == null)
            {
                Utils.SetMask(false);
                return;
            }

            image.sprite = sprite;
            image.SetNativeSize();
        }
        else
        {
            Utils.SetMask(false);
        }
    }

    private void OnTaskBtnClick(GameObject obj)
    {
        AndroidManager.OnClickTaskEntry();
    }

    /// <summary>
    /// The animation, click effect and notice always run. Once the max pop has shown, it stops
    /// there; otherwise the click counter advances, the cash dialog opens if
    /// TryAddRedPacketClickCount returns true, and the bar redraws.
    /// </summary>
    private void OnRedPacketBtnClick(GameObject obj)
    {
        m_SubView.RedPacketAnim.Play(RED_PACKET_CLICK_ANIM);
        LoadClickEffect();
        AndroidManager.OnClickReceiveCash();

        if (HomeManager.Instance.IsMaxPopShow())
        {
            return;
        }

        if (HomeManager.Instance.TryAddRedPacketClickCount())
        {
            AndroidManager.OnShowReceiveCashDialog();
        }

        RefreshRedPacketBtn();
    }

    private void LoadClickEffect()
    {
        Instantiate(m_SubView.RedPacketClickEffObj, m_SubView.RedPacketClickEffParent);
    }

    /// <summary>
    /// The bar shows only while FullClickNum is positive. Before the max pop it fills with progress
    /// inside the current cycle: 7 clicks with FullClickNum 5 gives 7 % 5 / 5 = 0.4. After it, the
    /// fill is clicks over RedPacketTargetClickCount.
    /// </summary>
    private void RefreshRedPacketBtn()
    {
        var target_num = HomeManager.Instance.FullClickNum;
        bool isShowConsumptionReturns = target_num > 0;
        m_SubView.RedPacketProgressParent.SetActive(isShowConsumptionReturns);
        if (isShowConsumptionReturns)
        {
            float targetProgress = 0;
            if (HomeManager.Instance.IsMaxPopShow())
            {
                targetProgress = (float)Singleton<User>.Instance.RedPacketClickCount / Singleton<User>.Instance.RedPacketTargetClickCount;
            }
            else
            {
                targetProgress = ((float)Singleton<User>.Instance.RedPacketClickCount) % target_num / target_num;
            }
            m_SubView.RedPacketProgressImg.fillAmount = targetProgress;
        }
        else
        {
            m_SubView.RedPacketProgressImg.fillAmount = 0;
        }
    }

    /// <summary>
    /// With no data the button hides; otherwise can_upgrade sets visibility, need_watch_ad picks
    /// the sprite, and the pulse restarts.
    /// </summary>
    private void RefreshUpdateBtn()
    {
        var skinUpBtnData = HomeManager.Instance.SkinUpBtnData;

        if (skinUpBtnData == null)
        {
            m_SubView.Update_Button.SetActive(false);
            return;
        }

        m_SubView.Update_Button.SetActive(skinUpBtnData.can_upgrade);

        string path = skinUpBtnData.need_watch_ad ? UPDATE_AD : UPDATE_NORMAL;
        m_SubView.UpdateImg.sprite = Resources.Load<Sprite>(path);

        PlayUpdateBtnAnim();
    }

    private void PlayUpdateBtnAnim()
    {
        m_UpBtnEffectFlag = true;
        m_UpBtnEffectTimer = 0;
    }

    /// <summary>
    /// The mask blocks input while the request is out and the button hides so it cannot be pressed
    /// twice; OnSkinUpgradeResult or Tick drops the mask later.
    /// </summary>
    private void OnClickUpdateButton(GameObject obj)
    {
        Utils.SetMask(true);
        OnUpgradeSkin();
        m_SubView.Update_Button.SetActive(false);
    }

    private void OnUpgradeSkin()
    {
        var skinUpBtnData = HomeManager.Instance.SkinUpBtnData;
        if (skinUpBtnData == null)
        {
            // With no data the mask is dropped through the dispatcher event that UICtrlMask
            // listens to.
            EventDispatcher.Notify<bool>(GCEventType.OnSetMaskEvent, false);
            return;
        }

        AndroidManager.OnClickSkinUpgrade(skinUpBtnData.upgrade_skin_type, skinUpBtnData.upgrade_skin_level);
    }

    public override void Tick()
    {
        // Nothing runs until HomeManager has its first game status.
        if (!HomeManager.Instance.GameStatusInitFlag)
        {
            return;
        }

        // The pulse timer runs only while the button is visible, restarting the pulse every 1.8
        // seconds.
        if (m_SubView.Update_Button.activeSelf)
        {
            if (m_UpBtnEffectTimer >= UP_BTN_EFFECT_TIME)
            {
                PlayUpdateBtnAnim();
                m_UpBtnEffectTimer = 0;
            }
            m_UpBtnEffectTimer += Time.fixedDeltaTime;
        }

        // With 0.02-second fixed steps, the sprite swaps near step 15 (0.3 s) and the sequence
        // ends near step 50 (1 s), dropping the mask, hiding the effect and re-checking the
        // button.
        if (m_SkinUpAnimFlag)
        {
            m_SkinUpAnimTime += Time.fixedDeltaTime;
            if (m_SkinUpAnimTime >= SKIN_CHANGE_ANIM_LENGTH && !m_SKinChangeFlag)
            {
                m_SKinChangeFlag = true;
                OnRefreshSkin(m_TmpSkinLevel, m_TmpSkinType);
            }
            if (m_SkinUpAnimTime >= SKIN_UP_ANIM_LENGTH)
            {
                m_SkinUpAnimFlag = false;
                m_SKinChangeFlag = false;
                m_SkinUpAnimTime = 0;
                Utils.SetMask(false);
                HideUpSkinEffect(m_TmpSkinType);
                RefreshUpdateBtn();
            }
        }

        // The pop button is hidden every tick and shown again only when shakes remain and the
        // countdown has reached zero; while counting down, the time is shown instead.
        if (HomeManager.Instance.ShakeCoinTreeData != null)
        {
            m_SubView.TreePopBtn.SetActive(false);
            if (HomeManager.Instance.ShakeCoinTreeData.last_times > 0)
            {
                if (HomeManager.Instance.ShakeCoinTreeData.count_down_second > 0)
                {
                    m_SubView.TreeDownTime.text = Utils.GetMinuteSecondFormat(HomeManager.Instance.ShakeCoinTreeData.count_down_second);
                }
                else
                {
                    m_SubView.TreeDownTime.text = string.Empty;
                    m_SubView.TreePopBtn.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while the mask is up. If the guide is waiting on this first play, it moves to
    /// Second_Answer and closes. With power left, play starts; otherwise the more-power dialog
    /// opens.
    /// </summary>
    private void OnClickStartGame(GameObject obj)
    {
        if (m_SubView.Mask.activeSelf)
        {
            return;
        }

        if (Singleton<LevelManager>.Instance.NewGuideSteps == NewGuideSteps.First_Play)
        {
            Singleton<LevelManager>.Instance.NewGuideSteps = NewGuideSteps.Second_Answer;
            UIManager.Instance.CloseUI<UICtrlGuide>();
        }

        if (HomeManager.Instance.GameStatusData == null)
        {
            return;
        }

        if (HomeManager.Instance.GameStatusData.current_power > 0)
        {
            AndroidManager.OnClickStartPlay();
            return;
        }

        AndroidManager.OnShowMorePowerDialog();
    }

    /// <summary>
    /// Blocks input and flies energy from m_LifePos to the start button; the level begins in the
    /// callback.
    /// </summary>
    private void OnLoadNextLevelEvent()
    {
        Utils.SetMask(true);
        Utils.OnPlayEnergyFlyAnimation(this.View.gameObject.transform, m_LifePos, m_SubView.StartGameBtn.transform.position, OnEnergyArrivedCallback);
    }

    /// <summary>
    /// Drops the mask, sets the top bar for a level and hides it briefly, starts the level, then
    /// unregisters and destroys this screen through OnDestroy.
    /// </summary>
    private void OnEnergyArrivedCallback()
    {
        Utils.SetMask(false);
        Utils.ResetTopInfomationLayout(TopInfomationTypeEnum.Game);//进关卡暂时隐藏的用
        EventDispatcher.Notify<float>(GCEventType.OnTempHideUI, TOP_TEMP_HIDE_LENGTH);
        Singleton<LevelManager>.Instance.StartLevel();
        AndroidManager.OnLeaveHome();
        Close();
        OnDestroy();
    }

    private void OnClickRankBtn(GameObject obj)
    {
        AndroidManager.OnClickRankDetailEntry();
    }

    /// <summary>
    /// Events are removed before the UI is deregistered and destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlHome>();
        Destroy();
    }

    /// <summary>
    /// Sets First_Play, the step OnClickStartGame checks, and points the guide at the start button.
    /// </summary>
    private void TryOpenNewGuide()
    {
        Singleton<LevelManager>.Instance.NewGuideSteps = NewGuideSteps.First_Play;

        GuideData guideData = new GuideData()
        {
            Guide_Object = View.StartGameBtn,
            Tips_Content = "让我们开始挑战吧",
            Tips_Position = 1,
            Tips_Distance = 0.6f
        };

        UIManager.Instance.OpenUI<UICtrlGuide>(guideData);

        AndroidManager.OnShowPlayGuideSuccess();
    }

    /// <summary>
    /// Only the life-position reply is handled; a null payload leaves m_LifePos unchanged.
    /// </summary>
    public override void OnReceived(int sessionId, SessionContent content)
    {
        SessionRoute route = (SessionRoute)sessionId;
        if (route == SessionRoute.RequestLifePos)
        {
            SessionLifeCoinPos data = (SessionLifeCoinPos)content;
            if (data != null)
            {
                m_LifePos = data.LifePos;
            }
        }
    }
}
