/*
 * A single stage tile in the stage picker. Init fills in its icon and level label and dims it when
 * the stage is locked. Clicking the tile reports it to the frame and highlights it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeStageButton : MonoBehaviour {
	public Image stageIconImage;
	public Text levelText;
	FreeStageSelectFrame frame;
	int level;
	bool unlock;
	string unlockAchivment;

	public void Init(FreeStageSelectFrame frame, string stageName, string iconName, string unlockAchivment, int level, bool unlock){
		this.frame = frame;
		// Renames the GameObject to the stage name so FreeStageSelectFrame can find this tile by
		// child name.
		this.name = stageName;
		this.level = level;
		string spriteName = unlock ? iconName : "StageLock";
		stageIconImage.sprite = Resources.Load<Sprite> ("Icon/" + spriteName);
		levelText.text = FreeSelectMain.StageLevelNumber (level);
		if (!unlock) {
			levelText.color = new Color (1f, 0.7764706f, 0f) * 0.5f;
			GetComponent<Image> ().color = Color.white * 0.5f;
			stageIconImage.color = Color.white * 0.5f;
		}
		this.unlock = unlock;
		this.unlockAchivment = unlockAchivment;
	}

	void Update () {
		
	}

	public void OnClick(){
		SoundCtrl.instance.PlayButtonClick ();
		// The frame clears the previous button's highlight before this one highlights itself.
		// Clicking the current tile again clears its highlight and then restores it.
		frame.SetCurrent (name, level, unlockAchivment, unlock, this);
		Select ();
	}

	public void Select(){
		// Locked tiles keep their dimmed colours, because both selecting and clearing a selection
		// only change the colours of unlocked tiles.
		if (unlock) {
			levelText.color = Color.green;
			GetComponent<Image> ().color = new Color (1f, 0.7764706f, 0f);
			stageIconImage.color = new Color (1f, 0.7764706f, 0f);
		}
	}

	public void CancelSelect(){
		if (unlock) {
			levelText.color = new Color (1f, 0.7764706f, 0f);
			GetComponent<Image> ().color = Color.white;
			stageIconImage.color = Color.white;
		}
	}
}
