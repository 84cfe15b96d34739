/*
 * Runs a stage where the player drags a bat around a bordered field while bouncing balls fill it.
 * Init builds the border, applies the difficulty, hooks the timer's upgrade callback and spawns
 * the bat. StartGame then schedules _CreateBall with Invoke and InvokeRepeating. Each call adds a
 * ball near a random corner with a random direction, up to a difficulty-based cap. SetLose and
 * StopGame halt every listed ball, and Respawn cancels the schedule and destroys the balls so the
 * next StartGame refills the field at once. The file also holds DodgeMan, a button-driven runner
 * that dies on contact with a Trap-tagged object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StageDodgeBall : MonoBehaviour, IStage
{
	public int ballCountBase = 8;
	/// <summary>
	/// Holds every spawned ball. Its count caps spawning, and SetLose, StopGame, UpgradeDiffcult
	/// and Respawn all walk it.
	/// </summary>
	List<GameObject> balls = new List<GameObject>();

	bool leftOrRight;
	Camera stageCamera;

	public GameObject batType;
	public GameObject ballType;
	GameObject bat;

	int	diffcult;
	Text topText;
	Text bottomText;

	bool isOver;

	float speed;

	bool isStartGame;
	int ballCountWithDiffcult;
	GameTimer gameTimer;

	public float top
	{
		get
		{
			return stageBorder.top;
		}
	}

	
	public float left
	{
		get
		{
			return stageBorder.left;
		}
	}


	public float right
	{
		get
		{
			return stageBorder.right;
		}
	}

	
	public float bottom
	{
		get
		{
			return stageBorder.bottom;
		}
		
	}

	GameStageBorder	stageBorder = new GameStageBorder();
	

	public bool IsStart()
	{
		return isStartGame;
	}


	public bool IsOver()
	{
		return isOver;
	}

	public GameTimer GetTimer()
	{
		return gameTimer;
	}

	/// <summary>
	/// This does nothing before the game starts. It sets isOver and zeroes each ball's velocity but
	/// leaves isStartGame untouched.
	/// </summary>
	public void SetLose()
	{
		if (!isStartGame)
			return;

		isOver = true;

		for (int i=0; i<balls.Count; i++)
		{
			balls[i].GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
		}
	}

	void _CreateBall()
	{
		if (StageUtils.IsStageStop(this))
			return;

		// Once the list reaches the cap, the repeating spawn only tops the field back up after
		// balls are removed or the cap rises.
		if (balls.Count >= ballCountWithDiffcult)
			return;

		GameObject	ball = Instantiate(ballType);
		ball.transform.parent = transform;
		// l and t each pick one of two sides, so the ball starts one width in from one of the four
		// corners.
		int l = UnityEngine.Random.Range(0, 2);
		int t = UnityEngine.Random.Range(0, 2);
		ball.transform.position = new Vector3(l==1?left + ball.GetComponent<Quad>().width:right - ball.GetComponent<Quad>().width, 
		                                      t==1?top - ball.GetComponent<Quad>().width:bottom + ball.GetComponent<Quad>().width, 0);

		Rigidbody2D r = ball.GetComponent<Rigidbody2D>();
		// The random components are normalized to a unit direction, so the starting speed equals
		// speed whatever the draw was.
		Vector3	dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
		dir.Normalize();

		r.velocity = dir * speed;
		ball.GetComponent<Ball>().SetSpeed(speed);
		ball.GetComponent<Ball>().stage = this;
		StageUtils.SetLayerUntouch(leftOrRight, ball);

		balls.Add(ball);
	}

	bool respawn;
	bool tipsShown;

	public void StartGame()
	{
		isStartGame = true;

		// On the first start, half the cap spawns at one-second steps; a cap of 10 gives balls at
		// 0 to 4 s. A repeating spawn then begins at 6 s, every duration divided by the cap, but
		// no more than 5 s apart.
		if (!respawn)
		{
			int ballCountHalf = ballCountWithDiffcult / 2;

			for (int i=0; i<ballCountHalf; i++)
			{
				Invoke("_CreateBall", i * 1f);
			}
			
			float	interval = (gameTimer.duration / ballCountWithDiffcult);
			InvokeRepeating("_CreateBall", ballCountHalf + 1, Mathf.Min(interval, 5));
		}
		else
		{
			// After Respawn the full cap spawns at one-second steps; a cap of 10 gives balls at 0
			// to 9 s, and the repeating spawn begins at 11 s.
			int ballCount = ballCountWithDiffcult;
			
			for (int i=0; i<ballCount; i++)
			{
				Invoke("_CreateBall", i * 1f);
			}
			
			
			float	interval = (gameTimer.duration / ballCountWithDiffcult);
			InvokeRepeating("_CreateBall", ballCount + 1, Mathf.Min(interval, 5));
		}

		// Tips are shown only on the first StartGame of this stage.
		if (!tipsShown)
			StageUtils.ShowTips(this, leftOrRight);
		tipsShown = true;
	}


	public void StopGame()
	{
		isStartGame = false;

		for (int i=0; i<balls.Count; i++)
		{
			balls[i].GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
		}
	}

	public InputCtrlMode GetInputCtrlMode()
	{
		InputCtrlMode	mode = new InputCtrlMode();
		mode.type = InputCtrlType.TouchMove;
		mode.onTouchMove = _OnTouchMove;
		
		return mode;
	}

	/// <summary>
	/// The level accumulates and is capped at 10. Speed is 75 plus 5 per level, so level 4 gives
	/// 95, and the ball cap is ballCountBase plus the level.
	/// </summary>
	void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;

		speed = 75 + diffcult * 5;

		ballCountWithDiffcult = ballCountBase + diffcult;

		for (int i=0; i<balls.Count; i++)
		{
			Vector3	v = balls[i].GetComponent<Rigidbody2D>().velocity;
			// Each existing ball keeps its direction and is rescaled to the new speed. A zero
			// velocity normalizes to zero, so balls stopped by SetLose or StopGame stay stopped.
			v = v.normalized;
			balls[i].GetComponent<Rigidbody2D>().velocity = v * speed;
			balls[i].GetComponent<Ball>().SetSpeed(speed);
		}
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText  = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

		stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);

		// The cap is seeded here before UpgradeDiffcult recomputes it from the level.
		ballCountWithDiffcult = ballCountBase;
		UpgradeDiffcult(diffcult);

		this.gameTimer = timer;
		// On each upgrade the timer calls UpgradeDiffcult with an increment to the level.
		timer.onUpgrade = UpgradeDiffcult;

		GameStageBorder.SetCameraSize(ca);

		bat = Instantiate(batType);
		bat.transform.position = Vector3.zero;
		bat.transform.parent = this.transform;
		bat.GetComponent<DodgeBallBat>().stage = this;
		StageUtils.SetLayerUntouch(leftOrRight, bat);
		bat.GetComponent<Quad>().material.color = StageUtils.leftRightColor[leftOrRight?0:1];
		return this;
	}

	void Update()
	{
	}

	void _OnTouchMove(float deltaX, float deltaY)
	{
		if (StageUtils.IsStageStop(this))
			return;

		// Drag deltas are scaled by 1.25, and a single step is limited to 1500 units per second of
		// frame time, so a 0.02 s frame allows at most 30 units.
		float	maxMove = Time.deltaTime * 1500;
		float	SPEED = 1.25f;

		Vector3	v0 = bat.transform.position;
		Vector3	v1 = bat.transform.position + new Vector3(deltaX * SPEED, deltaY * SPEED, 0);
		Vector3	v = v1 - v0;
		v.z = 0;

		if (v.sqrMagnitude > maxMove * maxMove)
			v1 = v0 + v.normalized * maxMove;

		// The bat's center is kept half its width plus one unit inside each border. Its width is
		// used for the vertical bounds too.
		v1.x = Mathf.Clamp(v1.x, left + bat.GetComponent<Quad>().width/2 + 1, right - bat.GetComponent<Quad>().width/2 - 1);
		v1.y = Mathf.Clamp(v1.y, bottom + bat.GetComponent<Quad>().width/2 + 1, top - bat.GetComponent<Quad>().width/2 - 1);

		bat.transform.position = v1;
	}

	public void Respawn()
	{
		isOver = false;

		// This cancels both the pending one-off spawns and the repeating spawn before the list is
		// cleared, so the old schedule cannot add balls to the new round.
		CancelInvoke();
		gameTimer.Resume();
		
		bat.transform.position = Vector3.zero;
		for (int i=0; i<balls.Count; i++)
		{
			DestroyObject(balls[i].gameObject);
		}
		balls.Clear();

		// This makes the next StartGame take the full-count spawn branch.
		respawn = true;
	}
}


public class DodgeMan : MonoBehaviour
{
	InputCtrlButton leftButton;
	InputCtrlButton rightButton;
	StageDodgeMan   stage;
	bool			disableInput;
	bool			leftOrRight;

	public Sprite[]	runAnim;
	public float	runAnimDuration;

	public Sprite[]	standAnim;
	public float	standAnimDuration;

	public Sprite[]	dieAnim;
	public float	dieAnimDuration;
	
	public GameObject bloodEffect;

	/// <summary>
	/// Sets the horizontal speed while a button is held; vertical velocity is left to physics.
	/// </summary>
	float speed = 120;

	AnimPlayer animPlayer = new AnimPlayer();
	
	public bool die
	{
		get; private set;
	}

	public void Init(StageDodgeMan s, bool leftOrRight)
	{
		stage = s;
		this.leftOrRight = leftOrRight;
	}

	// Use this for initialization
	void Start () 
	{
		animPlayer.Add("die", dieAnim, dieAnimDuration, TransparentRamp.None);
		animPlayer.Add("run", runAnim, runAnimDuration, TransparentRamp.None);
		animPlayer.Add("stand", standAnim, standAnimDuration, TransparentRamp.None);

		// Buttons 0 and 1 of this side's input control drive left and right movement.
		leftButton = GameMain.inst.inputCtrl.GetButton(leftOrRight, 0);
		rightButton = GameMain.inst.inputCtrl.GetButton(leftOrRight, 1);

		SpriteRenderer	sr = GetComponent<SpriteRenderer>();
		sr.color = StageUtils.leftRightColor[leftOrRight?0:1];
	}

	void FixedUpdate () 
	{
		try
		{

			// Animation only advances while the stage runs. After death the die clip still
			// updates, but movement input is skipped.
			if (StageUtils.IsStageStop(stage))
				return;
			
			Rigidbody2D r = GetComponent<Rigidbody2D>();
			SpriteRenderer	sr = GetComponent<SpriteRenderer>();

			animPlayer.OnUpdate(sr);

			if (die)
				return;

			// If both buttons are held, right wins.
			if (rightButton.pressed)
			{
				r.velocity = new Vector2(speed, r.velocity.y);

				sr.flipX = false;

				animPlayer.Play("run", -1, false, 0f);
			}
			else if (leftButton.pressed)
			{
				r.velocity = new Vector2(-speed, r.velocity.y);

				sr.flipX = true;

				animPlayer.Play("run", -1, false, 0f);
			}
			else
			{
				r.velocity = new Vector2(0, r.velocity.y);

				animPlayer.Play("stand", -1, false, 0f);
			}


		}
		catch (Exception e)
		{

		}
	}

	public void Die()
	{
		SoundCtrl.instance.PlayDie();

		animPlayer.Play("die", 1, true);

		die = true;

		Rigidbody2D r = GetComponent<Rigidbody2D>();
		// Very high drag stops the body in place, and disabling the collider ends further
		// contacts.
		r.drag = 10000;

		GetComponent<BoxCollider2D>().enabled = false;

		GameObject	effect = Instantiate(bloodEffect);
		StageUtils.SetLayer(leftOrRight, effect);
		effect.transform.parent = this.transform;
		effect.transform.localPosition = new Vector3(0, 10, -0.1f);

		Achivement.AddManDieCount();
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		// Only the first Trap contact while alive counts, because die blocks a second Die and
		// SetLose.
		if (coll.gameObject.tag == "Trap" && !die)
		{
			Die();
			stage.SetLose();
		}
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Wall")
		{
			disableInput = true;
		}
	}

	void OnCollisionExit2D(Collision2D coll)
	{
		// Any collision exit clears the flag, not only one with a wall.
		disableInput = false;
	}

	public void Respawn(Vector3 pos)
	{
		die = false;
		transform.position = pos;
		animPlayer.Play("stand", -1, false, 0f);
		
		Rigidbody2D r = GetComponent<Rigidbody2D>();
		// This reverses what Die did to the drag and the collider.
		r.drag = 0;
		
		GetComponent<BoxCollider2D>().enabled = true;		
	}
}
