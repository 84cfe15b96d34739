/*
 * Runs the stage where floors are spawned near the bottom on a timer and the character stands on
 * them. The top and bottom borders are Traps and the sides are Walls. Init builds the borders, the
 * character and the first floor, and hooks the timer so difficulty rises change speed and spawn
 * interval. Update spawns floors while the character is alive. Respawn puts the character back on
 * the newest floor.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageGoDown : MonoBehaviour, IStage {
	GameStageBorder stageBorder = new GameStageBorder ();
	public float top { get { return stageBorder.top; } }
	public float left { get { return stageBorder.left; } }
	public float right { get { return stageBorder.right; } }
	public float bottom { get { return stageBorder.bottom; } }
	public float speed { get; private set; }
	bool leftOrRight;
	Camera stageCamera;
	public bool hasSpecialFloor = false;
	public GameObject manType = null;
	public GameObject floorType = null;
	public GameObject moveLeftType = null;
	public GameObject moveRightType = null;
	public GameObject JumpUpType = null;
	public Texture topTrapTexture = null;
	public GoDownMan goDownMan { get { return man.GetComponent<GoDownMan>(); } }
		
	GameObject man;
	float genDuration = 0;
	float genTimer = 0;
	public PhysicsMaterial2D phyMat = null;
	
	bool isOver = false;
	int diffcult = 0;
	Text topText;
	Text bottomText;


	/// <summary>
	/// isOver turns true 0.5 s later, not at once. Respawn cancels that pending call.
	/// </summary>
	public void SetLose() {
		gameTimer.Stop ();
		GameMain.inst.CancalSlowDown ();
		Invoke ("_SetLoseLater", 0.5f);
	}

	void _SetLoseLater() { isOver = true; }
	
	bool isStartGame = false;
	public bool IsStart() { return isStartGame; }


	GameTimer gameTimer = null;
	public GameTimer GetTimer() { 
		return gameTimer; 
	}

	public bool IsOver() { 
		return isOver; 
	}
	
	/// <summary>
	/// Difficulty is capped at 10. Speed runs from 25 at 0 to 60 at 10, so the interval of 85 /
	/// speed is 3.4 s at 0 and about 1.42 s at 10. The broadcast reaches any child that defines the
	/// receiver.
	/// </summary>
	void UpgradeDiffcult(int diffcultAdd) {
		diffcult += diffcultAdd;
		if(diffcult > 10)
			diffcult = 10;

		speed = (float)(25.0 + diffcult * 3.5);
		
		float totalDis = 85;
		genDuration = totalDis / speed;	

		BroadcastMessage("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer) {
		this.stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc (this, leftOrRight);
		this.gameTimer = timer;
		// This runs before any floor is made, so the first floor gets the computed speed.
		UpgradeDiffcult (diffcult);
		
		timer.onUpgrade = UpgradeDiffcult;
		
		stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);

		//修改背景层属性
		Quad quad = stageBorder.topBorder.GetComponent<Quad> ();
		// The top border becomes 16 units tall and moves down by 8, half that height. Its collider
		// is resized to match.
		quad.height = 16;
		quad.transform.position -= new Vector3(0, 8f, 0);
		quad.material.mainTexture = topTrapTexture;
		BoxCollider2D topCollider = stageBorder.topBorder.GetComponent<BoxCollider2D> ();
		topCollider.size = new Vector2 (topCollider.size.x, 16);

		//设置层属性
		stageBorder.bottomBorder.tag = "Trap";
		stageBorder.topBorder.tag = "Trap";
		stageBorder.leftBorder.tag = "Wall";
		stageBorder.rightBorder.tag = "Wall";
		//设置材质
		stageBorder.leftBorder.GetComponent<BoxCollider2D> ().sharedMaterial = phyMat;
		stageBorder.rightBorder.GetComponent<BoxCollider2D> ().sharedMaterial = phyMat;
		
		GameStageBorder.SetCameraSize (ca);

		man = Instantiate (manType);
		StageUtils.SetLayer (leftOrRight, man);
		man.transform.parent = transform;
		man.transform.position = new Vector3 (0, stageBorder.bottom + 30, 0);
		
		GameObject floor = Instantiate (floorType);
		floor.transform.parent = transform;
		floor.transform.position = new Vector3 (0, stageBorder.bottom + 15, 0);
		StageUtils.SetLayer (leftOrRight, floor);
		floor.GetComponent<GoDownFloor> ().Init (this, speed);
		lastFloorGO = floor;

		// The first timed floor appears one full interval after the start.
		genTimer = genDuration;

		man.GetComponent<GoDownMan> ().Init (this, leftOrRight);

		return this; 

	}

	public void StartGame() {  
		isStartGame = true;
	}

	public void StopGame() {  
		isStartGame = false;
	}

	public InputCtrlMode GetInputCtrlMode() {
		InputCtrlMode result = new InputCtrlMode ();
		result.type = InputCtrlType.TwoButton;
		result.button0ImageIdx = 0;
		result.button1ImageIdx = 1;
		return result;
	}

	float lastFloorPosX = 0;

	float lastFloorPosX1 = 0, lastFloorPosX2 = 0;

	bool lastGen2Floor = false;

	GameObject lastFloorGO = null;

	GameObject _CreateOneFloor(float x, float y) {
		GameObject floor;
		
		int random = UnityEngine.Random.Range (0, 100);
		// These thresholds grow with difficulty and apply only with hasSpecialFloor. At difficulty
		// 0, jump, move-left and move-right floors get 5, 10 and 10 percent. At 10, values 0–9
		// give jump, 10–24 move-left, 25–39 move-right, and the rest plain.
		if (random < 5f + diffcult / 2f && hasSpecialFloor) {
			floor = Instantiate (JumpUpType);
		} else if (random < 15f +  2 * diffcult / 2f && hasSpecialFloor) {
			floor = Instantiate (moveLeftType);
		} else if (random < 25f +  3 * diffcult / 2f && hasSpecialFloor) {
			floor = Instantiate (moveRightType);
		}
		else {
			floor = Instantiate (floorType);
		}
		
		floor.transform.parent = transform;
		floor.transform.position = new Vector3 (x, y, 0);
		StageUtils.SetLayer (leftOrRight, floor);
		floor.GetComponent<GoDownFloor> ().Init (this, speed);
		lastFloorGO = floor;
		return floor;
	}
	
	void _GenFloor() {
		// Floor centres stay minDis / 2 inside each side border, and paired floors stay at least
		// minDis apart.
		float minDis = 89.6f;
		
		int random = UnityEngine.Random.Range (0, 100);
		// Pairs never come twice in a row. Below 10 they go at the two extremes, and from 10 to 29
		// one goes in each half.
		if (random < 10 && !lastGen2Floor) {
			float x1 = stageBorder.left  + minDis / 2;
			float x2 = stageBorder.right - minDis / 2;
			
			_CreateOneFloor (x1, stageBorder.bottom + 15);
			_CreateOneFloor (x2, stageBorder.bottom + 15);

			lastGen2Floor = true;
			lastFloorPosX1 = x1;
			lastFloorPosX2 = x2;
		} else if (random < 30 && !lastGen2Floor) {
			float mid = (stageBorder.right + stageBorder.left) / 2;
			float x1 = UnityEngine.Random.Range (stageBorder.left + minDis/2, mid - minDis/2);
			float x2 = UnityEngine.Random.Range (mid    + minDis/2, stageBorder.right - minDis/2);
			
			_CreateOneFloor (x1, stageBorder.bottom + 15);
			_CreateOneFloor (x2, stageBorder.bottom + 15);

			lastGen2Floor = true;
			lastFloorPosX1 = x1;
			lastFloorPosX2 = x2;
		}
		else {
			float nextFloorX;
			// After a pair, the single floor goes between the two with minDis clearance, or
			// anywhere if that gap is too narrow. lastFloorPosX keeps its old value here.
			if(lastGen2Floor) {
				if(lastFloorPosX1 + minDis > lastFloorPosX2 - minDis) {
					nextFloorX = UnityEngine.Random.Range(stageBorder.left + minDis/2, stageBorder.right - minDis/2);
				} else {
					nextFloorX = UnityEngine.Random.Range(lastFloorPosX1 + minDis, lastFloorPosX2 - minDis);
				}
			} else {
				// Otherwise the floor lands minDis to minDis + limitDis right of the last single
				// floor, wrapping past the right limit. With left -200 and right 200, limitDis is
				// 131.2 and from x = 0 the range is 89.6 to 220.8. A pick of 200 wraps to 200 -
				// 155.2 - 155.2 = -110.4.
				float maxDis = stageBorder.right - stageBorder.left - minDis;
				float limitDis = maxDis - minDis*2;
				float dis = UnityEngine.Random.Range(0, limitDis);

				nextFloorX = lastFloorPosX + minDis + dis;
				if(nextFloorX > stageBorder.right - minDis/2) {
					nextFloorX = nextFloorX - (stageBorder.right - minDis/2) + (stageBorder.left + minDis/2);
				}
				lastFloorPosX = nextFloorX;
			}
			_CreateOneFloor(nextFloorX, stageBorder.bottom + 15);
			lastGen2Floor = false;
		}
	}

	void Update () {
		if (StageUtils.IsStageStop (this))
			return;

		genTimer -= Time.deltaTime;
		// Adding the interval back keeps leftover time. The timer keeps cycling while the
		// character is dead, but no floor is spawned.
		if (genTimer < 0) {
			genTimer += genDuration;

			if(!goDownMan.die) {
				_GenFloor();
			}
		}
		
	}

	public void Respawn() {
		// The character is placed 20 units above the floor created most recently.
		goDownMan.Respawn (lastFloorGO.transform.position + new Vector3(0, 20, 0));
		isOver = false;
		CancelInvoke ("_SetLoseLater");
		gameTimer.Resume ();
	}
	
}
