/*
 * Moves a ship down the stage at a speed set by Init and later by the MB_UpgradeDiffcult message.
 * Nearing the bottom reports a loss to the stage; ramming an object named PlayerShip reports a
 * loss, destroys that object and spawns an explosion.
 */
using UnityEngine;

public class EnemyShip : MonoBehaviour
{
	[HideInInspector]
	public float speed;

	private StageSpace stage;
	private bool hit;

	void MB_UpgradeDiffcult(float newSpeed)
	{
		speed = newSpeed;
	}
	
	public void Hit()
	{
		hit = true;
	}
	
	public void Init(StageSpace stage, float speed)
	{
		this.stage = stage;
		this.speed = speed;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(stage.IsStart() == false)
			return;
		if(hit)
		{
			DestroyObject(gameObject);
		}
		else
		{
			transform.position -= new Vector3(0, Time.deltaTime * speed, 0);
			// Runs every frame from bottom+16 until the ship is removed below bottom−32.
			if(transform.position.y < stage.GetBottom() + 16)
			{
				stage.SetLose(true);
			}
			if(transform.position.y < stage.GetBottom() - 32)
			{
				DestroyObject(gameObject);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.transform.name == "PlayerShip")
		{
			stage.SetLose(false);
			hit = true;
			DestroyObject(col.gameObject);
			stage.CreateExplode(col.contacts[0].point);
		}
	}
}
