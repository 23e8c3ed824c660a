/*
 * Holds the home screen's client-side state as a lazily created singleton whose constructor
 * subscribes to eight named EventDispatcher events. Handlers store the received data, and several
 * broadcast a refresh notification so views can read it back through the getters. Once game status
 * has arrived, OnFixedUpdate runs two one-second countdowns: the shake-coin-tree timer and the
 * power refill. ShowCollectAnimEvent gets a target position from the top-bar or saving-pot proxy
 * via OnReceived, then opens the coin-get animation, whose callbacks spawn tip pops and clear the
 * animation flag. Red-packet methods count clicks against a randomly rolled target stored on User.
 */
using Lib.Core;
using System;
using UnityEngine;

public class HomeManager
{
    #region event definenation
    /// <summary>
    /// Last task-entry red-dot data; replaced by InitSerialData and read by
    /// GetTaskEntryRedPointFlag.
    /// </summary>
    RefreshTaskEntryRedData m_RefreshTaskEntryRedData;
    public RefreshTaskEntryRedData RefreshTaskEntryRedData { get { return m_RefreshTaskEntryRedData; } }
    RefreshWithdrawBubbleData m_RefreshWithdrawBubbleData;
    public RefreshWithdrawBubbleData RefreshWithdrawBubbleData { get { return m_RefreshWithdrawBubbleData; } }
    RedPacketActivitySerialClass m_RedPacketActivityData;
    public RedPacketActivitySerialClass RedPacketActivityData { get { return m_RedPacketActivityData; } }
    GameStatusSerialClass m_GameStatusData;
    public GameStatusSerialClass GameStatusData { get { return m_GameStatusData; } }
    ShakeCoinTreeDeSerialClass m_ShakeCoinTreeData;
    public ShakeCoinTreeDeSerialClass ShakeCoinTreeData { get { return m_ShakeCoinTreeData; } }
    SkinUpgradeButtonSerialClass m_SkinUpBtnData;
    public SkinUpgradeButtonSerialClass SkinUpBtnData { get { return m_SkinUpBtnData; } }
    RefreshBubbleDeSerialClass m_BubbleData;
    public RefreshBubbleDeSerialClass BubbleData { get { return m_BubbleData; } }
     /// <summary>
     /// Number of popup rounds last rolled by ResetShowPopNeedCount; multiplied by full_click_num
     /// it gives the click target.
     /// </summary>
     int m_ShowPopNeedCount;
    public int ShowPopNeedCount { get { return m_ShowPopNeedCount; } }

    /// <summary>
    /// Both countdowns step once per whole second of accumulated time.
    /// </summary>
    const int INTERVAL_TIME = 1;//1 second
    bool m_IsShakeCoinTreeDownTime = false;//是否开启甩钱树倒计时刷新
    /// <summary>
    /// Seconds accumulated toward the next tree countdown step.
    /// </summary>
    float m_ShakeCoinTreeTimer;
    int m_TreeDownTime;//甩钱树倒计时时间
    public int TreeDownTime { get { return m_TreeDownTime; } }

    bool m_LifeRemindTimeFlag = false;//是否开启恢复生命倒计时刷新
    /// <summary>
    /// Fixed-step time accumulated toward the next power countdown tick.
    /// </summary>
    float m_LiftRemindTimer;
    /// <summary>
    /// True from ShowCollectAnimEvent until OnAllAnimEndCallBack.
    /// </summary>
    public bool IsStartCollectAnim = false;
    /// <summary>
    /// Set by the first non-null game status and gates OnFixedUpdate; a later null status does not
    /// clear it.
    /// </summary>
    bool m_GameStatusInitFlag = false;
    public bool GameStatusInitFlag { get { return m_GameStatusInitFlag; } }
    #endregion

