/*
 * Keeps the free-level layout difficulty, a value from 0 to 5 chosen with six toggles, in
 * PlayerPrefs and restores it on wake. SetLayoutEnable lets only layouts allowed by both chosen
 * stages be picked, and falls back to layout 0 when the current one is not allowed.
 */
using UnityEngine ;
using UnityEngine.UI ;
using UnityEngine.SceneManagement ;

public class FreeLevelLayout : MonoBehaviour {
	public Text LayoutDiffcultText ;
	public Toggle[] layoutToggles ;

	[HideInInspector] public int layoutDiffcult = 0 ;
	
	private bool[] layoutEnable = new bool[6] ;

	void Awake () {
		layoutDiffcult = PlayerPrefs.GetInt( "FreeLevelLayoutDiffcult", 0 ) ;

		layoutToggles[layoutDiffcult].isOn = true ;
	}
	
	void Update () {

	}

	public void OnSelectChanged() {
		foreach( Toggle t in GetComponent<ToggleGroup>().ActiveToggles() ) {
			// The difficulty comes from the toggle name after its first character, so a toggle
			// named "L3" gives 3.
			int diff = int.Parse(t.name.Substring(1)) ;
			
			LayoutDiffcultText.text = diff.ToString() ;

			layoutDiffcult = diff ;

			PlayerPrefs.SetInt( "FreeLevelLayoutDiffcult", diff ) ;
			
			break ;
		}
	}

	public void SetLayoutEnable( string left, string right ) {
		bool[] leftEnable = new bool[6] ;
		bool[] rightEnable = new bool[6] ;

		for( int i=0; i<6; i++ ) {
			rightEnable[i] = true ;
		}

		string leftLayout = LevelDefine.GetEnableLayoutOfFreeStage(left) ;
		string rightLayout = LevelDefine.GetEnableLayoutOfFreeStage(right) ;
		
		if( leftLayout != null && leftLayout != string.Empty ) {
			for( int i=0; i<6; i++ ) {
				leftEnable[i] = false ;
			}
			for( int i=0; i<leftLayout.Length; i++ ) {
				// Subtracting 48 turns a digit character into its number, so the character '2'
				// marks layout 2.
				int layout = leftLayout[i]-48 ;
				leftEnable[layout] = true ;
			}
		} else {
			for( int i=0; i<6; i++ ) {
				leftEnable[i] = true ;
			}
		}

		if( rightLayout != null && rightLayout != string.Empty ) {
			for( int i=0; i<6; i++ ) {
				rightEnable[i] = false ;
			}
			for( int j=0; j<rightLayout.Length; j++ ) {
				int layout = rightLayout[j]-48 ;
				rightEnable[layout] = true ;
			}
		} else {
			for( int i=0; i<6; i++ ) {
				rightEnable[i] = true ;
			}
		}

		// A null or empty layout string allows all six layouts, and the result is the intersection
		// of both sides, so "013" on the left and "" on the right enable 0, 1 and 3.
		for( int i=0; i<6; i++ ) {
			layoutEnable[i] = rightEnable[i] && leftEnable[i] ;

			layoutToggles[i].GetComponent<FreeLevelLayoutToggle>().SetLayoutEnable( layoutEnable[i] ) ;
		}

		if( !layoutEnable[layoutDiffcult]) {
			layoutToggles[0].isOn = true ;
		}
	}
}
