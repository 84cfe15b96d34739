/*
 * Runs a mental-arithmetic stage. CreateQuestion draws random operands for the level, stores the
 * expected answer and shows the question. Input builds the player's number digit by digit, and
 * InputEnter checks it. A right answer shows the tick, scores, extends the countdown through
 * StageUtils.CalcNextTime and schedules NextQuestion. A wrong one shows the cross and schedules
 * ResetWrong. The rightShown and wrongShown flags gate both delayed calls and the next keypress.
 * Update counts curTimer down and sets isOver at zero. Init must run before StartGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageNumber : MonoBehaviour, IStage
{
	private bool leftOrRight;
	private Camera stageCamera;
	/// <summary>
	/// Levels 0 and 1 use fixed question sets; any other value uses the hasMulOp and hasDivOp
	/// flags.
	/// </summary>
	public int level = 0;
	public bool hasMulOp = false;
	public bool hasDivOp = false;
	public NumberShow numberQuestion;
	public NumberShow numberAnswer;
	public GameObject right;
	public GameObject wrong;
	private int diffcult = 0;
	private Text topText;
	private Text bottomText;
	private bool isOver = false;
	/// <summary>
	/// Seconds allowed per question, 14 minus 0.5 per difficulty, e.g. difficulty 4 gives 12 s and
	/// the cap of 10 gives 9 s.
	/// </summary>
	private float questionTime;
	private float curTimer;
	private int answer = 0;
	private int answerInput = 0;
	private bool wrongShown = false;
	private bool rightShown = false;
	private bool isStartGame = false;
	private GameTimer gameTimer;
	
	public bool IsOver()
	{
		return isOver;
	}
	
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
		return new InputCtrlMode();
	}
	
	public void Input(int number)
	{
		if (StageUtils.IsStageStop(this))
			return;
		// A leading zero is ignored.
		if (answerInput == 0 && number == 0)
			return;
		// Caps the input at three digits: from 99 a 9 gives 999, but from 999 any digit is
		// rejected.
		if (answerInput * 10 + number > 999)
			return;
		// While the cross shows, a keypress only clears the input and the digit is dropped. While
		// the tick shows, a keypress moves on at once, and the 0.3 s Invoke then finds rightShown
		// false and does nothing.
		if (wrongShown)
		{
			answerInput = 0;
			numberAnswer.Create(answerInput, leftOrRight);
			ResetWrong();
		}
		else if (rightShown)
		{
			answerInput = 0;
			numberAnswer.Create(answerInput, leftOrRight);
			NextQuestion();
		}
		else
		{
			answerInput = answerInput * 10 + number;
			numberAnswer.Create(answerInput, leftOrRight);
		}
	}
	
	public void InputEnter()
	{
		// While the tick shows, the answer has already scored.
		if (StageUtils.IsStageStop(this) || rightShown)
			return;
		
		if (answer == answerInput)
		{
			right.SetActive(true);
			wrong.SetActive(false);
			rightShown = true;
			
			curTimer = StageUtils.CalcNextTime(curTimer, questionTime);
			gameTimer.AddScore();
			
			SoundCtrl.instance.PlayRight();
			
			Invoke("NextQuestion", 0.3f);
		}
		else
		{
			wrong.SetActive(true);
			right.SetActive(false);
			wrongShown = true;
			
			SoundCtrl.instance.PlayWrong();
			// The cross stays up for 0.8 s unless a keypress clears it first.
			Invoke("ResetWrong", 0.8f);
		}
	}
	
	public void InputClear()
	{
		if (StageUtils.IsStageStop(this))
			return;
		answerInput = 0;
		numberAnswer.Create(answerInput, leftOrRight);
		ResetWrong();
		NextQuestion();
	}
	
	public void ResetWrong()
	{
		if (!wrongShown)
			return;
		right.SetActive(false);
		wrong.SetActive(false);
		wrongShown = false;
		answerInput = 0;
		numberAnswer.Create(answerInput, leftOrRight);
	}
	
	public void NextQuestion()
	{
		// This guard makes a delayed call harmless when a keypress has already advanced.
		if (!rightShown)
			return;
		right.SetActive(false);
		wrong.SetActive(false);
		rightShown = false;
		CreateQuestion();
	}
	
	public void CreateQuestion()
	{
		ResetWrong();
		if (level == 0)
		{
			// The integer Random.Range excludes its maximum, so sums take 6 to 14 for each operand
			// and products take 3 to 9.
			int opType = Random.Range(0, 2);
			if (opType == 0)
			{
				//加法
				int a = Random.Range(6, 15);
				int b = Random.Range(6, 15);
				answer = a + b;
				numberQuestion.Create(a, b, NumberShow.ADD, leftOrRight);
			}
			else if (opType == 1)
			{
				//乘法
				int a = Random.Range(3, 10);
				int b = Random.Range(3, 10);
				answer = a * b;
				numberQuestion.Create(a, b, NumberShow.MUL, leftOrRight);
			}
		}
		else if (level == 1)
		{
			int opType = Random.Range(0, 3);
			if (opType == 0)
			{
				//加法
				int a = Random.Range(11, 20);
				int b = Random.Range(8, 15);
				answer = a + b;
				numberQuestion.Create(a, b, NumberShow.ADD, leftOrRight);
			}
			else if (opType == 1)
			{
				//减法
				int a = Random.Range(15, 31);
				int b = Random.Range(6, 12);
				answer = a - b;
				numberQuestion.Create(a, b, NumberShow.SUB, leftOrRight);
			}
			else if (opType == 2)
			{
				//乘法
				int a = Random.Range(6, 10);
				int b = Random.Range(5, 15);
				answer = a * b;
				numberQuestion.Create(a, b, NumberShow.MUL, leftOrRight);
			}
		}
		else
		{
			// Each enabled flag adds one more branch to the random operator draw.
			int opCount = 2;
			if (hasMulOp)
				opCount++;
			if (hasDivOp)
				opCount++;
			int opType = Random.Range(0, opCount);
			//去掉尾数为0的情况
			if (opType == 0)
			{
				//加法
				int a = Random.Range(11, 50);
				// A multiple of ten is nudged by one, e.g. 40 becomes 39 or 41.
				if (a % 10 == 0)
					a += Random.Range(0, 2) == 0 ? 1 : -1;
				int b = Random.Range(11, 50);
				if (b % 10 == 0)
					b += Random.Range(0, 2) == 0 ? 1 : -1;
				answer = a + b;
				numberQuestion.Create(a, b, NumberShow.ADD, leftOrRight);
			}
			else if (opType == 1)
			{
				int a = Random.Range(31, 100);
				// The subtrahend runs from 15 to below two thirds of a, e.g. a = 31 allows 15 to
				// 19 and a = 99 allows 15 to 65.
				int b = Random.Range(15, a * 2 / 3);
				if (b % 10 == 0)
					b += Random.Range(0, 2) == 0 ? 1 : -1;
				answer = a - b;
				numberQuestion.Create(a, b, NumberShow.SUB, leftOrRight);
			}
			else if (opType == 2)
			{
				int a = Random.Range(12, 30);
				int b = Random.Range(3, 10);
				answer = a * b;
				numberQuestion.Create(a, b, NumberShow.MUL, leftOrRight);
			}
			else
			{
				int a = Random.Range(12, 30);
				int b = Random.Range(4, 10);
				answer = a;
				// The question shows the product divided by b, so the answer is whole, e.g. 102 ÷
				// 6 = 17.
				numberQuestion.Create(a * b, b, NumberShow.DIV, leftOrRight);
			}
		}
		answerInput = 0;
		numberAnswer.Create(answerInput, leftOrRight);
	}

	void UpgradeDiffcult(int diffcultAdd)
	{
		//真实时间与表现时间也需要匹配
		if (curTimer > questionTime)
			curTimer = questionTime;
		
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;
		questionTime = 14.0f - diffcult * 0.5f;
	}
	
	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 320.0f, 350.0f, 140.0f, 60.0f);
		gameTimer = timer;
		UpgradeDiffcult(diffcult);
		timer.timeAsScore = false;
		// GameTimer calls this later with each difficulty increase.
		timer.onUpgrade = UpgradeDiffcult;
		bottomText.text = string.Empty;
		// Hides children marked for the other side and moves every child onto this side's layer.
		for (int i = 0; i < transform.childCount; i ++)
		{
			if (leftOrRight)
			{
				if (transform.GetChild(i).name.Contains("_Right"))
					transform.GetChild(i).gameObject.SetActive(false);
			}
			else
			{
				if (transform.GetChild(i).name.Contains("_Left"))
					transform.GetChild(i).gameObject.SetActive(false);
			}
			StageUtils.SetLayer(leftOrRight, transform.GetChild(i).gameObject);
		}
		curTimer = questionTime;
		StageUtils.SetLayer(leftOrRight, right);
		StageUtils.SetLayer(leftOrRight, wrong);
		wrongShown = false;
		right.SetActive(false);
		wrong.SetActive(false);
		return this;
	}
	
	public void StartGame()
	{
		isStartGame = true;
		CreateQuestion();
		answerInput = 0;
		numberAnswer.Create(answerInput, leftOrRight);
	}
	
	public void StopGame()
	{
		isStartGame = false;
	}
	

	void Update()
	{
		if (StageUtils.IsStageStop(this))
			return;
		curTimer -= Time.deltaTime;
		
		// The timer is held at zero so the display never goes negative.
		if (curTimer < 0)
		{
			isOver = true;
			curTimer = 0;
		}
		
		// Roughly the last four seconds are wrapped in a red rich-text tag, with the localized
		// label printed before the time.
		if (curTimer > 4.0f - 0.001f)
			topText.text = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
		else
			topText.text = string.Format("{1}<color=red>{0}</color>", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
	}

	public void Respawn()
	{
		isOver = false;
		gameTimer.Resume();
		// Drops any pending NextQuestion or ResetWrong, then refills the countdown.
		CancelInvoke();
		curTimer = questionTime;
	}
}
