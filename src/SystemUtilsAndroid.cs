/*
 * Shows messages by calling a static method on a Java class, and config can name both the class
 * and the method. CallExitUI quits the app. Init only swaps the class and method names, so
 * ShowMessage works with the defaults even if Init is never called.
 */
using UnityEngine;
using System;

public class SystemUtilsAndroid : IAlralioSystemUtils
{
	public string javaClassname = "com.ixsarel.unity.lib.AndroidUtils";
	public string showMessageMethod = "showInfomation";

	public virtual void ShowMessage(string msg){
		AlralioDebug.Log ("AndroidSystemUtils - ShowMessage: "+msg);
		// Any JNI failure, such as a missing class or method, is logged and the message is
		// dropped.
		try {
			AndroidJavaClass androidJavaClass = new AndroidJavaClass(javaClassname);
			androidJavaClass.CallStatic (showMessageMethod, msg);
		} catch (System.Exception e) {
			AlralioDebug.Log ("AndroidSystemUtils - ShowMessage fail: " + e.Message);
		}
	}

	public virtual void Init(AlralioChlCfg cfg){
		if (cfg.systemUtilsParams.ContainsKey ("javaClassname")) {
			javaClassname = cfg.systemUtilsParams ["javaClassname"];
		}

		if (cfg.systemUtilsParams.ContainsKey ("showMessageMethod")) {
			showMessageMethod = cfg.systemUtilsParams ["showMessageMethod"];
		}
	}
	public virtual void Free(){
		
	}

    /// <summary>
    /// Exits at once through Application.Quit, with no confirmation dialog.
    /// </summary>
    public virtual void CallExitUI() {
        Application.Quit();
    }

}
