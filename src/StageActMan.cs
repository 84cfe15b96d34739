/*
 * Builds and runs one side's stage of one to three action characters, each paired with a cage.
 * Init creates the characters, shares the three actions among them, maps those actions to input
 * buttons and sets each cage's timeOrder mask; Start later colours the buttons from that mapping.
 * StartGame can begin periodic reshuffling of the timeOrder masks. SetLose stops the timer and
 * marks the round over after a short delay, and Respawn resets everything and cancels any pending
 * over flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageActMan : MonoBehaviour, IStage {

    public Camera stageCamera {get; private set;}
    private bool leftOrRight;
    public bool knifeGenOutOfOrder;
    public bool enableDodage;
    public Color[] leftManColor;
    public Color[] rightManColor;
    public int manCount = 1;
    public GameObject manType;
    public GameObject cageType;
    private GameObject[] mans;
    private GameObject[] cages;
    private bool isOver;

    private Text topText;
    private Text bottomText;
    private GameTimer gameTimer;
    private bool isStartGame;
    private bool tipsShown;

    public void SetLose()
    {
        GameMain.inst.CancalSlowDown();
        gameTimer.Stop();
        // isOver is set half a second later, so for that time the round still counts as running
        // for IsOver checks.
        Invoke("_SetLoseLater", 0.5f);
    }

    void _SetLoseLater()
    {
        isOver = true;
    }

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

    /// <summary>
    /// Per-button slots filled by _SetButton; slots that are never assigned keep their default
    /// value.
    /// </summary>
    ButtonEventDelegate[] buttonClickEvent = new ButtonEventDelegate[3];
    ButtonEventDelegate[] buttonUpEvent = new ButtonEventDelegate[3];
    int[] buttonImageIdx = new int[3];
    Color[] buttonColor = new Color[3];
    public InputCtrlMode GetInputCtrlMode()
    {
        InputCtrlMode mode = new InputCtrlMode();
        // Two buttons only for a single character without dodge, the same condition Start uses to
        // colour the third button.
        if (manCount == 1 && !enableDodage)
        {
            mode.type = InputCtrlType.TwoButton;
        }
        else
        {
            mode.type = InputCtrlType.ThreeButton;
        }
        mode.button0ImageIdx = buttonImageIdx[0];
        mode.button1ImageIdx = buttonImageIdx[1];
        mode.button2ImageIdx = buttonImageIdx[2];
        mode.onButton0Down = buttonClickEvent[0];
        mode.onButton1Down = buttonClickEvent[1];
        mode.onButton2Down = buttonClickEvent[2];
        mode.onButton0Up = buttonUpEvent[0];
        mode.onButton1Up = buttonUpEvent[1];
        mode.onButton2Up = buttonUpEvent[2];
        return mode;
    }

    /// <summary>
    /// act 0 is fall, 1 grab and 2 dodge; the button image index is 2 + act, so a dodge button uses
    /// image 4.
    /// </summary>
    private void _SetButton(int buttonIdx, int manIdx, int act)
    {
        if (act == 0)
        {
            buttonClickEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().FallButtonClick;
            buttonUpEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().FallButtonUp;
        }
        else if (act == 1)
        {
            buttonClickEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().GrabButtonClick;
            buttonUpEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().GrabButtonUp;
        }
        else if (act == 2)
        {
            buttonClickEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().DodgeButtonClick;
            buttonUpEvent[buttonIdx] = mans[manIdx].GetComponent<ActMan>().DodgeButtonUp;
        }
        buttonColor[buttonIdx] = leftOrRight ? leftManColor[manIdx] : rightManColor[manIdx];
        buttonImageIdx[buttonIdx] = 2 + act;
    }

    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
    {
        stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
        gameTimer = timer;

        bottomText.text = string.Empty;
        // Counts above 3 fall back to one character; a count below 1 matches no branch and creates
        // no characters.
        if(manCount>3)
        {
            manCount = 1;
        }

        if (manCount == 1)
        {
            mans = new GameObject[1];
            cages = new GameObject[1];
            Vector3[] positions = new Vector3[] {
            new Vector3(0f, -20, 0f)};
            for (int i = 0; i < 1; ++i)
            {
                mans[i] = GameObject.Instantiate(manType);
                cages[i] = GameObject.Instantiate(cageType);
                mans[i].transform.parent = transform;
                cages[i].transform.parent = transform;
                mans[i].transform.position = positions[i];
                cages[i].transform.position = positions[i];
                mans[i].GetComponent<ActMan>().Init(this, leftOrRight, leftOrRight ? leftManColor[i] : rightManColor[i]);
                // A single character gets fall and grab always and dodge only when enabled, with
                // timeOrder 7, all three bits set.
                cages[i].GetComponent<ActCage>().Init(this, leftOrRight, diffcult, leftOrRight ? leftManColor[i] : rightManColor[i], true, true, enableDodage, 7);

                gameTimer.onUpgrade += cages[i].GetComponent<ActCage>().UpgradeDiffcult;
            }

            _SetButton(0, 0, 0);
            _SetButton(1, 0, 1);
            if (enableDodage)
            {
                _SetButton(2, 0, 2);
            }
        }
        else if (manCount == 2)
        {
            mans = new GameObject[2];
            cages = new GameObject[2];
            Vector3[] positions = new Vector3[] {
                        new Vector3(0f, 30, 0f),
            new Vector3(0f, -120, 0f)};
            for (int i = 0; i < 2; ++i)
            {
                mans[i] = GameObject.Instantiate(manType);
                cages[i] = GameObject.Instantiate(cageType);
                mans[i].transform.parent = transform;
                cages[i].transform.parent = transform;
                mans[i].transform.position = positions[i];
                cages[i].transform.position = positions[i];
                mans[i].GetComponent<ActMan>().Init(this, leftOrRight, leftOrRight ? leftManColor[i] : rightManColor[i]);

                bool[] gens = new bool[3];
                int timeOrder;
                if (i == 0)
                {
                    int buttonIdx = 0;
                    int outOfOrder;
                    // Without dodge the excluded act is always dodge, so the first character gets
                    // fall and grab.
                    if (enableDodage)
                    {
                        outOfOrder = UnityEngine.Random.Range(0, 3);
                    }
                    else
                    {
                        outOfOrder = 2;
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        if (j == outOfOrder)
                        {
                            gens[j] = false;
                        }
                        else
                        {
                            gens[j] = true;
                            // Buttons are assigned in act order; with dodge enabled and outOfOrder
                            // 1 the first character gets fall on button 0 and dodge on button 1.
                            _SetButton(buttonIdx, i, j);
                            ++buttonIdx;
                        }
                    }
                    timeOrder = 3;
                }
                else
                {
                    // The second character gets one random act on button 2, and the masks 3 and 4
                    // split the three bits between the two cages.
                    int gen = UnityEngine.Random.Range(0, enableDodage?3:2);
                    for (int j = 0; j < 3; ++j)
                    {
                        if (j == gen)
                        {
                            gens[j] = true;
                            _SetButton(2, i, j);
                        }
                        else
                        {
                            gens[j] = false;
                        }
                    }
                    timeOrder = 4;
                }

                cages[i].GetComponent<ActCage>().Init(this, leftOrRight, diffcult, leftOrRight ? leftManColor[i] : rightManColor[i], gens[0], gens[1], gens[2], timeOrder);

                gameTimer.onUpgrade += cages[i].GetComponent<ActCage>().UpgradeDiffcult;
            }
        }
        else if (manCount == 3)
        {
            mans = new GameObject[3];
            cages = new GameObject[3];
            Vector3[] positions = new Vector3[] {
            new Vector3(0f, 60, 0f),
            new Vector3(0f, -45, 0f),
            new Vector3(0f, -155, 0f),
            };
            for (int i = 0; i < 3; ++i)
            {
                mans[i] = GameObject.Instantiate(manType);
                cages[i] = GameObject.Instantiate(cageType);
                mans[i].transform.parent = transform;
                cages[i].transform.parent = transform;
                mans[i].transform.position = positions[i];
                cages[i].transform.position = positions[i];
                mans[i].GetComponent<ActMan>().Init(this, leftOrRight, leftOrRight ? leftManColor[i] : rightManColor[i]);

                bool[] gens = new bool[3];
                // Masks are 1, 2 and 4, one bit per character, and each character's single random
                // act is bound to button i.
                var timeOrder = 1 << i;
                var gen = UnityEngine.Random.Range(0, enableDodage ? 3 : 2);
                _SetButton(i, i, gen);
                gens[gen] = true;

                cages[i].GetComponent<ActCage>().Init(this, leftOrRight, diffcult, leftOrRight ? leftManColor[i] : rightManColor[i], gens[0], gens[1], gens[2], timeOrder);

                gameTimer.onUpgrade += cages[i].GetComponent<ActCage>().UpgradeDiffcult;
            }
        }

        GameStageBorder.SetCameraSizeFixSize(ca, 310, 330);

        return this;
    }

    public void StartGame()
    {
        if (knifeGenOutOfOrder)
        {
            if (manCount > 1)
            {
                // Reshuffles every three cage generation periods, first at 1.05 times that; a
                // genDuration of 2 gives the first reshuffle at 6.3 s, then every 6 s.
                // CancelInvoke stops a repeated StartGame from stacking schedules.
                var duration = cages[0].GetComponent<ActCage>().genDuration * 3f;
                CancelInvoke("_ResetTimeOrder");
                InvokeRepeating("_ResetTimeOrder", duration * 1.05f, duration);
            }
        }

        isStartGame = true;
        if (manCount == 1)
        {
            if (!tipsShown)
            {
                StageUtils.ShowTips(this, leftOrRight);
            }
        }
        // Set after the check so tips appear only on the first start of a single-character stage.
        tipsShown = true;
    }

    public void StopGame()
    {
        isStartGame = false;
    }

    // Use this for initialization
    void Start()
    {
        var ic = GameMain.inst.inputCtrl;
        // Relies on Init having filled buttonColor first.
        ic.GetButton(leftOrRight, 0).GetComponent<Image>().color = buttonColor[0];
        ic.GetButton(leftOrRight, 1).GetComponent<Image>().color = buttonColor[1];
        if (enableDodage || manCount > 1)
        {
            ic.GetButton(leftOrRight, 2).GetComponent<Image>().color = buttonColor[2];
        }
    }

    void _ResetTimeOrder()
    {
        // Two characters: one random bit goes to the second character and the other two to the
        // first, keeping the 2/1 split from Init. For example, outOfOrder 1 gives order1 2 and order0
        // 5.
        if (manCount == 2)
        {
            int outOfOrder = UnityEngine.Random.Range(0, 3);
            var order1 = 1 << outOfOrder;
            var order0 = 7 & ~order1;
            cages[0].GetComponent<ActCage>().timeOrder = order0;
            cages[1].GetComponent<ActCage>().timeOrder = order1;
        }
        else
        {
            // Three characters: each cage gets a distinct bit through a random rotation, for
            // example order0 2 in the first branch gives masks 4, 1 and 2.
            int order0 = UnityEngine.Random.Range(0, 3);
            int order1, order2;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                order1 = (order0 + 1) % 3;
                order2 = (order0 + 2) % 3;
            }
            else
            {
                order2 = (order0 + 1) % 3;
                order1 = (order0 + 2) % 3;
            }
            cages[0].GetComponent<ActCage>().timeOrder = 1 << order0;
            cages[1].GetComponent<ActCage>().timeOrder = 1 << order1;
            cages[2].GetComponent<ActCage>().timeOrder = 1 << order2;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Respawn()
    {
        for (int i = 0; i < manCount; ++i)
        {
            mans[i].GetComponent<ActMan>().Respawn();
            cages[i].GetComponent<ActCage>().Respawn();
        }
        isOver = false;

        // Drops a pending delayed over flag so a loss just before respawn does not end the new
        // round.
        CancelInvoke("_SetLoseLater");
        gameTimer.Resume();
    }
}
