/// <summary>
/// An ads channel: interstitial, banner and rewarded video.
/// </summary>
public interface IAlralioAds
{
    void SetAdsCheck(IsNoAdsDelegate call);
    void Init(AlralioChlCfg cfg, AlralioAdsCallbackInfo callback);
    void Free();
    void PrepareInterstitial();
    void ShowInterstitial();
    void DestroyInterstitial();
    void PrepareBanner();
    void ShowBanner();
    void HideBanner();
    void DestroyBanner();
    void PrepareRewardedVideo();
    void ShowRewardedVideo();
    void DestroyRewardedVideo();
}
