public class AdsMulMob : AlralioAdsBase
{
     AdsGoogleMobileAds adMob = new AdsGoogleMobileAds();
     AdsInMob inMob = new AdsInMob();

     bool playWhich = true;
    public AdsMulMob()
	{
    }
    public override void Init(AlralioChlCfg cfg,AlralioAdsCallbackInfo callback)
    {
        inMob.Init(cfg,callback);
        adMob.Init(cfg, callback);
        inMob.SetAdsCheck(IsNoAds);
        adMob.SetAdsCheck(IsNoAds);
    }
    public override void PrepareInterstitial()
    {
        playWhich = !playWhich;
        if (playWhich)
        {
            inMob.PrepareInterstitial();
        }
        else
        {
            adMob.PrepareInterstitial();
        }
    }
    public override void ShowInterstitial() 
    {
        if (playWhich)
        {
            inMob.ShowInterstitial();
        }
        else
        {
            adMob.ShowInterstitial();
        }
    }
    public override void DestroyInterstitial()
    {
        if (playWhich)
        {
            inMob.DestroyInterstitial();
        }
        else
        {
            adMob.DestroyInterstitial();
        }
    }

    public override void PrepareRewardedVideo()
    {
        inMob.PrepareRewardedVideo();
    }
    public override void ShowRewardedVideo()
    {
        inMob.ShowRewardedVideo();
    }
    public override void DestroyRewardedVideo()
    {
        inMob.DestroyRewardedVideo();
    }
}
