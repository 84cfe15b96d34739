/*
 * Level button that grays out locked levels and turns green when all three quests of its level are
 * done. On click it highlights itself and asks the menu to show that level's quests.
 */
using UnityEngine ;
using UnityEngine.UI ;

public class FreeLevelSelectButton : MonoBehaviour {
	private Text text ;

	public FreeLevelShowMenu menu ;
	
	public int levelIdx ;

	private string orignStr ;

	void Awake() {
		text = transform.GetChild(0).GetComponent<Text>() ;

		orignStr = text.text ;
	}

	void Start () {
		int idx = levelIdx ;
		
		if( FreeLevelRecord.levelUnlock[idx] ) {
			text.color = Color.white ;
		} else {
			text.color = new Color(0.4f,0.4f,0.4f,1) ;
		}

		// Quests are stored three per level, so level 2 checks entries 6, 7 and 8.
		if( FreeLevelRecord.levelQuestComplete[idx*3] && FreeLevelRecord.levelQuestComplete[idx*3+1] && FreeLevelRecord.levelQuestComplete[idx*3+2] ) {
			text.color = Color.green ;
		}
	}
	
	void Update () {
	
	}

	public void OnClick() {
		if( FreeLevelRecord.levelUnlock[levelIdx] ) {
			SoundCtrl.instance.PlayButtonClick() ;

			Select() ;

			menu.ShowQuest( levelIdx ) ;		
		}
	}

	public void Select() {
		GetComponent<Image>().color = new Color( 1, 0.7764706f, 0 ) ;
	}

	public void CancelSelect() {
		GetComponent<Image>().color = Color.white ;
	}
}
