/*
 * Runs purchases through a separate static Java wrapper class and its own receiver component. Init
 * sets up callbacks, the optional second purchase class and the id mapping like the other purchase
 * classes, then calls IAP_Init. The receiver later reports init and purchase results as
 * '|'-separated strings. It forwards the pay id to MsgPurchaseSucc or MsgPurchaseFail and shows
 * the message text on failures. A reported purchase failure is retried through the second purchase
 * class when one is configured.
 */
using UnityEngine;

using System.Linq;

public class IAPLianTongUnipay : AlralioIAPBase
{
    IAlralioIAP secondIAP;

    AndroidJavaClass _androidJavaClass;				//	The AndroidJavaClass calls the java plugin via jni

    string _javaClassname = "com.ixsarel.brain2split.UniPaySDKWraper"; //	To call this specific Android plugin from Java

    public IAPLianTongUnipay()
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
            secondIAP = (IAlralioIAP)System.Activator.CreateInstance(System.Type.GetType(iapClassName));
            secondIAP.Init(cfg, p);
            
        }

        //  map 
        if (cfg.iapParams.ContainsKey("itemsMapping"))
        {
            itemsMapping = cfg.iapParams["itemsMapping"].Split(new char[] { ',' });
        }


        // Binds IAPLianTongUnipayMsgReceiver to this instance on the shared
        // UnityGameObjectReceiver object.
        IAPLianTongUnipayMsgReceiver.FindOrCreate(this);


        if (iabSetup) { return; } //Already setup!

        if (started) { return; } //Already setup, just waiting on a listener response
        started = true; //Right now

        try
        {
            _androidJavaClass = new AndroidJavaClass(_javaClassname);
            // No iabSetup assignment follows this call; init results arrive later through the
            // receiver's InitFinished or InitFail.
            _androidJavaClass.CallStatic("IAP_Init");
            AlralioDebug.Log("IAPLianTongUnipay - Init OK ");
        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAPLianTongUnipay - Init fail: " + e.Message);
            started = false; //Not started: a later Init tries again
        }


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

        if (!iabSetup && secondIAP!=null)
        {
            // When setup is not marked done and a second purchase class exists, the purchase goes
            // there entirely.
            secondIAP.Purchase(productID);
            return;
        }


        try
        {
            // Skips the call when construction of the Java class threw during Init; nothing is
            // logged and no callback fires.
            if (null != _androidJavaClass)
            {
                _androidJavaClass.CallStatic("IAP_Purchase", MapGameToChannel(productID));

                AlralioDebug.Log("IAPLianTongUnipay - Purchase OK");
            }


        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAPLianTongUnipay - Purchase Fail" + e.Message);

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

public class IAPLianTongUnipayMsgReceiver : MonoBehaviour
{
    public AlralioIAPBase iap;

    // 查找或新建一个该脚本挂载的物体
    public static IAPLianTongUnipayMsgReceiver FindOrCreate(AlralioIAPBase iap, string name = "UnityGameObjectReceiver")
    {
        // The default name matches IAP3WangMsgReceiver's object, so both receivers can sit as
        // components on one GameObject, each bound to its own purchase class.
        GameObject obj = GameObject.Find(name);
        if (obj)
        {
            // The object may have been made by another store's receiver first.
            if (obj.GetComponent<IAPLianTongUnipayMsgReceiver>() == null)
            {
                obj.AddComponent<IAPLianTongUnipayMsgReceiver>();
            }
            obj.GetComponent<IAPLianTongUnipayMsgReceiver>().iap = iap;
            return obj.GetComponent<IAPLianTongUnipayMsgReceiver>();
        }

        obj = new GameObject(name);
        obj.AddComponent<IAPLianTongUnipayMsgReceiver>();
        obj.GetComponent<IAPLianTongUnipayMsgReceiver>().iap = iap;
        return obj.GetComponent<IAPLianTongUnipayMsgReceiver>();

    }

    public void PurchaseSucc(string msg)
    {
        AlralioDebug.Log("MsgReceiver-PurchaseSucc: " + msg);
        // Expects at least five '|'-separated fields: "P1|T9|2|desc|text" gives payId "P1". Fewer
        // fields throw IndexOutOfRangeException. Only payId is passed on.
        string[] vals = msg.Split(new char[] { '|' });
        string payId = vals[0];
        string transId = vals[1];
        string payType = vals[2];
        string payTypeDesc = vals[3];
        string info = vals[4];

        iap.MsgPurchaseSucc(payId);
    }

    public void PurchaseFail(string msg)
    {
        AlralioDebug.Log("MsgReceiver-PurchaseFail: " + msg);
        string[] vals = msg.Split(new char[] { '|' });
        string payId = vals[0];
        string transId = vals[1];
        string payType = vals[2];
        string payTypeDesc = vals[3];
        string info = vals[4];
        // The fifth field is shown to the player before the failure is forwarded, which may lead
        // to a retry through the second purchase class.
        AlralioAppTool.systemUtils.ShowMessage(info);

        iap.MsgPurchaseFail(payId);
    }

    public void InitFinished(string message)
    {
        AlralioDebug.Log("MsgReceiver-InitFinished: " + message);
        // Forwards to the base init-success handler without reading the message.
        iap.MsgInitSucc();
    }

    public void InitFail(string message)
    {
        AlralioDebug.Log("MsgReceiver-InitFinished: " + message);
        // Expects at least four fields; the fourth is shown to the player and passed to
        // MsgInitFail.
        string[] vals = message.Split(new char[] { '|' });
        string code = vals[0];
        string msg = vals[1];
        string payTypeDesc = vals[2];
        string info = vals[3];
        AlralioAppTool.systemUtils.ShowMessage(info);

        iap.MsgInitFail(info);
    }


}
