/*
 * Android system utilities tied to the same Java class as the IAP3Wang purchase classes. Init only
 * logs, and CallExitUI calls that class's static exitGame method.
 */
using System;
using UnityEngine;

public class SystemUtils3Wang : SystemUtilsAndroid
{
    string _javaClassname = "com.vcgame.plat.U2J"; //	To call this specific Android plugin from Java

	public SystemUtils3Wang()
	{
        
    }

    public override void Init(AlralioChlCfg cfg) 
    {
        AlralioDebug.Log("SystemUtils3Wang - Init");
    }

    public override void CallExitUI()
    {
        try
        {
            // A new class handle is made on each call; any exception is logged and not rethrown.
            AndroidJavaClass androidJavaClass = new AndroidJavaClass(_javaClassname);
            androidJavaClass.CallStatic("exitGame");

            AlralioDebug.Log("SystemUtils3Wang - CallExitUI ok ");
        }
        catch (System.Exception e)
        {
            AlralioDebug.Log("SystemUtils3Wang - CallExitUI fail: "+e.Message);
        }

        
    }

    

}
