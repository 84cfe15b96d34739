/*
 * Represents a tile of the find-the-difference grid. It reports each tap to its stage as right or
 * wrong, turns green or red and plays the matching sound. After a wrong tap it goes back to white
 * 0.3 seconds later.
 */
using UnityEngine;

public class FindDiffGrid : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
	StageFindDiff	stage;
	bool	isDiff;
	

	public void Init(StageFindDiff s, bool isDiff)
	{
		stage = s;
		this.isDiff = isDiff;
	}

	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data)
	{

	}

	public void ShowColor()
	{
		GetComponent<Quad>().material.color = new Color(1, 0.6666667f, 0);
	}


	public void ResetColor()
	{
		GetComponent<Quad>().material.color = Color.white;
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
	{
		if (isDiff)
		{
			stage.SetRight();
			// The right tile stays green, because only the wrong branch schedules a reset.
			GetComponent<Quad>().material.color = Color.green;

			SoundCtrl.instance.PlayRight();
		}
		else
		{
			stage.SetWrong();
			GetComponent<Quad>().material.color = Color.red;

			SoundCtrl.instance.PlayWrong();

			Invoke("ResetColor", 0.3f);
		}
	}
}
