/*
 * A controller on the ad-capable base with UIViewTemplate and UITemplateProxy. Open ignores its
 * data and calls Refresh, which calls Show. Close calls OnDestroy, which calls Destroy(true).
 */
using UnityEngine;
using ui.framework;

public class UICtrlTemplateAd : UICtrlBaseWithAd<UIViewTemplate, UITemplateProxy>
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

    public override void OnProxyNotify(int state)
    {

    }
    /// <summary>
    /// The banner hook and every interstitial and reward-video callback are empty overrides, so ad
    /// events change nothing here.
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
