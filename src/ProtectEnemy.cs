/*
 * An enemy walks straight toward the point (0, 22.5) and takes damage when tapped. Init, called by
 * a stage, sets speed, side and life, then turns the sprite along its path. Update moves it only
 * while the stage has started, and after a hit that leaves it alive it runs a fast knock-back
 * first. Touching an object named "Uncle" reports a loss, and life reaching zero destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ProtectEnemy : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
{
	public GameObject bloodEffect;

	public Sprite[] anim;
	public float animDuration;
	float speed;
	int life;
	int maxLife;

	AnimPlayer animPlayer = new AnimPlayer();

	ISetLose stage;
	bool leftOrRight;

	Vector3 dir;
	
	void MB_UpgradeDiffcult(float newSpeed)
	{
		speed = newSpeed;
	}
	
	public void Init(ISetLose stage, float speed, bool leftOrRight, int life)
	{
		this.stage = stage;
		this.speed = speed;
		this.leftOrRight = leftOrRight;
		maxLife = this.life = life;
		_SetColor();

		dir = new Vector3(0, 22.5f, 0) - transform.position;
		// Dropping z keeps both movement and facing in the XY plane.
		dir.z = 0;
		dir.Normalize();
		transform.up = dir; 
	}

	void _SetColor()
	{
		// Lives 1 to 3 each get their own tint; any other value keeps the current colour.
		if (life == 1)
		{
			GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
		}
		else if (life == 2)
		{
			GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.7764706f, 0.0f);
		}
		else if (life == 3)
		{
			GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f);
		}
	}

	bool hitBack;
	Vector3 hitBackDst;
	
	void Start ()
	{
		animPlayer.Add("walk", anim, animDuration, TransparentRamp.None);
		animPlayer.Play("walk", -1, false, 0f);
	}
	
	void Update()
	{
		// The stage passed to Init must also implement IStage, or this cast throws.
		if (stage == null || !((IStage)stage).IsStart())
			return;
		
		animPlayer.OnUpdate(GetComponent<SpriteRenderer>());
		
		if (hitBack)
		{
			// Knock-back travels at 200 units per second and ends once within 1 unit of its
			// target.
			transform.position = Vector3.MoveTowards(transform.position, hitBackDst, Time.deltaTime * 200);

			if (Vector3.Distance(transform.position, hitBackDst) < 1)
				hitBack = false;
		}
		else
		{
			transform.position += dir * Time.deltaTime * speed;
		}
	}
	
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
	{
		Hit();
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.transform.name == "Uncle")
		{
			stage.SetLose();
		}
	}
	
	public void Hit()
	{
		life--;
		// Every hit spawns blood, the fatal one too; parenting it to the enemy's parent lets it
		// outlive Destroy.
		GameObject effect = Instantiate(bloodEffect);
		StageUtils.SetLayer(leftOrRight, effect);
		effect.transform.parent = transform.parent;
		effect.transform.position = transform.position + new Vector3(0, 0, -0.05f);
		if (life > 0)
		{
			_SetColor();
			SoundCtrl.instance.PlayEnemyHurt();
			hitBack = true;
			// The enemy is pushed 50 units back along its path, e.g. life 3 drops to 2 and the
			// enemy retreats.
			hitBackDst = transform.position - dir * 50;
		}
		else
		{
			Destroy(gameObject);
			SoundCtrl.instance.PlayEnemyDie();
		}
	}
}
