using ui.framework;
using UnityEngine;

/// <summary>
/// What UIManager and GUIManagerCommon need of a controller, whatever its view and proxy types.
/// </summary>
public interface IUICtrlBase : IUICommonCtrlBase
{
    bool IsActive { get; }

    /// <summary>
    /// Returns true when the controller consumed the Android back press.
    /// </summary>
    bool AndroidBackPressed();

    void Attach(UIProxyBase ProxyBase, GameObject root);

    void Open(UIDataBase data);

    void Close();

    void OnDestroy();

    void Tick();
}
