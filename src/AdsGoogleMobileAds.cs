using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;


/// <summary>
/// 广告服务
/// </summary>
public class AdsGoogleMobileAds : AlralioAdsBase
{
    #region Private Variables

    //广告对象
    BannerView bannerView ;
    InterstitialAd  interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    AlralioAdsCallbackInfo callback;

    //广告id
    private string interstitialAdsId = "ca-app-pub-0000000000000000/0000000000";
    private string bannerAdsId = "ca-app-pub-0000000000000000/0000000000";
    private string videoAdsId = "ca-app-pub-0000000000000000/0000000000";

    #endregion


    #region Init()
    public AdsGoogleMobileAds()
    {
        
    }
    /// <summary>
    /// Keys are looked up by this class's type name. When the configured ads class is another one,
    /// such as AdsMulMob, every key takes the prefix "AdsGoogleMobileAds_", so "bannerAdsId"
    /// becomes "AdsGoogleMobileAds_bannerAdsId". A missing key keeps the id set in the field.
    /// </summary>
    public override void Init(AlralioChlCfg cfg, AlralioAdsCallbackInfo callback)
    {

        //---类名
        string className = this.GetType().ToString();
        // A match means this is the only ad provider, and unprefixed keys apply. Otherwise it is
        // one of several, and prefixed keys stop two providers from reading the same id.
        if (cfg.adsClassName != className)
        {
            //多个广告集合，禁止第2步
            className = className + "_";
            //上面参数
            if (cfg.adsParams.ContainsKey(className + "interstitialAdsId"))
            {
                interstitialAdsId = cfg.adsParams[className + "interstitialAdsId"];
            }
            if (cfg.adsParams.ContainsKey(className + "bannerAdsId"))
            {
                bannerAdsId = cfg.adsParams[className + "bannerAdsId"];
            }
            if (cfg.adsParams.ContainsKey(className + "videoAdsId"))
            {
                videoAdsId = cfg.adsParams[className + "videoAdsId"];
            }
        }
        else {

            //广告id
            {
                if (cfg.adsParams.ContainsKey("interstitialAdsId"))
                {
                    interstitialAdsId = cfg.adsParams["interstitialAdsId"];
                }
                if (cfg.adsParams.ContainsKey("bannerAdsId"))
                {
                    bannerAdsId = cfg.adsParams["bannerAdsId"];
                }
                if (cfg.adsParams.ContainsKey("videoAdsId"))
                {
                    videoAdsId = cfg.adsParams["videoAdsId"];
                }
            }
        }

        // The callback may stay null; every handler checks it and the delegate before invoking.
        this.callback = callback;
    }
    #endregion


    #region AD - Interstitial

    /// <summary>
    /// 广告 - 准备插屏广告
    /// </summary>
    public override void PrepareInterstitial()
    {
        // While IsNoAds is true, nothing is requested. The interstitial field keeps whatever it
        // held.
        if (IsNoAds())
        {
            return;
        }

        //创建插屏广告对象
        if (interstitial == null)
        {
            RequestInterstitial();
        }
        else
        {
            // Release the previous native ad before RequestInterstitial overwrites the field, so
            // at most one interstitial is held.
            interstitial.Destroy();
            RequestInterstitial();
        }

        AlralioDebug.Log("AdsGoogleMobileAds - PrepareInterstitial OK");
    }

