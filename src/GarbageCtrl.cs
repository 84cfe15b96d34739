using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using LitJson;

class GarbageCtrl
{
	private static Dictionary<string ,bool> keyIsOn = new Dictionary<string ,bool>();
	/// <summary>The address of the folder that holds the remote switch files.</summary>
	public static string confUrl = "http://download.example/gameconf/brain2split/";
	public static bool IsOn(string keyName)
	{
		if(keyIsOn.ContainsKey(keyName))
			return keyIsOn[keyName] ;
		return false ;
	}
	
	private static void _LoadDefault()
	{
		TextAsset jsontext = Resources.Load<TextAsset>("Data/DefaultGarbage") ;
		JsonData ret = JsonMapper.ToObject(jsontext.text);
		if(ret.IsArray)
		{
			keyIsOn.Clear();
			for(int i=0;i<ret.Count;++i)
			{
				JsonData data = ret[i] ;
				keyIsOn.Add((string)data["key"],(int)data["pop"] != 0) ;
			}
		}
	}
	private static bool _ReadJson(string json)
	{
		try
		{
			JsonData ret = JsonMapper.ToObject(json);
			if(ret.IsArray)
			{
				keyIsOn.Clear();
				for(int i=0;i<ret.Count;++i)
				{
					JsonData data = ret[i] ;
					keyIsOn.Add((string)data["key"],(int)data["pop"] != 0) ;
					
				}
				
				return true;
			}
		}
		catch(Exception e)
		{
			AlralioDebug.Log("json file is invalid: " + e.Message);
		}
		return false;
	} 
	private static void _Save(string text)
	{
		FileStream  file = new FileStream(Application.persistentDataPath + "/gctrl.txt", FileMode.Create, FileAccess.Write) ;
		using (file)
		{
			StreamWriter writer = new StreamWriter(file) ;
			writer.Write(text) ;
			writer.Flush();
			writer.Close();

			file.Close();
		}
	}
	
	public static IEnumerator Init()
	{
		_LoadDefault();
		string filename = 
#if UNITY_IPHONE
			AlralioAppTool.cfg.chlName + ".txt";
#else
			AlralioAppTool.cfg.chlName + "_and.txt";
#endif
		string url = confUrl + filename;
		AlralioDebug.Log("Http Get " + url);
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			AlralioDebug.Log("Http Get Fail");
			yield break ;
		}
		if(string.IsNullOrEmpty(www.text))
		{
			AlralioDebug.Log("Http Get Fail");
			yield break ;
		}
		AlralioDebug.Log("Http Get OK :");
		if(_ReadJson(www.text))
		{
		}
	}
}
