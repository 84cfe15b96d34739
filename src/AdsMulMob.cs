/// <summary>
/// Combines AdsInMob and AdsGoogleMobileAds behind one ads interface. Init passes the same config
/// and callback to both, so each reads its own class-name-prefixed ids, and gives both this
/// object's IsNoAds check. Each PrepareInterstitial flips useInMob before choosing a network. Since
/// useInMob starts true, the first prepare uses AdsGoogleMobileAds, the second uses AdsInMob, and
/// so on, with show and destroy going to the last prepared one. Rewarded video always uses
/// AdsInMob.
/// </summary>
public class AdsMulMob : AlralioAdsBase
{
     AdsGoogleMobileAds adMob = new AdsGoogleMobileAds();
     AdsInMob inMob = new AdsInMob();

     bool useInMob = true;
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
        useInMob = !useInMob;
        if (useInMob)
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
        if (useInMob)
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
        if (useInMob)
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
