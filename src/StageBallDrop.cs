/*
 * Runs a stage where one to three balls, one per ballTypes entry, fall under gravity and the
 * player knocks each one back up. Init spawns the balls in a row and sets their gravity from the
 * difficulty. It also registers UpgradeDiffcult as the timer's upgrade callback, so later
 * difficulty steps raise gravity and push speed together. Tap or button handlers replace a ball's
 * velocity with an upward one. SetLose stops the timer and marks the stage over half a second
 * later. Respawn resets the balls, cancels that pending mark and resumes the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageBallDrop : MonoBehaviour, IStage, ISetLose{

	private bool leftOrRight;
	private Camera stageCamera;

	public int ballCount;
	public GameObject boundTop;
	public GameObject boundBottom;
	public GameObject[] ballTypes;
	private GameObject[] balls;
	/// <summary>
	/// Upward push speed, indexed by ballCount - 1, so ballCount must be 1 to 3.
	/// </summary>
	private float[] baseV = { 150, 120, 100 };

	private bool isOver;
	private int diffcult;

	private Text topText;
	private Text bottomText;

	private bool isStartGame;
	private GameTimer gameTimer;

	public void SetLose(){
		gameTimer.Stop ();
		GameMain.inst.CancalSlowDown ();
		// isOver turns true only after 0.5 s; Respawn cancels this pending call.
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

		StageUtils.SetLayer (leftOrRight, boundTop);
		StageUtils.SetLayer (leftOrRight, boundBottom);

		bottomText.text = string.Empty;

		balls = new GameObject[ballCount];
		float offset = 80f;
		// Centres the row on zero: with 3 balls x = -80, so the balls sit at -80, 0 and 80.
		float x = -(ballCount - 1) * offset / 2;
		for (int i = 0; i < ballCount; ++i) {
			// ballTypes needs at least ballCount entries, one prefab per ball.
			balls[i] = Instantiate(ballTypes[i]);
			StageUtils.SetLayer (leftOrRight, balls[i]);
			balls[i].transform.parent = this.transform;
			balls[i].transform.position = new Vector3(x + i * offset, 75, 0);
			balls[i].GetComponent<BallDrop>().Init(this, leftOrRight);
		}

		gameTimer = timer;

		// The diffcult field starts at zero, so passing the starting level as an increment sets
		// it. Later timer upgrades add to it.
		UpgradeDiffcult(diffcult);
		timer.onUpgrade = UpgradeDiffcult;

		GameStageBorder.SetCameraSizeFixSizeNoButton (ca, 360f, 280f, 240f, 60f);

		return this;
	}
	public void StartGame(){
		isStartGame = true;

		for (int i = 0; i < ballCount; ++i) {
			balls[i].GetComponent<BallDrop> ().OnGameStart ();
		}
	}
	public void StopGame(){
		isStartGame = false;

		for (int i = 0; i < ballCount; ++i) {
			balls[i].GetComponent<BallDrop> ().OnGameStop ();
		}
	}

	public InputCtrlMode GetInputCtrlMode(){
		InputCtrlMode mode = new InputCtrlMode ();
		mode.soundType = 1;
		// One ball is driven by a tap anywhere. Two or three balls each get a button tied to the
		// ball of the same index. Any count other than 1 or 2 gets three buttons.
		if (ballCount == 1) {
			mode.type = InputCtrlType.Tap;
			mode.onTap = OnTap;
		} else if (ballCount == 2) {
			mode.type = InputCtrlType.TwoButton;
			mode.button0ImageIdx = 8;
			mode.button1ImageIdx = 9;
			mode.onButton0Press = _OnButton0;
			mode.onButton1Press = _OnButton1;
		} else { // 3 button
			mode.type = InputCtrlType.ThreeButton;
			mode.button0ImageIdx = 8;
			mode.button1ImageIdx = 9;
			mode.button2ImageIdx = 10;
			mode.onButton0Press = _OnButton0;
			mode.onButton1Press = _OnButton1;
			mode.onButton2Press = _OnButton2;
		}
		return mode;
	}

	void Update () {
		if (StageUtils.IsStageStop (this))
			return;

	}

	void UpgradeDiffcult(int diffcultAdd){
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;

		// Gravity = baseGravity[ballCount - 1] + diffcult, e.g. 2 balls at difficulty 4 gives 17 +
		// 4 = 21. diffcult is capped at 10.
		float[] baseGravity = { 22, 17, 11 };
		for (int i = 0; i < ballCount; ++i) {
			balls[i].GetComponent<Rigidbody2D> ().gravityScale = baseGravity [ballCount - 1] + diffcult * 1.0f;
		}
	}

	void OnTap(float x, float y){
		if (StageUtils.IsStageStop (this))
			return;

		// The velocity is replaced, not added, and its horizontal part is zeroed: 1 ball at
		// difficulty 3 gives 150 + 15 = 165 upward.
		balls [0].GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, baseV [ballCount - 1] + 5 * diffcult);

		SoundCtrl.instance.PlayTap ();
	}
	void _OnButton0(){
		if (StageUtils.IsStageStop (this))
			return;

		balls [0].GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, baseV [ballCount - 1] + 5 * diffcult);
	}
	void _OnButton1(){
		if (StageUtils.IsStageStop (this))
			return;

		balls [1].GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, baseV [ballCount - 1] + 5 * diffcult);
	}
	void _OnButton2(){
		if (StageUtils.IsStageStop (this))
			return;

		balls [2].GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, baseV [ballCount - 1] + 5 * diffcult);
	}

	public void Respawn(){
		for (int i = 0; i < ballCount; ++i) {
			balls [i].GetComponent<BallDrop> ().Respawn ();
		}
		isOver = false;
		// Without this, a loss scheduled just before respawning would still end the new run.
		this.CancelInvoke ("_SetLoseLater");
		gameTimer.Resume ();
	}


}
