/*
 * A tappable grid cell for StageWhereIsDog: Init records whether it is the correct cell and its
 * letter, and a press reports right or wrong to the stage with sound and colour feedback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DogGrid : MonoBehaviour , IPointerDownHandler,IPointerUpHandler{

	StageWhereIsDog stage;
	[HideInInspector]public bool right;
	[HideInInspector]public char letter;


	public void Init (StageWhereIsDog s,bool right,char letter)
	{
		this.stage = s;
		this.right = right;
		this.letter = letter;
	}

	public void  ShowColor ()
	{
		// Orange highlight: red 1, green 2/3, blue 0.
		this.GetComponent<Quad>().material.color = new Color(1f,2f/3f,0);
	}

	public void ResetColor ()
	{
		this.GetComponent<Quad>().material.color = Color.white;
	}

	public void  ShowRightColor ()
	{
		this.GetComponent<Quad>().material.color = Color.green;
	}

	public void OnPointerDown(PointerEventData data)
	{
		if(right)
		{
			stage.SetRight();
			SoundCtrl.instance.PlayRight();
		}
		else
		{
			stage.SetWrong();
			this.GetComponent<Quad>().material.color = Color.red;
			SoundCtrl.instance.PlayWrong();
			// Wrong taps flash red for 0.3 seconds before returning to white.
			this.Invoke("ResetColor",0.3f);
		}
	}

	public void OnPointerUp(PointerEventData data)
	{

	}

}
