/*
 * Extends a trap along its up axis by dis and pulls it back in a loop while its stage runs. State
 * 1 extends at 400 units/s, 2 holds for 0.5 s, 3 retracts at 150 units/s, and 0 waits 0.5 s. A
 * distance under 1 unit counts as arrived, and delay sets when the first extension starts.
 */
using UnityEngine;

public class GravityTrap : MonoBehaviour {
	public float dis = 40;
	Vector3 orignPos, dstPos;
	public IStage stage;
	public float delay = 0.0f;
	int state = 0;

	void Start () {
		orignPos = transform.localPosition;
		dstPos = transform.up * dis + orignPos;

		Invoke ("_State1", delay);
	}

	void _State3() { state = 3; }
	void _State1() { state = 1; }

	void Update () {
		if(stage == null || !stage.IsStart()) {
			return;
		}

		if(state == 1) {
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, dstPos, Time.deltaTime * 400);
			
			if ((transform.localPosition - dstPos).sqrMagnitude < 1) {
				state = 2;
				Invoke("_State3", 0.5f);
			}
		} else if(state == 3) {
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, orignPos, Time.deltaTime * 150);
			
			if ((transform.localPosition - orignPos).sqrMagnitude < 1) {
				state = 0;
				Invoke("_State1", 0.5f);
			}
		}
	}
}
