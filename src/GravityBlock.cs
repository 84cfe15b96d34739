/*
 * Moves an obstacle block sideways each frame once its stage has started, in the direction set by
 * Init. It destroys the block once it passes x = -800 going left or x = 800 going right. Init must
 * run first, because Update reads the stage it stores.
 */
using UnityEngine;

public class GravityBlock : MonoBehaviour {
	public float length;
	[HideInInspector]
	public float speed;
	IStage stage;
	bool toRightOrLeft;

	/// <summary>
	/// The stage's BroadcastMessage calls this when difficulty rises, so blocks already on screen
	/// switch to the new speed.
	/// </summary>
	void MB_UpgradeDiffcult(float newSpeed) {
		speed = newSpeed;
	}
	
	public void Init(IStage stage, float speed, bool leftOrRight, bool toRightOrLeft) {
		this.stage = stage;
		this.speed = speed;
		this.toRightOrLeft = toRightOrLeft;
		// Only children and grandchildren are visited. A deeper GravityTrap gets no stage and
		// stays idle.
		for (int i = 0; i < transform.childCount; ++i) {
			StageUtils.SetLayer(leftOrRight, transform.GetChild(i).gameObject);
			if(transform.GetChild(i).GetComponent<GravityTrap>() != null) {
				transform.GetChild(i).GetComponent<GravityTrap>().stage = stage;
			}

			for(int j = 0; j < transform.GetChild(i).transform.childCount; j++) {
				StageUtils.SetLayer(leftOrRight, transform.GetChild(i).GetChild(j).gameObject);
				if(transform.GetChild(i).GetChild(j).GetComponent<GravityTrap>() != null) {
					transform.GetChild(i).GetChild(j).GetComponent<GravityTrap>().stage = stage;
				}
			}
		}
	}

	void Start () {
	
	}
	
	void Update () {
		if(!stage.IsStart()) {
			return;
		}

		if(!toRightOrLeft) {
			transform.position -= new Vector3(Time.deltaTime * speed, 0, 0);
		} else {
			transform.position += new Vector3(Time.deltaTime * speed, 0, 0);
		}

		if((!toRightOrLeft && transform.position.x < -800) || (toRightOrLeft && transform.position.x > 800)) {
			DestroyObject(gameObject);
		}
	}
}
