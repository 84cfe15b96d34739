/*
 * Runs a falling trap that stays weightless until its delay runs out and then falls at the stage's
 * gravity scale. While the stage is not started it is held still. It destroys itself once it is 32
 * units below the stage bottom.
 */
using UnityEngine;
using System;

public class DodgeTrap : MonoBehaviour 
{
	float	bottom;
	float	delayTimer;
	float   gScale;
	StageDodgeMan	stage;

	public		void Init(StageDodgeMan  s, float bottom, float gScale, float delay)
	{
		stage = s;
		this.gScale = gScale;
		this.bottom = bottom;
		this.delayTimer = delay;
	}

	/// <summary>
	/// This is reached through the stage's broadcast. A trap that is still waiting keeps zero
	/// gravity and picks up the new scale when its delay ends in FixedUpdate.
	/// </summary>
	void MB_UpgradeDiffcult(float newGScale)
	{
		this.gScale = newGScale;

		if (delayTimer <= 0)
			GetComponent<Rigidbody2D>().gravityScale = gScale;
	}

	// Use this for initialization
	void Start () 
	{
		GetComponent<Rigidbody2D>().gravityScale = 0;
	}
	
	void FixedUpdate () 
	{
		try
		{
			if (!stage.IsStart())
			{
				GetComponent<Rigidbody2D>().gravityScale = 0;
				GetComponent<Rigidbody2D>().velocity = Vector3.zero;
				return;
			}

			if (delayTimer >= 0)
			{
				delayTimer -= Time.deltaTime;
				if (delayTimer <= 0)
				{
					GetComponent<Rigidbody2D>().gravityScale = gScale;
					delayTimer = 0;
				}
			}

			if (transform.position.y < bottom - 32)
			{
				Destroy(this.gameObject);
			}
		}
		catch (Exception e)
		{

		}
	}
}
