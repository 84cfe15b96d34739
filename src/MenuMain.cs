/*
 * Starts the app in the Menu scene and starts each mode from its buttons. Awake loads the language
 * and level data on every load of the scene. The plugins are set up only once per run, guarded by
 * analytics still being null: first the channel config from an XML resource, then analytics,
 * system utils, the store, ads and share, then the banner and GarbageCtrl's coroutine. Mode
 * buttons write LevelMode and CurrentLevel to PlayerPrefs and load the Game scene, where GameMain
 * reads them back. The store and ads callbacks are static so they work in any scene: a confirmed
 * product adds its counts to PlayerPrefs, and a rewarded video is passed to the running GameMain.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The Menu scene's controller: starts the app and each mode.
/// </summary>
public class MenuMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared just before leaving for another scene.
    /// </summary>
    public static MenuMain inst;

    /// <summary>
    /// The free-mode scene, the one holding FreeSelectMain.
    /// </summary>
    public const string freeSceneName = "FreeSelect";

    public Text debugMsg;
    public GameObject shopMenu;
    public GameObject achivementMenu;
    public AchivementFrame achivementFrame;

    public string shareTitle = "";
    public string shareContent = "";

    void Awake()
    {
        inst = this;

        Lang.Init();
        // AchivementFrame reads the level definitions when it opens.
        LevelDefine.Load();
        LevelVersionUpdate.Check();

        // The plugins live for the whole run; the Menu scene is loaded again after each round.
        if (AlralioAppTool.analysis == null)
        {
            LoadChannelConfig();
            // Analytics also serves as the guard of this block, so later Menu loads skip the whole
            // setup.
            AlralioAppTool.InitAnalysis();
            // Before the store: its callbacks show their result through the system utils.
            AlralioAppTool.InitSystemUtils();
            AlralioAppTool.InitIAP(Config.items, Config.consumeItems, OnPurchaseSucc, OnPurchaseFail, OnConsumeSucc, OnConsumeFail);
            // The store calls back on this object, whichever scene is loaded then.
            GameObject receiver = GameObject.Find("IAPMsgReceiver");
            if (receiver)
                DontDestroyOnLoad(receiver);
            // The same handler takes all three ads failures and only logs them.
            AlralioAppTool.InitAds(OnAdsFail, OnAdsFail, OnAdsFail, OnVideoRewarded);
            AlralioAppTool.InitShare(null, null);
            AlralioAppTool.ads.SetAdsCheck(AlralioAppTool.DefaultNoAdsCheck);
            AlralioAppTool.ads.PrepareBanner();
            AlralioAppTool.ads.ShowBanner();
            StartCoroutine(GarbageCtrl.Init());
        }
        // Runs on every Menu load, so the user level reflects stars gained in the last round.
        AlralioAppTool.analysis.SetUserLevel(CalcBQ());
    }

    void OnApplicationQuit()
    {
        AlralioAppTool.FreeAll();
    }

    /// <summary>
    /// Fills AlralioAppTool.cfg from Resources/Data/ChannelConfig.
    /// </summary>
    static void LoadChannelConfig()
    {
        // With no config resource the method returns early and leaves the tool's cfg untouched.
        XmlDocument doc = AlralioUtils.LoadFromAsset("Data/ChannelConfig");
        if (doc == null)
            return;
        XmlElement root = doc.DocumentElement;
        AlralioChlCfg cfg = new AlralioChlCfg();
        cfg.chlName = AlralioUtils.ReadAttrStr(root, "chlName");
        cfg.appUrl = AlralioUtils.ReadAttrStr(root, "appUrl");
        cfg.adsClassName = ReadSection(root, "Ads", cfg.adsParams);
        cfg.analyticsClassName = ReadSection(root, "Analytics", cfg.analyticsParams);
        cfg.iapClassName = ReadSection(root, "IAP", cfg.iapParams);
        cfg.shareClassName = ReadSection(root, "Share", cfg.shareParams);
        cfg.systemUtilsClassName = ReadSection(root, "SystemUtils", cfg.systemUtilsParams);
        // Each Price maps its id to a value parsed in invariant culture; a repeated id keeps the
        // last value, and a non-number throws.
        foreach (XmlNode node in root.SelectNodes("Prices/Price"))
        {
            XmlElement e = (XmlElement)node;
            cfg.priceDict[e.GetAttribute("id")] = double.Parse(e.GetAttribute("value"), CultureInfo.InvariantCulture);
        }
        AlralioAppTool.cfg = cfg;
    }

    static string ReadSection(XmlElement root, string name, Dictionary<string, string> parameters)
    {
        // A missing section gives an empty class name and no params; repeated Param keys keep the
        // last value.
        XmlElement section = (XmlElement)root.SelectSingleNode(name);
        if (section == null)
            return "";
        foreach (XmlNode node in section.SelectNodes("Param"))
        {
            XmlElement e = (XmlElement)node;
            parameters[e.GetAttribute("key")] = e.GetAttribute("value");
        }
        return section.GetAttribute("className");
    }

    public void LoadGame()
    {
        // Cleared before the scene changes.
        inst = null;
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// The player's progress: every star of the level mode plus every achievement level star.
    /// </summary>
    public static int CalcBQ()
    {
        // Only the digits '1' to '3' count, so "302" adds 5; any other character adds nothing.
        string pass = PlayerPrefs.GetString("LevelPass", "0000000000000000000000000000000000000000000000000000000000000000000000");
        int star = 0;
        foreach (char c in pass)
        {
            if (c > '0' && c <= '3')
                star += c - '0';
        }
        return star + Achivement.GetTotalStar();
    }

    //------------------------------------------- buttons

    public void OnClickLevel(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.SetInt("LevelMode", (int)LevelMode.Level);
        LoadGame();
    }

    public void OnClickChallenge()
    {
        PlayerPrefs.SetInt("LevelMode", (int)LevelMode.Challenge);
        LoadGame();
    }

    public void OnClickHardChallenge()
    {
        PlayerPrefs.SetInt("LevelMode", (int)LevelMode.HardChallenge);
        LoadGame();
    }

    /// <summary>
    /// Plays the no-ad test, or takes NoAd for free once the test has 3 stars (as BuyNoAdTest shows).
    /// </summary>
    public void OnClickNoAdTest()
    {
        // Does nothing once NoAd is owned.
        if (PlayerPrefs.GetInt("NoAd", 0) == 1)
            return;
        // With 3 stars already earned, NoAd is granted and the panel is refreshed if present,
        // without playing a round.
        if (PlayerPrefs.GetInt("BuyNoAdTestStar", 0) >= 3)
        {
            PlayerPrefs.SetInt("NoAd", 1);
            BuyNoAdTest panel = FindObjectOfType<BuyNoAdTest>();
            if (panel)
                panel.SetState();
            return;
        }
        PlayerPrefs.SetInt("LevelMode", (int)LevelMode.NoAdTest);
        LoadGame();
    }

    public void OnClickFree()
    {
        inst = null;
        SceneManager.LoadScene(freeSceneName);
    }

    public void OnClickAchivement()
    {
        achivementMenu.SetActive(true);
        achivementFrame.SetState();
    }

    public void OnClickBuy(string id)
    {
        AlralioAppTool.iap.Purchase(id);
    }

    public void OnClickRestore()
    {
        AlralioAppTool.iap.Restore();
    }

    public void OnClickShare()
    {
        AlralioAppTool.share.Open(shareTitle, shareContent, AlralioAppTool.cfg.appUrl, string.Empty);
        // The share achievement is completed when the share is opened, whatever its outcome.
        Achivement.CompleteShare();
    }

    public void OnClickRate()
    {
        AlralioAppTool.OpenAppRatePage();
        Achivement.CompleteLikeUs();
    }

    public void OnClickMute()
    {
        // Toggles the setting: a stored 0 (or no key) becomes 1 and mutes.
        bool mute = PlayerPrefs.GetInt("Mute", 0) == 0;
        PlayerPrefs.SetInt("Mute", mute ? 1 : 0);
        SoundCtrl.instance.Mute(mute);
    }

    public void OnClickQuit()
    {
        AlralioAppTool.systemUtils.CallExitUI();
    }

    //------------------------------------------- plugin callbacks (any scene)

    static void OnPurchaseSucc(string id)
    {
        // Purchases and consumes both grant through the same path.
        GrantProduct(id);
    }

    static void OnConsumeSucc(string id)
    {
        GrantProduct(id);
    }

    static void OnPurchaseFail(string id)
    {
        AlralioAppTool.systemUtils.ShowMessage(Lang.Get("UI_PurchaseFail"));
        // Tells the in-game gift window, if one exists in the current scene, that the purchase
        // failed.
        InGameGiftWindow window = FindObjectOfType<InGameGiftWindow>();
        if (window)
            window.FailPruchase();
    }

    static void OnConsumeFail(string id)
    {
        OnPurchaseFail(id);
    }

    /// <summary>
    /// Gives what a product of Config is, once the store has confirmed it.
    /// </summary>
    static void GrantProduct(string id)
    {
        // Ids not listed in Config.items grant nothing and show no message.
        if (System.Array.IndexOf(Config.items, id) < 0)
            return;
        // The product is the text after the last dot, so "a.b.slowdown" gives "slowdown"; an id
        // with no dot is used whole.
        string product = id.Substring(id.LastIndexOf('.') + 1);
        if (product == "noad")
        {
            PlayerPrefs.SetInt("NoAd", 1);
        }
        else if (product == "slowdown")
        {
            AddCount("SlowDown", Config.purchaseSlowDownCount);
        }
        else if (product == "respawn")
        {
            AddCount("Respawn", Config.purchaseRespawnCount);
        }
        else if (product == "giftpack")
        {
            AddCount("SlowDown", Config.purchaseSlowDownCount);
            AddCount("Respawn", Config.purchaseRespawnCount);
        }
        else if (product == "moneyrespawn")
        {
            AddCount("Respawn", 1);
        }
        // Shown for every listed id, even one whose suffix matches no branch above.
        AlralioAppTool.systemUtils.ShowMessage(Lang.Get("UI_PurchaseFinish"));
        InGameGiftWindow window = FindObjectOfType<InGameGiftWindow>();
        if (window)
            window.FinishPruchase();
    }

    static void AddCount(string key, int count)
    {
        // A missing key starts from 0.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + count);
    }

    static void OnAdsFail(string message)
    {
        AlralioDebug.Log("MenuMain - ads fail: " + message);
    }

    static void OnVideoRewarded(string type, int amount)
    {
        // Unity's null check also treats a destroyed GameMain as absent, so a reward arriving
        // outside a round is dropped.
        if (GameMain.inst)
            GameMain.inst.OnVideoRewarded(type, amount);
    }
}
