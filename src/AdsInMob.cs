/*
 * Adapts the InMobi SDK to the AlralioAdsBase interface. Init reads an account id and three
 * placement ids from cfg.adsParams, stores the callback and constructs the InMobi plugin with the
 * account id. Interstitials and rewarded videos are built and loaded on each prepare call and
 * shown only once the SDK reports them ready. The banner is instead built and loaded by ShowBanner
 * and torn down by HideBanner. Load failures go straight to the matching fail callback, while a
 * rewarded video's payout is held until the ad is dismissed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using InMobiAds.Api;


/// <summary>
/// 广告服务
/// </summary>
public class AdsInMob : AlralioAdsBase
{
    #region Private Variables

    //广告对象
    private BannerAd bannerAd;
    /// <summary>
    /// Replaced by each PrepareInterstitial and cleared by DestroyInterstitial; ShowInterstitial
    /// needs it non-null and ready.
    /// </summary>
    private InterstitialAd interstitialAd;
    private RewardedVideoAd rewardedVideoAd;

    AlralioAdsCallbackInfo callback;

    /// <summary>
    /// Set by HandleRewardBasedVideoRewarded and cleared by PrepareRewardedVideo; the dismiss
    /// handler reports a reward only while it is true.
    /// </summary>
    private bool rewardedVideoGetReward;
    /// <summary>
    /// Rewards text from the last completed reward action, handed to onVideoRewarded on dismissal.
    /// </summary>
    private string reward;

    //广告id
    private string accountId = string.Empty;
    /// <summary>
    /// These stay empty unless Init finds the matching key in cfg.adsParams.
    /// </summary>
    private string interstitialAdsId = string.Empty;
    private string bannerAdsId = string.Empty;
    private string videoAdsId = string.Empty;

    #endregion



    #region Init()
    public override void Init(AlralioChlCfg cfg, AlralioAdsCallbackInfo callback)
    {
        //---类名
        string className = this.GetType().ToString();
        // When the config names a different ads class, keys are prefixed with this class name and
        // an underscore: for AdsInMob the video id is read from "AdsInMob_videoAdsId". One config
        // can then hold ids for several networks.
        if (cfg.adsClassName != className)
        {
            //多个广告集合，禁止第2步
            className = className + "_";
            //上面参数
            if (cfg.adsParams.ContainsKey(className + "accountId"))
            {
                accountId = cfg.adsParams[className + "accountId"];
            }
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
        else
        {
            // This class is the configured ads class, so the plain key names are used.
            if (cfg.adsParams.ContainsKey("accountId"))
            {
                accountId = cfg.adsParams["accountId"];
            }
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

        this.callback = callback;


        // Runs after the lookups so the plugin gets the configured account id, or an empty string
        // if none was given.
        InMobiPlugin plugin = new InMobiPlugin(accountId);
    }
    #endregion


    #region AD - Interstitial

    /// <summary>
    /// 广告 - 准备插屏广告
    /// </summary>
    public override void PrepareInterstitial()
    {
        if (IsNoAds())
        {
            return;
        }

        // Each call builds a new ad object from the current id and replaces the field. The failure
        // handler is attached before LoadAd so that a load failure reaches onInterstitialFail.
        interstitialAd = new InterstitialAd(interstitialAdsId);
        //插屏广告 - 加载失败时调用
        interstitialAd.OnAdLoadFailed += HandleInterstitialFailedToLoad;
        //加载插屏广告
        interstitialAd.LoadAd();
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
        if (interstitialAd != null && interstitialAd.isReady())
        {
            interstitialAd.Show();
        }
        else
        {
            AlralioDebug.Log("AdsInMob - Interstitial is not ready yet");
        }

    }

    /// <summary>
    /// 广告 - 释放插屏广告
    /// </summary>
    public override void DestroyInterstitial()
    {
        //插屏广告 - 从插屏广告销毁
        if (interstitialAd != null)
        {
            // Only the reference is dropped, and IsNoAds is not consulted here. A later
            // ShowInterstitial logs that nothing is ready until PrepareInterstitial runs again.
            interstitialAd = null;
        }
    }
    #endregion


    #region AD - Banner

    /// <summary>
    /// 要求Banner
    /// </summary>
    public override void PrepareBanner()
    {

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

        // Any existing banner is destroyed first, so each ShowBanner leaves exactly one banner
        // loading.
        if (bannerAd != null)
        {
            //Banner - 从Banner销毁
            DestroyBanner();
        }


        bannerAd = new BannerAd(bannerAdsId, 320, 50, 5);
        //加载失败时调用
        bannerAd.OnAdLoadFailed += HandleBannerFailedToLoad;

        //加载Banner广告
        bannerAd.LoadAd();

    }


    /// <summary>
    /// 广告 - 释放Banner
    /// </summary>
    public override void DestroyBanner()
    {
        //Banner - 从Banner销毁
        if (bannerAd != null)
        {
            // Nulling after DestroyAd makes repeated DestroyBanner or HideBanner calls do nothing.
            bannerAd.DestroyAd();
            bannerAd = null;
        }
    }
    #endregion




    #region RewardedVideo

    /// <summary>
    /// 广告 - 奖励视频准备
    /// </summary>
    public override void PrepareRewardedVideo()
    {
        // Cleared before loading so a reward earned on an earlier video is not reported when this
        // one is dismissed.
        rewardedVideoGetReward = false;

        rewardedVideoAd = new RewardedVideoAd(videoAdsId);
        rewardedVideoAd.OnAdLoadFailed += HandleVideoFailedToLoad;
        rewardedVideoAd.OnAdDisplayed += HandleRewardBasedVideoDisplayed;
        rewardedVideoAd.OnAdDismissed += HandleRewardBasedVideoDismissed;
        // Reward completion only records the reward; the callback fires from the dismiss handler.
        rewardedVideoAd.OnAdRewardActionCompleted += HandleRewardBasedVideoRewarded;

        rewardedVideoAd.LoadAd();
    }

    /// <summary>
    /// 广告 - 显示奖励视频
    /// </summary>
    public override void ShowRewardedVideo()
    {
        // Expects PrepareRewardedVideo to have run first so the field is set. Unlike the
        // interstitial and banner paths, IsNoAds is not consulted here.
        if (rewardedVideoAd.isReady())
        {
            rewardedVideoAd.Show();
        }
        else
        {
            AlralioDebug.Log("AdsInMob - Rewarded video is not ready yet");
        }
    }

    /// <summary>
    /// Hiding destroys the banner, so the next ShowBanner creates and loads a fresh one.
    /// </summary>
    public override void HideBanner()
    {
        DestroyBanner();
    }


    /// <summary>
    /// 广告 - 释放奖励视频
    /// </summary>
    public override void DestroyRewardedVideo()
    {
        rewardedVideoAd = null;
    }

    #endregion




    #region ON CALLBACK

    /// <summary>
    /// 事件 - Banner加载失败时调用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleBannerFailedToLoad(object sender, AdLoadFailedEventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleBannerFailedToLoad : " + args.Error);

        if (callback != null && callback.onBannerFail != null)
        {
            callback.onBannerFail(args.Error);
        }

    }

    /// <summary>
    /// 事件 - 插屏广告加载失败时调用
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleInterstitialFailedToLoad(object sender, AdLoadFailedEventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleInterstitialFailedToLoad : " + args.Error);

        if (callback != null && callback.onInterstitialFail != null)
        {
            callback.onInterstitialFail(args.Error);
        }

    }

    /// <summary>
    /// 事件 - 视频广告失败
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleVideoFailedToLoad(object sender, AdLoadFailedEventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleVideoFailedToLoad : " + args.Error);

        if (callback != null && callback.onRewardedVideoFail != null)
        {
            callback.onRewardedVideoFail (args.Error);
        }
    }

    /// <summary>
    /// 事件 - 给予回报
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void HandleRewardBasedVideoRewarded(object sender, AdRewardActionCompletedEventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleRewardBasedVideoRewarded");

        // Only recorded here; reporting waits for the dismiss event, so the game hears of the
        // reward after the ad closes.
        rewardedVideoGetReward = true;
        reward = args.Rewards;
        
    }

    void HandleRewardBasedVideoDisplayed(object sender, EventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleRewardBasedVideoDisplayed");
    }

    void HandleRewardBasedVideoDismissed(object sender, EventArgs args)
    {
        AlralioDebug.Log("AdsInMob - HandleRewardBasedVideoDismissed");

        if (rewardedVideoGetReward &&
           callback != null && callback.onVideoRewarded != null)
        {
            // The amount is always 1 and the rewards text serves as the type: a completed action
            // followed by dismissal yields onVideoRewarded(reward, 1).
            callback.onVideoRewarded(reward, 1);
        }
    }
    #endregion    
}
