/*
 * Holds a mask, a start object, an energy rect and its text for a controller reading View.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewCommonBase : UIViewBase
{
    public GameObject CloseMask_Obj;
    public GameObject StartGame_Button;
    public RectTransform EnergyTransform;
    public Text Energy_Txt;
}
