/*
 * Shows five level panels, each with three quests, held in one flat array at index level*3+k.
 * Start applies saved unlock and completion state, then opens the first level that still has an
 * unfinished quest. ShowQuest switches panels when a different level button is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FreeLevelShowMenu : MonoBehaviour {
	public Transform[] Levels;
	FreeLevelQuest[] levelQuests = new FreeLevelQuest[15];
	public FreeLevelSelectButton[] levelSelectButtons;
	public FreeLevelSelectButton curBtn;

	public GameObject freeLevelSelectMenu;

	void Awake(){
		for (int i = 0; i < 5; i++) {
			// Each level panel's first three children must carry the FreeLevelQuest components.
			levelQuests [i * 3] = Levels [i].GetChild (0).GetComponent<FreeLevelQuest> ();
			levelQuests [i * 3 + 1] = Levels [i].GetChild (1).GetComponent<FreeLevelQuest> ();
			levelQuests [i * 3 + 2] = Levels [i].GetChild (2).GetComponent<FreeLevelQuest> ();
		}
	}

	public void ShowQuest(int idx){
		// Clicking the already current button does nothing. Otherwise the previous button's
		// highlight is cleared before the new panel is shown alone.
		if (levelSelectButtons[idx] == curBtn)
			return;
		curBtn.CancelSelect ();
		curBtn = levelSelectButtons [idx];
		for (int i = 0; i < 5; i++) {
			if (i == idx) {
				Levels [i].gameObject.SetActive (true);
			} else {
				Levels [i].gameObject.SetActive(false);
			}
		}
	}

	void Start () {
		// Starts at the last level, so if every quest is complete the last level is shown.
		int firstIncompleteLevel = 4;
		for(int i=0; i<5; i++){
			if (FreeLevelRecord.levelUnlock [i]) {
				levelQuests[i*3].Unlock();
				levelQuests[i*3+1].Unlock();
				levelQuests[i*3+2].Unlock();
			} else {
				Levels[i].GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
			}
			// A level counts as incomplete if any of its three quests is unfinished, and the
			// lowest such index wins.
			if (!FreeLevelRecord.levelQuestComplete[i * 3] || !FreeLevelRecord.levelQuestComplete[i * 3 + 1] || !FreeLevelRecord.levelQuestComplete[i * 3 + 2]) {
				if (i < firstIncompleteLevel)
					firstIncompleteLevel = i;
			}
		}
		for (int i = 0; i < 15; i++) {
			if (FreeLevelRecord.levelQuestComplete [i]) {
				// A completed quest is marked only if it reports isActive.
				if(levelQuests[i].isActive)
					levelQuests [i].Complete ();
			}
		}

		levelSelectButtons [firstIncompleteLevel].Select ();
		curBtn = levelSelectButtons [firstIncompleteLevel];
		for (int i = 0; i < 5; i++) {
			if (i == firstIncompleteLevel) {
				Levels [i].gameObject.SetActive (true);
			} else {
				Levels [i].gameObject.SetActive(false);
			}
		}
	}
	
	void Update () {
	
	}

	public void OnClickStart(){
		SoundCtrl.instance.PlayButtonClick ();
		freeLevelSelectMenu.SetActive (true);
	}

	public void OnClickReturn(){
		SoundCtrl.instance.PlayButtonClick ();
		SceneManager.LoadScene ("Menu");
	}
}
