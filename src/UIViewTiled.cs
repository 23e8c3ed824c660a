/*
 * Holds a tile's sprites, animation, rect, text, button, background image, selected effect and
 * cash balloon object for a controller.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewTiled : UIViewBase
{
    /// <summary>
    /// Any index a controller uses here must stay below the array's Length.
    /// </summary>
    public Sprite[] TiledStateSprites;
    public Animation RootAnimation;
    public RectTransform SelfRectTransform;
    public Text Content_Text;
    public GameObject Click_Button;
    public Image TiledBG_Image;
    public GameObject SelectedEffect;
    public GameObject CashBalloonObj;
}
