/*
 * Runs a stage that shows a grid of same-colored tiles with one slightly different tile to find
 * before a per-question countdown ends. Init sets the difficulty and starting sizes, and StartGame
 * builds the first grid. Each right tap scores, hides the other tiles and builds the next grid
 * after 0.3 s. The stage ends when time runs out, and then the odd tile pulses to show where it
 * was. Three wrong taps on one grid also end it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StageFindColor : MonoBehaviour, IStage
{
	bool leftOrRight;
	Camera stageCamera;
	
	public GameObject gridType;

	LinkedList<GameObject>	grids = new LinkedList<GameObject>();
	FindColorGrid			diffOne;

	int	lastColorIdx = -1;

	int	diffcult;
	Text topText;
	Text bottomText;
	
	float maxColorDiff = 0.7f;
	const	int halfWidth = 150;
	const int halfHeight = 170;

	bool isOver;

	float questionTime;
	float curTimer;
	bool  isStartGame;
	
	public int gridCount;
	int	curGridCount;

	const float COLOR_DIFF = 0.5f;
	float colorChangeStep;
	float curColorDiff;
	
	int	wrongCount	 = 3;

	bool	inRightWait;

	public Color[]	colors;
	public Color[]	colorsMaxDiff;

	GameTimer gameTimer;

	int	wrongCounter;

	const float waitTime = 0.3f;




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


	public InputCtrlMode GetInputCtrlMode()
	{
		InputCtrlMode	mode = new InputCtrlMode();
		return mode;
	}

	public void SetRight()
	{
		// The odd tile tapped again in the pause has already scored.
		if (inRightWait)
			return;
		// The column count grows by one for each right answer until it reaches gridCount.
		if (curGridCount < gridCount)
			curGridCount ++;

		inRightWait = true;
		curTimer = StageUtils.CalcNextTime(curTimer, questionTime + waitTime);
		gameTimer.AddScore();

		topText.text = string.Format("{0}", Lang.Get("CompleteOne"));
		Invoke("_Next", waitTime);

		// Only the odd tile stays visible during the pause.
		foreach (GameObject grid in grids)
		{
			if (diffOne.gameObject != grid)
				grid.SetActive(false);
		}
	}

	void _Next()
	{
		inRightWait = false;
		_CreateGrids();
	}

	public void SetWrong()
	{
		wrongCounter ++;
	}

	void _ClearGrids()
	{
		foreach (GameObject grid in grids)
		{
			DestroyObject(grid);
		}
		grids.Clear();
	}

	void _CreateGrids()
	{
		_ClearGrids();

		float	space = 2;
		// Columns fill 300 units using integer division, and rows fit into 340 units. For example,
		// 7 columns give 42 minus 2, so 40-unit tiles, and 340 divided by 42 gives 8 rows.
		float	width = halfWidth * 2 / curGridCount - space;
		int	    rowCount = (int)((halfHeight * 2) / (width + space)); 


		int	diffx = UnityEngine.Random.Range(0, curGridCount);
		int	diffy = UnityEngine.Random.Range(0, rowCount);

		
		int	colorIdx = UnityEngine.Random.Range(0, colors.Length);

		// A second draw and then a step to the next index keep the color from repeating the last
		// grid's, provided there are at least two colors.
		if (colorIdx == lastColorIdx)
			colorIdx = UnityEngine.Random.Range(0, colors.Length);

		if (colorIdx == lastColorIdx)
			colorIdx = (colorIdx + 1) % colors.Length;

		Color baseColor = colors[colorIdx];
		// The color is lerped from the far color toward the base color, so a larger curColorDiff
		// brings the odd tile closer to the base. It grows by 0.05 per grid while it is below 0.5.
		Color oddColor = Color.Lerp(colorsMaxDiff[colorIdx], baseColor, curColorDiff);

		if (curColorDiff < COLOR_DIFF - 0.001f)
			curColorDiff += 0.05f;

		lastColorIdx = colorIdx;

		for (int r = 0; r < rowCount; r++)
		{
			for (int c = 0; c < curGridCount; c++)
			{
				float	x = -halfWidth + c * (width +space) + 2 * space + width / 2;
				float	y = halfHeight - r * (width + space) - width / 2;

				GameObject grid = Instantiate(gridType);
				grid.transform.parent = transform;
				grid.transform.position = new Vector3(x, y, 0);
				grid.GetComponent<Quad>().width = width;
				grid.GetComponent<Quad>().height = width;
				grid.GetComponent<BoxCollider2D>().size = new Vector2(width, width);
				
				if (r == diffy && c == diffx)
				{
					grid.GetComponent<FindColorGrid>().Init(this, true, oddColor);
					diffOne = grid.GetComponent<FindColorGrid>();
				}
				else
				{
					grid.GetComponent<FindColorGrid>().Init(this, false, baseColor);
				}

				StageUtils.SetLayer(leftOrRight, grid);

				grids.AddLast(grid);
			}
		}

		// Wrong taps are counted per grid.
		wrongCounter = 0;
	}

	void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;


		// This trims the running countdown to the question time in effect before the upgrade.
		if (curTimer > questionTime)
			curTimer = questionTime;

		// Question time is 10 minus 0.5 per level, with the level capped at 9 here. It gets 4
		// extra seconds at 10 or more columns and 2 at 9, so level 4 with 9 columns gives 10 s.
		if (diffcult > 9)
			diffcult = 9;
		
		// A star count of 1 or 2 raises the column cap, up to 11, and brings the odd color 0.025
		// closer.
		if (gameTimer.GetStar() == 1 || gameTimer.GetStar() == 2)
		{
			gridCount ++;
			if (gridCount > 11)
				gridCount = 11;
			
			curColorDiff += 0.025f;
		}

		questionTime = 10 - diffcult * 0.5f;
		
		if (curGridCount >= 10)
			questionTime += 4;
		else if (curGridCount >= 9)
			questionTime += 2;
	}


	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText  = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
		GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 310, 350, 140, 60);

		wrongCount = 3;
		
		topText.text = string.Empty;
		gameTimer = timer;
		
		timer.onUpgrade = UpgradeDiffcult;
		timer.timeAsScore = false;
		
		// This is set before UpgradeDiffcult because the bonus time there depends on the column
		// count.
		curGridCount   = 7;
		UpgradeDiffcult(diffcult);


		curTimer = questionTime;
		
		// This is set after UpgradeDiffcult and replaces any increase made there.
		curColorDiff = 0.35f;
		colorChangeStep = (maxColorDiff) / (gridCount - curGridCount);
	
		return this;
	}

	public void StartGame()
	{
		isStartGame = true;
		_CreateGrids();
	}

	public void StopGame()
	{
		isStartGame = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (StageUtils.IsStageStop(this))
			return;
		
		// Once the countdown passes zero, the stage is over and the odd tile starts its pulse. The
		// text below still updates.
		curTimer -= Time.deltaTime;
		if (curTimer < 0)
		{
			isOver = true;
			
			diffOne.ShowColor();
		}
		
		// The text stays frozen during the pause so the completion message remains visible.
		if (inRightWait)
            return;

		string wrongStr = string.Format("{0}<color=red>{1}/{2}</color>", Lang.Get("WrongCount"), wrongCounter, wrongCount);
		string timeStr;
		// The time is shown in red for the last 4 seconds.
		if (curTimer > 3.999f)
		{
			timeStr = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
		}
		else
		{
			timeStr   = string.Format("{1}<color=red>{0}</color>", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
		}
		
		topText.text = wrongStr + "  " + timeStr;
		
		if (wrongCounter >= wrongCount)
		{
			isOver = true;
			gameTimer.Stop();
		}
	}

	public void Respawn()
	{
		isOver = false;
		gameTimer.Resume();
		// This restarts the countdown at the full question time and drops any pending next-grid
		// call. The current grid and the wrong count are left as they are.
		curTimer = questionTime;
		CancelInvoke();
	}
}
