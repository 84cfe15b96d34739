/*
 * Checks the in-app purchase plugins that AlralioAppTool builds from the class name in the channel
 * config. InitIAP sets the class, the item mapping and an optional second store, then starts
 * analytics, system utils and IAP, with every success callback feeding granted and every failure
 * callback feeding failed. Each case buys through AlralioAppTool.iap, plays the store's replies by
 * calling methods on the receiver component found by its GameObject name, and then compares the
 * Java calls recorded in AndroidJavaObject.calls, the two lists and the Purchases.PUR save file.
 * Cases that need remote switches fetch them through GarbageCtrl, which Fresh points at a closed
 * local port unless a case serves the file itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChannelIAPTests : ChannelTest
    {
        /// <summary>
        /// With the default mapping "001,002,003,004,005", the first game item maps to channel id
        /// 001 and the second to 002.
        /// </summary>
        static readonly string NoAd = Config.items[0];
        static readonly string SlowDown = Config.items[1];
        /// <summary>
        /// xUnit creates a new instance for each case, so both lists start empty every time.
        /// InitIAP passes granted.Add for both success callbacks and failed.Add for both failure
        /// callbacks.
        /// </summary>
        readonly List<string> granted = new List<string>();
        readonly List<string> failed = new List<string>();

        /// <summary>Sets up the store named, after analytics and system utils as MenuMain does, with the game's items mapped to the channel's 001…005.</summary>
        void InitIAP(string className, string itemsMapping = "001,002,003,004,005", string secondIAP = null)
        {
            AlralioAppTool.cfg.iapClassName = className;
            AlralioAppTool.cfg.iapParams["itemsMapping"] = itemsMapping;
            // The second store is written only when one is given, so the other cases run with no
            // second store in the fresh config.
            if (secondIAP != null)
                AlralioAppTool.cfg.iapParams["secondIAP"] = secondIAP;
            // Analytics and system utils are started before IAP, in the order MenuMain uses.
            AlralioAppTool.InitAnalysis();
            AlralioAppTool.InitSystemUtils();
            AlralioAppTool.InitIAP(Config.items, Config.consumeItems, granted.Add, failed.Add, granted.Add, failed.Add);
        }

        static T Receiver<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        string PurchaseFile()
        {
            return File.ReadAllText(Path.Combine(dataPath, "Purchases.PUR"));
        }

        /// <summary>Fetches the remote switches as MenuMain does, and waits for the fetch to end.</summary>
        static void LoadRemoteSwitches()
        {
            // GarbageCtrl.Init is a coroutine, so it needs a component to run on; SoundCtrl is
            // used for that. The loop steps the engine until an "Http Get OK" or "Http Get Fail"
            // line appears, giving up after 1500 rounds of 10 ms sleep, about 15 s.
            new GameObject("Runner").AddComponent<SoundCtrl>().StartCoroutine(GarbageCtrl.Init());
            for (int i = 0; i < 1500 && Logged("Http Get OK") + Logged("Http Get Fail") == 0; i++)
            {
                Thread.Sleep(10);
                Engine.Step(1f / 30);
            }
        }

        [Fact]
        public void BaseStoreGrantsAConfirmedPurchaseOnceAndAgainFromItsFileAtTheNextStart()
        {
            InitIAP("AlralioIAPBase");
            AlralioAppTool.iap.Purchase(NoAd);
            // Two seconds after the purchase nothing has been granted, because the store has not
            // yet confirmed it.
            Engine.Run(2);
            Assert.Empty(granted);

            AlralioIAPMsgReceiver store = Receiver<AlralioIAPMsgReceiver>("IAPMsgReceiver");
            // Two success replies for the same item grant it only once, and the item is written to
            // the purchase file.
            store.PurchaseSucc(NoAd);
            store.PurchaseSucc(NoAd);
            Assert.Equal(new[] { NoAd }, granted);
            Assert.Contains(NoAd, PurchaseFile());

            // After everything is freed and set up again, the item read back from the file is
            // granted a second time.
            AlralioAppTool.FreeAll();
            InitIAP("AlralioIAPBase");
            Assert.Equal(new[] { NoAd, NoAd }, granted);
        }

        [Fact]
        public void AndroidDefaultAsksItsStoreOnlyOnceSetUpAndOnlyForTheGameItems()
        {
            InitIAP("IAPAndroidDefault");
            // This purchase comes before InitFinished, "other" is not one of the game items, and
            // only the last purchase reaches Java: exactly one IAP_Purchase call is recorded.
            AlralioAppTool.iap.Purchase(NoAd);
            Receiver<AlralioIAPMsgReceiver>("IAPMsgReceiver").InitFinished();
            AlralioAppTool.iap.Purchase("other");
            AlralioAppTool.iap.Purchase(NoAd);

            Assert.Equal(new[] { "IAP_Purchase " + NoAd }, AndroidJavaObject.calls.FindAll(c => c.StartsWith("IAP_Purchase")));
        }

        [Fact]
        public void TaptapMapsItemIdsBothWaysAndStoresConfirmedPurchases()
        {
            AlralioAppTool.cfg.systemUtilsClassName = "SystemUtilsAndroid";
            // In the mapping "_NONE_" gives the second item, SlowDown, no Taptap id. Its purchase
            // therefore reaches Java as a showInfomation message from the Android system utils
            // rather than as a PurchaseItem call.
            InitIAP("IAPTaptap", "001,_NONE_,003,004,005");
            AlralioAppTool.iap.Purchase(NoAd);
            AlralioAppTool.iap.Purchase(SlowDown);
            Assert.Equal("PurchaseItem 001", AndroidJavaObject.calls[1]);
            Assert.StartsWith("showInfomation", AndroidJavaObject.calls[2]);

            IAPTaptapMsgReceiver store = Receiver<IAPTaptapMsgReceiver>("UnityGameObjectReceiver");
            // Channel ids are mapped back to game items: failed "003" reports the third item, and
            // finished "001" grants NoAd and writes it to the file.
            store.OnPurchaseFail("003");
            store.OnPurchaseFinished("001");
            Assert.Equal(new[] { Config.items[2] }, failed);
            Assert.Equal(new[] { NoAd }, granted);
            Assert.Contains(NoAd, PurchaseFile());
        }

        [Fact]
        public void ThreeWangHandsAFailedPurchaseToTheSecondStoreAndGrantsConsumablesAtOnce()
        {
            InitIAP("IAP3Wang", secondIAP: "IAPAndroidDefault");
            Receiver<AlralioIAPMsgReceiver>("IAPMsgReceiver").InitFinished();
            AlralioAppTool.iap.Purchase(NoAd);
            IAP3WangMsgReceiver store = Receiver<IAP3WangMsgReceiver>("UnityGameObjectReceiver");
            // A failed 3Wang payment is passed on to the second store, which buys by game item id
            // (IAP_Purchase NoAd); the failed list stays empty.
            store.PurchaseFail("001");
            Assert.Equal(new[] { "IAP_Init ", "Pay 001", "IAP_Purchase " + NoAd }, AndroidJavaObject.calls);
            Assert.Empty(failed);

            // A success for "002" grants SlowDown straight away.
            store.PurchaseSucc("002");
            Assert.Equal(new[] { SlowDown }, granted);
        }

        [Fact]
        public void ThreeWangUCPaysWithTheRemotePayFlagAndGrantsNothingUnconfirmed()
        {
            LoadRemoteSwitches();
            InitIAP("IAP3WangUC");
            AlralioAppTool.iap.Purchase(NoAd);
            // With the fetch failed at the closed port, UC pays with a trailing flag of 1, and
            // nothing is granted without a confirmation.
            Engine.Run(2);

            Assert.Equal(new[] { "jyInit ", "Pay 001 1" }, AndroidJavaObject.calls);
            Assert.Empty(granted);
        }

        [Fact]
        public void ThreeWangVivoPaysWithTheVivoPayFlagAndReportsAFailureWithTheGameId()
        {
            LoadRemoteSwitches();
            InitIAP("IAP3WangVivo");
            AlralioAppTool.iap.Purchase(NoAd);
            // The Vivo payment carries flag 0, and a failure for "001" is reported as the game
            // item NoAd.
            Receiver<IAP3WangMsgReceiver>("UnityGameObjectReceiver").PurchaseFail("001");

            Assert.Equal(new[] { "Pay 001 0" }, AndroidJavaObject.calls);
            Assert.Equal(new[] { NoAd }, failed);
        }

        [Fact]
        public void RemoteSwitchFileServedAtTheSetAddressTurnsTheVivoPayFlagOn()
        {
            // Binding to port 0 lets the system pick a free port; the listener is then stopped so
            // the HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            GarbageCtrl.confUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/conf/";
            probe.Stop();
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(GarbageCtrl.confUrl);
                server.Start();
                server.GetContextAsync().ContinueWith(t =>
                {
                    byte[] body = Encoding.UTF8.GetBytes("[{\"key\":\"VivoPayFlag\",\"pop\":1}]");
                    // Only a request for /conf/_and.txt gets 200; any other path gets 404. The
                    // body switches VivoPayFlag on.
                    t.Result.Response.StatusCode = t.Result.Request.Url.AbsolutePath == "/conf/_and.txt" ? 200 : 404;
                    t.Result.Response.OutputStream.Write(body, 0, body.Length);
                    t.Result.Response.Close();
                });
                LoadRemoteSwitches();
            }
            InitIAP("IAP3WangVivo");
            AlralioAppTool.iap.Purchase(NoAd);

            Assert.Equal(1, Logged("Http Get OK"));
            // After the served fetch succeeds, the Vivo payment carries flag 1 instead of the 0
            // seen when the fetch fails.
            Assert.Equal(new[] { "Pay 001 1" }, AndroidJavaObject.calls);
        }

        [Theory]
        [InlineData("IAPLianTongUnipay", "PurchaseItem 001")]
        [InlineData("IAP3Wang", "Pay 001")]
        public void StoreWithATaptapSecondSetsUpOnTheReceiverTaptapMadeAndAsksOneStoreOnly(string className, string paid)
        {
            InitIAP(className, secondIAP: "IAPTaptap");
            AlralioAppTool.iap.Purchase(NoAd);

            // Exactly one Java call ends in " 001", so only one of the two stores was asked to
            // pay.
            Assert.Equal(new[] { paid }, AndroidJavaObject.calls.FindAll(c => c.EndsWith(" 001")));
        }

        [Fact]
        public void LianTongHandsPurchasesToTheSecondStoreUntilSetUpThenPaysItselfAndGrantsConfirmedOnes()
        {
            InitIAP("IAPLianTongUnipay", secondIAP: "IAPAndroidDefault");
            Receiver<AlralioIAPMsgReceiver>("IAPMsgReceiver").InitFinished();
            // Before LianTong reports its own InitFinished, the purchase goes to the second store
            // under the game item id.
            AlralioAppTool.iap.Purchase(NoAd);
            Assert.Contains("IAP_Purchase " + NoAd, AndroidJavaObject.calls);

            IAPLianTongUnipayMsgReceiver store = Receiver<IAPLianTongUnipayMsgReceiver>("UnityGameObjectReceiver");
            store.InitFinished("ok");
            AlralioAppTool.iap.Purchase(NoAd);
            // After InitFinished("ok"), the second purchase is not passed on again: the game-id
            // call is still recorded once, and the last call is LianTong's own "IAP_Purchase 001".
            // Nothing is granted before a confirmation.
            Assert.Equal(1, AndroidJavaObject.calls.FindAll(c => c == "IAP_Purchase " + NoAd).Count);
            Assert.Equal("IAP_Purchase 001", AndroidJavaObject.calls.Last());
            Assert.Empty(granted);

            // The reply is split on "|", and its first field, 001, maps back to NoAd.
            store.PurchaseSucc("001|trans|type|desc|info");
            Assert.Equal(new[] { NoAd }, granted);
        }
    }
}
