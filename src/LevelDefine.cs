/*
 * Parses a versioned level XML once into static tables for the level mode, two random challenge
 * pools and free-stage buckets, and builds LevelInfo records from single level elements. The
 * LevelInfo builders call Load themselves, but the challenge pickers and free-stage queries read
 * tables that exist only after Load has run. The document version comes from
 * LevelVersionUpdate.Setup, so the level data and the saved-progress migration use the same
 * number.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class LevelDefine {
	/// <summary>
	/// Doubles as the loaded marker: once it is non-null, Load does nothing.
	/// </summary>
	static XmlDocument doc = null;
	static List<string> challengeLevels = null;
	static List<string> hardChallengeLevels = null;
	/// <summary>
	/// Keyed by stage name for the lookup helpers; freeStageList holds the same objects grouped by
	/// level.
	/// </summary>
	static Dictionary<string, FreeStage> freeStageDict;

	public static List<List<FreeStage>> freeStageList { get; private set; }
	public static int levelModeLevelCount { get; private set; }
	public static int freeStageLevelCount { get; private set; }

	public static void Load() {
		if (doc == null) {
			// With Setup returning 1 this loads Data/LevelV1.
			doc = AlralioUtils.LoadFromAsset("Data/LevelV" + LevelVersionUpdate.Setup());
			challengeLevels = new List<string>();
			hardChallengeLevels = new List<string>();

			//读取Level定义
			string levelModePath = "/Root/LevelMode";
			XmlElement level = (XmlElement)doc.SelectSingleNode(levelModePath);
			// Falls back to 70 when the attribute is absent.
			levelModeLevelCount = AlralioUtils.ReadAttrInt(level, "levelCount", 70);

			//读取挑战模式定义
			string arrayPath = "/Root/Challenge";
			level = (XmlElement)doc.SelectSingleNode(arrayPath);
			// Only element children named L are taken; comments, text and other tags are skipped,
			// and a missing name gives StageEmpty.
			foreach (XmlNode node in level.ChildNodes) {
				if (node.NodeType == XmlNodeType.Element && node.Name == "L") {
					string stagname = AlralioUtils.ReadAttrStr((XmlElement)node, "name", "StageEmpty");
					challengeLevels.Add(stagname);
				}
			}

			//读取困难挑战模式定义
			arrayPath = "/Root/HardChallenge";
			level = (XmlElement)doc.SelectSingleNode(arrayPath);
			foreach (XmlNode node in level.ChildNodes) {
				if (node.NodeType == XmlNodeType.Element && node.Name == "L") {
					string stagname = AlralioUtils.ReadAttrStr((XmlElement)node, "name", "StageEmpty");
					hardChallengeLevels.Add(stagname);
				}
			}

			//读取自由模式定义
			arrayPath = "/Root/FreeStage";
			level = (XmlElement)doc.SelectSingleNode(arrayPath);
			freeStageLevelCount = AlralioUtils.ReadAttrInt(level, "levelCount", 5);

			freeStageList = new List<List<FreeStage>>();
			freeStageDict = new Dictionary<string, FreeStage>();

			// Creates one list per level up front so the loop below can index by the number in
			// each tag.
			for (int i = 0; i < freeStageLevelCount; i++) {
				freeStageList.Add(new List<FreeStage>());
			}

			foreach (XmlNode node in level.ChildNodes) {
				// Any element whose tag starts with L counts, and the rest of the tag must parse
				// as an int, e.g. L2 puts the stage in freeStageList[2], so the numbers must lie
				// below freeStageLevelCount.
				if (node.NodeType == XmlNodeType.Element && node.Name[0] == 'L') {
					int l = int.Parse(node.Name.Substring(1));
					FreeStage fs = new FreeStage();
					fs.stageName = AlralioUtils.ReadAttrStr((XmlElement)node, "name", "StageEmpty");
					fs.icon = AlralioUtils.ReadAttrStr((XmlElement)node, "icon", "StageLock");
					fs.enableLayout = AlralioUtils.ReadAttrStr((XmlElement)node, "enableLayout", string.Empty);
					fs.unlockAchivement = AlralioUtils.ReadAttrStr((XmlElement)node, "unlockAchivement", string.Empty);
					fs.level = l;
					// A stage name used twice makes Add throw, since names are dictionary keys.
					freeStageDict.Add(fs.stageName, fs);
					freeStageList[l].Add(fs);
				}
			}
		}
	}
	
	public static GameObject ChallengeRandom() {
		// The int overload of Random.Range excludes the upper bound, so every index from 0 to
		// Count-1 can be drawn.
		string name = challengeLevels[UnityEngine.Random.Range(0, challengeLevels.Count)];
		
		return Resources.Load("Stage/" + name) as GameObject;
	}

	public static GameObject HardChallengeRandom() {
		string name = hardChallengeLevels[UnityEngine.Random.Range(0, hardChallengeLevels.Count)];
		
		return Resources.Load("Stage/" + name) as GameObject;
	}

	/// <summary>
	/// idx 3 reads /Root/LevelMode/L3; absent attributes default to StageEmpty on both sides, time
	/// 60, difficulty 0, Normal layout and no inner disorder.
	/// </summary>
	public static LevelInfo LoadLevelInfo_LevelMode(int idx) {
		Load();

		string path = "/Root/LevelMode/L" + idx;
		XmlElement level = (XmlElement)doc.SelectSingleNode(path);
		LevelInfo info = new LevelInfo();
		
		string left = AlralioUtils.ReadAttrStr(level, "left", "StageEmpty");
		info.leftType = Resources.Load("Stage/" + left) as GameObject;
		
		string right = AlralioUtils.ReadAttrStr(level, "right", "StageEmpty");
		info.rightType = Resources.Load("Stage/" + right) as GameObject;
		
		info.time = AlralioUtils.ReadAttrFloat(level, "time", 60);
		info.leftDiffcult = AlralioUtils.ReadAttrInt(level, "leftDiffcult", 0);
		info.rightDiffcult = AlralioUtils.ReadAttrInt(level, "rightDiffcult", 0);
		info.inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(level, "layout", InputLayout.Normal);
		info.leftInnerDisorder = AlralioUtils.ReadAttrBool(level, "leftInnerDisorder", false);
		info.rightInnerDisorder = AlralioUtils.ReadAttrBool(level, "rightInnerDisorder", false);
		return info;
	}
	
	/// <summary>
	/// Same attribute mapping as LoadLevelInfo_LevelMode, read from the single NoAdTest element.
	/// </summary>
	public static LevelInfo LoadLevelInfo_NoAdTest() {
		Load();
		
		string path = "/Root/NoAdTest";
		XmlElement level = (XmlElement)doc.SelectSingleNode(path);

		LevelInfo info = new LevelInfo();
		
		string left = AlralioUtils.ReadAttrStr(level, "left", "StageEmpty");
		info.leftType = Resources.Load("Stage/" + left) as GameObject;
		
		string right = AlralioUtils.ReadAttrStr(level, "right", "StageEmpty");
		info.rightType = Resources.Load("Stage/" + right) as GameObject;
		
		info.time = AlralioUtils.ReadAttrFloat(level, "time", 60);
		info.leftDiffcult = AlralioUtils.ReadAttrInt(level, "leftDiffcult", 0);
		info.rightDiffcult = AlralioUtils.ReadAttrInt(level, "rightDiffcult", 0);
		info.inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(level, "layout", InputLayout.Normal);
		info.leftInnerDisorder = AlralioUtils.ReadAttrBool(level, "leftInnerDisorder", false);
		info.rightInnerDisorder = AlralioUtils.ReadAttrBool(level, "rightInnerDisorder", false);
		return info;
	}
	
	/// <summary>
	/// Same mapping again, read from /Root/Achivement/A followed by idx.
	/// </summary>
	public static LevelInfo LoadLevelInfo_Achivement(int idx) {
		Load();
		
		string path = "/Root/Achivement/A" + idx;
		XmlElement level = (XmlElement)doc.SelectSingleNode(path);
		LevelInfo info = new LevelInfo();
		
		string left = AlralioUtils.ReadAttrStr(level, "left", "StageEmpty");
		info.leftType = Resources.Load("Stage/" + left) as GameObject;
		
		string right = AlralioUtils.ReadAttrStr(level, "right", "StageEmpty");
		info.rightType = Resources.Load("Stage/" + right) as GameObject;
		
		info.time = AlralioUtils.ReadAttrFloat(level, "time", 60);
		info.leftDiffcult = AlralioUtils.ReadAttrInt(level, "leftDiffcult", 0);
		info.rightDiffcult = AlralioUtils.ReadAttrInt(level, "rightDiffcult", 0);
		info.inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(level, "layout", InputLayout.Normal);
		info.leftInnerDisorder = AlralioUtils.ReadAttrBool(level, "leftInnerDisorder", false);
		info.rightInnerDisorder = AlralioUtils.ReadAttrBool(level, "rightInnerDisorder", false);
		return info;
	}

	/// <summary>
	/// An unknown name, or a call before Load while freeStageDict is null, throws inside the try
	/// and yields 0.
	/// </summary>
	public static int GetLevelOfFreeStage(string name) {
		try {
			return freeStageDict[name].level;
		} catch {
			return 0;
		}
	}

	/// <summary>
	/// Returns the empty string for an unknown name, the same value a stage gets when its element
	/// lacks enableLayout.
	/// </summary>
	public static string GetEnableLayoutOfFreeStage(string name) {
		try {
			return freeStageDict[name].enableLayout;
		} catch {
			return string.Empty;
		}
	}

	/// <summary>
	/// Collects the localized name of every free stage unlocked by AchName, each followed by a
	/// newline, in level order and then document order; no match gives the empty string.
	/// </summary>
	public static string GetUnlockStage(string AchName) {
		string ret = string.Empty;

		for (int i = 0; i < freeStageLevelCount; i++) {
			foreach (var stage in freeStageList[i]) {
				if (stage.unlockAchivement == AchName) {
					var lang = Lang.Get("Name_" + stage.stageName);
					ret += lang + '\n';
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns the icon of the first matching stage, scanning in the same order as GetUnlockStage,
	/// or null when none matches.
	/// </summary>
	public static string GetUnlockStageIconName(string AchName) {
		for (int i = 0; i < freeStageLevelCount; i++) {
			foreach (var stage in freeStageList[i]) {
				if (stage.unlockAchivement == AchName) {
					return stage.icon;
				}
			}
		}
		return null;
	}


}

/// <summary>
/// One free-stage element; level is the number after L in its tag.
/// </summary>
public class FreeStage {
	public string stageName;
	public string icon;
	public string enableLayout;
	public int level;
	public string unlockAchivement;
}
