using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hint that stays fully visible for 3 s after enabling, fades over 1 s, then deactivates itself.
/// </summary>
public class SlowDownTips : MonoBehaviour
{
	private bool startFade;
	private float timer;
	
	public Image arrow;
	public Image circle;
	public Image icon;

	void OnEnable()
	{
		// Each enable re-arms the hide timer, restores the alpha that a fade took and restarts the
		// pulse, so the hint can be shown again without leftover state.
		Invoke("_Hide", 3);
		startFade = false;
		GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, 1);
		circle.color = new Color(circle.color.r, circle.color.g, circle.color.b, 1);
		icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 1);
		arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, 1);
		iTween.Stop(circle.gameObject);
		iTween.ScaleBy(circle.gameObject, iTween.Hash("x", 1.05f, "y", 1.05f, "time", 0.5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}
	
	void OnDisable()
	{
	}

	void _Hide()
	{
		startFade = true;
		// The timer doubles as the alpha, going from 1 down to 0 across the fade.
		timer = 1;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(startFade)
		{
			timer -= Time.deltaTime;
			GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, timer);
			circle.color = new Color(circle.color.r, circle.color.g, circle.color.b, timer);
			icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, timer);
			arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, timer);
			GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, timer);
			if(timer < 0)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
