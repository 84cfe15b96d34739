/*
 * Hosts the snake game: Init sets the tick length from difficulty, lays out the bounds and builds
 * the snake, and each running frame checks the snake's live flag, marking the stage over 0.5 s
 * after a death; Respawn cancels that pending call and revives the snake.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSnake : MonoBehaviour, IStage
{
	private bool leftOrRight;
	private Camera stageCamera;

	public GameObject boundTop;
	public GameObject boundBottom;
	public GameObject boundLeft;
	public GameObject boundRight;
	public Transform buttonPos;
	
	public GameObject dieEffect;

	public Snake snake;
	
	private bool isOver;
	private int diffcult;
	private float tickTime;

	// ------ IStage ---------
	private Text topText;
	private Text bottomText;
	private GameTimer gameTimer;
	private bool isStartGame;
	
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
		// A default mode is returned; steering comes from the snake's own buttons.
		InputCtrlMode mode = new InputCtrlMode();
		return mode;
	}
	
	public void SetLose()
	{
		isOver = true;
	}
	
	private void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if(diffcult > 10)
		{
			diffcult = 10;
		}
		
		// Each level shortens the tick by 0.03 s: level 0 steps every 0.5 s, level 10 every 0.2 s.
		tickTime = 0.5f - diffcult * 0.03f;
		
		snake.SetTick(tickTime);
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		
		this.topText = topText;
		this.bottomText = bottomText;
		
		gameTimer = timer;
		// Runs before snake.Init so the snake starts with this tick length.
		UpgradeDiffcult(diffcult);
		timer.onUpgrade = UpgradeDiffcult;
		
		StageUtils.SetLayer(leftOrRight, boundLeft);
		StageUtils.SetLayer(leftOrRight, boundRight);
		StageUtils.SetLayer(leftOrRight, boundTop);
		StageUtils.SetLayer(leftOrRight, boundBottom);
	
		snake.Init(this, leftOrRight, tickTime);
		bottomText.text = string.Empty;
		
		if(leftOrRight)
		{
			// Shifted 40 units left when leftOrRight is true, right otherwise.
			buttonPos.position = buttonPos.position + new Vector3(-40, 0, 0);
		}
		else
		{
			buttonPos.position = buttonPos.position + new Vector3(40, 0, 0);
		}

		return this;
	}

	public void StartGame()
	{
		snake.StartGame();
		isStartGame = true;
	}
	
	public void StopGame()
	{
		isStartGame = false;
		snake.StopGame();
	}
	
	void Update()
	{
		if(StageUtils.IsStageStop(this))
			return;
		if(!snake.live && isOver == false)
		{
			Invoke("SetLose", 0.5f);
		}
	}

	public void Respawn()
	{
		CancelInvoke();
		isOver = false;
		snake.Respawn();
		gameTimer.Resume();
	}
}
