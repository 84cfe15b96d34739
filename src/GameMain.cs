/*
 * Runs one round of the split-screen Game scene. Start reads the mode and level index from
 * PlayerPrefs and builds that mode's LevelInfo. It then places the two stage prefabs on the left
 * and right halves of the screen, gives each its own GameTimer and wires the input. Update starts
 * both stages on the first frame, then drives input and timers every frame until either stage is
 * over. At that point _EndRound stops both sides, scores the round, saves records and stats, and
 * shows the result panel. A continue, whether kept, bought or earned by video, respawns both
 * stages inside the same round. Pause, slow-down and the side descriptions are counted in unscaled
 * time, so they keep running whatever Time.timeScale is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The Game scene's controller: loads the level of the chosen mode, builds both stages with a
/// timer each, routes input to them, and on the end of the round writes what the game keeps.
/// Continue, slow-down, pause and the result buttons are its public handlers.
/// </summary>
public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so that MenuMain's static rewarded-video callback can reach the running round.
    /// </summary>
    public static GameMain inst;

    public Camera leftCamera;
    public Camera rightCamera;
    public Text leftTopText;
    public Text rightTopText;
    public Text leftBottomText;
    public Text rightBottomText;
    public Text leftTimeText;
    public Text rightTimeText;
    public Text leftDescText;
    public Text rightDescText;
    public Transform leftButtonPos;
    public Transform rightButtonPos;
    public GameObject buttonType;
    public Sprite[] ButtonImage = new Sprite[14];
    /// <summary>
    /// Created along with the object; its Init runs in Start before any input is routed.
    /// </summary>
    public InputCtrl inputCtrl = new InputCtrl();
    public GameObject leftStageGO;
    public GameObject rightStageGO;
    /// <summary>
    /// When set, the slow-down tip is hidden at start and OnClickSlowDown does nothing.
    /// </summary>
    public bool disableslowDown;

    public GameObject resultPanel;
    public Text resultText;
    public Text scoreText;
    public Text starText;
    public SlowDownTips slowDownTips;
    public InGameGiftWindow giftWindow;
    public FirstWindow firstWindow;

    LevelMode mode;
    int levelIdx;
    LevelInfo info;
    IStage leftStage;
    IStage rightStage;
    GameTimer leftTimer;
    GameTimer rightTimer;
    bool started;
    bool over;
    bool paused;
    /// <summary>
    /// Seconds of slow-down left in unscaled time; 0 means no slow-down is running.
    /// </summary>
    float slowDownLeft;
    /// <summary>
    /// Seconds left before each description hides itself: index 0 is the left side and index 1 is
    /// the right.
    /// </summary>
    float[] descLeft = new float[2];
    // What the first end of the round wrote to Stat, so a continued round only adds to it.
    bool statWritten;
    /// <summary>
    /// Whether any end of this round has already been written to Stat as a win.
    /// </summary>
    bool statWin;
    /// <summary>
    /// The total time passed to Stat at the last write, so the next write can add only the
    /// difference.
    /// </summary>
    float statTime;

    void Awake()
    {
        inst = this;
        // Retry and Next reload this scene without touching timeScale, so any pause or slow-down
        // left over from the last round is undone here.
        Time.timeScale = 1;
        Lang.Init();
        // Level definitions are loaded in Awake because Start needs them in _LoadLevelInfo.
        LevelDefine.Load();
    }

    void Start()
    {
        // The menu writes these keys before loading this scene. Missing keys give 0, which is
        // Level mode, level 0.
        mode = (LevelMode)PlayerPrefs.GetInt("LevelMode", 0);
        levelIdx = PlayerPrefs.GetInt("CurrentLevel", 0);
        info = _LoadLevelInfo();

        // Viewport rects split the screen: x from 0 to 0.5 for the left camera and 0.5 to 1 for
        // the right.
        leftCamera.rect = new Rect(0, 0, 0.5f, 1);
        rightCamera.rect = new Rect(0.5f, 0, 0.5f, 1);

        // Both stage objects are set before either Init, since a stage may look at the other.
        leftStageGO = Instantiate(info.leftType);
        rightStageGO = Instantiate(info.rightType);
        leftStage = leftStageGO.GetComponent<IStage>();
        rightStage = rightStageGO.GetComponent<IStage>();
        leftTimer = new GameTimer(info.time);
        rightTimer = new GameTimer(info.time);
        // The first argument is true for the left stage and false for the right.
        leftStage.Init(true, leftCamera, leftTopText, leftBottomText, info.leftDiffcult, leftTimer);
        rightStage.Init(false, rightCamera, rightTopText, rightBottomText, info.rightDiffcult, rightTimer);
        inputCtrl.Init();
        // Input is wired only after both stages are initialised, since it is applied to both at
        // once.
        inputCtrl.ApplyInputCtrlMode(leftStage, rightStage, info.leftInnerDisorder, info.rightInnerDisorder, info.inputLayout);

        resultPanel.SetActive(false);
        giftWindow.gameObject.SetActive(false);
        slowDownTips.gameObject.SetActive(!disableslowDown);
        firstWindow.Show();
        if (AlralioAppTool.ads != null)
            AlralioAppTool.ads.PrepareInterstitial();
    }

    /// <summary>
    /// Challenge modes get a fresh LevelInfo with Config.challengeTime and a stage drawn separately
    /// for each side; difficulties stay 0 and the layout stays Normal. Achievement mode treats
    /// levelIdx as the achievement's index, Free reads the saved free level, and any other mode
    /// loads the level by index.
    /// </summary>
    LevelInfo _LoadLevelInfo()
    {
        if (mode == LevelMode.Challenge || mode == LevelMode.HardChallenge)
        {
            LevelInfo challenge = new LevelInfo();
            challenge.time = Config.challengeTime;
            challenge.leftType = mode == LevelMode.Challenge ? LevelDefine.ChallengeRandom() : LevelDefine.HardChallengeRandom();
            challenge.rightType = mode == LevelMode.Challenge ? LevelDefine.ChallengeRandom() : LevelDefine.HardChallengeRandom();
            return challenge;
        }
        if (mode == LevelMode.Ach)
            return LevelDefine.LoadLevelInfo_Achivement(levelIdx);
        if (mode == LevelMode.Free)
            return FreeLevelRecord.LoadFreeLevel();
        if (mode == LevelMode.NoAdTest)
            return LevelDefine.LoadLevelInfo_NoAdTest();
        return LevelDefine.LoadLevelInfo_LevelMode(levelIdx);
    }

    /// <summary>The name the round is kept under in Stat and analytics ("L&lt;n&gt;" and "A&lt;n&gt;" are the level and achievement levels).</summary>
    string _LevelName()
    {
        // For example, level 5 gives "L5", achievement index 2 gives "A2", and Challenge gives
        // "Challenge".
        if (mode == LevelMode.Level)
            return "L" + levelIdx;
        if (mode == LevelMode.Ach)
            return "A" + levelIdx;
        return mode.ToString();
    }

    void Update()
    {
        // Unscaled time lets descriptions expire during a pause (timeScale 0) and after the same
        // real time during a slow-down.
        for (int i = 0; i < 2; i++)
        {
            if (descLeft[i] > 0)
            {
                descLeft[i] -= Time.unscaledDeltaTime;
                if (descLeft[i] <= 0)
                    HideDesc(i == 0);
            }
        }
        // If the slow-down runs out during a pause, CancalSlowDown leaves timeScale at 0, and
        // OnClickResume then restores 1.
        if (slowDownLeft > 0)
        {
            slowDownLeft -= Time.unscaledDeltaTime;
            if (slowDownLeft <= 0)
                CancalSlowDown();
        }
        if (!started)
        {
            // The stages start one frame after their Init, once their own Start has run.
            started = true;
            leftStage.StartGame();
            rightStage.StartGame();
            SoundCtrl.instance.PlayBGM();
            if (AlralioAppTool.analysis != null)
                AlralioAppTool.analysis.StartLevel(_LevelName());
            return;
        }
        // Input and timers freeze here, while the description and slow-down countdowns above keep
        // running.
        if (over || paused)
            return;

        inputCtrl.OnUpdate();
        leftTimer.OnUpdate();
        rightTimer.OnUpdate();
        leftTimeText.text = leftTimer.timerStr;
        rightTimeText.text = rightTimer.timerStr;

        // Either side ending ends the round for both.
        if (leftStage.IsOver() || rightStage.IsOver())
            _EndRound();
    }

    void _EndRound()
    {
        // Set first so Update stops driving the round and the continue handlers accept clicks.
        over = true;
        leftStage.StopGame();
        rightStage.StopGame();
        leftTimer.Stop();
        rightTimer.Stop();
        // The result panel is shown at normal speed.
        CancalSlowDown();

        // Stars are the weaker side's count (3 and 1 give 1), the score is the sum of both sides,
        // and a win needs both sides to win.
        int star = Mathf.Min(leftTimer.GetStar(), rightTimer.GetStar());
        int score = leftTimer.GetScore() + rightTimer.GetScore();
        bool win = leftTimer.IsWin() && rightTimer.IsWin();
        if (win)
            SoundCtrl.instance.PlayWin();
        else
            SoundCtrl.instance.PlayLose();

        _SaveRecord(star, score);
        // The longer of the two timers' totals counts as the round's time.
        _SaveStat(win, Mathf.Max(leftTimer.totalTime, rightTimer.totalTime));
        // Achievements are read from Stat, so this must come after _SaveStat.
        Achivement.GetAchivementFromStat();
        if (AlralioAppTool.analysis != null)
        {
            if (win)
                AlralioAppTool.analysis.FinishLevel(_LevelName());
            else
                AlralioAppTool.analysis.FailLevel(_LevelName());
        }

        resultPanel.SetActive(true);
        resultText.text = Lang.Get(win ? "UI_Win" : "UI_Lose");
        scoreText.text = score.ToString();
        starText.text = star.ToString();
        if (AlralioAppTool.ads != null)
            AlralioAppTool.ads.ShowInterstitial();
    }

    /// <summary>Keeps the best star and score of the round under the mode's own keys.</summary>
    void _SaveRecord(int star, int score)
    {
        if (mode == LevelMode.Level)
        {
            // LevelPass holds one digit per level and is padded with '0' to the level count so
            // levelIdx is in range. For example, level 3 with 2 stars and a stored '0' at index 3
            // becomes '2'.
            string pass = PlayerPrefs.GetString("LevelPass", "").PadRight(LevelDefine.levelModeLevelCount, '0');
            if (star > pass[levelIdx] - '0')
                PlayerPrefs.SetString("LevelPass", pass.Substring(0, levelIdx) + star + pass.Substring(levelIdx + 1));
            _KeepBest("LevelRecord_" + levelIdx, score);
        }
        else if (mode == LevelMode.Challenge)
            _KeepBest("ChallengeScore", score);
        else if (mode == LevelMode.HardChallenge)
            _KeepBest("ChallengeHardScore", score);
        else if (mode == LevelMode.NoAdTest)
        {
            // OnClickNoAdTest in the menu checks this best star against 3.
            _KeepBest("BuyNoAdTestStar", star);
            _KeepBest("BuyNoAdTestRecord", score);
        }
        else if (mode == LevelMode.Ach)
        {
            bool unlock;
            int oldStar, oldScore;
            // The achievement's record key is its enum name; index 1 gives "BallCrash".
            string type = ((AchivementType)levelIdx).ToString();
            Achivement.GetInfo(type, out unlock, out oldStar, out oldScore);
            Achivement.SetInfo(type, Mathf.Max(star, oldStar), Mathf.Max(score, oldScore));
        }
        else if (mode == LevelMode.Free)
        {
            int oldStar, oldScore;
            FreeLevelRecord.GetRecord(info, out oldStar, out oldScore);
            FreeLevelRecord.SaveRecord(info, Mathf.Max(star, oldStar), Mathf.Max(score, oldScore));
        }
    }

    void _KeepBest(string key, int value)
    {
        // A missing key reads as 0, so a value of 0 or less is never stored.
        if (value > PlayerPrefs.GetInt(key, 0))
            PlayerPrefs.SetInt(key, value);
    }

    /// <summary>The first end of the round is one play; after a continue only the added time, and a fail turned win, are added.</summary>
    void _SaveStat(bool win, float time)
    {
        // For a fail at 20 s, a continue and a win at 35 s, this writes LevelStat(name, false, 20)
        // and then LevelStatAddTimeOnly(name, 15, true). A second win adds time but passes false.
        if (!statWritten)
            Stat.LevelStat(_LevelName(), win, time);
        else
            Stat.LevelStatAddTimeOnly(_LevelName(), time - statTime, win && !statWin);
        statWritten = true;
        statWin = statWin || win;
        statTime = time;
    }

    // ---------- continue ----------

    /// <summary>Continues the round with one kept respawn, or offers to buy some when none is left.</summary>
    public void OnClickContinue()
    {
        // Only works from the results; a kept "Respawn" use is spent, or else the purchase flow
        // starts and the round stays over.
        if (over && _SpendOrBuy("Respawn", Config.items[2]))
            _Respawn();
    }

    /// <summary>Continues the round after a rewarded video.</summary>
    public void OnClickContinueVideo()
    {
        if (over && AlralioAppTool.ads != null)
        {
            // The reward arrives later through MenuMain's callback, which calls OnVideoRewarded.
            AlralioAppTool.ads.PrepareRewardedVideo();
            AlralioAppTool.ads.ShowRewardedVideo();
        }
    }

    public void OnVideoRewarded(string type, int amount)
    {
        // A reward is ignored unless the round is over.
        if (over)
            _Respawn();
    }

    void _Respawn()
    {
        // Stats are not reset, so the next _EndRound counts as a continuation of this play.
        over = false;
        resultPanel.SetActive(false);
        giftWindow.gameObject.SetActive(false);
        leftStage.Respawn();
        rightStage.Respawn();
        // Timers resume from where _EndRound stopped them rather than starting again.
        leftTimer.Resume();
        rightTimer.Resume();
        leftStage.StartGame();
        rightStage.StartGame();
    }

    // ---------- in-game purchase ----------

    /// <summary>Spends one kept use, or, when none is left, asks the store for the item that gives more.</summary>
    bool _SpendOrBuy(string key, string item)
    {
        // A missing key counts as 0 uses, which goes straight to the purchase.
        int count = PlayerPrefs.GetInt(key, 0);
        if (count <= 0)
        {
            _BuyInGame(item);
            return false;
        }
        PlayerPrefs.SetInt(key, count - 1);
        return true;
    }

    void _BuyInGame(string id)
    {
        // With no store, nothing is shown or bought, and the caller still receives false.
        if (AlralioAppTool.iap == null)
            return;
        giftWindow.gameObject.SetActive(true);
        giftWindow.InPruchase();
        AlralioAppTool.iap.Purchase(id);
    }

    // ---------- slow-down ----------

    /// <summary>Slows the game for a while with one kept slow-down use, or offers to buy some when none is left.</summary>
    public void OnClickSlowDown()
    {
        // Refused while slow-down is disabled, after the round ends, while a slow-down is already
        // running, or when no use could be spent.
        if (disableslowDown || over || slowDownLeft > 0 || !_SpendOrBuy("SlowDown", Config.items[1]))
            return;
        // Counts every slow-down actually started, across rounds.
        PlayerPrefs.SetInt("SlowDownUse", PlayerPrefs.GetInt("SlowDownUse", 0) + 1);
        Time.timeScale = Config.slowDownScale;
        slowDownLeft = Config.slowDownTime;
        slowDownTips.gameObject.SetActive(false);
    }

    public void CancalSlowDown()
    {
        slowDownLeft = 0;
        // During a pause timeScale stays 0; OnClickResume then picks 1 because slowDownLeft is now
        // 0.
        if (!paused)
            Time.timeScale = 1;
    }

    // ---------- pause and result buttons ----------

    public void OnClickPause()
    {
        if (over || paused)
            return;
        paused = true;
        // The timers are stopped as well, and Update skips their OnUpdate while paused.
        Time.timeScale = 0;
        leftTimer.Stop();
        rightTimer.Stop();
    }

    public void OnClickResume()
    {
        if (!paused)
            return;
        paused = false;
        // A slow-down that still has time left resumes at its slow scale.
        Time.timeScale = slowDownLeft > 0 ? Config.slowDownScale : 1;
        leftTimer.Resume();
        rightTimer.Resume();
    }

    public void OnClickRetry()
    {
        // PlayerPrefs are unchanged, so the same mode and level reload; challenge modes draw new
        // stages.
        SceneManager.LoadScene("Game");
    }

    public void OnClickNext()
    {
        // Moves to the next level only in Level mode and only if one exists; otherwise the same
        // round reloads.
        if (mode == LevelMode.Level && levelIdx + 1 < LevelDefine.levelModeLevelCount)
            PlayerPrefs.SetInt("CurrentLevel", levelIdx + 1);
        SceneManager.LoadScene("Game");
    }

    public void OnClickMenu()
    {
        // Reset here because the menu may be opened while paused at timeScale 0.
        Time.timeScale = 1;
        SceneManager.LoadScene(mode == LevelMode.Free ? "FreeSelect" : "Menu");
    }

    // ---------- stage descriptions ----------

    public void ShowDesc(bool leftOrRight, string text, float time)
    {
        Text t = leftOrRight ? leftDescText : rightDescText;
        t.text = text;
        t.gameObject.SetActive(true);
        // Update hides the text after this many unscaled seconds; a time of 0 or less leaves it up
        // until HideDesc is called.
        descLeft[leftOrRight ? 0 : 1] = time;
    }

    public void HideDesc(bool leftOrRight)
    {
        Text t = leftOrRight ? leftDescText : rightDescText;
        t.text = string.Empty;
        t.gameObject.SetActive(false);
        descLeft[leftOrRight ? 0 : 1] = 0;
    }
}
