/*
 * Runs the stage where each tap flips the character's gravity while obstacle blocks stream in from
 * one side. The side borders are Traps, and the background panes get enabled colliders tagged Wall
 * as floor and ceiling. Init builds borders, picks the scroll direction and spawns the character,
 * and Update spawns blocks by distance travelled. StartGame and StopGame also free or freeze the
 * character's body.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageGravityMan : MonoBehaviour, IStage, ISetLose {
	public bool easyMode = false;
	bool leftOrRight;
	Camera stageCamera;
	public bool inverseDir = false;
	bool toRightOrLeft;
	
	GameStageBorder stageBorder = new GameStageBorder ();
	public float top { get { return stageBorder.top; } }
	public float left { get { return stageBorder.left; } }
	public float right { get { return stageBorder.right; } }
	public float bottom { get { return stageBorder.bottom; } }

	public bool IsOver() { return isOver; }
	/// <summary>
	/// isOver turns true 0.5 s later. Respawn cancels pending invokes, so a respawn in that window
	/// keeps the round going.
	/// </summary>
	public void SetLose() { 
		gameTimer.Stop ();
		GameMain.inst.CancalSlowDown ();
		Invoke ("_SetLoseLater", 0.5f);
	}
	void _SetLoseLater() { isOver = true; }
	[HideInInspector]
	public bool isStartGame = false;
	public bool IsStart() { return isStartGame; }
	
	GameTimer gameTimer = null;
	public GameTimer GetTimer() { 
		return gameTimer; 
	}
	public GameObject manType = null;
	GravityMan man;

	public GameObject[] blocksSetUp;
	public GameObject[] blocksSetDown;

	public GameObject[] easyBlocksSetUp;
	public GameObject[] easyBlocksSetDown;

	float genDis;
	bool isOver = false;
	int diffcult = 0;
	Text topText;
	Text bottomText;
	float speed;

	public InputCtrlMode GetInputCtrlMode() {
		return new InputCtrlMode () { type= InputCtrlType.Tap, onTap = OnTap };
	}
	
	/// <summary>
	/// Capped at 10, speed runs from 50 to 100 in steps of 5. Blocks are children of this
	/// transform, so the broadcast reaches their MB_UpgradeDiffcult and moving blocks speed up too.
	/// </summary>
	void UpgradeDiffcult(int diffcultAdd) {
		diffcult += diffcultAdd;
		if(diffcult > 10)
			diffcult = 10;
		
		speed = 50 + diffcult * 5;
		
		BroadcastMessage("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer) {
		this.stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc (this, leftOrRight);

		if(easyMode) {
			stageBorder.InitSmall(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
		} else {
			stageBorder.Init (transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
		}
		
		//设置层属性
		stageBorder.leftBorder.tag = "Trap";
		stageBorder.rightBorder.tag = "Trap";
		
		GameStageBorder.SetCameraSize (ca);
		
		//使能底墙的碰撞盒
		stageBorder.leftBackground.GetComponent<BoxCollider2D> ().enabled = true;
		stageBorder.rightBackground.GetComponent<BoxCollider2D> ().enabled = true;
		stageBorder.topBackground.GetComponent<BoxCollider2D> ().enabled = true;
		stageBorder.bottomBackground.GetComponent<BoxCollider2D> ().enabled = true;
		//设置层属性
		stageBorder.leftBackground.tag = "Wall";
		stageBorder.rightBackground.tag = "Wall";
		stageBorder.topBackground.tag = "Wall";
		stageBorder.bottomBackground.tag = "Wall";


		this.gameTimer = timer;
		// Speed is set before any block exists. The timer hook applies later rises.
		UpgradeDiffcult (diffcult);
		timer.onUpgrade = UpgradeDiffcult;
		
		genDis = 0;

		curType = 0;
		// By default the direction is the opposite of leftOrRight, and inverseDir makes it equal.
		// It sets the movement of every block and which way the character faces.
		if(inverseDir) {
			toRightOrLeft = leftOrRight;
		} else {
			toRightOrLeft =! leftOrRight;
		}

		bottomText.text = "";
		GameObject manObject = Instantiate(manType);
		StageUtils.SetLayerUntouch (leftOrRight, manObject);
		manObject.transform.parent = transform;
		manObject.transform.position = new Vector3 (0, bottom, 0);
		man = manObject.GetComponent<GravityMan>();
		man.Init (this, leftOrRight, top, bottom, toRightOrLeft);

		return this; 
	}

	public void StartGame() {  
		isStartGame = true;
		man.OnStartGame ();
	}
	public void StopGame() {  
		isStartGame = false;
		man.OnStopGame ();
	}

	float _CreateBlock() {
		// One random index picks both halves, so blocksSetUp needs at least as many entries as
		// blocksSetDown, with matching pairs at each index.
		int random = Random.Range (0, blocksSetDown.Length);
		var downBlock = Instantiate (blocksSetDown[random]);
		var upBlock = Instantiate (blocksSetUp[random]);
		// The shared name lets Respawn find and destroy every block.
		downBlock.name = "TrapBlock";
		upBlock.name = "TrapBlock";
		downBlock.transform.parent = transform;
		upBlock.transform.parent = transform;
		downBlock.GetComponent<GravityBlock> ().Init (this, speed, leftOrRight, toRightOrLeft);
		upBlock.GetComponent<GravityBlock> ().Init (this, speed, leftOrRight, toRightOrLeft);

		float scale = 1.15f;
		// Leftward blocks start at the right border. Rightward ones start at the left with x scale
		// mirrored. A coin flip swaps top and bottom and mirrors y scale, so the pair is upright
		// or upside down.
		if (!toRightOrLeft) {
			if (Random.Range(0, 2) == 0) {
				downBlock.transform.position = new Vector3 (right, bottom, 0);
				upBlock.transform.position = new Vector3 (right, top, 0);
				downBlock.transform.localScale = new Vector3(scale, scale, 1);
				upBlock.transform.localScale = new Vector3(scale, scale, 1);
			} else {
				downBlock.transform.position = new Vector3 (right, top, 0);
				upBlock.transform.position = new Vector3 (right, bottom, 0);
				downBlock.transform.localScale = new Vector3(scale, -scale, 1);
				upBlock.transform.localScale = new Vector3(scale, -scale, 1);
			}
		} else {
			if (Random.Range(0, 2) == 0) {
				downBlock.transform.position = new Vector3 (left, bottom, 0);
				upBlock.transform.position = new Vector3 (left, top, 0);
				downBlock.transform.localScale = new Vector3(-scale, scale, 1);
				upBlock.transform.localScale = new Vector3(-scale, scale, 1);
			} else {
				downBlock.transform.position = new Vector3 (left, top, 0);
				upBlock.transform.position = new Vector3 (left, bottom, 0);
				downBlock.transform.localScale = new Vector3(-scale, -scale, 1);
				upBlock.transform.localScale = new Vector3(-scale, -scale, 1);
			}
		}
		StageUtils.SetLayer (leftOrRight, downBlock);
		StageUtils.SetLayer (leftOrRight, upBlock);
		// Returns the scaled length, for example 100 becomes 115, which Update uses as the gap
		// before the next spawn.
		return downBlock.GetComponent<GravityBlock> ().length * scale;
	}

	int curType = 0;

	/// <summary>
	/// Works like _CreateBlock but uses the easy arrays at scale 1. Leftward blocks alternate
	/// upright and flipped through curType, while rightward blocks still use a coin flip.
	/// </summary>
	float _CreateBlockEasy() {
		int random = Random.Range (0, easyBlocksSetDown.Length);
		var downBlock = Instantiate (easyBlocksSetDown[random]);
		var upBlock = Instantiate (easyBlocksSetUp[random]);
		downBlock.name = "TrapBlock";
		upBlock.name = "TrapBlock";
		downBlock.transform.parent = transform;
		upBlock.transform.parent = transform;
		downBlock.GetComponent<GravityBlock> ().Init (this, speed, leftOrRight, toRightOrLeft);
		upBlock.GetComponent<GravityBlock> ().Init (this, speed, leftOrRight, toRightOrLeft);
		
		float scale = 1;
		if (!toRightOrLeft) {
			if (curType == 0) {
				downBlock.transform.position = new Vector3 (right, bottom, 0);
				upBlock.transform.position = new Vector3 (right, top, 0);
				downBlock.transform.localScale = new Vector3(scale, scale, 1);
				upBlock.transform.localScale = new Vector3(scale, scale, 1);
			} else {
				downBlock.transform.position = new Vector3 (right, top, 0);
				upBlock.transform.position = new Vector3 (right, bottom, 0);
				downBlock.transform.localScale = new Vector3(scale, -scale, 1);
				upBlock.transform.localScale = new Vector3(scale, -scale, 1);
			}
			curType = 1 - curType;
		} else {
			if (Random.Range(0, 2) == 0) {
				downBlock.transform.position = new Vector3 (left, bottom, 0);
				upBlock.transform.position = new Vector3 (left, top, 0);
				downBlock.transform.localScale = new Vector3(-scale, scale, 1);
				upBlock.transform.localScale = new Vector3(-scale, scale, 1);
			} else {
				downBlock.transform.position = new Vector3 (left, top, 0);
				upBlock.transform.position = new Vector3 (left, bottom, 0);
				downBlock.transform.localScale = new Vector3(-scale, -scale, 1);
				upBlock.transform.localScale = new Vector3(-scale, -scale, 1);
			}
		}
		StageUtils.SetLayer (leftOrRight, downBlock);
		StageUtils.SetLayer (leftOrRight, upBlock);
		return downBlock.GetComponent<GravityBlock> ().length * scale;
	}


	void Update () {
		if (StageUtils.IsStageStop (this))
			return;
		
		// genDis falls by the distance scrolled, and each new block adds its length, with any
		// overshoot kept. That places blocks end to end: at speed 50, a 115-unit block means the
		// next spawn comes 2.3 s later.
		genDis -= speed * Time.deltaTime;
		if (genDis < 0) {
			if(easyMode) {
				genDis += _CreateBlockEasy();
			} else {
				genDis += _CreateBlock();
			}
		}
	}
	
	void OnTap(float x, float y) {
		// Taps while stopped are ignored. Each accepted tap flips gravity, subject to the
		// character's cooldown.
		if (StageUtils.IsStageStop (this))
			return;

		man.SetGravity(true);
	}
	
	public void Respawn() {
		man.Respawn (new Vector3 (0, bottom, 0));
		isOver = false;
		CancelInvoke ();
		gameTimer.Resume ();
		// Zeroing genDis spawns a new block on the next running frame.
		genDis = 0;
		
		// Destruction takes effect at the end of the frame, so child indices stay valid while this
		// loop runs.
		for (int i = 0; i < transform.childCount; ++i) {
			if(transform.GetChild(i).name == "TrapBlock") {
				DestroyObject(transform.GetChild(i).gameObject);
			}
		}
	}
	
}
