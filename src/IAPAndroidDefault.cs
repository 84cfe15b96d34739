/*
 * Drives in-app purchases through Java methods on the current Unity Android activity, and config
 * can override each method name. Init stores the callbacks and product lists and binds a message
 * receiver. It then calls the Java init method with the public key, at most once while the started
 * and iabSetup flags guard it. Purchase and Restore act only once iabSetup is true. Free calls the
 * Java free method and clears both flags. Java-side failures are caught and logged, never thrown.
 */
using UnityEngine;
using System;
using System.Linq;

public class IAPAndroidDefault : AlralioIAPBase {
    public string purchaseMethod = "IAP_Purchase";
    public string consumeMethod = "IAP_Consume";
    public string initMethod = "IAP_Init";
    public string freeMethod = "IAP_Free";
    public string restoreMethod = "IAP_Restore";
    /// <summary>
    /// Passed as the only argument to the Java init method; it stays empty unless config supplies
    /// publicKey.
    /// </summary>
    public string publicKey = string.Empty;

    AndroidJavaClass _androidJavaClass;
    AndroidJavaObject _androidJavaObject;

    public override void Init(AlralioChlCfg cfg, AlralioIAPInitParams p) {
        onPurchaseSucc = p.onPurchaseSucc;
        onPurchaseFail = p.onPurchaseFail;
        onConsumeSucc = p.onConsumeSucc;
        onConsumeFail = p.onConsumeFail;
        items = p.items;
        consumeItems = p.consumeItems;

        if (cfg.iapParams.ContainsKey("purchaseMethod")) {
            purchaseMethod = cfg.iapParams["purchaseMethod"];
        }

        if (cfg.iapParams.ContainsKey("consumeMethod")) {
            consumeMethod = cfg.iapParams["consumeMethod"];
        }

        if (cfg.iapParams.ContainsKey("initMethod")) {
            initMethod = cfg.iapParams["initMethod"];
        }

        if (cfg.iapParams.ContainsKey("freeMethod")) {
            freeMethod = cfg.iapParams["freeMethod"];
        }

        if (cfg.iapParams.ContainsKey("restoreMethod")) {
            restoreMethod = cfg.iapParams["restoreMethod"];
        }

        if (cfg.iapParams.ContainsKey("publicKey")) {
            publicKey = cfg.iapParams["publicKey"];
        }

        // The receiver is found or created on every Init, before the early returns, so it is
        // rebound to this instance even when the store is already set up.
        fo = AlralioIAPMsgReceiver.FindOrCreate(this, msgReceiverName);

        if (iabSetup)
            return;
        
        // started stops a second Init from calling the Java init method again while the first
        // setup is still pending.
        if (started)
            return;            
        started = true;

        _androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _androidJavaObject = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");

        try {
            _androidJavaObject.Call(initMethod, publicKey);
            AlralioDebug.Log("IAPAndroidDefault - Init OK ");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPAndroidDefault - Init fail: " + e.Message);
        }
    }

    public override void Free() {
        if (started) {
            try {
                _androidJavaObject.Call(freeMethod);
                AlralioDebug.Log("IAPAndroidDefault - Free OK");
                // The flags are cleared only after the Java free call succeeds; if it throws,
                // started stays true and a later Init will not start the store again.
                started = false;
                iabSetup = false;
            } catch (System.Exception e) {
                AlralioDebug.Log("IAPAndroidDefault - Free fail" + e.Message);
            }
        }
    }

    public override void Restore() {
        if (!iabSetup)
            return;

        try {
            _androidJavaObject.Call(restoreMethod);
            AlralioDebug.Log("IAPAndroidDefault - Restore OK");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPAndroidDefault - Restore fail" + e.Message);
        }
    }

    public override void Purchase(string productID) {
        if (!iabSetup)
            return;

        // Products missing from the items list given to Init are dropped silently, and the failure
        // callback is not invoked.
        if (!items.Contains(productID)) {
            return;
        }

        try {
            // MapGameToChannel translates the game product id before it is passed to Java.
            _androidJavaObject.Call(purchaseMethod, MapGameToChannel(productID));
            AlralioDebug.Log("IAPAndroidDefault - Purchase OK");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPAndroidDefault - Purchase Fail" + e.Message);
        }
    }

    public override void Consume(string productID) {
        // Consume has no iabSetup or items check, so any id is sent to the Java consume method;
        // exceptions are only logged.
        try {
            _androidJavaObject.Call(consumeMethod, MapGameToChannel(productID));
            AlralioDebug.Log("IAPAndroidDefault - Consume OK");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPAndroidDefault - Consume Fail" + e.Message);
        }
    }
}
