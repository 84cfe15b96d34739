/*
 * Runs purchases through a static Java class reached over JNI, with an optional second purchase
 * class as fallback. Init copies callbacks and item lists from the params, creates the second
 * purchase class named by the "secondIAP" setting, splits "itemsMapping" on commas and binds
 * IAP3WangMsgReceiver to this instance. Purchase calls Java Pay with the channel id for a game
 * product. Results come back through the receiver, and a reported failure is retried through the
 * second purchase class when one exists.
 */
using UnityEngine;

using System.Linq;

public class IAP3Wang : AlralioIAPBase
{
    IAlralioIAP secondIAP;

    AndroidJavaClass _androidJavaClass;				//	The AndroidJavaClass calls the java plugin via jni

    string _javaClassname = "com.vcgame.plat.U2J"; //	To call this specific Android plugin from Java

    public IAP3Wang()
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
            // The setting must be a type name that Type.GetType can resolve, and the type must
            // implement IAlralioIAP. It is initialized with the same config and params.
            secondIAP = (IAlralioIAP)System.Activator.CreateInstance(System.Type.GetType(iapClassName));
            secondIAP.Init(cfg, p);
            
        }

        //  map 
        if (cfg.iapParams.ContainsKey("itemsMapping"))
        {
            itemsMapping = cfg.iapParams["itemsMapping"].Split(new char[] { ',' });
        }


        // Done before the setup guards, so every Init rebinds the receiver to this instance even
        // when setup already happened.
        IAP3WangMsgReceiver.FindOrCreate(this);


        if (iabSetup) { return; } //Already setup!

        // If creating the Java class throws, started stays true and iabSetup false. Later Init
        // calls then stop here until Free resets both, and Purchase uses the second purchase
        // class.
        if (started) { return; } //Already setup, just waiting on a listener response
        started = true; //Right now

        try
        {
            _androidJavaClass = new AndroidJavaClass(_javaClassname);
            iabSetup = true;
        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAP3Wang - Init fail: " + e.Message);
        }


        AlralioDebug.Log("IAP3Wang - Init ");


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
        // Products not in the configured items list are ignored, with no callback.
        if (!items.Contains(productID))
        {
            return;
        }

        if (!iabSetup && secondIAP!=null)
        {
            secondIAP.Purchase(productID);
            return;
        }


        try
        {
            // The game product id is mapped to the channel's id before the call. An exception is
            // only logged, so no failure callback follows.
            _androidJavaClass.CallStatic("Pay",MapGameToChannel(productID));

            AlralioDebug.Log("IAP3Wang - Purchase OK");

        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("IAP3Wang - Purchase Fail" + e.Message);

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
        // With a second purchase class, the channel id is mapped back to the game id and bought
        // there instead of reporting the failure.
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

/// <summary>
/// Component on a GameObject named UnityGameObjectReceiver whose string methods forward purchase
/// results to the bound iap.
/// </summary>
public class IAP3WangMsgReceiver : MonoBehaviour
{
    public AlralioIAPBase iap;

    // 查找或新建一个该脚本挂载的物体
    public static IAP3WangMsgReceiver FindOrCreate(AlralioIAPBase iap)
    {
        string name = "UnityGameObjectReceiver";
        GameObject obj = GameObject.Find(name);
        if (obj)
        {
            // The object may have been made by another store's receiver first.
            if (obj.GetComponent<IAP3WangMsgReceiver>() == null)
            {
                obj.AddComponent<IAP3WangMsgReceiver>();
            }
            // Rebinding on every call means the last instance to call FindOrCreate receives the
            // messages.
            obj.GetComponent<IAP3WangMsgReceiver>().iap = iap;
            return obj.GetComponent<IAP3WangMsgReceiver>();
        }

        obj = new GameObject(name);
        obj.AddComponent<IAP3WangMsgReceiver>();
        obj.GetComponent<IAP3WangMsgReceiver>().iap = iap;
        return obj.GetComponent<IAP3WangMsgReceiver>();

    }

    // 查找脚本挂载的物体
    public static IAP3WangMsgReceiver Find()
    {
        // Returns null when the object is absent or lacks this component.
        string name = "UnityGameObjectReceiver";
        GameObject obj = GameObject.Find(name);
        if (obj)
        {
            return obj.GetComponent<IAP3WangMsgReceiver>();
        }
        return null;
    }



    public void PurchaseSucc(string id)
    {
        AlralioDebug.Log("IAP3WangMsgReceiver-PurchaseSucc: "+id);
        iap.MsgPurchaseSucc(id);
    }

    public void PurchaseFail(string id)
    {
        AlralioDebug.Log("IAP3WangMsgReceiver-PurchaseFail: " + id);
        iap.MsgPurchaseFail(id);
    }

    public void exitGame()
    {
        Application.Quit();
    }
}
