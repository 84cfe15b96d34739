/*
 * Clicking plays a button sound and passes this child's name and transform to the parent
 * AchivementFrame.
 */
using UnityEngine;

public class AchivementButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnClick()
	{
		SoundCtrl.instance.PlayButtonClick();
		transform.parent.GetComponent<AchivementFrame>().SetCurAchivement(transform.name,transform);
	}
}
