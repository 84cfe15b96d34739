/*
 * Reappear arms a short alpha dip on the Image on the same GameObject, and Update plays it each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour {

	enum EffectType {
		None,
		Reappear
	}
	EffectType type;
	float duration;
	float timer;

	void Update () {
		if (type == EffectType.Reappear) {
			// Alpha falls from 1 to 0.75 over the first half, then rises back; for example,
			// duration 0.1 and timer 0.075 give x 0.5 and alpha 0.875.
			if (timer > duration / 2) {
				float x = (timer - duration / 2) / (duration / 2);
				Color c = this.GetComponent<Image> ().color;
				c.a = 0.75f + x / 4;
				this.GetComponent<Image>().color = c;
			} else {
				float x = 1- timer / (duration / 2);
				Color c = this.GetComponent<Image> ().color;
				c.a = 0.75f + x / 4;
				this.GetComponent<Image>().color = c;
			}
			timer += Time.deltaTime;
			// Once the duration has passed, alpha is set to exactly 1 and the effect stops.
			if (timer > duration) {
				type = EffectType.None;
				timer = 0;
				Color c = this.GetComponent<Image> ().color;
				c.a = 1;
				this.GetComponent<Image>().color = c;
			}
		}
	}

	public void Appear() {

	}
	public void Reappear(float time = 0.1f) {
		duration = time;
		timer = 0;
		type = EffectType.Reappear;
	}
}
