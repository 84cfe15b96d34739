/*
 * Represents one tile of the find-the-color grid: it keeps its base color and whether it is the
 * odd tile, reports each tap to the stage and tints its material as feedback. A wrong tap reverts
 * to the base color after 0.3 seconds through ResetColor, while ShowColor starts a pulse that
 * Update keeps animating until ResetColor clears it.
 */
using UnityEngine;

public class FindColorGrid : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
	StageFindColor	stage;
	bool	isDiff;
	Color   color;

	public void Init(StageFindColor s, bool isDiff, Color color)
	{
		this.stage = s;
		this.isDiff = isDiff;
		this.color = color;
		GetComponent<Quad>().material.color = color;
	}

	public Texture wrong;
	public Texture right;

	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data)
	{

	}

	bool	showColor;
	float   showColorTimer;
	
	public void ShowColor()
	{
		showColor = true;
		showColorTimer = 0;

		GetComponent<Quad>().material.color = new Color(1, 0.6666667f, 0);
	}


	public void ResetColor()
	{
		GetComponent<Quad>().material.color = color;
		GetComponent<Quad>().material.mainTexture = null;

		showColor = false;
		showColorTimer = 0;
	}

	public void Update()
	{
		if (showColor)
		{
			showColorTimer += Time.deltaTime;

			// PingPong over 0.5 runs from 0 up to 0.5 and back, and doubling it gives 0 to 1, so
			// the tile fades to white and back once a second; at 0.75 s, p is 0.5.
			float	p = Mathf.PingPong(showColorTimer, 0.5f) * 2;
			Color	c = Color.Lerp(color, Color.white, p);

			GetComponent<Quad>().material.color = c;
		}
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
	{
		if (isDiff)
		{
			stage.SetRight();
			GetComponent<Quad>().material.color = Color.green;
			GetComponent<Quad>().material.mainTexture = right;

			SoundCtrl.instance.PlayRight();
		}
		else
		{
			stage.SetWrong();
			GetComponent<Quad>().material.color = Color.red;
			GetComponent<Quad>().material.mainTexture = wrong;

			SoundCtrl.instance.PlayWrong();

			Invoke("ResetColor", 0.3f);
		}
	}
}
