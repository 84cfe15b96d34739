/*
 * Runs a stage where a button-driven runner dodges rows of falling traps. Init applies the
 * difficulty, hooks the timer, puts the man at the bottom edge and drops the first row. Update
 * then drops a new row every genDuration seconds while the stage runs. Losing stops the timer at
 * once but only flags isOver half a second later. Respawn revives the man, removes every child
 * named Trap and makes the next row due on the next running frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class StageDodgeMan : MonoBehaviour, IStage
{
	bool leftOrRight;
	Camera stageCamera;
	
	public GameObject manType;
	public GameObject trapType;
	GameObject man;
	
	float	genDuration;
	float	genTimer;

	bool	isOver;

	int	diffcult;
	Text topText;
	Text bottomText;

	float gScale;
	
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
	GameTimer	gameTimer;
	
	public bool IsOver()
	{
		return isOver;
	}

	public		void SetLose()
	{
		gameTimer.Stop();

		GameMain.inst.CancalSlowDown();

		// The half-second delay lets the death play out before the stage reports that it is over.
		Invoke("_SetLoseLater", 0.5f);
	}

	void _SetLoseLater()
	{
		isOver = true;
	}

	[HideInInspector]
	public bool isStartGame;

	public bool IsStart()
	{
		return isStartGame;
	}

	public GameTimer GetTimer()
	{
		return gameTimer;
	}

	public InputCtrlMode GetInputCtrlMode()
	{
		InputCtrlMode	mode = new InputCtrlMode();
		mode.type = InputCtrlType.TwoButton;
		mode.button0ImageIdx = 0;
		mode.button1ImageIdx = 1;
		return mode;
	}


	/// <summary>
	/// The level is capped at 10. The row interval is 5 minus 0.15 per level and gravity is 4 plus
	/// 0.25 per level, so level 10 gives 3.5 s and 6.5. The broadcast updates traps that are
	/// already falling.
	/// </summary>
	void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;

		genDuration = 5f - diffcult * 0.15f;
		gScale = 4 + diffcult * 0.25f;

		BroadcastMessage("MB_UpgradeDiffcult", gScale, SendMessageOptions.DontRequireReceiver);
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText  = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

		stageBorder.Init(transform, StageUtils.GetLayer1(leftOrRight), ca.backgroundColor);

		GameStageBorder.SetCameraSize(ca);

		this.gameTimer = timer;

		UpgradeDiffcult(diffcult);
		timer.onUpgrade = UpgradeDiffcult;
		genTimer = genDuration;

		// This overwrites the control text loaded above, so the stage shows no control
		// description.
		bottomText.text = string.Empty;

		man = Instantiate(manType);
		StageUtils.SetLayer(leftOrRight, man);
		man.transform.parent = this.transform;
		man.transform.position = new Vector3(0, bottom, 0);
		_CreateTrap();

		man.GetComponent<DodgeMan>().Init(this, leftOrRight);
	
		return this;
	}

	public void StartGame()
	{
		isStartGame = true;
	}

	public void StopGame()
	{
		isStartGame = false;
	}

	/// <summary>
	/// Splits the width into 15 columns and puts a trap at the top edge of each. maxnum goes from 1
	/// back to 0 on every pass, so each trap draws its own delay of genDuration/6 times 0 to 3; at
	/// level 0 that is 0, 0.833, 1.667 or 2.5 s.
	/// </summary>
	void _CreateTrap()
	{
		float	unit = stageBorder.right - stageBorder.left;
		unit = unit / 15;

		int	maxnum = 0;
		float	delay = 0;
		for (int i=0; i<15; i++)
		{
			if (maxnum == 0)
			{
				maxnum = 1;
				delay = ((genDuration/6) * UnityEngine.Random.Range(0, 4));
			}
			
			GameObject	trap = Instantiate(trapType);
			// Respawn finds the traps to destroy by this name.
			trap.name = "Trap";
			trap.transform.parent = transform;
			trap.transform.position = new Vector3(unit * i + stageBorder.left + unit / 2, top, 0);
			trap.GetComponent<DodgeTrap>().Init(this, bottom, gScale, delay);
			StageUtils.SetLayer2(leftOrRight, trap);
			
			maxnum--;			
		}
	}

	// Update is called once per frame
	void Update()
	{
		try
		{
			if (StageUtils.IsStageStop(this))
				return;

			genTimer -= Time.deltaTime;

			if (genTimer < 0)
			{
				genTimer = genDuration;
				_CreateTrap();
			}
		}
		catch (Exception e)
		{

		}
	}

	public void Respawn()
	{
		man.GetComponent<DodgeMan>().Respawn(new Vector3(0, bottom, 0));
		
		isOver = false;
		gameTimer.Resume();
		CancelInvoke();
		// A value of zero makes Update drop a row on its first running frame.
		genTimer = 0;

		// Destroy takes effect at the end of the frame, so child indices stay valid during the
		// loop.
		for (int i=0; i<transform.childCount; i++)
		{
			if (transform.GetChild(i).name == "Trap")
				DestroyObject(transform.GetChild(i).gameObject);
		}
	}
}
