/*
 * Handles in-app purchases by calling static methods of a Java class, and config can set the class
 * name, the method names and a product-id mapping. Init stores the callbacks and item lists, binds
 * the receiver that delivers purchase results, loads the purchase file and calls the Java init
 * method. Only when that call succeeds are started and iabSetup set. Restore and Purchase act only
 * after setup; they translate game ids with MapGameToChannel and skip ids that map to _NONE_.
 */
using UnityEngine;
using System;
using System.Linq;

public class IAPTaptap : AlralioIAPBase {
    public string javaClassname = "com.ixsarel.iap.UnityAndroidInterface";
    public string restoreMethod = "PurchaseCheck";
    public string purchaseMethod = "PurchaseItem";
    public string initMethod = "StartInAppBilling";

    public override void Init(AlralioChlCfg cfg, AlralioIAPInitParams p) {
        onPurchaseSucc = p.onPurchaseSucc;
        onPurchaseFail = p.onPurchaseFail;
        onConsumeSucc = p.onConsumeSucc;
        onConsumeFail = p.onConsumeFail;
        items = p.items;
        consumeItems = p.consumeItems;

        if (cfg.iapParams.ContainsKey("javaClassname")) {
            javaClassname = cfg.iapParams["javaClassname"];
        }

        if (cfg.iapParams.ContainsKey("initMethod")) {
            initMethod = cfg.iapParams["initMethod"];
        }

        if (cfg.iapParams.ContainsKey("purchaseMethod")) {
            purchaseMethod = cfg.iapParams["purchaseMethod"];
        }

        if (cfg.iapParams.ContainsKey("restoreMethod")) {
            restoreMethod = cfg.iapParams["restoreMethod"];
        }

        if (cfg.iapParams.ContainsKey("itemsMapping")) {
            // Comma-separated list with no trimming; for example "a, b" becomes two elements, "a"
            // and " b".
            itemsMapping = cfg.iapParams["itemsMapping"].Split(',');
        }

        IAPTaptapMsgReceiver.FindOrCreate(this);

        // Both flags are set together only after a successful Java call, so a failed attempt
        // leaves them false and the next Init tries again.
        if (iabSetup)
            return;

        if (started)
            return;

        // Runs before the Java init call on every Init that gets past the guards, including
        // retries after a failure.
        LoadPurchaseFile();

        try {
            AndroidJavaClass androidJavaClass = new AndroidJavaClass(javaClassname);
            androidJavaClass.CallStatic(initMethod);
            AlralioDebug.Log("IAPTaptap - Init OK");
            iabSetup = true;
            started = true;
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPTaptap - Init fail: " + e.Message);
        }
    }

    /// <summary>
    /// Only resets the flags and makes no Java call, so the next Init will call the Java init
    /// method again.
    /// </summary>
    public override void Free() {
        if (started) {
            started = false;
            iabSetup = false;
        }
    }

    public override void Restore() {
        if (!iabSetup)
            return;

        AlralioDebug.Log("IAPTaptap - Restore ");
        try {
            AndroidJavaClass androidJavaClass = new AndroidJavaClass(javaClassname);
            // The loop breaks after the first item whose channel id is not _NONE_, so at most one
            // check call is made; if every item maps to _NONE_, no call is made.
            for (int i = 0; i < items.Length; ++i) {
                var id = MapGameToChannel(items[i]);
                if (id != "_NONE_") {
                    AlralioDebug.Log("IAPTaptap - PurchaseCheck :" + id);
                    androidJavaClass.CallStatic(restoreMethod, id);
                    break;
                }
            }
            AlralioDebug.Log("IAPTaptap - Restore OK");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPTaptap - Restore fail" + e.Message);
        }
    }

    public override void Purchase(string productID) {
        if (!iabSetup)
            return;

        AlralioDebug.Log("IAPTaptap - Purchase " + productID + ":" + MapGameToChannel(productID));
        // Unknown ids return silently, after the log line above has already mapped them.
        if (!items.Contains(productID)) {
            return;
        }

        // Products that map to _NONE_ get an on-screen message through the shared system utils
        // instead of a Java purchase call.
        if (MapGameToChannel(productID) == "_NONE_") {
            AlralioAppTool.systemUtils.ShowMessage("o(╥﹏╥)o  暂未开放，敬请期待！");
            return;
        }

        try {
            AndroidJavaClass androidJavaClass = new AndroidJavaClass(javaClassname);
            androidJavaClass.CallStatic(purchaseMethod, MapGameToChannel(productID));
            AlralioDebug.Log("IAPTaptap - Purchase OK");
        } catch (System.Exception e) {
            AlralioDebug.Log("IAPTaptap - Purchase Fail" + e.Message);
        }
    }

    public override void Consume(string productID) {
    }
}
