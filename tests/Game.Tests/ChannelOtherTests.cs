/*
 * Checks analytics, app shutdown, sharing and system utils through what they hand on: the events
 * recorded in Umeng.Analytics.events, the calls in AndroidJavaObject.calls and the logged lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChannelOtherTests : ChannelTest
    {
        [Fact]
        public void UmengGetsItsKeysTheRoundAndAConfirmedPurchaseWithItsPrice()
        {
            // The whole config is replaced here so that analytics uses Umeng with these keys. The
            // price set for the first item appears as the last field of its Pay event ("1 2").
            AlralioAppTool.cfg = new AlralioChlCfg { analyticsClassName = "AnalyticsUmeng", analyticsParams = { { "appKey", "key" }, { "channelId", "chl" } } };
            AlralioAppTool.cfg.priceDict[Config.items[0]] = 2;
            AlralioAppTool.InitAnalysis();
            GameMain game = GameScene.Load(LevelMode.Level, 1);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            AlralioAppTool.InitIAP(Config.items, Config.consumeItems, null, null, null, null);
            GameObject.Find("IAPMsgReceiver").GetComponent<AlralioIAPMsgReceiver>().PurchaseSucc(Config.items[0]);

            // Events come in order: start with the keys, the level's start and failure as "L1",
            // then the confirmed purchase.
            Assert.Equal(new[] { "Start key chl", "StartLevel L1", "FailLevel L1", "Pay " + Config.items[0] + " 1 2" }, Umeng.Analytics.events);
        }

        [Fact]
        public void MenuStartReportsTheLevelStarsAsTheUserLevel()
        {
            // The first four level marks are 3, 1, 2 and 0, and the other 66 are 0. Their sum,
            // 3+1+2+0 = 6, is reported as the user level.
            PlayerPrefs.SetString("LevelPass", "3120" + new string('0', 66));
            StartMenu();

            Assert.Equal("SetUserLevel 6", Umeng.Analytics.events.Last());
        }

        [Fact]
        public void QuittingTheAppFreesEveryPluginAndTheStoresJava()
        {
            StartMenu();
            Engine.Quit();

            Assert.Null(AlralioAppTool.ads);
            Assert.Null(AlralioAppTool.iap);
            Assert.Null(AlralioAppTool.analysis);
            Assert.Null(AlralioAppTool.share);
            Assert.Null(AlralioAppTool.systemUtils);
            // The last Java call is the store's IAP_Free, made while the plugins are freed at
            // quit.
            Assert.Equal("IAP_Free ", AndroidJavaObject.calls.Last());
        }

        [Fact]
        public void ShareButtonOpensTheSystemDialogWithTheAppPage()
        {
            MenuMain menu = StartMenu();
            menu.shareTitle = "title";
            menu.shareContent = "text";
            menu.OnClickShare();

            // The shared text is the menu's content, then a newline, then the config's app
            // address.
            Assert.Equal("openSystemShareDialog title text\n" + AlralioAppTool.cfg.appUrl, AndroidJavaObject.calls.Last());
        }

        [Fact]
        public void AndroidSystemUtilsShowThePurchaseResultAndQuitTheApp()
        {
            StartMenu();
            GameObject.Find("IAPMsgReceiver").GetComponent<AlralioIAPMsgReceiver>().PurchaseFail(Config.items[0]);
            // With the shipped config, a failed purchase shows "Purchase failed" through Java, and
            // Quit ends in Application.Quit.
            Assert.Equal("showInfomation Purchase failed", AndroidJavaObject.calls.Last());

            MenuMain.inst.OnClickQuit();
            Assert.Equal(1, Logged("Application.Quit"));
        }

        [Fact]
        public void ThreeWangSystemUtilsAskJavaToExitInsteadOfQuitting()
        {
            AlralioAppTool.cfg.systemUtilsClassName = "SystemUtils3Wang";
            AlralioAppTool.InitSystemUtils();
            AlralioAppTool.systemUtils.ShowMessage("hello");
            AlralioAppTool.systemUtils.CallExitUI();

            // The 3Wang utils send both the message and the exit to Java, and Application.Quit is
            // never logged.
            Assert.Equal(new[] { "showInfomation hello", "exitGame " }, AndroidJavaObject.calls);
            Assert.Equal(0, Logged("Application.Quit"));
        }
    }
}
