/*
 * A view-only controller on the ad-capable base. Open ignores its data and shows the view via
 * Refresh, and Close reaches Destroy(true) via OnDestroy.
 */
using UnityEngine;
using ui.framework;

public class UICtrlTemplateWithoutProxyAd : UICtrlBaseWithAd<UIViewTemplate>
{
    public override void Open(UIDataBase data)
    {
        Refresh();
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
        Destroy(true);
    }

    public override void OnViewNotify(int state)
    {

    }
    /// <summary>
    /// This and all the ad hooks below are empty overrides.
    /// </summary>
    public override void BannerAdapter()
    {
    }

    public override void OnInterstitialDismissedCallback()
    {
    }

    public override void OnRewardVideoClick()
    {
    }

    public override void OnRewardVideoFailed()
    {
    }

    public override void OnRewardVideoShown()
    {
    }

    public override void OnRewardVideoSucceed()
    {
    }
}
