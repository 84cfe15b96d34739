/*
 * Shows interstitial ads by calling a named Java method on the current Unity Android activity.
 * Banner and rewarded-video calls do nothing. Init reads the method name from config and caches
 * the activity. PrepareInterstitial fetches the activity again if it is missing, and
 * ShowInterstitial makes the call unless ads are turned off.
 */
using UnityEngine;

public class AdsAndroidDefault : AlralioAdsBase
{
	AndroidJavaClass _androidJavaClass;  
	AndroidJavaObject _androidJavaObject;

	/// <summary>
	/// Java method called on the activity with no arguments; the config key showInterstitialMethod
	/// overrides it in Init.
	/// </summary>
	public string showInterstitialMethod = "showSpotAd";

	public override void Init (AlralioChlCfg cfg, AlralioAdsCallbackInfo callback)
	{
		if (cfg.adsParams.ContainsKey ("showInterstitialMethod")) {
			showInterstitialMethod = cfg.adsParams ["showInterstitialMethod"];
		}

		_androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_androidJavaObject = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public override void PrepareInterstitial ()
	{
		// Lets PrepareInterstitial obtain the activity handle when Init has not set it.
		if (_androidJavaObject == null) {
			_androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			_androidJavaObject = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	public override void ShowInterstitial ()
	{
		if (IsNoAds ()) {
			return;
		}
		// A missing Java method or a null activity handle is caught and only logged, so a failure
		// to show an ad never reaches the caller.
		try {
			_androidJavaObject.Call(showInterstitialMethod);
			AlralioDebug.Log ("AdsAndroidDefault - ShowInterstitialAds OK");
		} catch (System.Exception e) {
			AlralioDebug.Log ("StartInAppBilling fail\n" + e.Message);
		}
	}

	public override void DestroyInterstitial ()
	{
	}

	public override void PrepareBanner ()
	{
	}

	public override void ShowBanner ()
	{
	}

	public override void DestroyBanner ()
	{
	}


    public override void PrepareRewardedVideo()
    {
    }

    public override void ShowRewardedVideo()
    {
    }

    public override void HideBanner ()
    {
    }

    public override void DestroyRewardedVideo()
    {
    }
}