    #region  单例
    static HomeManager m_Instance;
    public static HomeManager Instance
    {
        get
        {
            // The constructor registers the event listeners, so they exist only after something
            // first touches Instance.
            if (m_Instance == null)
            {
                m_Instance = new HomeManager();
            }
            return m_Instance;
        }
    }
    #endregion

    /// <summary>
    /// Last fly-to position received in OnReceived; it keeps its previous value when no proxy
    /// answers.
    /// </summary>
    Vector3 m_TargetPos = Vector3.zero;
    /// <summary>
    /// Pending tip-pop texts by slot: 0 coin, 1 saving pot, 2 cash; OnFlyEndCallBack reads and
    /// clears slots 1 and 2.
    /// </summary>
    string[] m_addValues = new string[3];
    /// <summary>
    /// Offset added to the fly end position for the tip pop, indexed like m_addValues.
    /// </summary>
    Vector3[] OFF_POS = new Vector3[]{
        new Vector3(0,0,0),
        new Vector3(0.225f,-0.4f,0),
        new Vector3(0.54f,0,0)
    };
    public HomeManager()
    {
        // Each event name must match the string passed to EventDispatcher.Notify by the sender.
        EventDispatcher.AddListener<GameStatusSerialClass>("OnGetGameStatusSuccessEvent", OnGetGameStatusSuccessEvent);
        EventDispatcher.AddListener<SkinUpgradeButtonSerialClass>("OnRefreshSkinUpgradeButtonEvent", OnRefreshSkinUpgradeButtonEvent);
        EventDispatcher.AddListener<ShakeCoinTreeDeSerialClass>("OnRefreshTreeTipEvent", OnRefreshTreeTipEvent);
        EventDispatcher.AddListener<RedPacketActivitySerialClass>("OnShowReceiveCashEnterEvent", OnShowReceiveCashEnter);
        EventDispatcher.AddListener<RefreshBubbleDeSerialClass>("OnRefreshBubbleEvent",OnRefreshBubbleEvent);
        EventDispatcher.AddListener<UpdatePowerValueData>("OnUpdatePowerValueEvent",OnUpdatePowerValueEvent);
        EventDispatcher.AddListener<RefreshWithdrawBubbleData>("OnRefreshWithdrawBubbleEvent", OnRefreshWithdrawBubbleEvent);
        EventDispatcher.AddListener<ShowCollectAnimData>("OnShowCollectAnimEvent",ShowCollectAnimEvent);
    }

    void OnRefreshWithdrawBubbleEvent(RefreshWithdrawBubbleData data)
    {
        m_RefreshWithdrawBubbleData = data;
        // Listeners for this notification read the new data back through
        // RefreshWithdrawBubbleData.
        EventDispatcher.Notify("OnRefreshRedPacketTip");
    }

