/*
 * Loads a string table for the system language from Resources once, converts bracket markup in
 * each entry to Unity rich text, and serves entries by key. Init must run before Has or Get, and
 * chsFont records whether the system language is a Chinese variant.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System;

public class Lang {
	public static bool chsFont;
	/// <summary>
	/// Example: "[c=red]Hi[/c][n]" becomes "&lt;color=red&gt;Hi&lt;/color&gt;" plus a newline; the
	/// lazy (.+?) stops at the first closing bracket.
	/// </summary>
	public static string TextTrans(string str) {
		string tempStr = str;
		tempStr = tempStr.Replace("[n]", "\n");
		tempStr = tempStr.Replace("[/c]", "</color>");
		tempStr = tempStr.Replace("[/s]", "</size>");
		tempStr = Regex.Replace(tempStr, @"\[c=(.+?)\]", "<color=$1>");
		tempStr = Regex.Replace(tempStr, @"\[s=(.+?)\]", "<size=$1>");

		return tempStr;
	}

	static Dictionary<string, string> m_Dict = null;
	public static bool Has(string key) {
		return m_Dict.ContainsKey(key);
	}

	public static string Get(string key) {
		try {
			return m_Dict[key];
		} catch{
			Debug.LogWarning(string.Format("<{0}> lang dict no found", key));
			return string.Format("%{0}%", key);
		}
	}

	public static void Init() {
		if (m_Dict != null) {
			return;
		}
		
		// The dictionary is created before loading, so a later Init returns early even if this
		// load fails and leaves it empty.
		m_Dict = new Dictionary<string, string>();
		
		if (Application.systemLanguage == SystemLanguage.Chinese ||
		   Application.systemLanguage == SystemLanguage.ChineseSimplified ||
		   Application.systemLanguage == SystemLanguage.ChineseTraditional
		   ) {
			chsFont = true;
		} else {
			chsFont = false;
		}
		
		// SystemLanguage.French maps to Lang/French; a language without an asset falls back to
		// Lang/English.
		string file = Application.systemLanguage.ToString();
		string defaultFile = "English";
		TextAsset textAsset;
		try {
			textAsset = Resources.Load<TextAsset>("Lang/" + file);
			if (textAsset == null) {
				textAsset = Resources.Load<TextAsset>("Lang/" + defaultFile);
			}
		} catch(Exception) {
			try {
				textAsset = Resources.Load<TextAsset>("Lang/" + defaultFile);
			} catch (Exception) {
				Debug.LogError("Load Lang file error");
				MenuMain.inst.debugMsg.text = "Load Lang file error";
				return;
			}
		}
		
		if (textAsset == null) {
			Debug.LogError("Load lang asset text fail");
			MenuMain.inst.debugMsg.text = "Load lang asset text fail";
			return;
		}
		
		try {
			
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			MemoryStream ms = new MemoryStream(textAsset.bytes);
			xml.Load(ms);
			string rootPath = "/Lang";
			XmlElement root = (XmlElement)xml.SelectSingleNode(rootPath);
			foreach (XmlElement x in root.SelectNodes("*")) {
				// Each child element's tag is the key; a repeated tag makes Add throw, which the
				// catch below reports, keeping the entries added before it.
				m_Dict.Add(x.Name, TextTrans(x.InnerText));
			}
		}catch(Exception e) {
			Debug.LogError(e.Message);
			MenuMain.inst.debugMsg.text = e.Message;
		}
	}
}