    /// <summary>
    /// 广告 - 显示插屏广告
    /// </summary>
    public override void ShowInterstitial()
    {
        
        if (IsNoAds())
        {
            return;
        }

        //显示到插屏广告
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();

            AlralioDebug.Log("AdsGoogleMobileAds - ShowInterstitial OK");

        }
        else
        {
            AlralioDebug.Log("AdsGoogleMobileAds - ShowInterstitial fail");
        }

    }


    /// <summary>
    /// 广告 - 释放插屏广告
    /// </summary>
    public override void DestroyInterstitial()
    {
        if (IsNoAds())
        {
            return;
        }
        //插屏广告 - 从插屏广告销毁
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        // Cleared after Destroy so the next Prepare takes the fresh-create path and Show reports
        // "fail" until then.
        interstitial = null;

        AlralioDebug.Log("AdsGoogleMobileAds - DestroyInterstitialAds OK");
    }
    #endregion





    #region Interstitial

    private void RequestInterstitial()
    {

        //绑定插屏广告
        string adUnitId = interstitialAdsId;

        // Each request makes a new ad object. Only load failure is wired to the callback, so
        // success, opening and closing are not reported.
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;


        //加载插屏广告
        interstitial.LoadAd(CreateAdRequest());

    }

    #endregion



    #region Banner

    /// <summary>
    /// 广告 - Banner准备
    /// </summary>
    /// <returns></returns>
    public override void PrepareBanner()
    {
        if (IsNoAds())
        {
            return;
        }

        //创建广告对象
        if (bannerView == null)
        {
            // Both branches leave bannerView non-null. The Hide below depends on that.
            RequestBanner();
        }
        else
        {
            //从Banner销毁
            bannerView.Destroy();
            // The new banner starts loading and is hidden right away. It appears only when
            // ShowBanner is called.
            RequestBanner();
        }

        //先隐藏广告
        bannerView.Hide();

        AlralioDebug.Log("AdsGoogleMobileAds - PrepareBanner OK");
    }

    /// <summary>
    /// 广告 - 显示Banner
    /// </summary>
    public override void ShowBanner()
    {
        
        if (IsNoAds())
        {
            return;
        }

        //显示广告
        if (bannerView != null)
        {
            // Without a prepared banner, nothing is shown, but "ShowBanner OK" is still logged.
            bannerView.Show();
        }

        AlralioDebug.Log("AdsGoogleMobileAds - ShowBanner OK");
    }

    /// <summary>
    /// 广告 - 隐藏Banner
    /// </summary>
    public override void HideBanner()
    {
        if (IsNoAds())
        {
            return;
        }

        if (bannerView != null)
        {
            bannerView.Hide();
        }

        AlralioDebug.Log("AdsGoogleMobileAds - HideBanner OK");
    }
    



    /// <summary>
    /// 广告 - 释放Banner
    /// </summary>
    public override void DestroyBanner()
    {
        if (IsNoAds())
        {
            return;
        }

        //Banner - 从Banner销毁
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        // Cleared so ShowBanner and HideBanner do nothing until the next PrepareBanner.
        bannerView = null;

        AlralioDebug.Log("AdsGoogleMobileAds - DestroyBanner OK");
    }
    #endregion




    #region Banner
    /// <summary>
    /// SmartBanner at the bottom edge. Banners are always recreated instead of reloaded in place.
    /// </summary>
    private void RequestBanner()
    {
        //绑定Banner
        string adUnitId = bannerAdsId;
        
        //创建Banner广告实例
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        //加载失败时调用
        bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;

        //加载Banner广告
        bannerView.LoadAd(CreateAdRequest());
    }
    #endregion




    #region RewardedVideo

    /// <summary>
    /// 广告 - 奖励视频准备
    /// </summary>
    public override void PrepareRewardedVideo()
    {
        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The singleton keeps its handlers: take off the ones an earlier prepare added, so each fires once.
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad -= this.HandleVideoFailedToLoad;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;

        AlralioDebug.Log("AdsGoogleMobileAds - PrepareVideo" + videoAdsId);


        //请求奖励视频 
        RequestRewardBasedVideo(); 
    }

    /// <summary>
    /// 广告 - 显示奖励视频
    /// </summary>
    public override void ShowRewardedVideo()
    {
        if (IsNoAds())
        {
            return;
        }

        // Null after DestroyRewardedVideo until the next Prepare; Show then does nothing and logs
        // nothing.
        if (rewardBasedVideo != null)
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
                AlralioDebug.Log("AdsGoogleMobileAds - ShowVideo OK ");

            }
            else
            {
                AlralioDebug.Log("AdsGoogleMobileAds - ShowVideo fail, in loading ");

            }
        }
    }


    /// <summary>
    /// 广告 - 释放奖励视频
    /// </summary>
    public override void DestroyRewardedVideo()
    {
        //OK , 下次自动重载
        rewardBasedVideo = null;

        // Only this reference is dropped. The singleton keeps its ad and handlers, and the next
        // Prepare fetches Instance again.
        AlralioDebug.Log("AdsGoogleMobileAds - DestroyVideo OK");
    }
    #endregion



    #region RewardBasedVideoAd
    private void RequestRewardBasedVideo()
    {
        // The unit id goes with every load, because the singleton is not bound to one id.
        rewardBasedVideo.LoadAd(CreateAdRequest(), videoAdsId);
    }

    #endregion



    #region HELPER METHODS

    // Returns an ad request.
    private AdRequest CreateAdRequest()
    {
        // A plain request with no targeting or extras. All three ad kinds share it.
        return new AdRequest.Builder()
            .Build();
    }

    #endregion



    #region CALLBACK METHODS

    //----------------------------------------------- 插屏广告 事件监听 --------------------------

    /// <summary>
    /// 事件 - 插屏广告加载失败时调用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AlralioDebug.Log("AdsGoogleMobileAds - HandleInterstitialFailedToLoad : " + args.Message);

        // With no callback or no onInterstitialFail, the failure is only logged.
        if (callback != null && callback.onInterstitialFail != null)
        {
            callback.onInterstitialFail(args.Message);
        }
    }


    //----------------------------------------------- 插屏广告 事件监听 end --------------------------





    //----------------------------------------------- Banner 事件监听 --------------------------

    /// <summary>
    /// 事件 - Banner加载失败时调用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AlralioDebug.Log("AdsGoogleMobileAds - HandleBannerFailedToLoad : " + args.Message);


        if (callback != null && callback.onBannerFail != null)
        {
            callback.onBannerFail(args.Message);
        }

    }

    //----------------------------------------------- Banner 事件监听 end --------------------------





    //----------------------------------------------- 视频广告 事件监听 --------------------------

    /// <summary>
    /// 事件 - 视频广告失败
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AlralioDebug.Log("AdsGoogleMobileAds - HandleVideoFailedToLoad : " + args.Message);

        if (callback != null && callback.onRewardedVideoFail != null)
        {
            callback.onRewardedVideoFail(args.Message);
        }

    }



    /// <summary>
    /// 事件 - 给予回报
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        AlralioDebug.Log("AdsGoogleMobileAds - HandleRewardBasedVideoRewarded");

        string type = args.Type;
        // Amount is a double, and the cast truncates toward zero: 2.9 becomes 2, and 0.5 becomes
        // 0.
        int amount = (int)args.Amount;


        // The reward is passed on as soon as the SDK reports it, before the ad closes.
        if (callback != null && callback.onVideoRewarded != null)
        {
            callback.onVideoRewarded(type, amount);
        }

        
    }



    // Called when an ad request has successfully loaded.
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        AlralioDebug.Log("HandleRewardBasedVideoLoaded event received.");
    }

    // Called when the ad is shown.
    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        AlralioDebug.Log("HandleRewardBasedVideoOpened event received");
    }
    // Called when the ad starts to play.
    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        AlralioDebug.Log("HandleRewardBasedVideoStarted event received");
    }
    // Called when the ad is closed.
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        AlralioDebug.Log("HandleRewardBasedVideoClosed event received");
        
    }


    //----------------------------------------------- 视频广告 事件监听 end --------------------------

    #endregion
}
