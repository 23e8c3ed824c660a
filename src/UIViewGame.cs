/*
 * Holds the roots, texts, buttons, animations and progress rect a controller reads through View.
 * The Transform fields fit the parent argument of the controller base's Instantiate calls, so
 * child views can be placed under them.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewGame : UIViewBase
{
    public GameObject GoHome_Button;
    public Transform Question_Root;
    public Transform Answer_Root;

    public Transform CashBalloon_Root;
    public Transform Mysterious_Root;

    public Text LevelNumber_Txt;
    public GameObject Restart_Button;

    public Animation RedPacketAnimation;
    public Transform RedPacket_Root;

    /// <summary>
    /// A single mask object for this screen.
    /// </summary>
    public GameObject Mask_Obj;

    public RectTransform RedPacket_ProgressBar;
    public GameObject HowToPlay_Button;
    public GameObject Chatroom_Button;
    public GameObject Chatroom_Redpoint;
    public Animation Chatroom_Animation;
    public GameObject SavingPotRoot;
}
