/*
 * Plays a three-way hand game in which each hand type beats one of the other two. FingerGuess is
 * one hand sprite: while spinning, Update steps through the three types, and IsOppWin settles a
 * duel against another hand. StageFingerGuess places count opponent hands, turned upside down,
 * above count player hands, then runs rounds: opponent hands spin briefly while the player's
 * current hand spins until one of the three buttons fixes its type. Each pick is tested against
 * the opponent hand at the same index. A win moves on to the next hand or, after the last one,
 * starts a new round 0.5 s later. A loss calls SetLose, and the stage also ends when the round
 * countdown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerGuess : MonoBehaviour
{
    [HideInInspector]
    public int fingerType; //0 1 2

    /// <summary>
    /// Indexed by fingerType, so it needs one sprite for each of the types 0, 1 and 2.
    /// </summary>
    public Sprite[] m_Sprites;
    float animTime;
    float animTimer;
    bool hitBack;
    Vector3 hitBackDst;

    bool inRandom;
    float randomTimer;

    /// <summary>
    /// Called on the opponent hand with the player's hand as argument; true means the argument
    /// wins: 0 beats 2, 2 beats 1 and 1 beats 0. If this hand is still spinning it stops on (opp +
    /// 1) % 3 and returns false. Example: the player picks 0, this hand becomes 1, and no rule
    /// pairs 0 with 1.
    /// </summary>
    public bool IsOppWin(FingerGuess opp)
    {
        if (inRandom)
        {
            inRandom = false;
            fingerType = (opp.fingerType + 1) % 3;
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            renderer.sprite = m_Sprites[fingerType];
            return false;
        }

        if (opp.fingerType == 0 && fingerType == 2) //toufa--jiandao
        {
            return true;
        }
        if (opp.fingerType == 2 && fingerType == 1) //jiandao--shizi
        {
            return true;
        }
        if (opp.fingerType == 1 && fingerType == 0) //shizi--toufa
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fixes the hand to the given type and ends any spin, which is how a button press stops the
    /// 1000 s spin started for the player.
    /// </summary>
    public void SetFinger(int f)
    {
        fingerType = f;
        GetComponent<SpriteRenderer>().sprite = m_Sprites[fingerType];
        inRandom = false;
    }

    public void SetColor(bool win)
    {
        GetComponent<SpriteRenderer>().color = win ? Color.green : Color.red;
    }

    public void OnGameStop()
    {
        if (inRandom)
        {
            inRandom = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        fingerType = Random.Range(0, 3);
        GetComponent<SpriteRenderer>().sprite = m_Sprites[fingerType];
    }

    /// <summary>
    /// Starts a spin that changes type every 0.07 to 0.14 s and stops on its own after the given
    /// time.
    /// </summary>
    public void StartRandom(float time)
    {
        inRandom = true;
        animTime = UnityEngine.Random.Range(0.07f, 0.14f);
        animTimer = animTime;
        randomTimer = time;
    }

    // Update is called once per frame
    void Update()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (inRandom)
        {
            animTimer -= Time.deltaTime;
            if (animTimer < 0)
            {
                fingerType = (fingerType + 1) % 3;
                animTimer += animTime;
            }
            renderer.sprite = m_Sprites[fingerType];
            randomTimer -= Time.deltaTime;
            if (randomTimer < 0)
            {
                inRandom = false;
            }
        }
    }
}

public class StageFingerGuess : MonoBehaviour, IStage, ISetLose
{
    bool leftOrRight;
    Camera stageCamera;
    public int count;
    int diffcult;
    Text topText;
    Text bottomText;
    public GameObject fingerGuessType;
    bool isOver;
    bool isStartGame;
    GameObject[] oppFinger;
    GameObject[] myFinger;
    public TextMesh timerText;
    float roundTimer;
    float roundTime;
    GameTimer gameTimer;
    int myCurFinger;
    /// <summary>
    /// Set while waiting for _NewRound; Update shows the frozen countdown and the buttons ignore
    /// input.
    /// </summary>
    bool newRoundDelay;

    /// <summary>
    /// Stops scoring at once but reports the stage as over only 0.25 s later through _SetLoseLater.
    /// </summary>
    public void SetLose()
    {
        gameTimer.Stop();
        Invoke("_SetLoseLater", 0.25f);
    }

    void _SetLoseLater()
    {
        isOver = true;
    }

    public bool IsStart()
    {
        return isStartGame;
    }

    public GameTimer GetTimer()
    {
        return gameTimer;
    }

    public bool IsOver()
    {
        return isOver;
    }

    /// <summary>
    /// Lays the hands out 80 units apart, centred on x = 0: count 3 gives x = -80, 0 and 80. The
    /// difficulty is applied before the upgrade hook is set, so roundTime is ready for the first
    /// round.
    /// </summary>
    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
    {
        this.stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
        GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 250, 300, 200, 200);
        StageUtils.SetLayer(leftOrRight, timerText.gameObject);
        bottomText.text = string.Empty;
        oppFinger = new GameObject[count];
        myFinger = new GameObject[count];
        float spacing = 80;
        float startPos = -(count - 1) * spacing / 2;
        for (int i = 0; i < count; i++)
        {
            oppFinger[i] = GameObject.Instantiate(fingerGuessType);
            StageUtils.SetLayer(leftOrRight, oppFinger[i]);
            oppFinger[i].transform.parent = transform;
            oppFinger[i].transform.position = new Vector3(startPos + i * spacing, 102.5f, 0);
            oppFinger[i].transform.eulerAngles = new Vector3(0, 0, 180);
            myFinger[i] = GameObject.Instantiate(fingerGuessType);
            StageUtils.SetLayer(leftOrRight, myFinger[i]);
            myFinger[i].transform.parent = transform;
            myFinger[i].transform.position = new Vector3(startPos + i * spacing, -57.5f, 0);
        }
        this.gameTimer = timer;
        UpgradeDiffcult(diffcult);
        timer.onUpgrade = new DiffcultUpgradeDelegate(this.UpgradeDiffcult);
        return this;
    }

    /// <summary>
    /// Round length shrinks with difficulty and grows with count: count 2 at difficulty 10 gives 7
    /// - 3.5 = 3.5 s. A count other than 1, 2 or 3 leaves roundTime unchanged.
    /// </summary>
    void UpgradeDiffcult(int diffcultAdd)
    {
        this.diffcult += diffcultAdd;
        if (this.diffcult > 10)
        {
            this.diffcult = 10;
        }

        if (count == 1)
        {
            roundTime = 6 - this.diffcult * 0.3f;
        }
        else if (count == 2)
        {
            roundTime = 7 - this.diffcult * 0.35f;
        }

        if (count == 3)
        {
            roundTime = 8 - this.diffcult * 0.4f;
        }
    }

    /// <summary>
    /// Restarts the countdown, spins every opponent hand for 0.4 to 0.6 s and shows only the first
    /// player hand, spinning until a button fixes it.
    /// </summary>
    void _NewRound()
    {
        roundTimer = roundTime;
        for (int i = 0; i < count; i++)
        {
            oppFinger[i].GetComponent<FingerGuess>().StartRandom(Random.Range(0.4f, 0.6f));
        }
        myCurFinger = 0;
        myFinger[0].GetComponent<FingerGuess>().StartRandom(1000);
        for (int i = 1; i < count; ++i)
        {
            myFinger[i].SetActive(false);
        }
        newRoundDelay = false;
    }

    /// <summary>
    /// Tests the player's current hand against the opponent hand at the same index and colours it
    /// green or red.
    /// </summary>
    void _WinTest(int fingerType)
    {
        myFinger[myCurFinger].GetComponent<FingerGuess>().SetFinger(fingerType);
        bool isWin = oppFinger[myCurFinger].GetComponent<FingerGuess>().IsOppWin(myFinger[myCurFinger].GetComponent<FingerGuess>());
        myFinger[myCurFinger].GetComponent<FingerGuess>().SetColor(isWin);
        if (isWin)
        {
            SoundCtrl.instance.PlayRight();
            if (myCurFinger == count - 1)
            {
                // Pauses the countdown and the buttons for the 0.5 s before the next round starts.
                newRoundDelay = true;
                Invoke("_NewRound", 0.5f);
            } else {
                myCurFinger++;
                myFinger[myCurFinger].GetComponent<FingerGuess>().StartRandom(1000);
                myFinger[myCurFinger].SetActive(true);
            }
        } else {
            SoundCtrl.instance.PlayWrong();
            SetLose();
        }
    }

    public void StartGame()
    {
        isStartGame = true;
        _NewRound();
    }

    /// <summary>
    /// Stops every spinning hand so the board freezes on the types showing now.
    /// </summary>
    public void StopGame()
    {
        isStartGame = false;
        for (int i = 0; i < count; i++)
        {
            myFinger[i].GetComponent<FingerGuess>().OnGameStop();
            oppFinger[i].GetComponent<FingerGuess>().OnGameStop();
        }
    }

    /// <summary>
    /// Button 1 calls _OnButton2 and button 2 calls _OnButton1, so button 1 plays type 2 and button
    /// 2 plays type 1.
    /// </summary>
    public InputCtrlMode GetInputCtrlMode()
    {
        return new InputCtrlMode
        {
            type = InputCtrlType.ThreeButton,
            button0ImageIdx = 11,
            button1ImageIdx = 13,
            button2ImageIdx = 12,
            onButton0Down = _OnButton0,
            onButton1Down = _OnButton2,
            onButton2Down = _OnButton1
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (StageUtils.IsStageStop(this))
        {
            return;
        }

        if (newRoundDelay) {
            timerText.text = roundTimer.ToString("f1");
            return;
        }

        // Running out of round time ends the stage but does not stop the GameTimer, unlike
        // SetLose.
        roundTimer -= Time.deltaTime;
        if (roundTimer < 0)
        {
            isOver = true;
        }
        timerText.text = roundTimer.ToString("f1");
    }

    void _OnButton0()
    {
        if (StageUtils.IsStageStop(this) || newRoundDelay)
        {
            return;
        }
        _WinTest(0);
    }

    void _OnButton1()
    {
        if (StageUtils.IsStageStop(this) || newRoundDelay)
        {
            return;
        }
        _WinTest(1);
    }

    void _OnButton2()
    {
        if (StageUtils.IsStageStop(this) || newRoundDelay)
        {
            return;
        }
        _WinTest(2);
    }

    /// <summary>
    /// Clears the end state and resumes scoring; CancelInvoke drops any pending _NewRound or
    /// _SetLoseLater call.
    /// </summary>
    public void Respawn()
    {
        isOver = false;
        gameTimer.Resume();
        CancelInvoke();
    }

}