    public void ShowCollectAnimEvent(ShowCollectAnimData data)
    {
        IsStartCollectAnim = true;
        // data.type selects the target: 1 coin, 3 cash, 2 saving pot; any other value requests no
        // position and reuses the last m_TargetPos.
        string coins = Utils.GetRightFormatValueStr(data.value);
        string addval = string.Empty;
        // A zero or negative gap leaves addval empty, so no tip pop is shown when the flight ends.
        if (data.gap > 0) addval = Utils.GetRightFormatValueStr(data.gap);
        UIProxyTopInfomation proxyinfo = UIManager.Instance.GetProxy<UIProxyTopInfomation>();
        //获取金币和现金坐标
        if (proxyinfo != null)
        {
            if (data.type == 1)
            {
                // The top-bar proxy calls OnReceived before Request returns, so m_TargetPos is
                // updated before it is copied into coinGetData below.
                proxyinfo.Request<SessionContent>((int)SessionRoute.RequestCoinPos, OnReceived);
                // Coin flights never show a tip pop, so their slot is cleared.
                m_addValues[0] = string.Empty;
            }
            else if (data.type == 3)
            {
                proxyinfo.Request<SessionContent>((int)SessionRoute.RequestCashPos, OnReceived);
                m_addValues[2] = addval;
            }
        }
        //获取小猪坐标
        if (data.type == 2)
        {
            UIProxySavingPot proxy = UIManager.Instance.GetProxy<UIProxySavingPot>();
            if (proxy != null)
            {
                // If the saving-pot proxy is not open, m_TargetPos keeps whatever the previous
                // request left.
                proxy.Request<SessionContent>((int)SessionRoute.RequestSavingPotPos, OnReceived);
            }
            m_addValues[1] = addval;
            // Large amounts are shown in the ingot unit: with value 30000 and ingot_ratio 10000
            // the label becomes the formatted 3 followed by 元. This needs game status to have
            // arrived.
            if (data.value >= GameStatusData.ingot_ratio)
                coins = Utils.GetRightFormatValueStr(data.value / GameStatusData.ingot_ratio) + "元";
        }
        //打开图片动画队列
        UICommonCoinGet coinGetData = UIManager.Instance.GetUIData<UIProxyCommonCoinGet, UICommonCoinGet>();
        coinGetData.Coins = coins;
        coinGetData.TargetPos = m_TargetPos;
        coinGetData.OnFlyEndCallBack = OnFlyEndCallBack;
        // OnFlyEndCallBack receives this type back and uses it to pick the tip-pop slot.
        coinGetData.ShowAnimType = (ShowAnimType)data.type;
        coinGetData.OnAllAnimEndCallBack = OnAllAnimEndCallBack;
        UIManager.Instance.OpenUI<UICtrlCommonCoinGet>(coinGetData, UIPopDefinitionEnum.UNDEFINED);
    }
    void LoadTipPop(Vector3 pos, string val)
    {
        // Needs an object tagged middlecanvas in the scene; the tip-pop prefab is loaded from
        // Resources and parented to it.
        GameObject canvas = GameObject.FindGameObjectWithTag("middlecanvas");
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/" + "UICtrlTipPop"), canvas.transform);
        TipPopEffect effect = obj.GetComponent<TipPopEffect>();
        effect.Refresh(pos, val);
    }
    void OnAllAnimEndCallBack()
    {
        // Clears the flag set in ShowCollectAnimEvent before closing the animation UI and
        // broadcasting the end.
        IsStartCollectAnim = false;
        UIManager.Instance.CloseUI<UICtrlCommonCoinGet>();
        EventDispatcher.Notify("OnAllAnimEndEvent");
    }
    void OnFlyEndCallBack(ShowAnimType type, string val, Vector3 endPos)
    {
        // An empty addVal, from coin flights or a missing gap, skips the tip pop.
        string addVal = string.Empty;
        Vector3 offPos = Vector3.zero;
        if (type == ShowAnimType.CASH)
        {
            int index = 2;
            addVal = m_addValues[index];
            // Clearing the slot makes each queued value pop only once.
            m_addValues[index] = string.Empty;
            offPos = OFF_POS[index];
        }
        else if (type == ShowAnimType.INGOT)
        {
            int index = 1;
            addVal = m_addValues[index];
            m_addValues[index] = string.Empty;
            offPos = OFF_POS[index];
        }
        if (addVal != string.Empty)
        {
            // The pop appears at the flight's end shifted by the slot's offset; cash, for example,
            // appears 0.54 units to the right.
            LoadTipPop(endPos + offPos, addVal);
        }
        // Listeners update the displayed amount with val once each flight lands.
        EventDispatcher.Notify<ShowAnimType, string>("OnRefreshShowAnimCoinEvent", type, val);
    }


