/*
 * Holds button objects and the input fields beside them, all reached by a controller through View
 * once Attach binds this component.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewGM : UIViewBase
{
    public GameObject Close_Button;
    public GameObject ResetAll_Button;
    public GameObject SetPower;
    public InputField EnergyCount_Input;
    public GameObject MaxLevel_Button;
    public InputField MaxLevel_Input;
    public GameObject ClearAllDataBtn;
    public InputField ClearAllDataInput;
}
