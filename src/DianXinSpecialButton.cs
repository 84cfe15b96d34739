/*
 * Shows two buttons only when the configured channel name matches a fixed value; each click calls
 * a static method on an Android Java class through Unity's JNI bridge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DianXinSpecialButton : MonoBehaviour {

	private string _javaClassname = "com.vcgame.plat.U2J";

	// Use this for initialization
	void Awake ()
	{
		if (AlralioAppTool.cfg.chlName != "DianXin3Wang")
		{
			gameObject.SetActive(false);
		}
	}

	public void OnClickMoreGame()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass(_javaClassname))
		{
			jc.CallStatic("moreGame");
		}
	}

	public void OnClickAbout()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass(_javaClassname))
		{
			jc.CallStatic("about");
		}
	}
}
