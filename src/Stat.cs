/*
 * Keeps play statistics in an XML document that is loaded on first use and saved after each
 * update. Each level has its own child element under Root, and a "Total" element holds the sums.
 * Each element stores playCount, winCount, failCount and playTime attributes, and missing
 * attributes read as 0.
 */
using UnityEngine;
using System.Xml;

public class Stat {
	private static XmlDocument doc = null;
	
	public static void Load()
	{
		doc = AlralioUtils.LoadXML("Stat", "Root");
	}
	
	public static void Save()
	{
		AlralioUtils.SaveXML( doc, "Stat");
	}
	
	public static void GetTotal(out int playCount, out int winCount, out int failCount)
	{
		GetOneRecord("Total", out playCount, out winCount, out failCount);
	}
	
	public static void GetOneRecord(string key, out int playCount, out int winCount, out int failCount)
	{
		if(doc == null)
			Load();
		
		XmlElement e = AlralioUtils.SelectNodeL1( doc, key, "Root");
		playCount = AlralioUtils.ReadAttrInt( e, "playCount", 0);
		winCount = AlralioUtils.ReadAttrInt( e, "winCount", 0);
		failCount = AlralioUtils.ReadAttrInt( e, "failCount", 0);		
		
	}
	
	/// <summary>
	/// Uses doc without loading it, so it must run only after a caller has ensured Load.
	/// </summary>
	private static void _OneRecord(string key, bool win, float time)
	{
		XmlElement e = AlralioUtils.SelectNodeL1( doc, key, "Root");
		int playCount = AlralioUtils.ReadAttrInt( e, "playCount", 0);
		e.SetAttribute( "playCount", (playCount+1).ToString());
		
		if(win)
		{
			int winCount = AlralioUtils.ReadAttrInt( e, "winCount", 0);		
			e.SetAttribute( "winCount", (winCount+1).ToString());
		}
		else
		{
			int failCount = AlralioUtils.ReadAttrInt( e, "failCount", 0);		
			e.SetAttribute( "failCount", (failCount+1).ToString());
		}
		
		float playTime = AlralioUtils.ReadAttrFloat( e, "playTime", 0f);		
		
		// "f0" stores playTime as a whole number, so fractional seconds are rounded away on each
		// save.
		e.SetAttribute( "playTime", (playTime+time).ToString("f0"));
	}
	
	public static int GetLevelMostFail()
	{
		if(doc == null)
			Load();
		int n = 0;

		string path = "/Root";
		XmlElement parent = (XmlElement)doc.SelectSingleNode( path);
		
		foreach(XmlNode child in parent.ChildNodes)
		{
			if(child.NodeType != XmlNodeType.Element)
				continue;
			XmlElement e = (XmlElement)child;
			// Only child elements whose names start with 'L' or 'A' are counted. The result is 0
			// if none has failures.
			if(e.Name[0]!='L' && e.Name[0]!='A')
				continue;
							
			int failCount = AlralioUtils.ReadAttrInt( e, "failCount", 0);
			if(failCount > n)
				n = failCount;
		}
		return n;
	}
	
	public static void LevelStat(string levelName, bool win, float gameTime)
	{
		if(doc == null)
			Load();
				
		// The same result is added to both the Total record and the level's record before the
		// whole document is written.
		_OneRecord("Total", win, gameTime);
		_OneRecord( levelName, win, gameTime);
		
		Save();
	}
	
	public static void LevelStatAddTimeOnly(string levelName, float addTime, bool changeFailToSucc)
	{
		if(doc == null)
			Load();
				
		XmlElement e = AlralioUtils.SelectNodeL1( doc, levelName, "Root");
		float playTime = AlralioUtils.ReadAttrFloat( e, "playTime", 0f);		
		e.SetAttribute( "playTime", (playTime+addTime).ToString("f0"));
		
		// Moves one result from failure to win without changing playCount; this changes the level
		// record only, not Total.
		if(changeFailToSucc == true)
		{			
			int winCount = AlralioUtils.ReadAttrInt( e, "winCount", 0);		
			e.SetAttribute( "winCount", (winCount+1).ToString());

			int failCount = AlralioUtils.ReadAttrInt( e, "failCount", 0);		
			e.SetAttribute( "failCount", (failCount-1).ToString());
		}
		
		Save();
	}
}
