/*
 * Scene controller for free mode, plus static helpers that turn a zero-based stage level into a
 * numeral label. In Awake it loads language, level definitions and records, localises every Text,
 * then hides the submenus.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeSelectMain : MonoBehaviour {
	public static string[] levelStr = new string[]{
		"I",
		"II",
		"III",
		"IV",
		"V",
		"VI",
		"VII"
	};

	/// <summary>
	/// The level is a zero-based index into levelStr, so 0 gives "I" and the valid range is 0 to 6.
	/// </summary>
	public static string StageLevelNumber(int level){
		return levelStr [level];
	}

	public static string StageLevelName(int level){
		return Lang.Get ("FreeStageLevel") + " " + StageLevelNumber (level);
	}

	public Font chsFont;
	public Font enFont;


	public GameObject stageSelectMenu;
	public GameObject freeLevelMenu;
	public GameObject freeLevelSelectMenu;
	public GameObject loading;


	void Awake () {
		
		Lang.Init ();
		LevelDefine.Load ();
		FreeLevelRecord.Load ();
		// Level state is calculated after the records are loaded, because it depends on them.
		FreeLevelRecord.CalcLevelState ();

		loading.SetActive (true);

		// The menus are switched on first because FindObjectsOfType only returns active objects,
		// so their texts would otherwise be skipped.
		stageSelectMenu.SetActive (true);
		freeLevelMenu.SetActive (true);
		freeLevelSelectMenu.SetActive (true);

		Text[] texts = FindObjectsOfType (typeof(Text)) as Text[];
		foreach (Text t in texts) {
			if (t.name != "ErrorMsg" && t.name != "DebugMsg") {
				if (Lang.chsFont) {
					t.font = chsFont;
				} else {
					t.font = enFont;
				}	
			}
			// For texts whose name starts with "LangText", the existing text is the lookup key and
			// is replaced by the translation.
			if (t.transform.name.StartsWith ("LangText")) {
				t.text = Lang.Get (t.text);
				t.SetAllDirty ();
			}
			if (t.name == "LangText_Ach") {
				t.color = Color.black;
			}
		}
		// Only the stage select and level select menus are hidden again, so the free level menu
		// stays visible.
		stageSelectMenu.SetActive (false);

		freeLevelSelectMenu.SetActive (false);

		loading.SetActive (false);
	}
	
	void Start () {
	
	}

	void Update () {
	
	}
}
