/*
 * Colors one layout toggle's background and label to show whether it is selected, free or
 * disabled, and plays a click when it is selected after Start.
 */
using UnityEngine ;
using UnityEngine.UI ;
using UnityEngine.SceneManagement ;

public class FreeLevelLayoutToggle : MonoBehaviour {
	private bool start ;

	void Start () {
		start = true ;
	}
	
	void Update () {
	
	}

	public void OnSelectChanged( bool check ) {
		if( check ) {
			// start is only set in Start, so a selection made before Start runs stays silent.
			if( start ) {
				SoundCtrl.instance.PlayButtonClick() ;
			}
			transform.GetChild(1).GetComponent<Text>().color = new Color(1,0.7764706f,0) ;
		} else if( GetComponent<Toggle>().interactable ) {
			transform.GetChild(1).GetComponent<Text>().color = Color.white ;
		} else {
			transform.GetChild(1).GetComponent<Text>().color = new Color(0.78431374f,0.78431374f,0.78431374f,1) ;
		}
	}

	/// <summary>
	/// Disabling also blocks interaction, so OnSelectChanged later grays an unchecked label instead
	/// of turning it white.
	/// </summary>
	public void SetLayoutEnable( bool enable ) {
		if( !enable ) {
			GetComponent<Image>().color = new Color(0.78431374f,0.78431374f,0.78431374f,1) ;
			GetComponent<Toggle>().interactable = false ;
			transform.GetChild(1).GetComponent<Text>().color = new Color(0.78431374f,0.78431374f,0.78431374f,1) ;
		} else {
			GetComponent<Image>().color = new Color(1,1,1,1) ;
			GetComponent<Toggle>().interactable = true ;
			// A selected toggle keeps its gold label.
			transform.GetChild(1).GetComponent<Text>().color = GetComponent<Toggle>().isOn ? new Color(1,0.7764706f,0) : new Color(1,1,1,1) ;
		}
	}
}
