/*
 * Runs a find-the-odd-tile stage: it fills a fixed area with square tiles, gives one tile the
 * "diff" texture and the rest the matching "normal" texture, and rebuilds the board after each
 * correct pick. Init must run before StartGame, because it picks the easy or hard texture sets,
 * hooks UpgradeDiffcult to the GameTimer, sets the starting column count and computes
 * questionTime. A correct pick (SetRight) scores, hides the other tiles and rebuilds after
 * waitTime through _Next, which also adds a column up to gridCount. Update counts down curTimer
 * and ends the stage when it runs out or when wrong picks reach wrongCount.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageFindDiff : MonoBehaviour, IStage
{
    const int halfWidth = 150;
    const int halfHeight = 170;
    const float waitTime = 0.3f;

    /// <summary>
    /// Every tile of the current board; _ClearGrids destroys them before each rebuild.
    /// </summary>
    LinkedList<GameObject> grids = new LinkedList<GameObject>();
    bool leftOrRight;
    Camera stageCamera;
    public bool hardMode;
    public int gridCount;
    /// <summary>
    /// Columns on the current board; it starts at gridCount minus 2 (at least 8) and grows by one
    /// per correct pick until it reaches gridCount.
    /// </summary>
    int curGridCount;
    int lastQuestionIdx = -1;
    public GameObject gridType;
    public Texture[] texNormalEasy;
    public Texture[] texDiffEasy;
    public Texture[] texNormalHard;
    public Texture[] texDiffHard;

    /// <summary>
    /// Wrong picks allowed on one board; Update ends the stage once wrongCounter reaches it.
    /// </summary>
    int wrongCount = 3;

    /// <summary>
    /// The tile holding the diff texture, kept so SetRight can leave it visible and Update can
    /// reveal it with ShowColor on timeout.
    /// </summary>
    FindDiffGrid diffOne;
    Texture[] texNormal;
    Texture[] texDiff;

    int diffcult;
    Text topText;
    Text bottomText;
    bool isOver;
    float questionTime;
    float curTimer;
    bool isStartGame;
    /// <summary>
    /// True during the waitTime pause between a correct pick and the next board; it blocks a second
    /// score and freezes the top text.
    /// </summary>
    bool inRightWait;

    GameTimer gameTimer;
    int wrongCounter;

    // implement IStage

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
        return new InputCtrlMode();
    }

    /// <summary>
    /// Scores the current board, hides every tile but the odd one and schedules _Next after
    /// waitTime. Example: with curGridCount 8 and gridCount 10 the next board has 9 columns.
    /// </summary>
    public void SetRight()
    {
        // The odd tile tapped again in the pause has already scored.
        if (inRightWait)
            return;
        if (curGridCount < gridCount)
        {
            curGridCount++;
        }
        inRightWait = true;
        curTimer = StageUtils.CalcNextTime(curTimer, questionTime + waitTime);
        gameTimer.AddScore();
        topText.text = string.Format("{0}", Lang.Get("CompleteOne"));
        Invoke("_Next", waitTime);
        foreach (var g in grids)
        {
            if (diffOne.gameObject != g)
            {
                g.SetActive(false);
            }
        }
    }

    void _Next()
    {
        inRightWait = false;
        _CreateGrids();
    }

    public void SetWrong()
    {
        wrongCounter++;
    }

    /// <summary>
    /// Destroys every tile object and empties the list so the next board starts from nothing.
    /// </summary>
    void _ClearGrids()
    {
        foreach (var grid in grids)
        {
            GameObject.DestroyObject(grid);
        }
        grids.Clear();
    }

    /// <summary>
    /// Lays out curGridCount columns across 300 units and as many square rows as fit in 340 units,
    /// with a 2-unit gap. Integer division truncates the width: for 8 columns 300/8 = 37, minus 2
    /// gives width 35, and rows = (int)(340/37) = 9, so 72 tiles. The question index is re-rolled
    /// only once when it repeats the last board, so a repeat is still possible. Resets the
    /// wrong-pick count for the new board.
    /// </summary>
    void _CreateGrids()
    {
        _ClearGrids();
        float space = 2;
        float width = halfWidth * 2 / curGridCount - space;
        int rowCount = (int)(halfHeight * 2.0f / (width + space));
        int diffColumn = UnityEngine.Random.Range(0, curGridCount);
        int diffRow = UnityEngine.Random.Range(0, rowCount);
        int questionIdx = UnityEngine.Random.Range(0, texDiff.Length);
        if (questionIdx == lastQuestionIdx)
        {
            questionIdx = UnityEngine.Random.Range(0, texDiff.Length);
        }
        for (int h = 0; h < rowCount; h++)
        {
            for (int i = 0; i < curGridCount; i++)
            {
                // Tile centres: column 0 of a width-35 board sits at x = -150 + 17.5 = -132.5, and
                // each later column adds 37.
                float xOffset = -halfWidth + i * (width + space) + width / 2;
                float yOffset = halfHeight - h * (width + space) - width / 2;
                var grid = GameObject.Instantiate(gridType);
                grid.transform.parent = transform;
                grid.transform.position = new Vector3(xOffset, yOffset, 0);
                grid.GetComponent<Quad>().width = width;
                grid.GetComponent<Quad>().height = width;
                grid.GetComponent<BoxCollider2D>().size = new Vector2(width, width);
                if (diffRow == h && diffColumn == i)
                {
                    grid.GetComponent<FindDiffGrid>().Init(this, true);
                    grid.GetComponent<Quad>().material.mainTexture = texDiff[questionIdx];
                    diffOne = grid.GetComponent<FindDiffGrid>();
                } else {
                    grid.GetComponent<FindDiffGrid>().Init(this, false);
                    grid.GetComponent<Quad>().material.mainTexture = texNormal[questionIdx];
                }
                StageUtils.SetLayer(leftOrRight, grid);
                grids.AddLast(grid);
            }
        }
        lastQuestionIdx = questionIdx;
        wrongCounter = 0;
    }

    /// <summary>
    /// Clamps the running timer to the old questionTime, adds to difficulty (capped at 10) and
    /// recomputes questionTime. The conditional binds as hardMode ? 15 : (10 - diffcult * 0.5), so
    /// hard mode starts every board at 15 s. Example: easy, difficulty 4 and 9 columns gives 8 + 2
    /// = 10 s.
    /// </summary>
    void UpgradeDiffcult(int diffcultAdd)
    {
        if (curTimer > questionTime)
        {
            curTimer = questionTime;
        }
        this.diffcult += diffcultAdd;
        if (this.diffcult > 10)
        {
            this.diffcult = 10;
        }

        // Raises the column ceiling, up to 10, only when the timer's GetStar reports 1 or 2.
        if (gameTimer.GetStar() == 1 || gameTimer.GetStar() == 2)
        {
            if (gridCount < 10)
            {
                gridCount++;
            }
        }

        questionTime = hardMode ? 15 : 10 - this.diffcult * 0.5f;
        if (curGridCount >= 10)
        {
            questionTime += hardMode ? 9 : 4;
        }
        else if (curGridCount >= 9)
        {
            questionTime += hardMode ? 4 : 2;
        }
        else if (curGridCount >= 8)
        {
            questionTime += hardMode ? 2 : 0;
        }
    }

    /// <summary>
    /// Sets the starting column count before UpgradeDiffcult so the bonus time for 8 or more
    /// columns applies to the first board. Example: gridCount 9 gives 7, which is raised to 8.
    /// </summary>
    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
    {
        this.stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
        GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 310, 350, 140, 60);

        wrongCount = 3;

        if (!hardMode)
        {
            texDiff = texDiffEasy;
            texNormal = texNormalEasy;
        } else {
            texDiff = texDiffHard;
            texNormal = texNormalHard;
        }
        topText.text = string.Empty;
        gameTimer = timer;
        timer.onUpgrade = new DiffcultUpgradeDelegate(this.UpgradeDiffcult);
        timer.timeAsScore = false;
        curGridCount = gridCount - 2;
        if (curGridCount < 8)
        {
            curGridCount = 8;
        }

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

    void Update()
    {
        if (StageUtils.IsStageStop(this))
        {
            return;
        }

        // Timeout does not return early, so the top text is still refreshed on that frame.
        curTimer -= Time.deltaTime;
        if (curTimer < 0)
        {
            isOver = true;
            diffOne.ShowColor();
        }

        if (inRightWait)
        {
            return;
        }
        var wrongText = string.Format("{0}<color=red>{1}/{2}</color>", Lang.Get("WrongCount"), wrongCounter, wrongCount);
        string timeText;
        // The remaining time turns red once it drops below 4 s.
        if (curTimer > 3.999f)
        {
            timeText = string.Format("{1}{0}", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
        } else {
            timeText = string.Format("{1}<color=red>{0}</color>", StageUtils.TimeToStr(curTimer), Lang.Get("TimeLimit"));
        }
        topText.text = wrongText + "  " + timeText;
        if (wrongCounter >= wrongCount)
        {
            isOver = true;
            gameTimer.Stop();
        }
    }

    /// <summary>
    /// Clears the end state, resumes scoring and refills the board timer; CancelInvoke drops any
    /// scheduled _Next call.
    /// </summary>
    public void Respawn()
    {
        isOver = false;
        gameTimer.Resume();
        curTimer = questionTime;
        CancelInvoke();
    }
}
