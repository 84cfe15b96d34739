/*
 * Runs a one-ball stage where tapping bounces the ball up while trap sets scroll across the
 * screen. Init builds the border, spawns the ball, picks the side traps enter from and applies the
 * difficulty. Update lowers a distance budget by speed each frame. Each time the budget passes
 * zero it calls _GenTrap, so traps come once per genDis units of travel. gameMode picks the trap
 * shape. Every spawned trap is named "Trap" and parented to the stage, which lets Respawn find and
 * destroy them. UpgradeDiffcult recomputes speed, spacing and gravity, then broadcasts the new
 * speed to the stage's objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageBallDropTrap : MonoBehaviour, IStage, ISetLose{

	private bool leftOrRight;
	private Camera stageCamera;
	private GameStageBorder stageBorder = new GameStageBorder();
	public float top{get{return stageBorder.top;}}
	public float left{get{return stageBorder.left;}}
	public float right{get{return stageBorder.right;}}
	public float bottom{get{return stageBorder.bottom;}}

	public enum GameMode{
		Waterpipe,
		HighLowWaterpipe,
		HalfWall,
		CrossTrap
	};

	public GameMode gameMode;
	public bool inverseDir;
	/// <summary>
	/// When true, traps spawn just outside the left edge, otherwise just outside the right edge.
	/// The same flag is passed to each BallDropTrap.
	/// </summary>
	private bool toRightOrLeft;
	public GameObject ballType;
	public GameObject waterpipe;
	public GameObject waterpipeH;
	public GameObject waterpipeL;
	public GameObject hallWall;
	public GameObject crossTrap;
	public GameObject flyBlock;
	private GameObject ball;

	private bool isOver;
	private int diffcult;

	private Text topText;
	private Text bottomText;

	private bool isStartGame;
	private GameTimer gameTimer;

	private float speed;
	private float genDis;
	private float genDisLeft;
	private bool halfWallUpOrDown;

	private int lowHightLast;

	public void SetLose(){
		gameTimer.Stop ();
		GameMain.inst.CancalSlowDown ();
		Invoke ("_SetLoseLater", 0.5f);
	}
	void _SetLoseLater(){
		isOver = true;
	}

	public bool IsStart(){
		return isStartGame;
	}
	public GameTimer GetTimer(){
		return gameTimer;
	}
	public bool IsOver(){
		return isOver;
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer){
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc (this, leftOrRight);

		stageBorder.Init (this.transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
		GameStageBorder.SetCameraSize (ca);
		stageBorder.leftBorder.tag = "Trap";
		stageBorder.rightBorder.tag = "Trap";
		stageBorder.topBorder.tag = "Trap";
		stageBorder.bottomBorder.tag = "Trap";

		// By default this is the opposite of leftOrRight; inverseDir flips it.
		if (inverseDir) {
			toRightOrLeft = leftOrRight;
		} else {
			toRightOrLeft = !leftOrRight;
		}

		bottomText.text = string.Empty;

		ball = Instantiate (ballType);
		StageUtils.SetLayer (leftOrRight, ball);
		ball.transform.parent = this.transform;
		ball.transform.position = new Vector3 (0, 40, 0);
		ball.GetComponent<BallDrop> ().Init(this, leftOrRight);
	
		gameTimer = timer;

		UpgradeDiffcult (diffcult);
		timer.onUpgrade = UpgradeDiffcult;

		// Starting at zero makes the first frame after start drop below zero and spawn a trap set
		// at once.
		genDisLeft = 0f;

		return this;
	}
	public void StartGame(){
		isStartGame = true;
		ball.GetComponent<BallDrop> ().OnGameStart ();
	}
	public void StopGame(){
		isStartGame = false;
		ball.GetComponent<BallDrop> ().OnGameStop ();
	}

	public InputCtrlMode GetInputCtrlMode(){
		return new InputCtrlMode{
			type = InputCtrlType.Tap,
			onTap = OnTap,
			soundType = 1
		};
	}

	void _GenTrap() {
		switch (gameMode) {
		case GameMode.Waterpipe:
			{
				GameObject bottomTrap = Instantiate (waterpipe);
				bottomTrap.name = "Trap";
				bottomTrap.transform.parent = this.transform;
				// Half the collider size places the trap wholly outside the side edge. It also
				// sits flush against the floor or ceiling.
				Vector2 size = bottomTrap.GetComponent<BoxCollider2D> ().size/2f;
				bottomTrap.transform.position = new Vector3 (toRightOrLeft ? left - size.x : right + size.x, bottom + size.y, 0);
				StageUtils.SetLayerUntouch (leftOrRight, bottomTrap);
				bottomTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 0);

				GameObject topTrap = Instantiate (waterpipe);
				topTrap.name = "Trap";
				topTrap.transform.parent = this.transform;
				topTrap.transform.position = new Vector3 (toRightOrLeft ? left - size.x : right + size.x, top - size.y, 0);
				StageUtils.SetLayerUntouch (leftOrRight, topTrap);
				topTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 0);
			}
			break;
		case GameMode.HighLowWaterpipe:
			{
				GameObject bottomPipe, topPipe;

				// A roll equal to the last type moves to the next one, mod 3, so two pairs in a
				// row always differ: last 2, roll 2 gives 0. lowHightLast starts at 0, so the
				// first pair is never type 0.
				int type = Random.Range(0, 3); // 3 types
				if(type == lowHightLast) // avoid generate same type twice
					type = (type + 1) % 3;
				if (type == 0) {
					bottomPipe = waterpipe;
					topPipe = waterpipe;
				} else if (type == 1){
					bottomPipe = waterpipeH;
					topPipe = waterpipeL;
				} else {
					bottomPipe = waterpipeL;
					topPipe = waterpipeH;
				}
				lowHightLast = type;

				GameObject bottomTrap = Instantiate (bottomPipe);
				bottomTrap.name = "Trap";
				bottomTrap.transform.parent = this.transform;
				Vector2 size = bottomTrap.GetComponent<BoxCollider2D> ().size/2f;
				bottomTrap.transform.position = new Vector3 (toRightOrLeft ? left - size.x : right + size.x, bottom + size.y, 0);
				StageUtils.SetLayerUntouch (leftOrRight, bottomTrap);
				bottomTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 0);

				GameObject topTrap = Instantiate (topPipe);
				topTrap.name = "Trap";
				topTrap.transform.parent = this.transform;
				// The top prefab can differ from the bottom one, so its own size is read again.
				size = topTrap.GetComponent<BoxCollider2D> ().size/2f;
				topTrap.transform.position = new Vector3 (toRightOrLeft ? left - size.x : right + size.x, top - size.y, 0);
				StageUtils.SetLayerUntouch (leftOrRight, topTrap);
				topTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 0);
			}
			break;
		case GameMode.HalfWall:
			{
				GameObject wall = Instantiate (hallWall);
				wall.name = "Trap";
				wall.transform.parent = this.transform;
				Vector2 size = wall.GetComponent<BoxCollider2D> ().size/2f;
				wall.transform.position = new Vector3 (toRightOrLeft ? left - size.x : right + size.x, halfWallUpOrDown ? (bottom + size.y) : (top - size.y), 0);
				// Alternates floor and ceiling on each spawn. The flag starts false, so the first
				// wall hangs from the top.
				halfWallUpOrDown = !halfWallUpOrDown;
				StageUtils.SetLayer (leftOrRight, wall);
				wall.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 0);
			}
			break;
		case GameMode.CrossTrap:
			{
				GameObject bottomTrap = Instantiate (crossTrap);
				bottomTrap.name = "Trap";
				bottomTrap.transform.parent = this.transform;
				// Cross traps sit a fixed 60 units outside the edge and 80 in from the floor or
				// ceiling. The bottom one gets -1 as its last Init argument, the top one 1.
				bottomTrap.transform.position = new Vector3 (toRightOrLeft ? left - 60 : right + 60, bottom + 80, 0);
				StageUtils.SetLayer (leftOrRight, bottomTrap);
				bottomTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, -1);


				GameObject topTrap = Instantiate (crossTrap);
				topTrap.name = "Trap";
				topTrap.transform.parent = this.transform;
				topTrap.transform.position = new Vector3 (toRightOrLeft ? left - 60 : right + 60, top - 80, 0);
				StageUtils.SetLayer (leftOrRight, topTrap);
				topTrap.GetComponent<BallDropTrap> ().Init (this, speed, toRightOrLeft, 1);
			}
			break;
		}
	}

	void Update () {
		if (StageUtils.IsStageStop (this))
			return;

		// The spawn interval in seconds is genDis / speed: Waterpipe at difficulty 0 gives 250 /
		// 40 = 6.25 s, at difficulty 10 it gives 250 / 80 = 3.125 s.
		genDisLeft -= Time.deltaTime * speed;
		if (genDisLeft < 0) {
			// Adding genDis rather than setting it keeps the overshoot, so spacing does not drift
			// with frame time.
			genDisLeft += genDis;
			// After the delayed loss is final the countdown keeps running, but no new traps
			// appear.
			if(!isOver)
				_GenTrap ();
		}
	}

	void UpgradeDiffcult(int diffcultAdd){
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;

		// Speed ranges from 40 at difficulty 0 to 80 at the cap of 10.
		speed = 40f + diffcult * 4f;
		float offset = 65f;
		switch (gameMode) {
		case GameMode.Waterpipe:
			offset = 250;
			break;
		case GameMode.HighLowWaterpipe:
			offset = 250;
			break;
		case GameMode.HalfWall:
			offset = 380;
			break;
		case GameMode.CrossTrap:
			offset = 180;
			break;
		}
		genDis = offset;

		ball.GetComponent<Rigidbody2D> ().gravityScale = 30f + diffcult * 1.0f;
		// Any component on this object or its descendants with an MB_UpgradeDiffcult method,
		// including traps already moving, gets the new speed. Having no receiver is not an error.
		BroadcastMessage ("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
	}

	void OnTap(float x, float y){
		if (StageUtils.IsStageStop (this))
			return;

		// The push is a fixed 250 upward whatever the difficulty, and horizontal velocity is
		// zeroed.
		ball.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 250f);

		SoundCtrl.instance.PlayTap ();
	}

	public void Respawn(){
		isOver = false;
		this.CancelInvoke ("_SetLoseLater");
		gameTimer.Resume ();
		genDisLeft = 0;

		ball.GetComponent<BallDrop> ().Respawn ();

		// Destroy takes effect at the end of the frame, so childCount and the indices stay stable
		// during this loop. Only objects named "Trap" are removed.
		for (int i = 0; i < this.transform.childCount; ++i) {
			if (this.transform.GetChild (i).name == "Trap") {
				DestroyObject(this.transform.GetChild (i).gameObject);
			}
		}
	}

}
