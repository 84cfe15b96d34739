/*
 * Runs a memory-counting stage. A grid shows shapes of up to three kinds for a limited time, then
 * hides them and asks how many of one randomly chosen kind appeared. CountNumberButton keys feed
 * digits, clear and enter into StageCount. Update moves through three phases: question countdown
 * with a fade at the end, answer countdown with a wrong-answer limit, and a half-second feedback
 * pause after a correct answer before the next question. Running out of answer time or reaching
 * the wrong-answer limit sets isOver. Respawn deals a fresh question and cancels pending delayed
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

public class CountNumberButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public StageCount stage;

	public void OnPointerDown (PointerEventData data){
		SoundCtrl.instance.PlayButtonClick ();

		// The key's meaning comes from the first character of its GameObject name: a digit, 'C'
		// for clear or 'E' for enter. Any other name only tints the key.
		if (name [0] >= '0' && name [0] <= '9') {
			stage.Input (name [0] - '0');
		} else if (name [0] == 'C') {
			stage.InputClear ();
		} else if (name [0] == 'E') {
			stage.InputEnter ();
		}

		// The key stays grey while held; OnPointerUp restores white.
		GetComponent<SpriteRenderer>().color = Color.grey;
	}
	public void OnPointerUp (PointerEventData data){
		GetComponent<SpriteRenderer>().color = Color.white;
	}

}

public class StageCount : MonoBehaviour, IStage{

	private bool leftOrRight;
	private Camera stageCamera;
	/// <summary>
	/// Used as an index, shapeTypeCount - 1, into the grid count tables, so it must be 1 to 3.
	/// shapeTexture needs at least that many entries.
	/// </summary>
	public int shapeTypeCount; // 1 color, 2 colors, 3 colors
	public Texture[] shapeTexture;
	private Color[] shapeTypeColor = {Color.white, Color.blue, Color.green};
	private int shapeTypeAnswer;

	private int phase;
	/// 0 question on
	/// 1 answer on
	/// 2 feedback state

	private int diffcult;

	private Text topText;
	private Text bottomText;

	private bool isOver;

	private float answerTime;
	private float questionTime;
	private float curTimer;

	private int answerInput;

	public GameObject gridType;
	private List<GameObject> grids = new List<GameObject>();

	public Transform answerPanel;
	public Transform questionPanel;
	public NumberShow answerNumberShow;

	public Quad answerShape;
	public TextMesh answerText;

	int[] shapeCount = new int[3];

	int wrongCounter;
	/// <summary>
	/// Init overrides this default with 2.
	/// </summary>
	int wrongCount = 3;
	public GameObject right;
	public GameObject wrong;

	private bool isStartGame;
	private GameTimer gameTimer;

	public bool IsOver(){
		return isOver;
	}
	public bool IsStart(){
		return isStartGame;
	}
	public GameTimer GetTimer(){
		return gameTimer;
	}
	public InputCtrlMode GetInputCtrlMode(){
		InputCtrlMode mode = new InputCtrlMode ();
		return mode;
	}

	public void Input(int number){
		if (StageUtils.IsStageStop (this))
			return;

		// A leading zero is dropped. answerInput stays 0, which InputEnter can still compare.
		if (answerInput == 0 && number == 0)
			return;
		// Caps the input at three digits: 99 * 10 + 9 = 999 is accepted, 100 * 10 + 0 = 1000 is
		// not.
		if (answerInput * 10 + number > 999)
			return;

		// While the wrong mark shows, a digit only clears the mark and the input; the digit itself
		// is discarded.
		if (wrong.activeSelf) {
			_ResetWrong ();
			return;
		}
		// After a correct answer, a digit skips the rest of the feedback pause and deals the next
		// question.
		if (right.activeSelf) {
			answerInput = 0;
			answerNumberShow.Create (answerInput, leftOrRight);

			_NewQuestion ();
			return;
		}

		answerInput = answerInput * 10 + number;
		answerNumberShow.Create (answerInput, leftOrRight);
	}
	public void InputEnter(){
		// While the right or wrong mark shows, the answer was already judged, so enter does nothing.
		if (StageUtils.IsStageStop (this) || right.activeSelf || wrong.activeSelf)
			return;

		// Compares against the number of shapes actually placed, which can be lower than the
		// number rolled.
		if (shapeCount [shapeTypeAnswer] == answerInput) {
			right.SetActive (true);
			wrong.SetActive (false);

			// Update counts these 0.5 s down in phase 2, then deals a new question.
			phase = 2;
			curTimer = 0.5f;
			gameTimer.AddScore ();

			SoundCtrl.instance.PlayRight ();
		}else{
			wrong.SetActive (true);
			right.SetActive (false);

			SoundCtrl.instance.PlayWrong ();

			++wrongCounter;
			// Below the limit, the wrong mark clears itself after 0.8 s. At the limit it stays,
			// and Update ends the game. With wrongCount 2, the first miss resets and the second
			// sets the counter to 2.
			if (wrongCounter < wrongCount) {
				Invoke ("_ResetWrong", 0.8f);
			}
		}
	}
	public void InputClear(){
		if (StageUtils.IsStageStop (this))
			return;

		if (wrong.activeSelf) {
			_ResetWrong ();
			return;
		}
		if (right.activeSelf) {
			answerInput = 0;
			answerNumberShow.Create (answerInput, leftOrRight);

			_NewQuestion ();
			return;
		}

		answerInput = 0;
		answerNumberShow.Create (answerInput, leftOrRight);
	}
	/// <summary>
	/// The guard makes a delayed call do nothing if a key press or a new question already cleared
	/// the mark.
	/// </summary>
	public void _ResetWrong(){
		if (!wrong.activeSelf)
			return;

		right.SetActive (false);
		wrong.SetActive (false);
		answerInput = 0;
		answerNumberShow.Create (answerInput, leftOrRight);
	}

	void _NewQuestion(){
		curTimer = questionTime;
		answerPanel.gameObject.SetActive (false);
		questionPanel.gameObject.SetActive (true);
		right.SetActive (false);
		wrong.SetActive (false);
		phase = 0;

		wrongCounter = 0;

		shapeCount [0] = shapeCount [1] = shapeCount [2] = 0;

		// All cells are hidden first. Cells reused later get a fresh color, which undoes the
		// previous fade.
		foreach (var g in grids) {
			g.GetComponent<Renderer> ().enabled = false;
		}

		int[] gridMinCount = {11, 8, 6};
		int[] gridMaxCount = {18, 15, 12};
		for (int k = 0; k < shapeTypeCount; ++k) {
			// The upper bound of Random.Range for ints is exclusive, hence the + 1. With 2 kinds
			// at difficulty 6 this draws 11 to 15 shapes per kind. At difficulty 10 with 3 kinds
			// it draws 11 to 12.
			int gridShowCount = Random.Range (gridMinCount [shapeTypeCount-1]+diffcult/2, gridMaxCount [shapeTypeCount-1]+1);
			for (int i = 0; i < gridShowCount; ++i) {
				// From a random cell the search steps to the next free one with wraparound. If
				// every step up to the limit finds a taken cell, the shape is skipped and not
				// counted.
				int idx = Random.Range (0, grids.Count);
				int failCount = 0;
				while (grids[idx].GetComponent<Renderer>().enabled) {
					idx = (idx + 1) % grids.Count;
					if (failCount > 20)
						break;
					failCount++;
				}
				if(grids[idx].GetComponent<Renderer>().enabled == false) {
					shapeCount [k]++;
					grids [idx].GetComponent<Quad> ().material.mainTexture = shapeTexture[k];
					grids [idx].GetComponent<Quad> ().material.color = shapeTypeColor[k];
					grids [idx].GetComponent<Renderer> ().enabled = true;
				}
			}
		}
	}
	void _StartAnswer(){
		curTimer = answerTime;
		answerPanel.gameObject.SetActive (true);
		questionPanel.gameObject.SetActive (false);
		phase = 1;

		// Only now is the asked-for kind chosen, so it cannot be known while memorising.
		shapeTypeAnswer = Random.Range (0, shapeTypeCount);

		answerInput = 0;
		answerNumberShow.Create (answerInput, leftOrRight);
		right.SetActive(false);
		wrong.SetActive(false);

		answerText.text = Lang.Get ("CountQuestion");
		answerShape.material.mainTexture = shapeTexture [shapeTypeAnswer];
		answerShape.material.color = shapeTypeColor [shapeTypeAnswer];
	}

	void UpgradeDiffcult(int diffcultAdd){
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;

		if (shapeTypeCount == 1) {
			// Memorising time shrinks with difficulty: at difficulty 10 it is 8 s for one kind, 13
			// s for two and 18 s for three. Answer time stays 8 s.
			questionTime = 14f - diffcult * 0.6f;
		} else if (shapeTypeCount == 2) {
			questionTime = 18f - diffcult * 0.5f;
		} else if (shapeTypeCount == 3) {
			questionTime = 22f - diffcult * 0.4f;
		}
		answerTime = 8f;
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer){
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc (this, leftOrRight);

		GameStageBorder.SetCameraSizeFixSizeNoButton (ca, 300f, 325f, 140f, 60f);

		gameTimer = timer;

		UpgradeDiffcult (diffcult);
		timer.timeAsScore = false;
		timer.onUpgrade = UpgradeDiffcult;

		wrongCount = 2;

		bottomText.text = string.Empty;

		int gridWidthCount = 12;
		float offset = 8f;
		// 260 / 12 is integer division, giving 21. So cells are 13 units wide with an 8-unit gap,
		// and 320 / 21 gives 15 rows, 180 cells in all.
		float gridWidth = (260 / gridWidthCount) - offset;
		int gridHeightCount = (int)(320 / (gridWidth + offset));
		for (int i = 0; i < gridHeightCount; ++i) {
			for (int k = 0; k < gridWidthCount; ++k) {
				float x = (-260f / 2) + k * (gridWidth + offset) + gridWidth / 2;
				float y = (160f) - i * (gridWidth + offset) - gridWidth / 2;
				GameObject grid = Instantiate(gridType);
				grid.transform.parent = this.transform;
				grid.transform.position = new Vector3 (x, y, 0);
				grid.GetComponent<Quad> ().width = gridWidth;
				grid.GetComponent<Quad> ().height = gridWidth;
				grid.GetComponent<Renderer> ().enabled = false;
				grids.Add (grid);

				StageUtils.SetLayer (leftOrRight, grid);
			}
		}

		// When leftOrRight is true, children whose names contain "_Right" are hidden; otherwise
		// those with "_Left" are hidden.
		for (int i = 0; i < answerPanel.childCount; ++i) {
			if (leftOrRight) {
				if (answerPanel.GetChild (i).name.Contains ("_Right")) {
					answerPanel.GetChild (i).gameObject.SetActive (false);
				}
			} else {
				if (answerPanel.GetChild (i).name.Contains ("_Left")) {
					answerPanel.GetChild (i).gameObject.SetActive (false);
				}
			}

			StageUtils.SetLayer (leftOrRight, this.transform.GetChild(i).gameObject);
		}


		for (int i = 0; i < answerPanel.childCount; ++i) {
			StageUtils.SetLayer(leftOrRight, answerPanel.GetChild(i).gameObject);
		}
		for (int i = 0; i < questionPanel.childCount; ++i) {
			StageUtils.SetLayer(leftOrRight, questionPanel.GetChild(i).gameObject);
		}

		// Both panels and both marks stay hidden until StartGame deals the first question.
		questionPanel.gameObject.SetActive (false);
		answerPanel.gameObject.SetActive (false);
		right.SetActive(false);
		wrong.SetActive(false);

		return this;
	}

	public void StartGame(){
		isStartGame = true;
		_NewQuestion ();
		answerInput = 0;
		answerNumberShow.Create (answerInput, leftOrRight);
	}
	public void StopGame(){
		isStartGame = false;

	}

	void Update () {
		if (StageUtils.IsStageStop (this))
			return;

		if (phase == 0) {
			curTimer -= Time.deltaTime;

			// fade effect
			if (curTimer <= 0.5) {
				foreach (var g in grids) {
					Color col = g.GetComponent<Quad> ().material.color;
					col.a = curTimer/0.5f;
					g.GetComponent<Quad> ().material.color = col;
				}
			}

			if (curTimer < 0) {
				_StartAnswer ();
			}
			topText.text = string.Format ("{1}{0}", StageUtils.TimeToStr (curTimer), Lang.Get("MemoryTime"));
			bottomText.text = Lang.Get ("CountShape");
		} else if (phase == 1) {
			curTimer -= Time.deltaTime;
			if (curTimer < 0) {
				// A timeout sets isOver here without stopping the timer, unlike the wrong-answer
				// limit below.
				isOver = true;
				curTimer = 0;
			}
			bottomText.text = "";
			string wrongText = string.Format ("{0}<color=red>{1}/{2}</color>", Lang.Get("WrongCount"), wrongCounter, wrongCount);
			string timeText;
			// The remaining time turns red for the last four seconds.
			if(curTimer > 3.999f)
				timeText = string.Format ("{1}{0}", StageUtils.TimeToStr (curTimer), Lang.Get ("TimeLimit"));
			else
				timeText = string.Format ("{1}<color=red>{0}</color>", StageUtils.TimeToStr (curTimer), Lang.Get ("TimeLimit"));
			topText.text = wrongText + "  " + timeText;
			if (wrongCounter >= wrongCount) {
				isOver = true;
				gameTimer.Stop ();
			}
		} else if (phase == 2) {
			topText.text = string.Empty;
			bottomText.text = "";
			curTimer -= Time.deltaTime;
			if (curTimer < 0) {
				curTimer = 0f;
				_NewQuestion ();
			}
		}
	}
	public void Respawn(){
		_NewQuestion ();
		answerInput = 0;
		answerNumberShow.Create (answerInput, leftOrRight);

		isOver = false;
		gameTimer.Resume ();
		// With no arguments this cancels every pending Invoke on this component, including a
		// scheduled _ResetWrong.
		CancelInvoke ();
	}
}