    public void OnReceived(int sessionId, SessionContent content)
    {
        // Routes the pooled session content by its id; each case copies one position into
        // m_TargetPos, and null content leaves it unchanged.
        SessionRoute session = (SessionRoute)sessionId;
        switch (session)
        {
            case SessionRoute.RequestCoinPos:
                SessionLifeCoinPos coinPosSession = (SessionLifeCoinPos)content;
                if (coinPosSession != null)
                {
                    m_TargetPos = coinPosSession.CoinPos;
                }
                break;
            case SessionRoute.RequestCashPos:
                SessionLifeCoinPos cashPosSession = (SessionLifeCoinPos)content;
                if (cashPosSession != null)
                {
                    m_TargetPos = cashPosSession.CashPos;
                }
                break;
            case SessionRoute.RequestSavingPotPos:
                SessionSavingPotPos savingPotPosSession = (SessionSavingPotPos)content;
                if (savingPotPosSession != null)
                {
                    m_TargetPos = savingPotPosSession.Pos;
                }
                break;
        }

    }

    /// <summary>
    /// Copies the four power fields into the stored status without a null check, so
    /// OnGetGameStatusSuccessEvent must have delivered non-null data first.
    /// </summary>
    void OnUpdatePowerValueEvent(UpdatePowerValueData data)
    {
        m_GameStatusData.current_power = data.current_power;
        m_GameStatusData.max_power = data.max_power;
        m_GameStatusData.power_up_last_time = data.power_up_last_time;
        m_GameStatusData.power_up_interval = data.power_up_interval;
    }

    void OnRefreshBubbleEvent(RefreshBubbleDeSerialClass data)
    {
        m_BubbleData = data;
        EventDispatcher.Notify("OnRefreshBubbleObj");
    }

    void OnShowReceiveCashEnter(RedPacketActivitySerialClass data)
    {
        InitSerialData(data);
        EventDispatcher.Notify("OnRefreshRedPacketBtn");
    }

    public void OnRefreshSkinUpgradeButtonEvent(SkinUpgradeButtonSerialClass data)
    {
        InitSerialData(data);
        EventDispatcher.Notify("OnRefreshUpdateSkinBtn");
    }

    void OnGetGameStatusSuccessEvent(GameStatusSerialClass data)
    {
        // A null status is still stored, so getters fall back to defaults and UpdateRemindLife
        // switches its countdown off.
        m_GameStatusData = data;
        if (data == null)
        {
            return;
        }

        // From here on OnFixedUpdate runs both countdowns.
        m_GameStatusInitFlag = true;
        
        m_LifeRemindTimeFlag = true;
        // Passes the highest level and the current idiom content and answer so LevelManager can
        // prepare the next level.
        Singleton<LevelManager>.Instance.OnGetNextLevelConfigData(data.highest_level, data.current_idiom_content, data.current_idiom_answer);
        EventDispatcher.Notify("OnRefreshHomePage");
        AndroidManager.OnRefreshGameStatusFinished();
    }

    void OnRefreshTreeTipEvent(ShakeCoinTreeDeSerialClass data)
    {
        m_ShakeCoinTreeData = data;
        if (data != null)
        {
            // A non-null payload restarts the countdown from a fresh one-second window.
            m_IsShakeCoinTreeDownTime = true;
            m_ShakeCoinTreeTimer = 0f;
        }
    }

    public void InitSerialData(RefreshTaskEntryRedData data)
    {
        this.m_RefreshTaskEntryRedData = data;

        EventDispatcher.Notify("OnRefreshTaskEntryRedEvent");
    }

    public void InitSerialData(RedPacketActivitySerialClass data)
    {
        m_RedPacketActivityData = data;
        // A zero target means none has been rolled since OnNewDay cleared it, so one is rolled now
        // that activity data exists.
        if (Singleton<User>.Instance.RedPacketTargetClickCount == 0)
        {
            ResetShowPopNeedCount();
        }
    }

    public void InitSerialData(SkinUpgradeButtonSerialClass data)
    {
        this.m_SkinUpBtnData = data;
    }

    bool IsMaxPower()
    {
        // Without status data, power counts as not full.
        if(GameStatusData == null)
        {
            return false;
        }
        if(GameStatusData.current_power >= GameStatusData.max_power)
        {
            return true;
        }
        return false;
    }

