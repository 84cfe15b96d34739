/*
 * Moves one knife along a fixed direction. Its speed ramps from startSpeed to topSpeed over
 * prepareTime, and the knife destroys itself once it leaves the cage bounds.
 */
using UnityEngine;

public class ActKnife : MonoBehaviour {
	Vector3 dir;
	float startSpeed;
	float topSpeed;
	float prepareTime;
	float timer;
	IStage stage;

	public void Init(IStage stage, Vector3 dir, float startSpeed, float topSpeed, float prepareTime){
		this.stage = stage;
		this.dir = dir;
		this.topSpeed = topSpeed;
		this.startSpeed = startSpeed;
		this.prepareTime = prepareTime;
	}

	void Start () {
		timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (StageUtils.IsStageStop (stage))
			return;

		// Lerp clamps its fraction to 1, so speed stays at topSpeed after prepareTime. Speed is
		// sampled before the timer advances, so the first moving frame uses startSpeed.
		float speed = Mathf.Lerp(startSpeed, topSpeed, timer / prepareTime);
		timer += Time.deltaTime;
		this.transform.localPosition += dir * speed * Time.deltaTime;

		// The limit of ±150 lies just past the opposite spawn at ±130. Only a knife with no
		// horizontal motion reaches the downward check.
		if (dir.x > 0) {
			if (this.transform.localPosition.x > 150) {
				GameObject.DestroyImmediate (this.gameObject);
			}
		} else if (dir.x < 0) {
			if (this.transform.localPosition.x < -150) {
				GameObject.DestroyImmediate (this.gameObject);
			}
		} else if(dir.y < 0){
			if (this.transform.localPosition.y < -10) {
				GameObject.DestroyImmediate (this.gameObject);
			}
		}
	}
}
