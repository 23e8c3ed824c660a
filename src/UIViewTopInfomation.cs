/*
 * Holds the top bar's references, grouped into head, coin, life, cash and level areas, for a
 * controller reading View. Each area keeps its parent rect or object apart from its count text.
 */
using UnityEngine;
using UnityEngine.UI;
using ui.framework;

public class UIViewTopInfomation : UIViewBase
{
    public GameObject Root;
    /// <summary>
    /// The small and big icons are separate objects, so either can be shown without the other.
    /// </summary>
    public GameObject RedPacketIconSmall;
    public GameObject RedPacketIconBig;

    public Image HeadImg;
    public GameObject HeadParent;

    public RectTransform CoinParentRect;
    public Text CoinCount;
    public RectTransform CoinBgTrs;
    public GameObject TixianBtn;

    public RectTransform LifeParentRect;
    public Text LifeCount;
    /// <summary>
    /// Life count and remaining-time text are separate Text fields, each set independently.
    /// </summary>
    public Text LifeRemindTime;
    public GameObject FullLifeObj;
    public RectTransform LifeIconRect;

    public GameObject CoinParent;
    public GameObject BlackMask;

    public RectTransform CashParentRect;
    public Text CashCount;
    public GameObject CashTiXianBtn;
    public GameObject CashIconObj;
    public Text Level;
    public GameObject LevelParent;
}
