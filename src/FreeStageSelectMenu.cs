/*
 * Modal stage picker opened by a side setting. It remembers the caller, shows the frame on the
 * caller's current stage, and reports OK or Cancel back to the caller before hiding itself.
 */
using UnityEngine;

public class FreeStageSelectMenu : MonoBehaviour {
	public FreeStageSelectFrame frame;

	FreeLevelSideSetting whoCall;

	public void Show(string stageName, FreeLevelSideSetting caller){
		// A second call while the picker is open is ignored, so the first caller stays the one
		// that gets the result.
		if (gameObject.activeSelf)
			return;
		whoCall = caller;
		gameObject.SetActive (true);
		// Opens on the caller's current stage, treated as unlocked with no achievement text.
		frame.SetCurrent (stageName, LevelDefine.GetLevelOfFreeStage(stageName), string.Empty, true, null);
	}

	public string GetCurSelect(){
		return frame.curSelectStage;
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void OnClickOK(){
		SoundCtrl.instance.PlayButtonClick ();
		// The guard stops a second click after hiding from reporting to the caller again.
		if (!gameObject.activeSelf)
			return;
		whoCall.OnSelectOKCall (frame.curSelectStage);
		gameObject.SetActive (false);
	}

	public void OnClickCancel(){
		SoundCtrl.instance.PlayButtonClick ();
		if (!gameObject.activeSelf)
			return;
		whoCall.OnSelectCancelCall ();
		gameObject.SetActive (false);
	}
}
