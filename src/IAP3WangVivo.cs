/*
 * Same purchase flow as IAP3Wang and IAP3WangUC, using the same Java class and
 * IAP3WangMsgReceiver. Unlike IAP3WangUC, Init makes no extra Java call. Purchase sends Pay a 1 or
 * 0 taken from GarbageCtrl.IsOn("VivoPayFlag").
 */
using UnityEngine;

using System.Linq;

public class IAP3WangVivo : AlralioIAPBase
{
    IAlralioIAP secondIAP;

    AndroidJavaClass _androidJavaClass;				//	The AndroidJavaClass calls the java plugin via jni

    string _javaClassname = "com.vcgame.plat.U2J"; //	To call this specific Android plugin from Java

    public IAP3WangVivo()
    {
    }


    public override void Init(AlralioChlCfg cfg,AlralioIAPInitParams p) {
        // IAP init
        onPurchaseSucc = p.onPurchaseSucc;
        onPurchaseFail = p.onPurchaseFail;
        onConsumeSucc = p.onConsumeSucc;
        onConsumeFail = p.onConsumeFail;
        items = p.items;
        consumeItems = p.consumeItems;
        hasConsumeAPI = false;

        //second iap
        if (cfg.iapParams.ContainsKey("secondIAP")) 
        {
            string iapClassName = cfg.iapParams["secondIAP"];
            // Type.GetType needs a resolvable type name. The instance gets the same config and
            // params, so its callbacks and items match this one.
            secondIAP = (IAlralioIAP)System.Activator.CreateInstance(System.Type.GetType(iapClassName));
            secondIAP.Init(cfg, p);
            
        }

        //  map 
        if (cfg.iapParams.ContainsKey("itemsMapping"))
        {
            // Each comma-separated entry becomes one element of itemsMapping, so "a,b" yields two
            // entries.
            itemsMapping = cfg.iapParams["itemsMapping"].Split(new char[] { ',' });
        }


        IAP3WangMsgReceiver.FindOrCreate(this);


        if (iabSetup) { return; } //Already setup!

        if (started) { return; } //Already setup, just waiting on a listener response
        started = true; //Right now

        try
        {
            _androidJavaClass = new AndroidJavaClass(_javaClassname);
            // Creating the class is all that marks setup done; no Java call is made here.
            iabSetup = true;
        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAP3WangVivo - Init fail: " + e.Message);
        }


        AlralioDebug.Log("IAP3WangVivo - Init ");


    }
    public override void Free() 
    {
        if (started) //Already
        {

            //To support reinit and new billing without app restart
            started = false;
            iabSetup = false;
        }

        if (secondIAP != null)
        {
            secondIAP.Free();

        }
    }
    public override void Restore() 
    {
    }
    public override void Purchase(string productID)
    {
        if (!items.Contains(productID))
        {
            return;
        }

        // When setup is not done and a second purchase class exists, the whole purchase is handed
        // over. Without one, the call continues, and any exception from the Java call is caught
        // and logged.
        if (!iabSetup && secondIAP!=null)
        {
            secondIAP.Purchase(productID);
            return;
        }


        try
        {
            bool paySms = GarbageCtrl.IsOn("VivoPayFlag");
            // The flag is read at purchase time and sent as an int: 1 for on, 0 for off.
            _androidJavaClass.CallStatic("Pay",MapGameToChannel(productID),paySms?1:0);

            AlralioDebug.Log("IAP3WangVivo - Purchase OK");

        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAP3WangVivo - Purchase Fail" + e.Message);

        }

    }
    public override void Consume(string productID) {
        
    }

    /// <summary>
    /// 重写购买失败的消息接口
    /// </summary>
    /// <param name="id">Identifier.</param>
    public override void MsgPurchaseFail(string id)
    {
        // Reported failures are retried through the second purchase class when one is configured;
        // otherwise the base class handles them.
        if (secondIAP != null)
        {
            //第二支付代替的实现
            secondIAP.Purchase(MapChannelToGame(id));
        }
        else {
            base.MsgPurchaseFail(id);
        }

    }
}
