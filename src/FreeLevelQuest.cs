/*
 * Shows one quest row as locked, unlocked, complete or all complete by switching between two star
 * images and recoloring its label. Awake caches the children by position, saves the label text and
 * starts the row locked. Each state rebuilds the label from that saved text, replacing its "_S_"
 * placeholder with a color code, so the result does not depend on earlier state changes.
 */
using UnityEngine ;
using UnityEngine.UI ;

public class FreeLevelQuest : MonoBehaviour {
	private Text text ;

	private GameObject starOff ;
	private GameObject starOn ;

	private string orignStr ;

	[HideInInspector] public bool 	isActive ;

	private bool allComplete ;

	void Awake() {
		starOff = transform.GetChild(0).gameObject ;
		starOn = transform.GetChild(1).gameObject ;
		text = transform.GetChild(2).GetComponent<Text>() ;

		starOff.SetActive( true ) ;
		starOn.SetActive( false ) ;

		orignStr = text.text ;

		Lock() ;
	}

	void Update () {
	
	}

	public void Complete() {
		// Once AllComplete has run, Complete changes nothing, so the darker all-complete look
		// stays.
		if( allComplete ) return ;

		starOn.SetActive(true) ;
		starOff.SetActive(false) ;

		text.color = Color.green ;
		text.text = orignStr.Replace( "_S_", "00ff00ff" ) ;

		starOn.GetComponent<Image>().color = new Color( 1,1,1,1 ) ;

		// SetAllDirty makes the label rebuild with the new text and color.
		text.SetAllDirty() ;
	}

	public void AllComplete() {
		starOn.SetActive(true) ;
		starOff.SetActive(false) ;

		text.color = new Color(0,0.30980393f,0,1) ;
		starOn.GetComponent<Image>().color = Color.white ;
		text.text = orignStr.Replace( "_S_", "004f00ff" ) ;

		starOn.GetComponent<Image>().color = Color.white ;

		allComplete = true ;
		
		text.SetAllDirty() ;
	}

	public void Unlock() {
		text.color = Color.white ;
		text.text = orignStr.Replace( "_S_", "ffc600ff" ) ;
		starOn.SetActive(false) ;
		starOff.SetActive(true) ;
		starOff.GetComponent<Image>().color = new Color(1,1,1,1) ;		
		// isActive is true only after Unlock and is cleared again by Lock.
		isActive = true ;

		text.SetAllDirty() ;
	}

	public void Lock() {
		text.color = new Color(0.25f,0.25f,0.25f,1) ;
		text.text = orignStr.Replace( "_S_", "3f3f3fff" ) ;
		starOn.SetActive(false) ;
		starOff.SetActive(true) ;
		starOff.GetComponent<Image>().color = new Color(0.25f,0.25f,0.25f,1) ;		
		isActive = false ;

		text.SetAllDirty() ;
	}
}
