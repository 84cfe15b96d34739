/*
 * Holds the stage and difficulty choice for one side of a free match. leftOrRight selects which
 * PlayerPrefs keys are read in Awake and written on change. The stage is picked through
 * FreeStageSelectMenu, which calls back OnSelectOKCall with the new name.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeLevelSideSetting : MonoBehaviour {
	private const string defaultStageName = "StagePingPong1";

	public Slider diffcultSlider;
	public Text diffcultText;
	public Text stageName;
	public Text stageLevel;

	public FreeStageSelectMenu stageSelectMenu;
	public FreeLevelSelectMenu levelSelectMenu;

	[HideInInspector]
	public string curStageName{get; private set;}
	/// <summary>
	/// Rounds the slider value by formatting it with no decimals and parsing the result, so 3.6
	/// becomes "4" and then 4.
	/// </summary>
	public int curDiffcult{ get{ return int.Parse(diffcultSlider.value.ToString("f0")); } }
	public bool leftOrRight;

	private bool start;

	public void OnDiffcultChanged(){
		// start stays false until Start, so changes made while Awake loads the saved value play no
		// click sound.
		if(start)
			SoundCtrl.instance.PlayButtonClick ();
		
		diffcultText.text = diffcultSlider.value.ToString ("f0");
		if (leftOrRight)
			PlayerPrefs.SetInt ("FreeLevelLeftDiffcult", curDiffcult);
		else
			PlayerPrefs.SetInt ("FreeLevelRightDiffcult", curDiffcult);
		
	}

	void Start () {
		start = true;
	}

	void Awake(){
		if (leftOrRight) {
			curStageName = PlayerPrefs.GetString ("FreeLevelLeftName", defaultStageName);
			// A missing key falls back to the default stage and difficulty 0.
			diffcultSlider.value = PlayerPrefs.GetInt ("FreeLevelLeftDiffcult", 0);
		} else {
			curStageName = PlayerPrefs.GetString ("FreeLevelRightName", defaultStageName);
			diffcultSlider.value = PlayerPrefs.GetInt ("FreeLevelRightDiffcult", 0);
		}
		stageName.text = Lang.Get("Name_" + curStageName);
		stageLevel.text = FreeSelectMain.StageLevelNumber (LevelDefine.GetLevelOfFreeStage (curStageName));
	}
	
	void Update () {
	
	}

	public void OnClickSelect(){
		SoundCtrl.instance.PlayButtonClick ();
		// Passes this object as the caller so the menu can report the chosen stage back here.
		stageSelectMenu.Show (curStageName, this);
	}

	public void OnSelectOKCall(string newStageName){
		curStageName = newStageName;
		stageName.text = Lang.Get("Name_" + curStageName);
		stageLevel.text = FreeSelectMain.StageLevelNumber (LevelDefine.GetLevelOfFreeStage (curStageName));
		if (leftOrRight)
			PlayerPrefs.SetString ("FreeLevelLeftName", curStageName);
		else
			PlayerPrefs.SetString ("FreeLevelRightName", curStageName);
		// Saves the new stage name under this side's key, then asks the level select menu to
		// refresh its layout.
		levelSelectMenu.SetLayoutEnable ();
	}

	public void OnSelectCancelCall(){
		
	}
}
