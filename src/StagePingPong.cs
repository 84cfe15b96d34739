/*
 * Runs a breakout-style ping-pong stage. Init builds the borders and adds a component on the
 * bottom border that calls SetLose on collision. It also places the player's bat and then either a
 * computer-driven "UncleBat" at the top or one random block prefab. StartGame spawns ballCount
 * balls one second apart. UpgradeDiffcult sets the speed and pushes it into every Ball, and
 * GameTimer calls it as difficulty rises. Update steers the uncle bat after the first ball and,
 * with several balls, slows those falling near the bottom. The bat moves by touch drag or two
 * buttons depending on useButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StagePingPong : MonoBehaviour, IStage
{
	private bool leftOrRight;
	public bool uncleMode;
	private Camera stageCamera;
	public int ballCount = 1;
	public bool useButton = false;
	/// <summary>
	/// Every spawned ball, kept for speed changes, stopping and removal in Respawn.
	/// </summary>
	List<GameObject> balls = new List<GameObject>();
	public GameObject batType;
	public GameObject ballType;
	public GameObject uncleBatType;
	public GameObject[] blockArrays;
	public GameObject[] blocks;
	private GameObject bat;
	private GameObject uncleBat;
	private bool isOver = false;
	private int diffcult = 0;
	private Text topText;
	private Text bottomText;
	/// <summary>
	/// Bat speed in units per second when moved with the buttons.
	/// </summary>
	private float myBatSpeed = 400.0f;
	private float speed;
	private bool isStartGame = false;
	private GameTimer gameTimer;
	
	public bool IsStart()
	{
		return isStartGame;
	}
	public GameTimer GetTimer()
	{
		return gameTimer;
	}

	public bool IsOver()
	{
		return isOver;
	}
	
	public InputCtrlMode GetInputCtrlMode()
	{
		InputCtrlMode ret = new InputCtrlMode();
		if (useButton)
			ret.type = InputCtrlType.TwoButton;
		else
			ret.type = InputCtrlType.TouchMoveRL;
		// Both sets of callbacks are filled in, and type picks which input the controls use.
		ret.onTouchMoveRL = _OnTouchMove;
		ret.button0ImageIdx = 0;
		ret.button1ImageIdx = 1;
		ret.onButton0Press = _OnLeftButtonPressed;
		ret.onButton1Press = _OnRightButtonPressed;
		return ret;
	}
	
	public void SetLose()
	{
		// Losses before the game starts are ignored.
		if (!isStartGame)
			return;
		isOver = true;
		for (int i = 0; i < balls.Count; i ++)
			balls[i].GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
	}
	
	void _CreateBall()
	{
		GameObject go = Instantiate(ballType);
		go.transform.parent = transform;
		// Spawns just above the bat's top edge: half the bat height plus half the ball width.
		go.transform.position = bat.transform.position + new Vector3(0, bat.GetComponent<Quad>().height/2 + go.GetComponent<Quad>().width/2, 0);
		Rigidbody2D rig = go.GetComponent<Rigidbody2D>();
		// The direction's x lies in -1 to 1 with y = 1, so every ball launches upward at most 45°
		// off vertical.
		Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), 1.0f, 0);
		dir.Normalize();
		rig.velocity = dir * speed;
		// The speed lets Ball.FixedUpdate hold this speed, and the stage reference lets it freeze
		// while the stage is stopped.
		go.GetComponent<Ball>().SetSpeed(speed);
		go.GetComponent<Ball>().stage = this;
		StageUtils.SetLayerUntouch(leftOrRight, go);
		for (int k = 0; k < go.transform.childCount; k++)
		{
			StageUtils.SetLayerUntouch(leftOrRight, go.transform.GetChild(k).gameObject);
		}
		balls.Add(go);
	}
	
	void _CreateBlocks2()
	{
		int rand = Random.Range(0, blockArrays.Length);
		
		GameObject blockObj = Instantiate(blockArrays[rand]);
		blockObj.transform.parent = transform;
		
		for (int j = 0; j < blockObj.transform.childCount; j++)
		{
			StageUtils.SetLayer(leftOrRight, blockObj.transform.GetChild(j).gameObject);
		}
	}
	
	void _CreateBlocks()
	{
		int rand = Random.Range(0, blocks.Length);
		
		GameObject go = Instantiate(blocks[rand]);
		go.transform.parent = transform;
		StageUtils.SetLayer(leftOrRight, go);
	}

	void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;
		// Uncle mode is fixed at 150; otherwise the speed is 100 plus 7 per difficulty, e.g. 3
		// gives 121 and the cap of 10 gives 170.
		if (uncleMode)
			speed = 150;
		else
			speed = 100 + diffcult * 7.0f;
		for (int i = 0; i < balls.Count; i ++)
		{
			balls[i].GetComponent<Ball>().SetSpeed(speed);
		}
	}

	GameStageBorder stageBorder = new GameStageBorder();
	
	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
		gameTimer = timer;
		UpgradeDiffcult(diffcult);
		timer.onUpgrade = UpgradeDiffcult;
		stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
		
		PingPongBottom pb = stageBorder.bottomBorder.AddComponent<PingPongBottom>();
		pb.stage = this;
		
		GameStageBorder.SetCameraSize(ca);
		
		bat = Instantiate(batType);
		var pos = new Vector3();
		pos.x = 0;
		// The bat rests 2 units above the bottom border.
		pos.y = stageBorder.bottom + bat.GetComponent<Quad>().height/2 + 2;
		pos.z = 0;
		bat.transform.position = pos;
		bat.name = "Bat";
		bat.transform.parent = transform;
		StageUtils.SetLayerUntouch(leftOrRight, bat);
		// Colour index 0 is used for the left side and 1 for the right.
		bat.GetComponent<Quad>().material.color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
		
		if (uncleMode)
		{
			uncleBat = Instantiate(uncleBatType);
			var pos2 = new Vector3();
			pos2.x = 0;
			// Places the uncle bat 1 unit below the top border, allowing for half its collider
			// height.
			pos2.y = stageBorder.top - uncleBat.GetComponent<BoxCollider2D>().size.y/2 - 1;
			pos2.z = 0;
			uncleBat.transform.position = pos2;
			uncleBat.name = "UncleBat";
			uncleBat.transform.parent = transform;
			StageUtils.SetLayerUntouch(leftOrRight, uncleBat);
		}
		else
		{
			_CreateBlocks();
		}
		
		return this;
	}
	
	public void StartGame()
	{
		for (int i = 0; i < ballCount; i ++)
		{
			// Ball i appears i seconds after start, e.g. ballCount 3 spawns at 0, 1 and 2 s.
			Invoke("_CreateBall", i*1.0f);
		}
		isStartGame = true;
		
		if (uncleMode)
			GameMain.inst.ShowDesc(leftOrRight, Lang.Get("TipPingPongUncle"), 3);
	}
	
	public void StopGame()
	{
		isStartGame = false;
		for (int i = 0; i < balls.Count; i ++)
			balls[i].GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
	}
	
	public void Respawn()
	{
		isOver = false;
		// Stops spawns still pending from StartGame before the existing balls are destroyed.
		CancelInvoke("_CreateBall");
		gameTimer.Resume();
		for (int i = 0; i < balls.Count; i ++)
			Destroy(balls[i]);
		balls.Clear();
	}

	void Update()
	{
		if (StageUtils.IsStageStop(this))
			return;

		// The uncle bat follows only balls[0], and only while it moves upward. It moves at up to
		// 250 units per second and stays 5 units inside the side borders.
		if (uncleMode && balls.Count > 0 && balls[0] != null)
		{
			if (balls[0].GetComponent<Rigidbody2D>().velocity.y > 0)
			{
				float sx = uncleBat.transform.position.x;
				
				sx = Mathf.MoveTowards(sx, balls[0].transform.position.x, Time.deltaTime * 250);
				sx = Mathf.Clamp(sx, stageBorder.left + uncleBat.GetComponent<BoxCollider2D>().size.x/2 + 5, stageBorder.right - uncleBat.GetComponent<BoxCollider2D>().size.x / 2 - 5);
				uncleBat.transform.position = new Vector3(sx, uncleBat.transform.position.y, uncleBat.transform.position.z);
			}
		}

		//处理减速
		if (balls.Count == 1)
			return;
		// The line sits 40% up from the bottom, e.g. bottom -200 and top 200 give -40.
		float slowBorder = (stageBorder.top - stageBorder.bottom) * 0.4f + stageBorder.bottom;
		int slowDownBallCount = 0;
		for (int i = 0; i < balls.Count; i ++)
		{
			if (balls[i].transform.position.y < slowBorder)
			{
				if (balls[i].GetComponent<Rigidbody2D>().velocity.y < 0)
					slowDownBallCount ++;
			}
		}
		// Slowing starts only when at least two balls are falling below the line.
		bool slowDownFalling = slowDownBallCount >= 2;
		for (int i = 0; i < balls.Count; i ++)
		{
			if (slowDownFalling)
			{
				if (balls[i].GetComponent<Rigidbody2D>().velocity.y < 0)
				{
					if (balls[i].transform.position.y < slowBorder)
						balls[i].GetComponent<Ball>().SlowDown(0.8f - 0.1f*i, 1.0f + 0.5f*i);
				}
			}
		}
	}
	
	void _OnTouchMove(float deltaX)
	{
		if (StageUtils.IsStageStop(this))
			return;

		// Drag distance is scaled by 1.25 before moving the bat.
		float k = 1.25f;
		var pos = bat.transform.position + new Vector3(deltaX*k, 0, 0);
		// The clamp keeps the whole bat inside the side borders.
		pos.x = Mathf.Clamp(pos.x, stageBorder.left + bat.GetComponent<Quad>().width/2, stageBorder.right - bat.GetComponent<Quad>().width/2);
		bat.transform.position = pos;
	}
	
	void _OnLeftButtonPressed()
	{
		if (StageUtils.IsStageStop(this))
			return;
		// Each call moves the bat by myBatSpeed times the frame time.
		var pos = bat.transform.position + new Vector3(- Time.deltaTime * myBatSpeed, 0, 0);
		pos.x = Mathf.Clamp(pos.x, stageBorder.left + bat.GetComponent<Quad>().width/2, stageBorder.right - bat.GetComponent<Quad>().width/2);
		bat.transform.position = pos;
	}
	
	void _OnRightButtonPressed()
	{
		if (StageUtils.IsStageStop(this))
			return;
		var pos = bat.transform.position + new Vector3(Time.deltaTime * myBatSpeed, 0, 0);
		pos.x = Mathf.Clamp(pos.x, stageBorder.left + bat.GetComponent<Quad>().width/2, stageBorder.right - bat.GetComponent<Quad>().width/2);
		bat.transform.position = pos;
	}
}
