/*
 * Debug panel whose buttons change the User singleton and PlayerPrefs. Open registers the button
 * handlers, and Refresh shows the panel. Energy and max level are read from input fields, while
 * the two reset buttons wipe saved data.
 */
using UnityEngine;
using ui.framework;

public class UICtrlGM : UICtrlBase<UIViewGM>
{
    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Refresh();
    }

    public override void RegisterEvents()
    {
        AddUIEvent(View.Close_Button, OnClickClose, "onClick");
        AddUIEvent(View.SetPower, OnClickSetEnergy, "onClick");
        AddUIEvent(View.ResetAll_Button, OnClickResetAll, "onClick");
        AddUIEvent(View.MaxLevel_Button, OnClickMaxLevel, "onClick");
        AddUIEvent(View.ClearAllDataBtn, OnClearAllData, "onClick");
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.Close_Button, OnClickClose, "onClick");
        RemoveUIEvent(View.SetPower, OnClickSetEnergy, "onClick");
        RemoveUIEvent(View.ResetAll_Button, OnClickResetAll, "onClick");
        RemoveUIEvent(View.MaxLevel_Button, OnClickMaxLevel, "onClick");
        RemoveUIEvent(View.ClearAllDataBtn, OnClearAllData, "onClick");
    }

    public override void Refresh()
    {
        Show();
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UIManager.Instance.RemoveUI<UICtrlGM>();
        base.Destroy(true);
    }

    public override void OnViewNotify(int state)
    {
        
    }

    void OnClickClose(GameObject obj)
    {
        // Closing removes the panel from UIManager and destroys it.
        OnDestroy();
    }
    void OnClickResetAll(GameObject obj)
    {
        // ResetAll runs before DeleteAll on the same User instance.
        Singleton<User>.Instance.ResetAll();
        Singleton<User>.Instance.DeleteAll();
    }
    void OnClickSetEnergy(GameObject obj)
    {
        // int.Parse throws on empty or non-numeric text, so the value is assigned only when the
        // field holds a valid integer; the same holds for the max level field.
        Singleton<User>.Instance.EnergyCount = int.Parse(View.EnergyCount_Input.text);
    }
    void OnClickMaxLevel(GameObject obj)
    {
        Singleton<User>.Instance.MaxLevel = int.Parse(View.MaxLevel_Input.text);
    }
    void OnClearAllData(GameObject obj)
    {
        // Deletes every PlayerPrefs key and then saves, so the wipe is written out at once.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}//End of class. <UICtrlGM>.
