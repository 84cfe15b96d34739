/*
 * Opens the system share dialog through static methods of a Java class whose name config can
 * replace. Open joins content and url with a newline, and it picks the image variant of the dialog
 * when an image path is given.
 */
using UnityEngine;
using System;

public class ShareAndroidDefault : IAlralioShare
{
	public string javaClassname = "com.ixsarel.unity.lib.AndroidUtils";

	public void Init(AlralioChlCfg cfg,AlralioShareInitParams p)
	{
	
		if (cfg.shareParams.ContainsKey ("javaClassname")) {
			javaClassname = cfg.shareParams ["javaClassname"];
		}

	}

	public void Free()
	{
	}

	public void Open(string title,string content,string url,string imagePath)
	{
		AlralioDebug.Log ("ShareAndroidDefault - Open");
		try {
			AndroidJavaClass androidJavaClass = new AndroidJavaClass(javaClassname);
			// A null or empty path uses the text-only Java method; any other path is passed as a
			// third argument. For example, content "Hi" and url "x" send the text "Hi\nx". Java
			// failures are only logged.
			if (imagePath == null || imagePath == string.Empty)
				androidJavaClass.CallStatic ("openSystemShareDialog", title, content+"\n"+url);
			else
				androidJavaClass.CallStatic ("openSystemShareDialogWithImagePath", title, content+"\n"+url,imagePath);
		} catch (System.Exception e) {
			AlralioDebug.Log ("ShareAndroidDefault - Open fail: " + e.Message);
		}
	}
}
