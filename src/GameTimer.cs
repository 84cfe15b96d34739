/*
 * Counts a level's time in unscaled seconds and turns elapsed time into difficulty upgrades and
 * stars. In automatic mode OnUpdate fires the first upgrade after the full duration and later ones
 * every half duration. It passes 2 to onUpgrade for the first three upgrades and 1 after that. In
 * manual mode the countdown stops and Upgrade raises the count instead. The score is either whole
 * elapsed seconds or a separate counter, chosen by timeAsScore.
 */
using UnityEngine;

public class GameTimer
{
    public DiffcultUpgradeDelegate onUpgrade;

    public GameTimer(float time)
    {
        this.upgradeCount = 0;
        this.duration = time;
        this.timer3star = time * 2;
        this.timer = time;
        stop = false;
    }

    public float duration { get; private set; }
    /// <summary>
    /// Elapsed unscaled seconds. It grows only while the timer is neither stopped nor in manual
    /// mode.
    /// </summary>
    public float totalTime { get; private set; }

    public int upgradeCount { get; private set; }

    public bool timeAsScore = true;
    public bool manualMode { get; private set; }

    private float timer;
    private float timer3star;

    private bool stop;

    private int score;

    public int GetScore()
    {
        if (timeAsScore)
        {
            // Floors the time, so 12.9 seconds scores 12.
            return Mathf.FloorToInt(totalTime);
        }
        return score;
    }

    public void SetScore(int score)
    {
        this.score = score;
    }

    public void AddScore()
    {
        ++score;
    }

    public string timerStr
    {
        // Rounds the remaining time up, so 0.2 seconds left shows 1.
        get { return Mathf.CeilToInt(timer).ToString(); }
    }

    public int totalTimeInt
    {
        get { return Mathf.FloorToInt(totalTime); }
    }

    public string totalTimeStr
    {
        get { return Mathf.FloorToInt(totalTime).ToString(); }
    }

    public bool IsWin()
    {
        // A win needs at least one upgrade, which means outlasting the first full duration in
        // automatic mode.
        return upgradeCount > 0;
    }

    public int GetStar()
    {
        // Stars equal the upgrade count, capped at 3.
        if (upgradeCount > 3)
            return 3;
        else
            return upgradeCount;
    }

    public void Stop()
    {
        stop = true;
    }

    public void Resume()
    {
        stop = false;
    }

    public void Reset(float time)
    {
        this.upgradeCount = 0;
        this.duration = time;
        this.timer3star = time * 2;
        this.timer = time;
        stop = false;
        // Reset clears onUpgrade, so listeners must register again after each Reset. manualMode is
        // left as it was.
        onUpgrade = null;
    }

    public void OnUpdate()
    {
        if (stop)
            return;

        if (manualMode)
            return;

        // Unscaled time keeps the countdown at real speed even when Time.timeScale is changed.
        timer -= Time.unscaledDeltaTime;
        timer3star -= Time.unscaledDeltaTime;
        totalTime += Time.unscaledDeltaTime;
        if (timer < 0)
        {
            // Any overshoot is dropped and the timer restarts at half the duration. With duration
            // 20, upgrades fire at about 20, 30 and 40 seconds.
            timer = duration / 2.0f;

            // upgradeCount is checked before it is incremented, so upgrades 1–3 pass 2 and the
            // fourth onward pass 1.
            if (upgradeCount < 3)
            {
                if (onUpgrade != null)
                    onUpgrade(2);
            }
            else
            {
                if (onUpgrade != null)
                    onUpgrade(1);
            }

            ++upgradeCount;
        }
    }

    public void SetManualMode()
    {
        manualMode = true;
    }

    public void Upgrade()
    {
        // Ignored in automatic mode, where OnUpdate does the counting.
        if (manualMode == false)
            return;

        ++upgradeCount;
    }
}
