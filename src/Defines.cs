/*
 * Holds the game's shared constants as public const fields on plain classes: string keys under
 * GCEventType, editor and resource folder paths, skin sprite path prefixes, audio ids, the tile
 * grid widths, coin icon paths and a currency unit character. Nothing here has state or behaviour.
 * Other code reads these values directly, and the row and column maths in TiledDataModel depends
 * on the TiledCount values.
 */
using UnityEngine;

/// <summary>
/// Being const, these strings are copied into every caller at compile time, so changing a value
/// means rebuilding all code that uses it; the string value, not the field name, is what callers
/// receive.
/// </summary>
public class GCEventType
{
    public const string OnBannerReady = "OnBannerReady";
    public const string BeginDrag = "BeginDrag";//开始拖拽
    //游戏
    public const string GameTableLoadFinish = "GameTableLoadFinish";//数据表加载完毕
    public const string OnGameComplete = "OnGameComplete";// 关卡完成
    public const string OnPlayRedPacketAnimation = "OnPlayRedPacketAnimation";// 播放气球红包动画
    public const string OnWaitGameComplete = "OnWaitGameComplete";// 等待播放完红包动画，才算完成
    public const string OnShowReceiveCashEnterEvent = "OnShowReceiveCashEnterEvent";//展示领现金按钮
    public const string OnRefreshSkinUpgradeButtonEvent = "OnRefreshSkinUpgradeButtonEvent";//升级装扮
    public const string OnSkinUpgradeResult = "OnSkinUpgradeResult";
    public const string OnRefreshTreeTipEvent = "OnRefreshTreeTipEvent";
    // 可见游戏信息
    public const string OnGetGameStatusSuccessEvent = "OnGetGameStatusSuccessEvent";
    public const string OnSetHomeMask = "OnSetHomeMask";
    /// <summary>
    /// The value differs from the field name: this key is the string OnRefreshHomePage, so anything
    /// matching by string must use that text.
    /// </summary>
    public const string OnRefreshGameStatus = "OnRefreshHomePage";
    // 金币
    public const string OnRefreshCoinCountEvent = "OnRefreshCoinCountEvent";
    // 游戏引导
    public const string OnShowPlayGuideEvent = "OnShowPlayGuideEvent";
    public const string OnRefreshBubbleEvent = "OnRefreshBubbleEvent";
    public const string OnRefreshBubbleObj = "OnRefreshBubbleObj";
    public const string OnRefreshRedPacketBtn = "OnRefreshRedPacketBtn";
    public const string OnRefreshChatroomEntryEvent = "OnRefreshChatroomEntryEvent";
    public const string OnShowWithDrawGuideEvent = "OnShowWithDrawGuideEvent";
    public const string OnUpgradeLevelEvent = "OnUpgradeLevelEvent";
    public const string OnResetTopInfomationLayout = "OnResetTopInfomationLayout";
    /// <summary>
    /// Likewise the value here is OnHideTopUIAnim, not the field name.
    /// </summary>
    public const string OnTempHideUI = "OnHideTopUIAnim";

    // 提现相关.
    public const string OnTryOpenWithdrawGuide = "OnTryOpenWithdrawGuide";  // 通知提现引导.
    public const string OnHightObj = "OnHightObj";  // 高亮指向的gameobject.
    public const string OnUpdatePowerValueEvent = "OnUpdatePowerValueEvent";    // 更新体力显示.
    public const string OnRefreshWithdrawBubbleEvent = "OnRefreshWithdrawBubbleEvent";
    public const string OnShowCollectAnimEvent = "OnShowCollectAnimEvent";
    public const string OnLoadNextLevelEvent = "OnLoadNextLevelEvent";//加载下一关
    public const string OnRefreshTaskEntryRedEvent = "OnRefreshTaskEntryRedEvent";

    public const string OnRefreshRedPacketTip = "OnRefreshRedPacketTip";
    public const string OnRefreshUpdateSkinBtn = "OnRefreshUpdateSkinBtn";
    public const string MysteriousRedPacketVideoShow = "MysteriousRedPacketVideoShow";
    public const string OnRefreshCashRedPacket = "OnRefreshCashRedPacket";

    public const string OnRefreshLantern = "OnRefreshLantern";

    // 输赢门限相关

    public const string OnSetIngotsValueEvent = "OnSetIngotsValueEvent";
    public const string OnRefreshUserLevelEvent = "OnRefreshUserLevelEvent";
    public const string OnRefreshShowAnimCoinEvent = "OnRefreshShowAnimCoinEvent";  // 刷新覆盖动画中的实物现金.
    public const string OnPlaySavingPotCollectAnimEvent = "OnPlaySavingPotCollectAnimEvent";  //播放存钱罐动画回收
    public const string OnAllAnimEndEvent = "OnAllAnimEndEvent";    // 完成所有动画的播放.
    public const string OnSetMaskEvent = "OnSetMaskEvent";      // 设置屏幕遮罩
}

/// <summary>
/// Project-relative paths under the Assets folder, each ending in a slash so a file or folder name
/// can be appended directly.
/// </summary>
public class GCResPath
{
    public const string EditorRootPath = "Assets/Idiom/Editor/";
    public const string EditorTablePath = "Assets/Idiom/Editor/Table/";
    public const string ResourcesRootPath = "Assets/Idiom/Resources/";
    public const string BundleResourcesTablePath = "Assets/Idiom/Resources/Table/";
}

public class SkinPath
{
    /// <summary>
    /// These four are prefixes ending in an underscore, not complete paths; callers complete them
    /// with a suffix.
    /// </summary>
    public const string ROLE_SP_PATH = "Images/RoleSkin/ui_role_";
    public const string TREE_SP_PATH = "Images/TreeSkin/ui_tree_";
    public const string MOUNT_SP_PATH = "Images/MountSkin/ui_mount_";
    public const string HOUSE_SP_PATH = "Images/HouseSkin/ui_house_";

    /// <summary>
    /// Same string as CoinImagePath.RED_PACKET; editing one does not change the other.
    /// </summary>
    public const string RED_PACKET_SP_PATH = "Images/Common/ui_common_icon_hb1";
}

public class AudioId
{
    /// <summary>
    /// Ids 1, 3 and 4 are defined here; there is no constant for 2.
    /// </summary>
    public const int Button_Click = 1;
    public const int Game_Answer_Wrong = 3;
    public const int Game_Collect_Redpacket = 4;
}

public class TiledCount
{
    /// <summary>
    /// TiledDataModel uses this as the column count of the question grid: Guid minus one is split
    /// into row and column by it, so guid 12 gives index 11, row 1, column 2. A 9 by 9 grid holds
    /// guids 1 to 81, the range LevelData draws cash balloon cells from.
    /// </summary>
    public const int TOP_TILED = 9;
    /// <summary>
    /// Despite the name, this is used as the column count of the answer tray: an answer in slot 10
    /// lands at row 1, column 3.
    /// </summary>
    public const int BOTTOM_TILED_ROW = 7;
}

public class CoinImagePath
{
    public const string RED_PACKET = "Images/Common/ui_common_icon_hb1";
    public const string CASH = "Images/Common/ui_common_cash";
    public const string INGOT = "Images/Common/ui_common_ingot";
}

public class ChinaString
{
    /// <summary>
    /// The Chinese yuan character.
    /// </summary>
    public const string UNIT = "元"; 
}
