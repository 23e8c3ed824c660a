/*
 * Handles messages from the Java side, each a public method taking one JSON string. Each handler
 * deserializes the JSON with Json.NET into a data class and passes the result on. Mostly this is
 * an EventDispatcher notification; a few write straight into HomeManager, LevelManager or User.
 * Many handlers report failures to Java through AndroidManager.OnUnityCrash, two log them through
 * DebugView.assert, and the rest have no try/catch. Notified names do not always match method
 * names, so listeners must subscribe to the notified string.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class ReceiveEventManager : MonoBehaviour
{
    // 核心数据获取
    public void OnGetGameStatusSuccessEvent(string jsonData)
    {
        // There is no try/catch here: malformed JSON throws out of the handler and no notification
        // is sent.
        GameStatusSerialClass deSerialData = JsonConvert.DeserializeObject<GameStatusSerialClass>(jsonData);
        EventDispatcher.Notify("OnGetGameStatusSuccessEvent", deSerialData);
    }

    //首页收到播放新手引导请求
    public void OnShowPlayGuideEvent(string jsonData)
    {
        // The JSON argument is unused; only the event name is sent.
        EventDispatcher.Notify("OnShowPlayGuideEvent");
    }

    //首页收到播放提现引导
    public void OnShowWithDrawGuideEvent(string jsonData)
    {
        EventDispatcher.Notify("OnShowWithDrawGuideEvent");
    }

    //收到刷新金币值请求
    public void OnRefreshCoinValueEvent(string jsonData)
    {
        RefreshCoinDeSerialClass deserialData = JsonConvert.DeserializeObject<RefreshCoinDeSerialClass>(jsonData);
        // The notified name is OnRefreshCoinCountEvent, and only the value field is passed on.
        EventDispatcher.Notify("OnRefreshCoinCountEvent", deserialData.value);
    }

    // 通知首页金币不足，播放金币飞出动画
    public void OnShowCollectAnimEvent(string jsonData)
    {
        try
        {
            ShowCollectAnimData deserialData = JsonConvert.DeserializeObject<ShowCollectAnimData>(jsonData);
            EventDispatcher.Notify<ShowCollectAnimData>("OnShowCollectAnimEvent", deserialData);
        }
        catch (Exception e)
        {
            // Because Notify is inside the try, any exception it throws is reported here too, not
            // only JSON errors.
            AndroidManager.OnUnityCrash("OnShowCollectAnimEvent :" + e.Message);
        }
    }

    // 通知首页更新可提现气泡的值
    public void OnRefreshWithdrawBubbleEvent(string jsonData)
    {
        try
        {
            RefreshWithdrawBubbleData deserialData = JsonConvert.DeserializeObject<RefreshWithdrawBubbleData>(jsonData);
            EventDispatcher.Notify<RefreshWithdrawBubbleData>("OnRefreshWithdrawBubbleEvent", deserialData);
        }
        catch (Exception e)
        {
            // This report includes the raw JSON, unlike the one in OnShowCollectAnimEvent.
            AndroidManager.OnUnityCrash("OnRefreshWithdrawBubbleEvent error , [message]" + e.Message + " [jsonData]" + jsonData);
        }
    }

    // 通知首页刷新课分数量
    public void OnUpdatePowerValueEvent(string jsonData)
    {
        try
        {
            UpdatePowerValueData deserialData = JsonConvert.DeserializeObject<UpdatePowerValueData>(jsonData);
            EventDispatcher.Notify<UpdatePowerValueData>("OnUpdatePowerValueEvent", deserialData);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnUpdatePowerValueEvent error , [message]" + e.Message + " [jsonData]" + jsonData);
        }
    }

    //通知游戏更新等级信息
    public void OnUpgradeLevelEvent(string jsonData)
    {
        try
        {
            UpgradeLevelDeSerialData deserialData = JsonConvert.DeserializeObject<UpgradeLevelDeSerialData>(jsonData);
            EventDispatcher.Notify<UpgradeLevelDeSerialData>("OnUpgradeLevelEvent", deserialData);
        }
        catch (Exception e)
        {
            DebugView.assert("OnUpgradeLevelEvent deserial error " + e.Message);
        }
    }

    // 加载下一关卡
    public void OnLoadNextLevelEvent(string jsonData)
    {
        try
        {
            LevelRedPacketData data = JsonConvert.DeserializeObject<LevelRedPacketData>(jsonData);
            // The data is stored before the notification, so listeners of OnLoadNextLevelEvent can
            // read the new red packet data.
            LevelManager.Instance.LevelRedPacketData = data;
        }
        catch (Exception e)
        {
            DebugView.assert("OnLoadNextLevelEvent deserial error " + e.Message);
        }
        // Notify is outside the try, so the next level still loads on bad JSON, and
        // LevelRedPacketData keeps whatever it held before.
        EventDispatcher.Notify("OnLoadNextLevelEvent");
    }

    // 刷新聊天室数据
    public void OnRefreshChatroomEntryEvent(string jsonData)
    {
        try
        {
            ChatroomEntryData deserialData = JsonConvert.DeserializeObject<ChatroomEntryData>(jsonData);
            EventDispatcher.Notify<ChatroomEntryData>("OnRefreshChatroomEntryEvent", deserialData);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnRefreshChatroomEntryEvent 反序列化数据失败：" + e.Message);
        }
    }

    // 决定红包活动入口的显示
    public void OnShowReceiveCashEnterEvent(string jsonData)
    {
        RedPacketActivitySerialClass deserialData = JsonConvert.DeserializeObject<RedPacketActivitySerialClass>(jsonData);
        EventDispatcher.Notify("OnShowReceiveCashEnterEvent", deserialData);
    }

    // 通知首页刷新皮肤升级按钮
    public void OnRefreshSkinUpgradeButtonEvent(string jsonData)
    {
        SkinUpgradeButtonSerialClass deserialData = JsonConvert.DeserializeObject<SkinUpgradeButtonSerialClass>(jsonData);
        EventDispatcher.Notify("OnRefreshSkinUpgradeButtonEvent", deserialData);
    }

    // 皮肤升级领取成功
    public void OnSkinUpgradeResultEvent(string jsonData)
    {
        SkinUpgradeResultSerialClass deserialData = JsonConvert.DeserializeObject<SkinUpgradeResultSerialClass>(jsonData);
        EventDispatcher.Notify("OnSkinUpgradeResult", deserialData);
        // Listeners are notified before HomeManager's skin level changes, so during the
        // notification they still see the old level. The level is written only when success is
        // true.
        if (deserialData.success)
        {
            // 替换内存中皮肤等级
            HomeManager.Instance.UpdateGameStatusSkinLevel(deserialData.upgrade_skin_type, deserialData.upgrade_skin_level);
        }
    }

    // 刷新首页气泡组件
    public void OnRefreshBubbleEvent(string jsonData)
    {
        RefreshBubbleDeSerialClass deserialData = JsonConvert.DeserializeObject<RefreshBubbleDeSerialClass>(jsonData);
        EventDispatcher.Notify("OnRefreshBubbleEvent", deserialData);
    }

    //刷新首页任务红点入口
    public void OnRefreshTaskEntryEvent(string jsonData)
    {
        try
        {
            RefreshTaskEntryRedData deserialData = JsonConvert.DeserializeObject<RefreshTaskEntryRedData>(jsonData);
            // This goes straight to HomeManager instead of through EventDispatcher.
            HomeManager.Instance.InitSerialData(deserialData);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnRefreshTaskEntryEvent is error：" + e.Message);
        }
    }


    // 通知摇一摇金币树上面的提示框
    public void OnRefreshTreeTipEvent(string jsonData)
    {
        ShakeCoinTreeDeSerialClass deserialData = JsonConvert.DeserializeObject<ShakeCoinTreeDeSerialClass>(jsonData);
        EventDispatcher.Notify("OnRefreshTreeTipEvent", deserialData);
    }

    // show high light mask
    public void OnShowHighLightMaskEvent(string jsonData)
    {
        ShowHighLightMaskData deserialData = JsonConvert.DeserializeObject<ShowHighLightMaskData>(jsonData);
        // Sends high_light then visible as two arguments under the name OnHightObj, which
        // listeners must use as spelled.
        EventDispatcher.Notify("OnHightObj", deserialData.high_light, deserialData.visible);
    }

    // 打开关闭游戏音效
    public void OnSetGameSoundEnableEvent(string jsonData)
    {
        try
        {
            SoundEnable deserialData = JsonConvert.DeserializeObject<SoundEnable>(jsonData);
            // Writes the sound setting directly on User; no event is raised.
            User.Instance.EnableSound = deserialData.enable;
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnSetGameSoundEnableEvent 反序列化数据失败：" + e.Message);
        }
    }

    public void OnShowCashRedPacketEnterEvent(string jsonData) {
        Debug.Log("OnShowCashRedPacketEnterEvent: " + jsonData);
        try
        {
            CashRedPacketData deserialData = JsonConvert.DeserializeObject<CashRedPacketData>(jsonData);
            // Notified as OnRefreshCashRedPacket, with enabled and total as two separate
            // arguments.
            EventDispatcher.Notify("OnRefreshCashRedPacket", deserialData.enabled, deserialData.total);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnShowCashRedPacketEnterEvent 反序列化数据失败：" + e.Message);
        }
    }

    public void OnShowBalloonRedPacketEvent(string jsonData) {
        Debug.Log("OnShowBalloonRedPacketEvent: " + jsonData);
        // The JSON is only logged. The lantern refresh is raised only while AppFacade's state is
        // HOME, which AndroidManager.OnBackToHome sets; otherwise the message is dropped with
        // nothing kept for later.
        if (AppFacade.Instance.CurStateType == ENState.HOME) {
            EventDispatcher.Notify("OnRefreshLantern");
        }
    }

    public void OnSetUserLevelEvent(string jsonData) {
        Debug.Log("OnSetUserLevel: " + jsonData);
        try
        {
            UserLevelData deserialData = JsonConvert.DeserializeObject<UserLevelData>(jsonData);
            // Only the level number is passed on, under the name OnRefreshUserLevelEvent.
            EventDispatcher.Notify("OnRefreshUserLevelEvent", deserialData.level);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnSetUserLevelEvent 反序列化数据失败：" + e.Message);
        }
    }

    public void OnSetIngotsValueEvent(string jsonData) {
        Debug.Log("OnSetIngotsValueEvent: " + jsonData);
        try
        {
            IngostValData deserialData = JsonConvert.DeserializeObject<IngostValData>(jsonData);
            // Only ingots_value is passed on; the rest of the JSON is discarded.
            EventDispatcher.Notify("OnSetIngotsValueEvent", deserialData.ingots_value);
        }
        catch (Exception e)
        {
            AndroidManager.OnUnityCrash("OnSetIngotsValueEvent 反序列化数据失败：" + e.Message);
        }
    }

    public void OnCrossWordBubbleDoneEvent(string jsonData) {
        Debug.Log("OnCrossWordBubbleDoneEvent: " + jsonData);
        try
        {
            MysteriousClickDoneData deserialData = JsonConvert.DeserializeObject<MysteriousClickDoneData>(jsonData);
            // Other type values are deserialized but do nothing here.
            if (deserialData.type == 1) { // 表示神秘礼物完成，播放指示动画
                LevelManager.Instance.OnPlayCompleteAnimation(0);
            }
        }
        catch (Exception)
        {
            // The exception message is dropped; only the method name and the raw JSON are
            // reported, joined with no separator.
            AndroidManager.OnUnityCrash("OnCrossWrodBubbleDoneEvent" + jsonData);
        }
    }
}
