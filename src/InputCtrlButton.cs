/*
 * Turns pointer down and up on a UI Image into callbacks, a held state and a one-shot click flag,
 * darkening the image while held and playing a sound on press; onPressd fires every frame while
 * held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputCtrlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public bool pressed { get; private set; }
	public ButtonEventDelegate onClick;
	public ButtonEventDelegate onUp;
	public ButtonEventDelegate onPressd;
	public int soundType = 0;
	
	bool click;
	/// <summary>
	/// Reading consumes the flag, so only the first poll after a press returns true.
	/// </summary>
	public bool GetClickEvent() {
		if (click) {
			click = false;
			return true;
		}
		return false;
	}

	private void Start() {

	}

	public void ClearClickEvent() {
		click = false;
	}

	private void Update() {
		if (pressed) {
			if (onPressd != null) {
				onPressd();
			}
		}
	}

	Color color;
	public void OnPointerDown(PointerEventData data) {
		if (onClick != null) {
			onClick();
		}

		click = true;
		pressed = true;
		color = GetComponent<Image>().color;
		// Halves RGB but keeps full alpha, e.g. (1, 0.8, 0.6, 0.5) becomes (0.5, 0.4, 0.3, 1);
		// OnPointerUp restores the saved color.
		var half = color * 0.5f;
		half.a = 1f;
		GetComponent<Image>().color = half;

		// soundType 0 plays the button click, 1 the tap, and any other value plays nothing.
		if(soundType == 0) {
			SoundCtrl.instance.PlayButtonClick();
		}else if(soundType == 1) {
			SoundCtrl.instance.PlayTap();
		}
	}

	public void OnPointerUp(PointerEventData data) {
		if (onUp != null) {
			onUp();
		}
		pressed = false;
		GetComponent<Image>().color = color;
	}
}
