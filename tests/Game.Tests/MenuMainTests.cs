/*
 * Drives MenuMain through its button handlers and checks prefs, scene changes, plugins,
 * achievements and the brain score. StartMenu registers Menu with its sound controller and a bare
 * Game scene. It loads Menu and steps one frame so start-up has run before any handler is called.
 * Store replies are simulated by calling PurchaseSucc, PurchaseFail and ConsumeSucc on the
 * receiver object the menu leaves in the scene.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuMainTests : Fresh
    {
        /// <summary>
        /// The first entry of the configured item list; the tests use it as the no-ad product ID.
        /// </summary>
        static readonly string NoAd = Config.items[0];

        static MenuMain StartMenu()
        {
            Engine.RegisterScene("Menu", typeof(MenuMain), typeof(SoundCtrl));
            Engine.RegisterScene("Game");
            Engine.LoadScene("Menu");
            Engine.Step(1f / 30);
            return MenuMain.inst;
        }

        static AlralioIAPMsgReceiver Store()
        {
            return GameObject.Find("IAPMsgReceiver").GetComponent<AlralioIAPMsgReceiver>();
        }

        [Fact]
        public void StartLoadsTheChannelConfigAndSetsUpEachPlugin()
        {
            StartMenu();

            Assert.IsType<AdsGoogleMobileAds>(AlralioAppTool.ads);
            Assert.IsType<AnalyticsUmeng>(AlralioAppTool.analysis);
            Assert.IsType<IAPAndroidDefault>(AlralioAppTool.iap);
            Assert.IsType<ShareAndroidDefault>(AlralioAppTool.share);
            Assert.IsType<SystemUtilsAndroid>(AlralioAppTool.systemUtils);
            Assert.Equal("IAP_Purchase", AlralioAppTool.cfg.iapParams["purchaseMethod"]);
            // A zero error count shows that the config and every plugin were set up without
            // logging a failure.
            Assert.Equal(0, Debug.errorCount);
        }

        [Fact]
        public void LevelStartSetsThePrefsAndLoadsGameKeepingTheStoreForTheRun()
        {
            MenuMain menu = StartMenu();
            IAlralioIAP iap = AlralioAppTool.iap;

            menu.OnClickLevel(5);
            Engine.Step(1f / 30);

            Assert.Equal("Game", Engine.sceneName);
            Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Equal((int)LevelMode.Level, PlayerPrefs.GetInt("LevelMode"));
            // The store receiver is still present after the switch to Game.
            Assert.NotNull(GameObject.Find("IAPMsgReceiver"));

            // Loading Menu a second time must keep the very same IAP object, so the store is not
            // set up again per scene load.
            StartMenu();
            Assert.Same(iap, AlralioAppTool.iap);
        }

        [Fact]
        public void NoAdTestIsPlayedUntilItHasThreeStarsThenTakesNoAd()
        {
            StartMenu().OnClickNoAdTest();
            Engine.Step(1f / 30);
            Assert.Equal("Game", Engine.sceneName);
            Assert.Equal((int)LevelMode.NoAdTest, PlayerPrefs.GetInt("LevelMode"));

            // With three stars saved for the test level, the second click stays on Menu and sets
            // NoAd to 1 instead of starting the test.
            PlayerPrefs.SetInt("BuyNoAdTestStar", 3);
            StartMenu().OnClickNoAdTest();
            Engine.Step(1f / 30);
            Assert.Equal("Menu", Engine.sceneName);
            Assert.Equal(1, PlayerPrefs.GetInt("NoAd"));
        }

        [Fact]
        public void ShareAndRateCompleteTheLikeUsAchivement()
        {
            MenuMain menu = StartMenu();

            menu.OnClickShare();
            menu.OnClickRate();
            Achivement.GetAchivementFromStat();

            Assert.True(Achivement.IsUnlock("LikeUs"));
        }

        [Fact]
        public void BoughtNoAdIsGrantedOnlyWhenTheStoreConfirmsItAndStopsTheAds()
        {
            StartMenu().OnClickBuy(NoAd);
            // Two seconds with no store reply must leave NoAd at 0, so the click alone grants
            // nothing, and neither does a failed purchase.
            Engine.Run(2);
            Assert.Equal(0, PlayerPrefs.GetInt("NoAd"));

            Store().PurchaseFail(NoAd);
            Assert.Equal(0, PlayerPrefs.GetInt("NoAd"));

            Store().PurchaseSucc(NoAd);
            Assert.Equal(1, PlayerPrefs.GetInt("NoAd"));
            // Once NoAd is set, the ads' no-ad callback returns true.
            Assert.True(((AlralioAdsBase)AlralioAppTool.ads).noAdsCheckCallback());
        }

        [Theory]
        [InlineData("slowdown", 5, 0)]
        [InlineData("respawn", 0, 3)]
        [InlineData("giftpack", 5, 3)]
        [InlineData("moneyrespawn", 0, 1)]
        public void ConsumableIsGrantedWhenTheStoreConfirmsItsConsumption(string product, int slowDown, int respawn)
        {
            // Products are found by the suffix after a dot. Array.Find returns the first match, so
            // each InlineData name should end exactly one item ID.
            string id = System.Array.Find(Config.items, i => i.EndsWith("." + product));
            StartMenu();

            Store().PurchaseSucc(id);
            // A confirmed purchase alone grants nothing; the counts change only on ConsumeSucc.
            // For example, giftpack then gives 5 slowdowns and 3 respawns.
            Assert.Equal(0, PlayerPrefs.GetInt("SlowDown") + PlayerPrefs.GetInt("Respawn"));

            Store().ConsumeSucc(id);
            Assert.Equal(slowDown, PlayerPrefs.GetInt("SlowDown"));
            Assert.Equal(respawn, PlayerPrefs.GetInt("Respawn"));
        }

        [Fact]
        public void BQCountsLevelStarsAndAchivementStars()
        {
            // Read as one count per character, 3+2+1+0 plus the zero padding to 70 gives 6. The 2
            // set on the Test achievement make the expected 8.
            PlayerPrefs.SetString("LevelPass", "3210".PadRight(70, '0'));
            Achivement.SetInfo("Test", 2, 0);

            Assert.Equal(8, MenuMain.CalcBQ());
        }

        [Fact]
        public void LanguageFileWithACommentLoadsTheEntriesAfterIt()
        {
            StartMenu();
            // m_Dict is cleared by reflection before Init and again in finally. This makes Init
            // build it from the test file, and that one-entry dictionary doesn't outlive the test.
            FieldInfo dict = typeof(Lang).GetField("m_Dict", BindingFlags.Static | BindingFlags.NonPublic);
            string root = Resources.root;
            // Resources is pointed at a folder under dataPath holding one English.xml whose
            // comment node precedes UI_Win. The old root is restored in finally even if the
            // assertion fails.
            Resources.root = Path.Combine(dataPath, "Resources");
            Directory.CreateDirectory(Path.Combine(Resources.root, "Lang"));
            File.WriteAllText(Path.Combine(Resources.root, "Lang", "English.xml"), "<Lang><!-- results --><UI_Win>Passed</UI_Win></Lang>");
            try
            {
                dict.SetValue(null, null);
                Lang.Init();
                Assert.Equal("Passed", Lang.Get("UI_Win"));
            }
            finally
            {
                Resources.root = root;
                dict.SetValue(null, null);
            }
        }
    }
}
