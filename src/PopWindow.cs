/*
 * Slides a UI panel up from 800 units below its anchored position each time it is enabled, easing
 * to its start over 0.35 s whatever the time scale; disabling stops the tween and snaps it back.
 */
using UnityEngine;
using DG.Tweening;

public class PopWindow : MonoBehaviour {

	Vector3 startPos;
	Vector2 hiddenPos;
	
	void Awake()
	{
		startPos = transform.localPosition;
		hiddenPos = GetComponent<RectTransform>().anchoredPosition - new Vector2(0, 800);
	}
	
	void OnEnable()
	{
		bool right = false;
		iTween.EaseType type = right ? iTween.EaseType.easeInOutBack : iTween.EaseType.spring;
		GetComponent<RectTransform>().anchoredPosition = hiddenPos;
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", startPos, "time", 0.35f, "isLocal", true, "ignoretimescale", true, "easetype", type));
	}
	
	void OnDisable()
	{
		iTween.Stop(gameObject);
		transform.localPosition = startPos;
	}
}
