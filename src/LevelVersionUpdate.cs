/*
 * Resets saved pass flags and high scores for levels whose data changed in a newer level version,
 * and supplies the current version number that LevelDefine uses to pick its data file.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelVersionUpdate {
	class Version {
		public int versionId;
		public int [] levelIds;

		public Version(int vid) {
			versionId = vid;
		}
	}
	static List<Version> vers = new List<Version>();

	public static int Setup(){
		// Clearing first lets Setup run repeatedly, since both Check and LevelDefine.Load call it,
		// without duplicating versions.
		vers.Clear();
		var v = new Version(1);
		v.levelIds = new int[] {
			4, 5, 9, 11, 16,
			17, 21, 24, 25, 26,
			28, 32, 33, 35, 37,
			38, 40, 42, 43, 44,
			45, 46, 47, 48, 51,
			61, 67
		};
		vers.Add(v);
		
		return vers[vers.Count - 1].versionId;
	}

	public static bool Check() {
		Setup();

		// LevelPass holds one character per level index, with '0' meaning not passed; the default
		// is all zeros.
		string oldlevlPass = PlayerPrefs.GetString("LevelPass",  "0000000000000000000000000000000000000000000000000000000000000000000000");
		int oldVer = PlayerPrefs.GetInt("LevelVersion", 0);

		char[] lvChar = oldlevlPass.ToCharArray();
		int newVer = oldVer;
		bool dirty = false;
		for (int i=0; i<vers.Count; i++) {
			// With a stored version of 0 and level 4 marked '1', version 1 sets it to '0', zeroes
			// LevelRecord_4 and unlocks OldPlayer; the saved version then becomes 1 even when no
			// flag changed.
			if (vers[i].versionId > oldVer) {
				newVer = vers[i].versionId;

				foreach (var levelId in vers[i].levelIds) {
					if (lvChar[levelId] > '0') {
						dirty = true;
						lvChar[levelId] = '0';
						string lvHighscoreName = "LevelRecord_" + levelId.ToString();
						PlayerPrefs.SetInt(lvHighscoreName, 0);

						Achivement.Unlock(AchivementType.OldPlayer);
					}
				}
			}
		}
		if (dirty) {
			PlayerPrefs.SetString("LevelPass", new string(lvChar));
		}
		
		PlayerPrefs.SetInt("LevelVersion", newVer);

		return dirty;
	}
}