    public void OnFixedUpdate()
    {
        // Nothing ticks until the first non-null game status has arrived.
        if(!m_GameStatusInitFlag)
            return;
        UpdateShakeCoinTree();
        // The timer resets to zero instead of subtracting one second, so leftover fractions are
        // dropped; with a 0.02 step a tick happens every 50 calls.
        m_LiftRemindTimer += Time.fixedDeltaTime;
        if(m_LifeRemindTimeFlag && m_LiftRemindTimer >= INTERVAL_TIME)
        {
            UpdateRemindLife();
            m_LiftRemindTimer = 0;
        }
    }
    
    void AddPower()
    {
        if(GameStatusData.current_power < GameStatusData.max_power)
        {
            GameStatusData.current_power++;
            // The next refill countdown restarts only while still below max: with power 4 of 5 it
            // becomes 5 and the countdown is set to 0, which stops further refills.
            GameStatusData.power_up_last_time = GameStatusData.current_power < GameStatusData.max_power ? GameStatusData.power_up_interval : 0;
        }
    }

    void UpdateRemindLife()
    {
        // Missing status data switches the power countdown off until a new status arrives.
        if(GameStatusData ==  null)
        {
            m_LifeRemindTimeFlag = false;
            m_LiftRemindTimer = 0;
            return;
        }
        if(!IsMaxPower())
        {
            // A zero countdown below max is not restarted here; it waits for new values from
            // OnUpdatePowerValueEvent or a status refresh.
            if(GameStatusData.power_up_last_time > 0)
            {             
                GameStatusData.power_up_last_time--;
                // Reaching zero adds one power, and AddPower restarts the countdown from
                // power_up_interval.
                if(GameStatusData.power_up_last_time == 0)
                {
                    AddPower();
                }
            }
        }
    }

    void UpdateShakeCoinTree()
    {
        if(m_IsShakeCoinTreeDownTime)
        {
            if(m_ShakeCoinTreeData == null)
            {
                m_IsShakeCoinTreeDownTime = false;
                m_ShakeCoinTreeTimer = 0f;
                return;
            }
            if(m_ShakeCoinTreeData.count_down_second > 0)
            {
                // The step check runs before time is added, so the first decrement lands on the
                // call after a full second has accumulated.
                if(m_ShakeCoinTreeTimer >= INTERVAL_TIME)
                {
                    m_ShakeCoinTreeData.count_down_second--;
                    m_ShakeCoinTreeTimer = 0f;
                }
                m_ShakeCoinTreeTimer += Time.deltaTime;
            }
            else
            {
                // At zero the countdown stops, which is the state IsCanShakeTree requires.
                m_IsShakeCoinTreeDownTime = false;
                m_ShakeCoinTreeTimer = 0f;
            }
        }
    }

    public void OnNewDay()
    {
        // A zero target forces a new roll here, and again in InitSerialData if activity data
        // arrives later.
        Singleton<User>.Instance.RedPacketClickCount = 0;
        Singleton<User>.Instance.RedPacketTargetClickCount = 0;
        Singleton<User>.Instance.RedPacketRewardGetFrequency = 0;
        ResetShowPopNeedCount();
    }

    void ResetShowPopNeedCount()
    {
        if(RedPacketActivityData == null)
        {
            return;
        }

        // Random.Range with ints excludes its upper bound, hence the +1: with min 2 and max 4 the
        // rounds are 2, 3 or 4, and with full_click_num 10 the target is 20, 30 or 40 clicks.
        m_ShowPopNeedCount = UnityEngine.Random.Range(RedPacketActivityData.show_popup_round_min,RedPacketActivityData.show_popup_round_max + 1);
        Singleton<User>.Instance.RedPacketTargetClickCount = m_ShowPopNeedCount * RedPacketActivityData.full_click_num;
    }

