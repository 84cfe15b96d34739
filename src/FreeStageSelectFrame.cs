/*
 * Builds the grid of stage buttons and tracks the current selection. Awake creates one button per
 * stage of every level. SetCurrent updates the name and level texts and the OK button for a chosen
 * stage, and moves the highlight from the previous button to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FreeStageSelectFrame : MonoBehaviour {

	public GameObject buttonType;
	public Text selectStageNameText;
	public Text selectStageLevelText;
	public GameObject okButton;
	GameObject viewContent;
	public string curSelectStage{ get; private set; }
	[HideInInspector]
	public FreeStageButton curBtn;

	void OnEnable(){
	}

	/// <summary>
	/// who is null when the selection comes from FreeStageSelectMenu.Show. In that case the button
	/// is found by matching its child name and highlighted here, whereas a clicked button
	/// highlights itself.
	/// </summary>
	public void SetCurrent(string stageName, int level, string unlockAchivement, bool unlock, FreeStageButton who){
		// The name is stored even for a locked stage, but only an unlocked stage shows the OK
		// button that would confirm it.
		curSelectStage = stageName;
		if (unlock) {
			selectStageNameText.text = Lang.Get ("Name_" + stageName);
		} else {
			// A locked stage with no unlocking achievement shows the level-lock message. Otherwise
			// the achievement's name is formatted into the unlock message. Either way the stage
			// name follows in grey.
			if (unlockAchivement == string.Empty) {
				selectStageNameText.text = Lang.Get ("UI_FreeStageLevelLock") + "\n<color=#7f7f7fff>" + Lang.Get ("Name_" + stageName) + "</color>";
			} else {
				selectStageNameText.text = string.Format (Lang.Get ("UI_FreeStageUnlockAch"), Lang.Get ("Ach_" + unlockAchivement)) + "\n<color=#7f7f7fff>" + Lang.Get ("Name_" + stageName) + "</color>";
			}
		}
		selectStageLevelText.text = FreeSelectMain.StageLevelName (level);
		if (unlock) {
			okButton.SetActive (true);
		} else {
			okButton.SetActive (false);
		}

		if (curBtn) {
			curBtn.CancelSelect ();
		}
		if (who == null) {
			for (int i = 0; i < transform.childCount; ++i) {
				if (transform.GetChild (i).name == stageName) {
					curBtn = transform.GetChild (i).GetComponent<FreeStageButton> ();
					curBtn.Select ();
					break;
				}
			}
		} else {
			curBtn = who;
		}
	}

	void Awake(){
		viewContent = this.gameObject;
		for (int level = 0; level < LevelDefine.freeStageLevelCount; level ++) {
			bool unlock = FreeLevelRecord.levelUnlock [level];
			List<FreeStage> stageList = LevelDefine.freeStageList [level];
			foreach (var stage in stageList) {
				// A stage is unlocked only if its level is unlocked and, when it names an
				// achievement, that achievement is unlocked too.
				bool stageUnlock = unlock;
				if (unlock && stage.unlockAchivement != string.Empty) {
					if (!Achivement.IsUnlock (stage.unlockAchivement))
						stageUnlock = false;
				}
				
				GameObject btn = Instantiate (buttonType);
				btn.transform.SetParent (viewContent.transform);
				btn.transform.localScale = new Vector3 (1f, 1f, 1f);
				btn.GetComponent<FreeStageButton> ().Init (this, stage.stageName, stage.icon, stage.unlockAchivement, level, stageUnlock);
			}
		}
		curBtn = null;
	}
	
	void Start () {

	}
	
	void Update () {
	
	}

	/// <summary>
	/// Sets the content height to rows × (cell + spacing) − spacing + top padding, using ceiling
	/// division for rows. For example, 7 buttons with 3 per row give 3 rows.
	/// </summary>
	void _ResizeGridContent(){
		float cellYLen = viewContent.GetComponent<GridLayoutGroup> ().cellSize.y;
		float spacingY = viewContent.GetComponent<GridLayoutGroup> ().spacing.y;
		float spacingX = viewContent.GetComponent<GridLayoutGroup> ().spacing.x;
		float cellXLen = viewContent.GetComponent<GridLayoutGroup> ().cellSize.x;
		float padtopY = viewContent.GetComponent<GridLayoutGroup> ().padding.top;

		int xcount = (int)(viewContent.GetComponent<RectTransform> ().sizeDelta.x / (cellXLen + spacingX));
		viewContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (
			viewContent.GetComponent<RectTransform> ().sizeDelta.x,
			(viewContent.transform.childCount % xcount == 0 ? viewContent.transform.childCount / xcount :
				viewContent.transform.childCount / xcount + 1) * (spacingY + cellYLen) - spacingY + padtopY
		);
	}
}
