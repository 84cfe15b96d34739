/*
 * Shows five level panels with three quests each. A description text in each panel has its "_S_"
 * token replaced by a colour code chosen from the level's state: unlocked, locked or fully
 * completed. Completed quests are then marked individually.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FreeLevelShow_Old : MonoBehaviour {
	public Transform[] Levels;
	FreeLevelQuest[] levelQuests = new FreeLevelQuest[15];
	Text[] levelDesc = new Text[5];
	string[] orignStr = new string[5];

	public GameObject freeLevelSelectMenu;

	void Awake(){
		for (int i = 0; i < 5; i++) {
			levelQuests [i * 3] = Levels [i].GetChild (0).GetComponent<FreeLevelQuest> ();
			levelQuests [i * 3 + 1] = Levels [i].GetChild (1).GetComponent<FreeLevelQuest> ();
			levelQuests [i * 3 + 2] = Levels [i].GetChild (2).GetComponent<FreeLevelQuest> ();
			// The fourth child holds the description. Its original text is saved because Replace
			// removes the token, and each state rewrites the text from this saved copy.
			levelDesc [i] = Levels [i].GetChild (3).GetComponent<Text> ();
			orignStr [i] = levelDesc [i].text;
		}
	}

	void Start () {
		for(int i=0; i<5; i++){
			if (FreeLevelRecord.levelUnlock [i]) {
				levelQuests[i*3].Unlock();
				levelQuests[i*3+1].Unlock();
				levelQuests[i*3+2].Unlock();
				levelDesc[i].color = Color.white;
				levelDesc[i].text = orignStr[i].Replace("_S_", "ffc600ff");
			} else {
				levelDesc[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
				Levels[i].GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
				levelDesc[i].text = orignStr[i].Replace("_S_", "3f3f3fff");
			}
			// Runs after the unlock branch, so a fully completed level overrides that level's
			// colour and text and flags all three of its quests.
			if (FreeLevelRecord.levelQuestComplete [i * 3] && FreeLevelRecord.levelQuestComplete [i * 3 + 1] && FreeLevelRecord.levelQuestComplete [i * 3 + 2]) {
				levelDesc[i].text = orignStr[i].Replace("_S_", "00ff00ff");
				levelDesc[i].color = Color.white;
				levelQuests[i*3].AllComplete();
				levelQuests[i*3+1].AllComplete();
				levelQuests[i*3+2].AllComplete();
			}
		}
		for (int i = 0; i < 15; i++) {
			if (FreeLevelRecord.levelQuestComplete [i]) {
				if(levelQuests[i].isActive)
					levelQuests [i].Complete ();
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
