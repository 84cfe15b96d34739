/*
 * Launches a projectile upward at 400 units per second; on hitting an object named EnemyShip or
 * Stone it destroys that object, spawns an explosion and a sound, then removes itself once hit or
 * 32 units above the stage top.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	private StageSpace stage;
	private bool hit;
	
	void Start()
	{
		GetComponent<Rigidbody2D>().velocity = new Vector3(0, 400, 0);
	}

	public void Init(StageSpace stage)
	{
		this.stage = stage;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(stage == null || stage.IsStart() == false)
			return;
		if(transform.position.y > stage.top + 32 || hit)
		{
			DestroyObject(gameObject);
		}
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.transform.name == "EnemyShip" || col.transform.name == "Stone")
		{
			DestroyObject(col.gameObject);
			hit = true;
			stage.CreateExplode(col.contacts[0].point);
			SoundCtrl.instance.PlayExp();
		}
	}
}
