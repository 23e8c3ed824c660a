namespace ui.framework
{
    /// <summary>
    /// Advert callbacks a controller receives: banner, reward video and interstitial.
    /// </summary>
    public interface IUIAdBase
    {
        void BannerAdapter();

        void OnRewardVideoClick();

        void OnRewardVideoShown();

        void OnRewardVideoFailed();

        void OnRewardVideoSucceed();

        void OnInterstitialDismissedCallback();
    }
}
