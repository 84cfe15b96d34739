/*
 * Gives Java code a named scene object to send purchase results to, and forwards each result with
 * its product id to the IAPTaptap instance it holds.
 */
using UnityEngine;

public class IAPTaptapMsgReceiver : MonoBehaviour
{
	public IAPTaptap iap;

	/// <summary>
	/// Reuses the object named UnityGameObjectReceiver if one exists and points it at the given
	/// iap; otherwise it creates that object and adds this component.
	/// </summary>
	public static IAPTaptapMsgReceiver FindOrCreate(IAPTaptap iap)
	{
		string name = "UnityGameObjectReceiver";
		GameObject result = GameObject.Find (name);
		if (result) {
			result.GetComponent<IAPTaptapMsgReceiver> ().iap = iap;
			return result.GetComponent<IAPTaptapMsgReceiver> ();
		}
		result = new GameObject (name);
		result.AddComponent<IAPTaptapMsgReceiver> ();
		result.GetComponent<IAPTaptapMsgReceiver> ().iap = iap;
		return result.GetComponent<IAPTaptapMsgReceiver> ();
	}

    public void OnPurchaseFinished(string id) {
        iap.MsgPurchaseSucc(id);
    }

    public void OnPurchaseFail(string id) {
        iap.MsgPurchaseFail(id);
    }
}
