/*
 * Keeps a 2D ball's rigidbody moving at a set speed, with a temporary slowdown and random fast
 * rebounds off an object named "UncleBat". FixedUpdate rescales the velocity on each physics step.
 * It skips this while a collision is open, which the col counter tracks across enter and exit, and
 * it zeroes the velocity while the stage is stopped. SlowDown tints the material and scales the
 * speed down until _SlowCover runs or the ball touches "Bat". Each collision exit then picks a
 * super mode or restores normal speed. The owning stage must call SetSpeed and assign stage.
 */
using UnityEngine;
using DG.Tweening;

public class Ball : MonoBehaviour
{
	public GameObject ps;
	[HideInInspector]
	public IStage stage;
	float speed;
	float slowDownRate = 0.6f;
	bool slowDown;
	float slowAccel = 0;
	/// <summary>
	/// Number of collisions entered but not yet exited; while above zero the physics solver alone
	/// drives the ball.
	/// </summary>
	int col = 0;
	bool inCol;
	float superSpeed;
	float shakeDuration, shakeTimer;
	/// <summary>
	/// 0 is normal play; 1 to 3 are the rebound modes picked after leaving "UncleBat".
	/// </summary>
	int superMode = 0;
	
	float yChangeTimer = 0;
	float oldY = 1;
	
	Color oldColor;
	
	public void SlowDown(float slowDownRate, float time)
	{
		// A second call while slowed is ignored, so oldColor is never overwritten with the slow
		// tint.
		if (slowDown)
			return;
		
		slowDown = true;
		this.slowDownRate = slowDownRate;
		oldColor = GetComponent<Quad>().material.color;
		GetComponent<Quad>().material.color = new Color(1.0f, 0.6666667f, 0.0f);
		slowAccel = (1 - slowDownRate) * speed/time;
		Rigidbody2D rig = GetComponent<Rigidbody2D>();
		Vector3 v = rig.velocity;
		// Scales the current velocity at once, e.g. magnitude 100 at rate 0.6 becomes 60.
		rig.velocity = v.normalized * v.magnitude * slowDownRate; 
		// Cancelling first leaves only one pending restore, timed from the latest call.
		CancelInvoke("_SlowCover");
		Invoke("_SlowCover", time);
	}
	
	void _SlowCover()
	{
		if (slowDown)
		{
			GetComponent<Quad>().material.color = oldColor;
			slowDown = false;
		}
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
	
	void FixedUpdate()
	{
		if (col > 0)
			return;
			
		if (stage != null && StageUtils.IsStageStop(stage))
		{
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			return;
		}
		
		Rigidbody2D rig = GetComponent<Rigidbody2D>();
		if (slowDown)
		{
			Vector3 v = rig.velocity;
			// The slowed speed ignores superMode, e.g. speed 120 at rate 0.7 holds 84.
			rig.velocity = v.normalized * slowDownRate * speed;
		}
		else
		{
			float mySpeed = 0.0f;
			if (superMode == 0)
				mySpeed = speed;
			else if (superMode == 1)
				mySpeed = superSpeed;
			else if (superMode == 2)
				mySpeed = superSpeed;
			else if (superMode == 3)
			{
				mySpeed = superSpeed;
				shakeTimer -= Time.deltaTime;
				// Mode 3 mirrors the horizontal velocity every shakeDuration seconds, so the ball
				// zigzags.
				if (shakeTimer < 0)
				{
					shakeTimer = shakeDuration;
					rig.velocity = new Vector2(-rig.velocity.x, rig.velocity.y);
					shakeTimer = shakeDuration;
				}
			}
			// The comparison uses squared speeds; at target 100 (10000 squared), values from 9975
			// to 10025 are left untouched.
			if (Mathf.Abs(rig.velocity.SqrMagnitude() - mySpeed * mySpeed) > 25)
			{
				Vector3 v = rig.velocity;
				v.Normalize();
				rig.velocity = v * mySpeed;
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		//碰撞
		if (coll.gameObject.name == "Bat" && slowDown)
		{
			//解除减速
			slowDown = false;
			GetComponent<Quad>().material.color = oldColor;
		}
		col ++;
	}
	
	void OnCollisionExit2D(Collision2D coll)
	{
		col --;
		SoundCtrl.instance.PlayPingpong();
		Rigidbody2D rig = GetComponent<Rigidbody2D>();
		
		if (coll.gameObject.name == "UncleBat")
		{
			//随机反弹方向
			ps.SetActive(true);
			// The integer overload excludes the maximum, so the mode is 1, 2 or 3.
			superMode = Random.Range(1, 4);
			if (superMode == 1)
			{
				superSpeed = speed + 60;
				// Mode 1 is the fastest at speed + 60 with a steep downward angle; mode 2 adds 30
				// with a flatter angle; mode 3 uses 0.8 × speed plus the zigzag.
				Vector3 dir = new Vector3(Random.Range(0.6f, 1.4f) * (Random.Range(0, 2) == 0 ? -1 : 1), -0.8f, 0);
				dir.Normalize();
				rig.velocity = dir * superSpeed;
			}
			else if (superMode == 2)
			{
				superSpeed = speed + 30;
				Vector3 dir = new Vector3(Random.Range(0.8f, 1.2f) * (Random.Range(0, 2) == 0 ? -1 : 1), -0.35f, 0);
				dir.Normalize();
				rig.velocity = dir * superSpeed;
			}
			else
			{
				superSpeed = speed * 0.8f;
				shakeDuration = Random.Range(0.5f, 0.6f);
				shakeTimer = shakeDuration;
				Vector3 dir = new Vector3(Random.Range(0.9f, 1.0f) * (Random.Range(0, 2) == 0 ? -1 : 1), -0.6f, 0);
				dir.Normalize();
				rig.velocity = dir * superSpeed;
			}
		}
		else if (coll.gameObject.name == "Bat")
		{
			ps.SetActive(false);
			superMode = 0;
			// Keeps the direction the bounce produced and only resets the magnitude to the base
			// speed.
			Vector3 dir = rig.velocity;
			dir.Normalize();
			rig.velocity = dir * speed;
		}
	}
	
	void OnCollisionStay2D()
	{
		inCol = true;
	}
}
