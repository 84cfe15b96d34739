/*
 * Defines a channel plugin layer for ads, analytics, in-app purchases, sharing and system
 * utilities. AlralioAppTool holds one static instance of each service. It creates them once
 * through AlralioChlFactory, which loads the class named in AlralioChlCfg by reflection and falls
 * back to the base class here when that fails. The base IAP class keeps non-consumable purchases
 * in an XML list file and replays them on Init. Results come back through AlralioIAPMsgReceiver, a
 * named GameObject whose methods forward to the IAP object, and it can also fake purchase results
 * after a delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Linq;

using UnityEngine;

/// <summary>
/// Default ad provider, used when no channel class can be created. Every ad call is a no-op apart
/// from the video log lines.
/// </summary>
public class AlralioAdsBase : IAlralioAds
{
    public IsNoAdsDelegate noAdsCheckCallback;

    public AlralioAdsBase()
    {
    }

    public virtual void SetAdsCheck(IsNoAdsDelegate call)
    {
        noAdsCheckCallback = call;
    }

    public virtual void Init(AlralioChlCfg cfg, AlralioAdsCallbackInfo callback)
    {
        // nothing
    }

    /// <summary>
    /// Free tears down all three ad kinds through the virtual Destroy methods, so a subclass's
    /// overrides run here.
    /// </summary>
    public virtual void Free()
    {
        DestroyInterstitial();
        DestroyBanner();
        DestroyRewardedVideo();
    }

    public virtual void PrepareInterstitial()
    {
        // nothing
    }

    public virtual void ShowInterstitial()
    {
        // nothing
    }

    public virtual void DestroyInterstitial()
    {
        // nothing
    }

    public virtual void PrepareBanner()
    {
        // nothing
    }

    public virtual void ShowBanner()
    {
        // nothing
    }

    public virtual void DestroyBanner()
    {
        // nothing
    }

    public virtual void PrepareRewardedVideo()
    {
        AlralioDebug.Log("AlralioAdsBase - PrepareVideo Call ");
    }

    public virtual void ShowRewardedVideo()
    {
        AlralioDebug.Log("AlralioAdsBase - ShowVideo Call ");
    }

    public virtual void HideBanner()
    {
        // nothing
    }

    public virtual void DestroyRewardedVideo()
    {
        // nothing
    }

    /// <summary>
    /// Returns true only when a check callback has been set and that callback returns true.
    /// </summary>
    protected bool IsNoAds()
    {
        if (noAdsCheckCallback != null && noAdsCheckCallback())
            return true;
        return false;
    }
}

/// <summary>
/// Default analytics provider. Every call is a no-op, so callers can invoke it without checking the
/// channel.
/// </summary>
public class AlralioAnalyticsBase : IAlralioAnalytics
{
    public AlralioAnalyticsBase()
    {
    }

    public virtual void Init(AlralioChlCfg cfg)
    {
        // nothing
    }

    public virtual void Free()
    {
        // nothing
    }

    public virtual void StartLevel(string levelName)
    {
        // nothing
    }

    public virtual void Purchase(string id)
    {
        // nothing
    }

    public virtual void FinishLevel(string levelName)
    {
        // nothing
    }

    public virtual void FailLevel(string levelName)
    {
        // nothing
    }

    public virtual void SetUserLevel(int level)
    {
        // nothing
    }
}
//-----------------------------------------------------------------------------
public class AlralioChlFactory
{
    public AlralioChlFactory()
    {
    }

    /// <summary>
    /// Type.GetType returns null for a class name it cannot resolve. CreateInstance then throws,
    /// and so does a type that fails the cast. Either way the catch falls back to the base
    /// implementation, so these factories do not return null.
    /// </summary>
    public static IAlralioAds CreateAds(AlralioChlCfg cfg)
    {
        try
        {
            Type t = null;
            t = System.Type.GetType(cfg.adsClassName);
            return (IAlralioAds)Activator.CreateInstance(t);
        }
        catch (System.Exception )
        {
            return new AlralioAdsBase();
        }
    }

    public static IAlralioAnalytics CreateAnalysis(AlralioChlCfg cfg)
    {
        try
        {
            Type t = null;
            t = System.Type.GetType(cfg.analyticsClassName);
            return (IAlralioAnalytics)Activator.CreateInstance(t);
        }
        catch (System.Exception )
        {
            return new AlralioAnalyticsBase();
        }
    }

    public static IAlralioIAP CreateIAP(AlralioChlCfg cfg)
    {
        try
        {
            Type t = null;
            t = System.Type.GetType(cfg.iapClassName);
            return (IAlralioIAP)Activator.CreateInstance(t);
        }
        catch (System.Exception)
        {
            return new AlralioIAPBase();
        }
    }

    public static IAlralioShare CreateShare(AlralioChlCfg cfg)
    {
        try
        {
            Type t = null;
            t = System.Type.GetType(cfg.shareClassName);
            return (IAlralioShare)Activator.CreateInstance(t);
        }
        catch (System.Exception )
        {
            return new AlralioShareBase();
        }
    }

    public static IAlralioSystemUtils CreateSystemUtils(AlralioChlCfg cfg)
    {
        try
        {
            Type t = null;
            t = System.Type.GetType(cfg.systemUtilsClassName);
            return (IAlralioSystemUtils)Activator.CreateInstance(t);
        }
        catch (System.Exception)
        {
            return new AlralioSystemUtilsBase();
        }
    }
}
//-----------------------------------------------------------------------------
public class AlralioIAPBase : IAlralioIAP
{
    /// <summary>
    /// Callbacks supplied by Init. Each one is checked for null before it is called.
    /// </summary>
    protected IAPResultDelegate onPurchaseSucc;
    protected IAPResultDelegate onPurchaseFail;
    protected IAPResultDelegate onConsumeSucc;
    protected IAPResultDelegate onConsumeFail;

    /// <summary>
    /// items and consumeItems are game-side product ids. Anything not listed in consumeItems is
    /// treated as a permanent purchase.
    /// </summary>
    protected string[] items = new string[0];
    protected string[] consumeItems = new string[0];
    protected string[] itemsMapping;                //ID的映射  必须为null或Lengh==items.lengh
    protected AlralioIAPMsgReceiver fo;
    protected bool started = false;
    protected bool iabSetup = false;
    /// <summary>
    /// When set, Purchase and Consume do not contact a store. Instead they ask the message receiver
    /// to report success after a short delay.
    /// </summary>
    private bool simMode = false;

    protected string msgReceiverName = "IAPMsgReceiver";
    protected List<string> purchased = new List<string>();
    protected string purchaseFilename = "Purchases.PUR";
    protected bool hasConsumeAPI = true;

    public AlralioIAPBase()
    {
    }

    public void SetSimMode()
    {
        simMode = true;
    }

    /// <summary>
    /// The callbacks must be stored before LoadPurchaseFile, because that call replays saved
    /// purchases through onPurchaseSucc.
    /// </summary>
    public virtual void Init(AlralioChlCfg cfg, AlralioIAPInitParams p)
    {
        onPurchaseSucc = p.onPurchaseSucc;
        onPurchaseFail = p.onPurchaseFail;
        onConsumeSucc = p.onConsumeSucc;
        onConsumeFail = p.onConsumeFail;
        items = p.items;
        consumeItems = p.consumeItems;
        // Binds this object to the shared receiver GameObject, so later results are routed here.
        fo = AlralioIAPMsgReceiver.FindOrCreate(this, msgReceiverName);

        LoadPurchaseFile();
        started = true;
        iabSetup = true;
    }

    public virtual void Free()
    {
        started = true;
        iabSetup = true;
    }

    public virtual void Purchase(string id)
    {
        if (simMode)
            fo.SimPurchase(id);
    }

    public virtual void Restore()
    {

    }

    public virtual void Consume(string id)
    {
        if (simMode)
            fo.SimConsume(id);
    }

    /// <summary>
    /// Loads the saved purchase list and reports each entry as a purchase success. This restores
    /// permanent purchases at start-up.
    /// </summary>
    public virtual void LoadPurchaseFile()
    {
        string path = Application.persistentDataPath + "/" + purchaseFilename;
        try
        {

            // OpenOrCreate creates an empty file on first run. Deserializing that empty file
            // throws, and the catch then starts an empty list.
            using (Stream stream = new FileStream(path, FileMode.OpenOrCreate))
            {
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
                purchased = (List<string>)xs.Deserialize(stream);
                stream.Close();
            }
        }
        catch
        {
            purchased = new List<string>();
        }
        foreach (var item in purchased)
        {
            if (onPurchaseSucc != null)
                onPurchaseSucc(item);
        }
    }

    /// <summary>
    /// Writes the whole list each time, replacing the previous file contents.
    /// </summary>
    public virtual void SavePurchaseFile()
    {
        string path = Application.persistentDataPath + "/" + purchaseFilename;
        System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
        System.IO.TextWriter writer = new StreamWriter(path);      
        xs.Serialize(writer, purchased);
        writer.Close();
    }

    /// <summary>
    /// Handles a store purchase success. It maps the channel id to the game id and reports it to
    /// analytics, which requires InitAnalysis to have run first. The purchase then takes either the
    /// consumable or the permanent path.
    /// </summary>
    public virtual void MsgPurchaseSucc(string id)
    {
        string gameId = MapChannelToGame(id);
        AlralioDebug.Log("AlralioIAP-MsgPurchaseSucc: " + id + ":" + gameId);
        AlralioAppTool.analysis.Purchase(gameId);
        if (consumeItems.Contains(gameId))
        {
            // A consumable is either consumed through the store, whose result arrives later in
            // MsgConsumeSucc, or, when the channel has no consume API, reported as consumed right
            // away.
            if (hasConsumeAPI == true)
            {
                Consume(gameId);
            }
            else
            {
                if (onConsumeSucc != null)
                    onConsumeSucc(gameId);
            }
        }
        else
        {
            // Duplicate reports of a permanent purchase are dropped, so the file and the callback
            // see each id only once.
            if (!purchased.Contains(gameId))
            {
                purchased.Add(gameId);
                SavePurchaseFile();
                if (onPurchaseSucc != null)
                    onPurchaseSucc(gameId);
            }
        }
    }

    public virtual void MsgPurchaseFail(string id)
    {
        AlralioDebug.Log("AlralioIAP-MsgPurchaseFail: " + id);
        if (onPurchaseFail != null)
            onPurchaseFail(MapChannelToGame(id));
    }

    public virtual void MsgConsumeSucc(string id)
    {
        AlralioDebug.Log("AlralioIAP-MsgConsumeSucc: " + id);
        if (onConsumeSucc != null)
            onConsumeSucc(MapChannelToGame(id));
    }

    public virtual void MsgConsumeFail(string id)
    {
        AlralioDebug.Log("AlralioIAP-MsgConsumeFail: " + id);
        if (onConsumeFail != null)
            onConsumeFail(MapChannelToGame(id));
    }

    public virtual void MsgInitSucc()
    {
        AlralioDebug.Log("AlralioIAP-MsgInitSucc ");
        iabSetup = true;
    }

    /// <summary>
    /// Clears both flags, marking the store as not set up.
    /// </summary>
    public virtual void MsgInitFail(string errorInfo)
    {
        AlralioDebug.Log("AlralioIAP-MsgInitFail: " + errorInfo);
        iabSetup = false;
        started = false;
    }

    /// <summary>
    /// items and itemsMapping are parallel arrays. With items {"A","B"} and itemsMapping {"X","Y"},
    /// game id "B" maps to "Y". Without a mapping, or for an id not in the list, the id is returned
    /// unchanged.
    /// </summary>
    protected string MapGameToChannel(string gameId)
    {
        if (itemsMapping == null || itemsMapping.Length == 0)
            return gameId;

        int id = -1;
        for (int i = 0; i < items.Length; i++)
        {
            if (gameId == items[i])
            {
                id = i;
                break;
            }
        }
        if (id >= 0)
            return itemsMapping[id];
        return gameId;
    }

    /// <summary>
    /// Reverse of MapGameToChannel. With the same arrays, "Y" maps back to "B", and an unknown
    /// channel id is returned as is.
    /// </summary>
    protected string MapChannelToGame(string channelId)
    {
        if (itemsMapping == null || itemsMapping.Length == 0)
            return channelId;

        int id = -1;
        for (int i = 0; i < itemsMapping.Length; i++)
        {
            if (channelId == itemsMapping[i])
            {
                id = i;
                break;
            }
        }
        if (id >= 0)
            return items[id];
        return channelId;
    }
}
/// <summary>
/// Bridge component on a named GameObject. Its public methods forward store results to the bound
/// IAP object, and Update runs the delayed results for sim mode.
/// </summary>
public class AlralioIAPMsgReceiver : MonoBehaviour
{
    public AlralioIAPBase iap = null;

    /// <summary>
    /// Reuses an existing GameObject with this name if one is found, rebinding it to the new IAP
    /// object. Otherwise it creates the object and adds the component.
    /// </summary>
    public static AlralioIAPMsgReceiver FindOrCreate(AlralioIAPBase iap, string name = "IAPMsgReceiver")
    {
        GameObject fo = GameObject.Find(name);
        if (fo)
        {
            fo.GetComponent<AlralioIAPMsgReceiver>().iap = iap;
            return fo.GetComponent<AlralioIAPMsgReceiver>();
        }
        else
        {
            fo = new GameObject(name);
            fo.AddComponent<AlralioIAPMsgReceiver>();
            fo.GetComponent<AlralioIAPMsgReceiver>().iap = iap;
            return fo.GetComponent<AlralioIAPMsgReceiver>();
        }
    }

    public void PurchaseSucc(string id)
    {
        iap.MsgPurchaseSucc(id);
    }

    public void PurchaseFail(string id)
    {
        iap.MsgPurchaseFail(id);
    }

    public void ConsumeSucc(string id)
    {
        iap.MsgConsumeSucc(id);
    }

    public void ConsumeFail(string id)
    {
        iap.MsgConsumeFail(id);
    }

    public void InitFinished()
    {
        iap.MsgInitSucc();
    }

    public void InitFail(string message)
    {
        iap.MsgInitFail(message);
    }

    //-------------------------------------------
    private string __id = string.Empty;
    private float __timer = 0f;
    private string __consumeId = string.Empty;
    private float __consumeTimer = 0f;
    /// <summary>
    /// Counts down with unscaled time, so a paused time scale does not hold up simulated results.
    /// Each timer fires once when it crosses 0.
    /// </summary>
    void Update()
    {
        if (__timer > 0)
        {
            __timer -= Time.unscaledDeltaTime;
            if (__timer <= 0)
            {
                __timer = 0;
                PurchaseSucc(__id);
            }
        }

        if( __consumeTimer > 0 )
        {
            __consumeTimer -= Time.unscaledDeltaTime;
            if(__consumeTimer <= 0 )
            {
                __consumeTimer = 0;
                ConsumeSucc(__consumeId);
            }
        }
    }

    /// <summary>
    /// Only one simulated purchase can be pending. A second call before it fires replaces the id
    /// and restarts the 1 s delay.
    /// </summary>
    public void SimPurchase(string productID)
    {
        __id = productID;
        __timer = 1;
    }

    /// <summary>
    /// Works like SimPurchase, but with a 0.5 s delay and its own single pending slot.
    /// </summary>
    public void SimConsume(string productID)
    {
        __consumeId = productID;
        __consumeTimer = 0.5f;
    }
}
//--------------------------------------------------------
public class AlralioShareBase : IAlralioShare
{
    public AlralioShareBase()
    {
    }

    public void Open(string title, string content, string url, string imagePath)
    {

    }

    public void Init(AlralioChlCfg cfg, AlralioShareInitParams p)
    {

    }

    public void Free()
    {

    }
}
//-------------------------------------------
public class AlralioSystemUtilsBase : IAlralioSystemUtils
{
    /// <summary>
    /// Default system utilities. Every call is a no-op.
    /// </summary>
    public AlralioSystemUtilsBase()
    {
    }

    public void ShowMessage(string msg)
    {
        //nothing
    }

    public void Init(AlralioChlCfg cfg)
    {
        //nothing
    }

    public void Free()
    {
        //nothing
    }

    public void CallExitUI()
    {

    }
}
//-------------------------------------------
public class AlralioAdsCallbackInfo
{
    public AdsLoadFailDelegate onInterstitialFail = null;
    public AdsLoadFailDelegate onBannerFail = null;
    public AdsLoadFailDelegate onRewardedVideoFail = null;
    public AdsVideoRewarded onVideoRewarded = null;
}

public class AlralioIAPInitParams
{
    public IAPResultDelegate onPurchaseSucc;
    public IAPResultDelegate onPurchaseFail;
    public IAPResultDelegate onConsumeSucc;
    public IAPResultDelegate onConsumeFail;
    public string[] items;
    public string[] consumeItems;
}

public class AlralioShareInitParams
{
    public ShareResultDelegate onShareSucc = null;
    public ShareResultDelegate onShareFail = null;
}
//-----------------------------------------------------------------------------
public class AlralioAppTool
{
    /// <summary>
    /// One shared instance per service. Each Init method creates its service on the first call only
    /// and calls Init on every call.
    /// </summary>
    public static AlralioChlCfg cfg = new AlralioChlCfg();
    public static IAlralioAds ads = null;
    public static IAlralioIAP iap = null;
    public static IAlralioAnalytics analysis = null;
    public static IAlralioShare share = null;
    public static IAlralioSystemUtils systemUtils = null;

    /// <summary>
    /// Preference key read by DefaultNoAdsCheck. It is the same "NoAd" key that Achivement checks
    /// to unlock NoAd.
    /// </summary>
    public static string defaultNoAdsPrefName = "NoAd";


    //----------------------------------------------
    public static void InitAds(AdsLoadFailDelegate onInterstitialFail, AdsLoadFailDelegate onBannerFail, AdsLoadFailDelegate onVideoFail,AdsVideoRewarded onVideoRewarded)
    {
        // A second InitAds call reuses the existing ads object and re-initializes it with the new
        // callbacks.
        if (ads == null)
            ads = AlralioChlFactory.CreateAds(cfg);

        AlralioAdsCallbackInfo callback = new AlralioAdsCallbackInfo();
        callback.onInterstitialFail = onInterstitialFail;
        callback.onBannerFail = onBannerFail;
        callback.onRewardedVideoFail = onVideoFail;
        callback.onVideoRewarded = onVideoRewarded;
        ads.Init(cfg, callback);
    }

    public static void InitAnalysis()
    {
        if (analysis == null)
            analysis = AlralioChlFactory.CreateAnalysis(cfg);

        analysis.Init(cfg);
    }

    public static void InitIAP(string[] items, string[] consumeItems, IAPResultDelegate onPurchaseSucc, IAPResultDelegate onPurchaseFail, IAPResultDelegate onConsumeSucc, IAPResultDelegate onConsumeFail)
    {
        if (iap == null)
            iap = AlralioChlFactory.CreateIAP(cfg);
        
        AlralioIAPInitParams p = new AlralioIAPInitParams();
        p.items = items;
        p.consumeItems = consumeItems;
        p.onPurchaseSucc = onPurchaseSucc;
        p.onPurchaseFail = onPurchaseFail;
        p.onConsumeSucc = onConsumeSucc;
        p.onConsumeFail = onConsumeFail;

        iap.Init(cfg, p);
    }

    public static void InitShare(ShareResultDelegate onShareSucc, ShareResultDelegate onShareFail)
    {
        AlralioShareInitParams p = new AlralioShareInitParams();
        p.onShareSucc = onShareSucc;
        p.onShareFail = onShareFail;

        if (share == null)
            share = AlralioChlFactory.CreateShare(cfg);
        share.Init(cfg, p);
    }

    public static void InitSystemUtils()
    {
        if (systemUtils == null)
            systemUtils = AlralioChlFactory.CreateSystemUtils(cfg);

        systemUtils.Init(cfg);
    }

    //-----------------------------------------------
    public static void FreeAll()
    {
        // Frees each service and resets it to null, so the next Init call creates a fresh instance
        // through the factory.
        if (ads != null)
        {
            ads.Free();
            ads = null;
        }
        if (iap != null)
        {
            iap.Free();
            iap = null;
        }
        if (analysis != null)
        {
            analysis.Free();
            analysis = null;
        }
        if (share != null)
        {
            share.Free();
            share = null;
        }
        if (systemUtils != null)
        {
            systemUtils.Free();
            systemUtils = null;
        }
    }

    //-----------------------------------------------

    public static void OpenAppRatePage()
    {
        // Opens whatever URL the channel config holds.
        string appUrl = cfg.appUrl;
        Debug.Log(appUrl);
        Application.OpenURL(appUrl);
    }

    public static bool DefaultNoAdsCheck()
    {
        // True only when the stored value is exactly 1. A missing key reads as 0.
        return PlayerPrefs.GetInt(defaultNoAdsPrefName, 0) == 1;    
    } 
}
