/*
 * Memory stage. Each round places numberCount numbered tiles in random cells of a gridCount by
 * gridCount board, optionally with blank decoys, and gives the player memoryTime to memorise them.
 * It then asks for the numbers one at a time in the order held in answerArray. MemoryGrid presses
 * call SetRight or SetWrong. A finished round adds score and builds the next one after waitTime,
 * while running out of questionTime or reaching wrongCount mistakes ends the stage. curTimer
 * drives both phases, switched by inMemoryTime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageMemory : MonoBehaviour, IStage {
    /// <summary>
    /// Order asks ascending; Reverse picks ascending or descending at random each round; Disorder
    /// uses StageUtils.CreateDisorderArray.
    /// </summary>
    public enum Mode {
        Order,
        Reverse,
        Disorder
    }
    public Mode mode = Mode.Order;
    private const int halfWidth = 150;
    private const int halfHeight = 150;

    public int gridCount;
    public int numberCount = 5;
    /// <summary>
    /// 0 means no decoys, 1 adds some blank tiles, and values above 1 fill every free cell with a
    /// blank tile.
    /// </summary>
    public int interfere = 0;
    private bool leftOrRight = false;
    private Camera stageCamera;
    public GameObject gridType;
    private List<GameObject> grids = new List<GameObject>();
    private int diffcult = 0;
    private Text topText;
    private Text bottomText;
    private bool isOver = false;
    private float questionTime;
    private float memoryTime;
    private float curTimer;
    private bool isStartGame = false;
    private bool inRightWait = false;
    private GameTimer gameTimer;

    private int[] answerArray;
    private int curAnswerPos = 0;
    private int wrongCounter = 0;
    /// <summary>
    /// Mistake allowance for a round, set in Init; wrongCounter is compared against it.
    /// </summary>
    private int wrongCount = 3;
    private bool startHideNumber;
    private const float waitTime = 0.3f;

    public bool inMemoryTime { get; private set; }

    public bool IsStart() {
        return isStartGame;
    }

    public bool IsOver() {
        return isOver;
    }

    public GameTimer GetTimer() {
        return gameTimer;
    }

    public InputCtrlMode GetInputCtrlMode()
    {
        return new InputCtrlMode();
    }

    public void SetRight() {

        curAnswerPos++;
        // After the last number, curAnswerPos equals numberCount. inRightWait then holds back the
        // HUD and the mistake check in Update until _Next builds the next round.
        if (curAnswerPos >= numberCount) {
            inRightWait = true;
            topText.text = string.Format("{0}", Lang.Get("CompleteOne"));
            gameTimer.AddScore();
            Invoke("_Next", waitTime);
        } else {
            _ShowFindNumber();
        }
    }

    void _Next() {
        inRightWait = false;
        _CreateNumbers();
    }

    public void SetWrong() {
        wrongCounter++;
    }
    void _ClearNumbers() {
        foreach (GameObject g in grids) {
            Object.DestroyObject(g);
        }
        grids.Clear();
    }

    void _CreateNumbers() {
        _ClearNumbers();

        float gap = 10;
        // halfWidth * 2 / gridCount is integer division. With gridCount 4, len is 65 and the cell
        // step is 75, so column 0 is centred at x = -117.5.
        float len = (halfWidth * 2 / gridCount - gap);
        // taken marks occupied cells; every StageUtils.RandomPick call and the fill loop below
        // read it, so tiles never share a cell.
        bool[] taken = new bool[gridCount * gridCount];
        for (int i = 0; i < numberCount; i++) {
            int pick = StageUtils.RandomPick(taken);
            int x1 = pick % gridCount;
            int y1 = pick / gridCount;
            float x = -halfWidth + x1 * (len + gap) + len / 2;
            float y = halfHeight - y1 * (len + gap) - len / 2;

            GameObject c = Instantiate(gridType);
            c.transform.parent = transform;
            c.transform.position = new Vector3(x, y, 0);
            c.GetComponent<Quad>().width = len;
            c.GetComponent<Quad>().height = len;
            c.GetComponent<BoxCollider2D>().size = new Vector2(len, len);
            c.GetComponent<MemoryGrid>().Init(this);
            // Tile i shows texture i; prompts display the answer index plus one.
            c.GetComponent<MemoryGrid>().SetNumber(i);

            StageUtils.SetLayer(this.leftOrRight, c);
            grids.Add(c);
        }
        if (interfere == 1) {
            //足够的话，放一些数字
            int restCount = gridCount * gridCount - numberCount;
            if (restCount > 0) {
                // Range excludes numberCount, so numberCount 5 gives 2 to 4 decoys, then capped at
                // restCount / 2 + 1. A 3 by 3 board with 4 free cells therefore allows at most 3.
                int createInterfereCount = Random.Range(numberCount / 3 + 1, numberCount);
                createInterfereCount = Mathf.Min(restCount / 2 + 1, createInterfereCount);

                while (createInterfereCount > 0) {
                    createInterfereCount--;
                    int pick = StageUtils.RandomPick(taken);
                    int x1 = pick % gridCount;
                    int y1 = pick / gridCount;
                    float x = -halfWidth + x1 * (len + gap) + len / 2;
                    float y = halfHeight - y1 * (len + gap) - len / 2;

                    GameObject c = Instantiate(gridType);
                    c.transform.parent = transform;
                    c.transform.position = new Vector3(x, y, 0);
                    c.GetComponent<Quad>().width = len;
                    c.GetComponent<Quad>().height = len;
                    c.GetComponent<BoxCollider2D>().size = new Vector2(len, len);
                    c.GetComponent<MemoryGrid>().Init(this);
                    c.GetComponent<MemoryGrid>().Unvisual();

                    StageUtils.SetLayer(this.leftOrRight, c);
                    grids.Add(c);
                }
            }
        } else if (interfere > 1) {

            int count = gridCount * gridCount;
            for (int i = 0; i < count; i++) {
                if (taken[i]) {
                    continue;
                }
                int x1 = i % gridCount;
                int y1 = i / gridCount;

                float x = -halfWidth + x1 * (len + gap) + len / 2;
                float y = halfHeight - y1 * (len + gap) - len / 2;

                GameObject c = Instantiate(gridType);
                c.transform.parent = transform;
                c.transform.position = new Vector3(x, y, 0);
                c.GetComponent<Quad>().width = len;
                c.GetComponent<Quad>().height = len;
                c.GetComponent<BoxCollider2D>().size = new Vector2(len, len);
                c.GetComponent<MemoryGrid>().Init(this);
                c.GetComponent<MemoryGrid>().Unvisual();

                StageUtils.SetLayer(this.leftOrRight, c);
                grids.Add(c);
            }
        }
        curAnswerPos = 0;
        answerArray = new int[numberCount];

        if (mode == Mode.Order) {
            for (int i = 0; i < numberCount; i++) {
                answerArray[i] = i;
            }
        } else if (mode == Mode.Reverse) {
            if (Random.Range(0, 2) == 0) {
                for (int i = 0; i < numberCount; i++) {
                    answerArray[i] = numberCount - i - 1;
                }
            } else {
                for (int i = 0; i < numberCount; i++) {
                    answerArray[i] = i;
                }
            }
        } else if (mode == Mode.Disorder) {
            answerArray = StageUtils.CreateDisorderArray(numberCount);
        }
        inMemoryTime = true;
        // A new round always starts in the memorising phase with mistakes cleared.
        curTimer = memoryTime;
        bottomText.text = Lang.Get("MemoryNumber");
        wrongCounter = 0;
        startHideNumber = false;
        GameMain.inst.HideDesc(leftOrRight);
    }

    private void UpgradeDiffcult(int diffcultAdd) {
        this.diffcult += diffcultAdd;
        if (this.diffcult > 10) {
            this.diffcult = 10;
        }

        // Difficulty is capped at 10. With numberCount 5, memoryTime runs from 1 + 1.5 * 5 = 8.5 s
        // at difficulty 0 to 1 + 0.75 * 5 = 4.75 s at 10, and questionTime from 11 s to 6 s.
        float offset = 1.5f - (diffcult * 0.075f);

        memoryTime = 1 + offset * numberCount;
        float pressOffset = 2f - (diffcult * 0.1f);
        questionTime = 1 + pressOffset * numberCount;
    }
    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer) {
        this.stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;

        GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 320, 350, 140f, 60);

        bottomText.text = Lang.Get("MemoryNumber");
        topText.text = string.Empty;

        gameTimer = timer;
        timer.onUpgrade = UpgradeDiffcult;
        // Score comes from gameTimer.AddScore once per completed round instead of from elapsed
        // time.
        timer.timeAsScore = false;
        UpgradeDiffcult(diffcult);
        // The base allowance is 3 mistakes. Add 1 for interfere 1, or 2 for higher values, and one
        // more of either when numberCount is 7 or more. Add one more outside Order mode. For
        // example, interfere 2 with numberCount 7 in Reverse allows 3 + 2 + 1 + 1 = 7.
        wrongCount = 3;
        if (interfere == 1) {
            wrongCount++;
            if (numberCount >= 7) {
                wrongCount++;
            }
        } else if (interfere > 1) {
            wrongCount += 2;
            if (numberCount >= 7) {
                wrongCount++;
            }
        }
        if (mode != Mode.Order) {
            wrongCount++;
        }
        return this;
    }

    public void StartGame() {
        isStartGame = true;
        // Round creation waits for StartGame because it uses memoryTime and the texts set up in
        // Init.
        _CreateNumbers();
    }

    public void StopGame() {
        isStartGame = false;
    }

    void _ShowFindNumber() {
        // Rich-text tags colour and enlarge the number; the same prompt also appears larger and in
        // red as a 3 s description.
        bottomText.text = Lang.Get("FindNumber") + "  <color=#00FF00FF><size=65>" + (GetReqNumber() + 1).ToString() + "</size></color>";


        //描述
        string strTxt = Lang.Get("FindNumber") + "  <color=#FF0000FF><size=85>" + (GetReqNumber() + 1).ToString() + "</size></color>";

        GameMain.inst.ShowDesc(leftOrRight, strTxt, 3f);
    }

    public int GetReqNumber() {
        // Valid only while curAnswerPos is below numberCount.
        return answerArray[curAnswerPos];
    }

    void Update() {
        if (StageUtils.IsStageStop(this)) {
            return;
        }
        curTimer -= Time.deltaTime;
        if (inMemoryTime) {
            // Hiding starts with 1 s left, matching MemoryGrid.fadeTime, so the numbers finish
            // fading as the phase ends.
            if (curTimer <= 1f && startHideNumber == false) {
                startHideNumber = true;
                foreach (GameObject g in grids) {
                    g.GetComponent<MemoryGrid>().HideNumber();
                }
            }

            if (curTimer < 0f) {
                inMemoryTime = false;
                curTimer = this.questionTime;
                _ShowFindNumber();
            }
            topText.text = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer), Lang.Get("MemoryTime"));
        } else {
            // Timing out in the question phase ends the stage and reveals every numbered tile.
            if (curTimer < 0) {
                isOver = true;
                foreach (GameObject g in grids) {
                    g.GetComponent<MemoryGrid>().ShowAnswer();
                }
            }
            if (inRightWait) {
                return;
            }
            string strWrong = string.Format("{0}<color=red>{1}/{2}</color>", Lang.Get("WrongCount"), this.wrongCounter, this.wrongCount);
            string strTime;
            // The time limit turns red once it drops under 4 s.
            if(curTimer > 3.999f){
                strTime = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
            }else{
                strTime = string.Format("{1}<color=red>{0}</color>", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
            }
            topText.text = strWrong + "  " + strTime;
            // Reaching the mistake allowance ends the stage and stops the game timer.
            if (wrongCounter >= wrongCount) {
                isOver = true;
                gameTimer.Stop();
            }
        }
    }

    public void Respawn() {
        isOver = false;
        gameTimer.Resume();

        // Cancels a pending _Next from a round that has just finished.
        CancelInvoke();
    }
}
