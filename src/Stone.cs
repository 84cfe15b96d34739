/*
 * A falling, spinning hazard for StageSpace. While the stage runs it moves down at the broadcast
 * speed, and it is destroyed 32 units below the bottom or after a hit. Touching the player ship
 * destroys the ship, explodes and starts the delayed lose.
 */
using UnityEngine;

public class Stone : MonoBehaviour {
  [HideInInspector]
  public float speed;

	StageSpace stage;

  float rotate;
  void MB_UpgradeDiffcult(float newSpeed) {
    speed = newSpeed;
  }

	bool hit;

	public void Hit() {
		hit = true;
	}

	public void Init(StageSpace stage, float speed) {
		this.stage = stage;
		this.speed = speed;
		// Spin rate in degrees per second, from 0 to 45.
		this.rotate = Random.Range(0.0f, 45);
	}
  void Update () {
	if (stage.IsStart() == false) {
	  return;
	}
	if (hit == true) {
	  GameObject.DestroyObject(this.gameObject);
	  return ;
	} 

    transform.position -= new Vector3(0, Time.deltaTime * speed, 0);
    transform.Rotate(0, 0, rotate * Time.deltaTime);
    if (transform.position.y < stage.GetBottom() - 32) {
      GameObject.DestroyObject(this.gameObject);
    }
  }

  void OnCollisionEnter2D(Collision2D col) {
    if (col.transform.name == "PlayerShip") {
      stage.SetLose(false);
      hit = true;
      GameObject.DestroyObject(col.gameObject);
      SoundCtrl.instance.PlayExp();
      stage.CreateExplode(col.contacts[0].point);
    }
  }
}