    public bool IsMaxPopShow()
    {
        // With no activity data the limit is 0, so this returns true.
        if(Singleton<User>.Instance.RedPacketRewardGetFrequency >= MaxShowPopCount)
        {
            return true;
        }
        return false;
    }
    
    public bool TryAddRedPacketClickCount()
    {
        Singleton<User>.Instance.RedPacketClickCount++;
        // Returns true on the click that reaches the target: with target 20 the 20th click returns
        // true and the counter restarts from 0. A zero target makes every click return true.
        if(Singleton<User>.Instance.RedPacketClickCount >= Singleton<User>.Instance.RedPacketTargetClickCount)
        {
            Singleton<User>.Instance.RedPacketClickCount = 0;
            Singleton<User>.Instance.RedPacketRewardGetFrequency++;
            if(IsMaxPopShow())
            {
                // Once the daily limit is reached, the counter is held at the target, so each
                // later call also returns true and raises the frequency again.
                Singleton<User>.Instance.RedPacketClickCount = Singleton<User>.Instance.RedPacketTargetClickCount;
            }
            else
            {
                ResetShowPopNeedCount();
            }
            return true;
        }
        return false;
    }

    public bool IsCanShakeTree()
    {
        if(m_ShakeCoinTreeData == null)
        {
            return false;
        }
        // Shaking needs remaining shakes and a finished countdown.
        if(m_ShakeCoinTreeData.last_times > 0 && m_ShakeCoinTreeData.count_down_second == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// These getters return 0 or an empty string while their backing data is missing.
    /// </summary>
    public int FullClickNum { get { if (RedPacketActivityData != null) return RedPacketActivityData.full_click_num; else return 0; } }
    public int MaxShowPopCount { get { if (RedPacketActivityData != null) return RedPacketActivityData.popup_daily_limit; else return 0; } }
    public int GetCoinCount { get { if (GameStatusData == null) return 0; else return GameStatusData.current_coin_value; } }
    public string GetHeadURL { get { if (GameStatusData == null) return string.Empty; else return GameStatusData.head_img_url; } }
    public int CurLife { get { if (GameStatusData == null) return 0; else return GameStatusData.current_power; } }
    public int MaxLife { get { if (GameStatusData == null) return 0; else return GameStatusData.max_power; } }
    public long NextLifeRemindTime { get { if (GameStatusData == null) return 0; else return GameStatusData.power_up_last_time; } }
    /// <summary>
    /// Reads the stored task-entry data without a null check, so
    /// InitSerialData(RefreshTaskEntryRedData) must have run first.
    /// </summary>
    public bool GetTaskEntryRedPointFlag() { return RefreshTaskEntryRedData.show_red_dot; }
    public int GameStatusFirstRewardLevel { get { if (GameStatusData == null) return 0; return GameStatusData.future_first_reward_level; } }
    public int GameStatusFirstRewardType { get { if (GameStatusData == null) return 0; return GameStatusData.future_first_reward_type;} }
    public int GameStatusPassLevel { get { if(GameStatusData == null)return 0; return GameStatusData.highest_level; } }
    public int GameStatusFirstRewardSkinLevel { get { if (GameStatusData == null) return 0; return GameStatusData.future_first_reward_skin_level; } }
    public void UpdateGameStatusSkinLevel(int skinType,int level)
    {
        // skinType 1 is user, 2 cash cow, 3 house and 4 car; any other value changes nothing. Game
        // status must already be stored.
        if (skinType == 1)
        {
            GameStatusData.user_unlock_level = level;
        }
        else if (skinType == 2)
        {
            GameStatusData.cash_cow_unlock_level = level;
        }
        else if (skinType == 4)
        {
            GameStatusData.car_unlock_level = level;
        }
        else if (skinType == 3)
        {
            GameStatusData.house_unlock_level = level;
        }

    }
 }
