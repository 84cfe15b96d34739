using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the in-game purchase status as text, coloured amber while pending, green when done and red
/// when failed.
/// </summary>
public class InGameGiftWindow : MonoBehaviour {
    public Text text;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 内购中...
    /// </summary>
    public void InPruchase()
    {
        text.text = Lang.Get("UI_InGamePurchasing");
        text.color = new Color(1, 0.7764706f, 0);
    }
    public void FinishPruchase()
    {
        text.text = Lang.Get("UI_PurchaseFinish");
        text.color = Color.green;
    }
    public void FailPruchase()
    {
        text.text = Lang.Get("UI_PurchaseFail");
        text.color = Color.red;
    }
}
