/*
 * Runs a puzzle stage that fills a 300 by 340 area with a grid of D, O and G tiles holding one
 * hidden left-to-right D-O-G run. Init sets the layout, timer hooks and question time, and
 * StartGame builds the first grid. Each correct find through SetRight highlights the run, scores,
 * and rebuilds the grid after a short pause. Update counts down the question time and ends the
 * stage on timeout or when wrong taps reach the limit, while the upgrade callback raises
 * difficulty and may widen the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class StageWhereIsDog : MonoBehaviour,IStage {
	const int halfWidth = 150;
	const int halfHeight = 170;

	const float waitTime = 0.3f;
	
	bool leftOrRight;
	private Camera stageCamera;

	public int gridCount;
	/// <summary>
	/// Column count of the grid being built; it climbs by one per solved puzzle toward gridCount,
	/// which UpgradeDiffcult can raise to 10.
	/// </summary>
	private int curGridCount;
	public GameObject gridType;
	public Texture[] tex;
	/// <summary>
	/// The three tiles of the hidden D-O-G run, in that order.
	/// </summary>
	private DogGrid[] key;

	private int diffcult = 0;
	Text topText;
	Text bottomText;

	private bool isOver = false;

	LinkedList<GameObject> grids = new LinkedList<GameObject>();
	private int wrongCount = 3;

	float questionTime;
	float curTimer;

	bool isStartGame = false;

	bool inRightWait = false;

	GameTimer gameTimer;

	public bool IsStart()
	{
		return isStartGame;
	}

	public bool IsOver()
	{
		return isOver;
	}

	private int wrongCounter = 0;

	public GameTimer GetTimer()
	{
		return gameTimer;
	}

	public InputCtrlMode GetInputCtrlMode()
	{
		return new InputCtrlMode();
	}

	public void SetRight()
	{
		// A key tile tapped again in the pause has already scored.
		if (inRightWait)
		{
			return;
		}
		key[0].ShowRightColor();
		key[1].ShowRightColor();
		key[2].ShowRightColor();

		if (curGridCount<gridCount)
		{
			curGridCount++;
		}

		inRightWait = true;

		curTimer = StageUtils.CalcNextTime(curTimer,questionTime+waitTime);

		gameTimer.AddScore();

		topText.text = string.Format("{0}", Lang.Get("CompleteOne"));

		// Waits waitTime seconds before _Next clears inRightWait and builds a new grid; meanwhile
		// the loop below hides every non-key tile.
		Invoke("_Next", waitTime);

		foreach (var grid in grids)
		{
			if (key[0].gameObject != grid
				&& key[1].gameObject != grid
				&& key[2].gameObject != grid)
			{
				grid.SetActive(false);
			}
		}
	}

	void _Next()
	{
		inRightWait=false;
		_CreateGrids();
	}

	public void SetWrong()
	{
		wrongCounter++;
	}

	void _ClearGrids()
	{
		key = new DogGrid[3];

		foreach (var obj in grids)
		{
			DestroyObject(obj);
		}
		grids.Clear();
	}

	bool _Last2IsDO()
	{
		if (grids.Count>=2)
		{
			if (grids.Last.Value.GetComponent<DogGrid>().letter=='O'
				&& grids.Last.Previous.Value.GetComponent<DogGrid>().letter=='D')
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	void _CreateGrids()
	{
		_ClearGrids();


		float frameBorder = 0;
		// halfWidth*2/curGridCount is integer division, so tiles can leave a gap at the right:
		// with 7 columns each tile is 42 wide, covering 294 of 300, and 340/42 gives 8 rows.
		float realwidth = (halfWidth*2/curGridCount)-frameBorder;
		int row = (int) ((halfHeight*2)/(realwidth+frameBorder));

		// The key start is drawn from 2 to cols*rows-3 so all three tiles fit, and a start in the
		// last two columns is moved so the run does not wrap: with 7 columns, 12 (column 5)
		// becomes 11 and 13 (column 6) becomes 14, which is column 0 of the next row.
		int keyIndex = Random.Range(2, curGridCount*row-2);
		if (keyIndex%curGridCount==curGridCount-2)
		{
			keyIndex--;
		}
		else if (keyIndex % curGridCount == curGridCount - 1)
		{
			keyIndex++;
		}
		for (int i = 0; i < row; i++)
		{
			for (int j = 0; j < curGridCount; j++)
			{
				float x = -halfWidth + j * (realwidth + frameBorder) + realwidth/2;
				float y = halfHeight - i * (realwidth + frameBorder) - realwidth / 2;
				int index = j + i * curGridCount;
				GameObject obj = Instantiate(gridType);
				obj.transform.parent = transform;
				obj.transform.position = new Vector3(x, y, 0);
				obj.GetComponent<Quad>().width = realwidth;
				obj.GetComponent<Quad>().height = realwidth;
				obj.GetComponent<BoxCollider2D>().size=new Vector2(realwidth,realwidth);
				if (index==keyIndex)
				{
					key[0] = obj.GetComponent<DogGrid>();
					obj.GetComponent<DogGrid>().Init(this, true,'D');
					obj.GetComponent<Quad>().material.mainTexture = tex[0];
				}
				else if (index == keyIndex+1)
				{
					key[1] = obj.GetComponent<DogGrid>();
					obj.GetComponent<DogGrid>().Init(this, true, 'O');
					obj.GetComponent<Quad>().material.mainTexture = tex[1];
				}
				else if (index == keyIndex+2)
				{
					key[2] = obj.GetComponent<DogGrid>();
					obj.GetComponent<DogGrid>().Init(this, true, 'G');
					obj.GetComponent<Quad>().material.mainTexture = tex[2];
				}
				else
				{
					int letterIndex = Random.Range(0, 3);
				
					// Rerolling a G that would follow D and O in row-major order keeps the key as
					// the only D-O-G run in that order.
					if (letterIndex == 2 && _Last2IsDO())
					{
						letterIndex = Random.Range(0, 2);
						obj.GetComponent<DogGrid>().Init(this, false, "DOG"[letterIndex]);
						obj.GetComponent<Quad>().material.mainTexture = tex[letterIndex];
					}
					else
					{
						obj.GetComponent<DogGrid>().Init(this, false, "DOG"[letterIndex]);
						obj.GetComponent<Quad>().material.mainTexture = tex[letterIndex];
					}

				}

				StageUtils.SetLayer(leftOrRight, obj);
				grids.AddLast(obj);
			}
		}

		// The wrong-tap count is per grid.
		wrongCounter = 0;

	}

	void UpgradeDiffcult(int diffcultAdd)
	{
		if (curTimer > questionTime)
		{
			curTimer = questionTime;
		}

		diffcult += diffcultAdd;
		if (diffcult > 10)
		{
			diffcult = 10;
		}

        if (gameTimer.GetStar() == 1 || gameTimer.GetStar() == 2)
        {
            if (gridCount < 10)
            {
                gridCount++;
            }
        }

		// With diffcult capped at 10, the base time runs from 15 s down to 10 s, for example 13 s
		// at 4; grids of 8, 9 or 10 columns add 2, 4 or 6 s.
		questionTime = 15 - diffcult * 0.5f;

		if (curGridCount >= 10)
		{
			questionTime += 6f;
		}
		else if (curGridCount >= 9)
		{
			questionTime += 4f;
		}
		else if (curGridCount >= 8)
		{
			questionTime += 2f;
		}
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
      
	   this.stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

		GameStageBorder.SetCameraSizeFixSizeNoButton(ca,300+10,350,halfWidth-10,60);

		this.wrongCount = 3;

		topText.text = string.Empty;

		this.gameTimer = timer;


		timer.onUpgrade = UpgradeDiffcult;
		timer.timeAsScore = false;


		curGridCount = gridCount;

		// curGridCount must be set first, because the question time depends on it.
		UpgradeDiffcult(diffcult);

		curTimer = questionTime;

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
	void Update () {
		if (StageUtils.IsStageStop(this))
		{
			return;
		}
		
		curTimer -= Time.deltaTime;
		if (curTimer < 0)
		{
			isOver = true;
			
			key[0].ShowColor();
			key[1].ShowColor();
			key[2].ShowColor();
		}

		if (inRightWait)
		{
			return;
		}
		
		string wrongCountString;
		{
			wrongCountString = string.Format("{0}<color=red>{1}/{2}</color>", Lang.Get("WrongCount"), wrongCounter, wrongCount);
		}

		string timerString;
		// The time limit turns red once it drops below 4 seconds.
		if (curTimer>3.999f)
		{
			timerString = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer),Lang.Get("TimeLimit"));
		}
		else
		{
			timerString = string.Format("{1}<color=red>{0}</color>", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
		}

		topText.text = wrongCountString + "  " + timerString;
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
		curTimer = questionTime;

		// Cancels a pending _Next so no grid rebuild lands after the respawn.
		CancelInvoke();
	}
}
