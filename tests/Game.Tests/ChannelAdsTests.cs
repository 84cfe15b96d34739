/*
 * Exercises the ad plugins that AlralioAppTool creates from the class name in the channel config.
 * Each case either picks a plugin directly, installs a no-ads check and drives prepare, show and
 * destroy calls, or plays a menu or game scene that uses the shipped config's Google plugin.
 * Results are read from lines the plugins log, counted with Logged, or from rewards collected by
 * the video callback. The no-ads check is a delegate consulted after setup, so flipping a captured
 * local mid-case changes later shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChannelAdsTests : ChannelTest
    {
        const string GoogleShown = "AdsGoogleMobileAds - ShowInterstitial OK";

        /// <summary>
        /// The class name has to be in the config before InitAds, which creates the plugin from it.
        /// SetAdsCheck comes after because AlralioAppTool.ads exists only once InitAds has run.
        /// </summary>
        static void InitAds(string className, IsNoAdsDelegate noAds, AdsVideoRewarded onVideoRewarded = null)
        {
            AlralioAppTool.cfg.adsClassName = className;
            AlralioAppTool.InitAds(null, null, null, onVideoRewarded);
            AlralioAppTool.ads.SetAdsCheck(noAds);
        }

        /// <summary>
        /// Prepare, then show: the theory below shows that a show with no prepare before it logs a
        /// fail or not-ready line instead.
        /// </summary>
        static void InterstitialRound()
        {
            AlralioAppTool.ads.PrepareInterstitial();
            AlralioAppTool.ads.ShowInterstitial();
        }

        [Fact]
        public void GoogleVideoRewardContinuesTheLostRoundAndNoAdStopsTheRoundEndInterstitial()
        {
            StartMenu();
            GameMain game = GameScene.Load(LevelMode.Level, 1);
            // Crashing the right ball loses level 1; one second later the round end has shown one
            // Google interstitial.
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            Assert.Equal(1, Logged(GoogleShown));

            game.OnClickContinueVideo();
            Assert.False(game.resultPanel.activeSelf);

            // With the NoAd pref set, the second lost round opens its result panel but the Google
            // count stays at 1, so no new interstitial was shown.
            PlayerPrefs.SetInt("NoAd", 1);
            game = GameScene.Load(LevelMode.Level, 1);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(1, Logged(GoogleShown));
        }

        [Fact]
        public void MenuShowsTheBannerUntilNoAdIsOwned()
        {
            const string BannerShown = "AdsGoogleMobileAds - ShowBanner OK";
            StartMenu();
            Assert.Equal(1, Logged(BannerShown));

            // The log is cleared only when the case starts, so the count staying at 1 after the
            // second menu start means that start showed no banner, while the ads plugin still
            // exists.
            Engine.Quit();
            PlayerPrefs.SetInt("NoAd", 1);
            StartMenu();
            Assert.Equal(1, Logged(BannerShown));
            Assert.NotNull(AlralioAppTool.ads);
        }

        [Fact]
        public void InMobiVideoPaysItsRewardOncePerPreparedVideo()
        {
            List<string> rewards = new List<string>();
            InitAds("AdsInMob", () => false, (type, amount) => rewards.Add(type + " " + amount));

            // One prepare and two shows: the first pays "reward 1", the second finds nothing
            // prepared and logs a single not-ready line.
            AlralioAppTool.ads.PrepareRewardedVideo();
            AlralioAppTool.ads.ShowRewardedVideo();
            AlralioAppTool.ads.ShowRewardedVideo();

            Assert.Equal(new[] { "reward 1" }, rewards);
            Assert.Equal(1, Logged("AdsInMob - Rewarded video is not ready yet"));
        }

        [Fact]
        public void GoogleVideoPaysItsRewardOncePerShowHoweverOftenItWasPrepared()
        {
            List<string> rewards = new List<string>();
            InitAds("AdsGoogleMobileAds", () => false, (type, amount) => rewards.Add(type + " " + amount));

            // Prepare, show, destroy, then two prepares and a show give exactly two rewards: the
            // doubled prepare adds no second payment.
            AlralioAppTool.ads.PrepareRewardedVideo();
            AlralioAppTool.ads.ShowRewardedVideo();
            AlralioAppTool.ads.DestroyRewardedVideo();
            AlralioAppTool.ads.PrepareRewardedVideo();
            AlralioAppTool.ads.PrepareRewardedVideo();
            AlralioAppTool.ads.ShowRewardedVideo();

            Assert.Equal(new[] { "reward 1", "reward 1" }, rewards);
        }

        [Theory]
        [InlineData("AdsGoogleMobileAds", "AdsGoogleMobileAds - ShowInterstitial fail")]
        [InlineData("AdsInMob", "AdsInMob - Interstitial is not ready yet")]
        public void InterstitialShownBeforeItsPrepareOrAfterItsDestroyIsNotShown(string className, string notShown)
        {
            InitAds(className, () => false);

            // The first show comes before any prepare and the last after the destroy; each logs
            // the not-shown line (2 in all), while the show inside InterstitialRound is not
            // counted.
            AlralioAppTool.ads.ShowInterstitial();
            InterstitialRound();
            AlralioAppTool.ads.DestroyInterstitial();
            AlralioAppTool.ads.ShowInterstitial();

            Assert.Equal(2, Logged(notShown));
        }

        [Fact]
        public void MulMobAlternatesInterstitialsBetweenItsNetworksAndBothKeepTheNoAdsCheck()
        {
            bool noAds = false;
            InitAds("AdsMulMob", () => noAds);
            List<int> googleShown = new List<int>();
            for (int round = 0; round < 3; round++)
            {
                InterstitialRound();
                googleShown.Add(Logged(GoogleShown));
            }
            // Google's count after each of three rounds is 1, 1, 2: Google showed in rounds one
            // and three and the other network in round two.
            Assert.Equal(new[] { 1, 1, 2 }, googleShown);

            noAds = true;
            InterstitialRound();
            InterstitialRound();
            // Once the check returns true, two more rounds leave Google's count at 2.
            Assert.Equal(2, Logged(GoogleShown));
        }

        [Fact]
        public void AndroidDefaultInterstitialToleratesItsMissingJavaAndKeepsTheNoAdsCheck()
        {
            bool noAds = false;
            InitAds("AdsAndroidDefault", () => noAds);

            InterstitialRound();
            noAds = true;
            InterstitialRound();

            // Only the first round's show is logged as OK; the show after noAds turns true is not.
            // A zero error count (reset for each case by Fresh) means no error was logged along
            // the way.
            Assert.Equal(1, Logged("AdsAndroidDefault - ShowInterstitialAds OK"));
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
