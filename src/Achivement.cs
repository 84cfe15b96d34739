/*
 * Keeps persistent achievement state: an XML document holds each achievement's unlock flag, date,
 * star and score, plus progress counters for the ManDie, BallCrash and LikeUs goals. Other
 * progress values are read live from PlayerPrefs, Stat and MenuMain. GetProgress turns the current
 * value and its threshold into a "value/threshold" string for display, and GetAchivementFromStat
 * checks the same thresholds and unlocks whatever has been reached. The Add and Complete methods
 * bump the counters, and every method that writes calls Save at once. Most methods load the
 * document lazily on first use.
 */
using System;
using System.Xml;
using UnityEngine;

public class Achivement
{
    /// <summary>
    /// Thresholds for each goal. GetProgress shows each one as the denominator, and
    /// GetAchivementFromStat unlocks when the value is greater than or equal to it, so the
    /// displayed progress and the unlock rule stay in step.
    /// </summary>
    private const int manDieCount = 100;
    private const int ballCrashCount = 100;
    private const int bq = 120;
    private const int failCount = 300;
    private const int sameFailCount = 30;
    private const int star3Count = 40;
    private const int testScore = 300;
    private const int slowDownUseCount = 30;
    private const int challengeScore = 300;

    /// <summary>
    /// One document is shared by every static method here and stays null until Load runs. Records
    /// are looked up under "Root" by achievement name, and counters are looked up under "Progress".
    /// </summary>
    private static XmlDocument doc = null;

    public static void Load()
    {
        doc = AlralioUtils.LoadXML("Achivement", "Root");
    }

    public static void Save()
    {
        AlralioUtils.SaveXML(doc, "Achivement");
    }

    /// <summary>
    /// Returns a display string of the form "current/target" for a named achievement. NoAd and
    /// LikeUs are exceptions that return localized text instead. This method does not call Load
    /// itself, so doc must already be loaded before the XML-backed branches run.
    /// </summary>
    public static string GetProgress(string name)
    {
        AchivementType type;
        try
        {
            // Enum.Parse is case-sensitive and also accepts numeric strings. Any name it rejects
            // makes the method return null instead of a progress string.
            type = (AchivementType)System.Enum.Parse(typeof(AchivementType), name);
        }
        catch (Exception)
        {
            return null;
        }

        if (type == AchivementType.NoAd)
            return Lang.Get("AcdProgress_NoAd");
        else if (type == AchivementType.LikeUs)
        {
            // Lists only the steps still missing, joined by a space. If neither share nor likeUs
            // is set, the result is both texts; if only share is done, it is just the LikeUs text;
            // if both are done, it is an empty string.
            string leftStr = string.Empty;
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "LikeUs", "Root");
            bool share = AlralioUtils.ReadAttrBool(sub, "share", false);
            bool likeUs = AlralioUtils.ReadAttrBool(sub, "likeUs", false);
            if (!share)
                leftStr += Lang.Get("AcdProgress_Share");
            if (!likeUs)
            {
                if (leftStr != string.Empty)
                    leftStr += " ";
                leftStr += Lang.Get("AcdProgress_LikeUs");
            }
            return leftStr;
        }
        else if (type == AchivementType.OldPlayer)
        {
            // The default string is made of '0' characters, so a player with no saved LevelPass
            // gets "0/50" here.
            string pass = PlayerPrefs.GetString("LevelPass", "0000000000000000000000000000000000000000000000000000000000000000000000");
            char[] passArray = pass.ToCharArray();
            int star = 0; ;
            // Only the first 50 positions are checked, and any character above '0' counts. For
            // example, "1032" followed by zeros gives 3/50.
            for (int i = 0; i < 50; i++)
            {
                if (passArray[i] > '0')
                    star++;
            }
            return star + "/" + 50;
        }
        else if (type == AchivementType.ManDie)
        {
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "ManDie", "Root");
            int val = AlralioUtils.ReadAttrInt(sub, "count", 0);
            return val + "/" + manDieCount;
        }
        else if (type == AchivementType.BallCrash)
        {
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "BallCrash", "Root");
            int val = AlralioUtils.ReadAttrInt(sub, "count", 0);
            return val + "/" + ballCrashCount;
        }
        else if (type == AchivementType.BQ)
        {
            int val = MenuMain.CalcBQ();
            return val + "/" + bq;
        }
        else if (type == AchivementType.Fail)
        {
            int nPlayCount, nWinCount, nFailCount;
            Stat.GetTotal(out nPlayCount, out nWinCount, out nFailCount);
            return nFailCount + "/" + failCount;
        }
        else if (type == AchivementType.SameFail)
        {
            int nSameFailCount = Stat.GetLevelMostFail();
            return nSameFailCount + "/" + sameFailCount;
        }
        else if (type == AchivementType.Star3)
        {
            string pass = PlayerPrefs.GetString("LevelPass", "0000000000000000000000000000000000000000000000000000000000000000000000");
            char[] passArray = pass.ToCharArray();
            int star = 0; ;
            // Unlike OldPlayer, this scans the whole string and counts only '3' characters, so
            // "3130" gives 2/40.
            for (int i = 0; i < passArray.Length; i++)
            {
                if (passArray[i] == '3')
                    star++;
            }
            return star + "/" + star3Count;
        }
        else if (type == AchivementType.Test)
        {
            int test = PlayerPrefs.GetInt("BuyNoAdTestRecord", 0);
            return test + "/" + testScore;
        }
        else if (type == AchivementType.SlowDown)
        {
            int slowdown = PlayerPrefs.GetInt("SlowDownUse", 0);
            return slowdown + "/" + slowDownUseCount;
        }
        else if (type == AchivementType.Challenge)
        {
            int hardScore = PlayerPrefs.GetInt("ChallengeHardScore", 0);
            int easyScore = PlayerPrefs.GetInt("ChallengeScore", 0);
            // Progress is the better of the two challenge scores. For example, hard 120 and easy
            // 250 gives "250/300".
            return Mathf.Max(hardScore, easyScore) + "/" + challengeScore;
        }
        // Reached by any parsed type that has no branch above.
        return "0/1";
    }

    /// <summary>
    /// Checks every goal against its threshold and unlocks those that have been met. The checks use
    /// the same sources and thresholds as GetProgress. Goals that are already unlocked are skipped,
    /// so their unlock dates are not re-evaluated.
    /// </summary>
    public static void GetAchivementFromStat()
    {
        if (doc == null)
            Load();
        if (!IsUnlock(AchivementType.NoAd.ToString()))
        {
            // NoAd unlocks only when the "NoAd" PlayerPrefs int is exactly 1. This is the same key
            // and value that AlralioAppTool.DefaultNoAdsCheck reads by default.
            if (PlayerPrefs.GetInt("NoAd", 0) == 1)
                Unlock(AchivementType.NoAd);
        }
        if (!IsUnlock(AchivementType.LikeUs.ToString()))
        {
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "LikeUs", "Root");
            bool share = AlralioUtils.ReadAttrBool(sub, "share", false);
            bool likeUs = AlralioUtils.ReadAttrBool(sub, "likeUs", false);
            // Both flags must be set, by CompleteShare and CompleteLikeUs, before LikeUs unlocks.
            if (share && likeUs)
                Unlock(AchivementType.LikeUs);
        }
        if (!IsUnlock(AchivementType.OldPlayer.ToString()))
        {
            string pass = PlayerPrefs.GetString("LevelPass", "0000000000000000000000000000000000000000000000000000000000000000000000");
            char[] passArray = pass.ToCharArray();
            bool finished = true;
            // OldPlayer needs none of the first 50 characters to be '0'. A single '0' in that
            // range stops the scan and leaves the goal locked.
            for (int i = 0; i < 50; i++)
            {
                if (passArray[i] == '0')
                {
                    finished = false;
                    break;
                }
            }
            if (finished)
                Unlock(AchivementType.OldPlayer);
        }
        if (!IsUnlock(AchivementType.ManDie.ToString()))
        {
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "ManDie", "Root");
            int val = AlralioUtils.ReadAttrInt(sub, "count", 0);
            if (val >= manDieCount)
                Unlock(AchivementType.ManDie);
        }
        if (!IsUnlock(AchivementType.BallCrash.ToString()))
        {
            XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "BallCrash", "Root");
            int val = AlralioUtils.ReadAttrInt(sub, "count", 0);
            if (val >= ballCrashCount)
                Unlock(AchivementType.BallCrash);
        }
        if (!IsUnlock(AchivementType.BQ.ToString()))
        {
            int val = MenuMain.CalcBQ();
            if (val >= bq)
                Unlock(AchivementType.BQ);
        }
        if (!IsUnlock(AchivementType.Fail.ToString()))
        {
            int nPlayCount, nWinCount, nFailCount;
            Stat.GetTotal(out nPlayCount, out nWinCount, out nFailCount);
            if (nFailCount >= failCount)
                Unlock(AchivementType.Fail);
        }
        if (!IsUnlock(AchivementType.SameFail.ToString()))
        {
            int nSameFailCount = Stat.GetLevelMostFail();
            if (nSameFailCount >= sameFailCount)
                Unlock(AchivementType.SameFail);
        }
        if (!IsUnlock(AchivementType.Star3.ToString()))
        {
            string pass = PlayerPrefs.GetString("LevelPass", "0000000000000000000000000000000000000000000000000000000000000000000000");
            char[] passArray = pass.ToCharArray();
            int star = 0; ;
            for (int i = 0; i < passArray.Length; i++)
            {
                if (passArray[i] == '3')
                    star++;
            }

            if (star >= star3Count)
                Unlock(AchivementType.Star3);
        }
        if (!IsUnlock(AchivementType.Test.ToString()))
        {
            int test = PlayerPrefs.GetInt("BuyNoAdTestRecord", 0);
            if (test >= testScore)
                Unlock(AchivementType.Test);
        }
        if (!IsUnlock(AchivementType.SlowDown.ToString()))
        {
            int slowdown = PlayerPrefs.GetInt("SlowDownUse", 0);
            if (slowdown >= slowDownUseCount)
                Unlock(AchivementType.SlowDown);
        }
        if (!IsUnlock(AchivementType.Challenge.ToString()))
        {
            int hardScore = PlayerPrefs.GetInt("ChallengeHardScore", 0);
            int easyScore = PlayerPrefs.GetInt("ChallengeScore", 0);
            if (Mathf.Max(hardScore, easyScore) >= challengeScore)
                Unlock(AchivementType.Challenge);
        }

        // Unlock already saves after each unlock. This final Save also writes the document when
        // nothing was unlocked.
        Save();
    }

    /// <summary>
    /// Adds one to the ManDie counter and saves immediately. A missing count attribute reads as 0,
    /// so the first call stores "1".
    /// </summary>
    public static void AddManDieCount()
    {
        if(doc == null)
            Load();
        XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "ManDie", "Root");
        int old = AlralioUtils.ReadAttrInt(sub, "count", 0);
        sub.SetAttribute("count", (old + 1).ToString());

        Save();
    }

    /// <summary>
    /// Same as AddManDieCount, but for the BallCrash counter.
    /// </summary>
    public static void AddBallCrashCount()
    {
        if (doc == null)
            Load();
        XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "BallCrash", "Root");
        int old = AlralioUtils.ReadAttrInt(sub, "count", 0);
        sub.SetAttribute("count", (old + 1).ToString());

        Save();
    }

    /// <summary>
    /// Sets the share flag. GetAchivementFromStat unlocks LikeUs only after CompleteLikeUs has also
    /// been called.
    /// </summary>
    public static void CompleteShare()
    {
        if (doc == null)
            Load();
        XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "LikeUs", "Root");
        sub.SetAttribute("share", "true");

        Save();
    }

    public static void CompleteLikeUs()
    {
        if (doc == null)
            Load();
        XmlElement sub = AlralioUtils.SelectNodeL2(doc, "Progress", "LikeUs", "Root");
        sub.SetAttribute("likeUs", "true");

        Save();
    }

    /// <summary>
    /// Marks an achievement as unlocked and stamps the local date as yyyy/MM/dd. Calling it again
    /// on an unlocked record leaves the first date in place, but Save still runs.
    /// </summary>
    public static void Unlock(AchivementType type)
    {
        if (doc == null)
            Load();
        string str = type.ToString();
        XmlElement recorder = AlralioUtils.SelectNodeL1(doc, str, "Root");
        int unlock = AlralioUtils.ReadAttrInt(recorder, "unlock", 0);
        if (unlock == 0)
        {
            recorder.SetAttribute("unlock", "1");
            recorder.SetAttribute("date", DateTime.Now.ToString("yyyy/MM/dd"));
        }

        Save();
    }

    /// <summary>
    /// Returns false both for names that Enum.Parse rejects and for records whose unlock attribute
    /// is missing or 0.
    /// </summary>
    public static bool IsUnlock(string typeStr)
    {
        AchivementType type = 0;
        try
        {
            type = (AchivementType)System.Enum.Parse(typeof(AchivementType), typeStr);
        }
        catch (Exception)
        {
            return false;
        }

        if (doc == null)
            Load();

        string str = type.ToString();
        XmlElement recorder = AlralioUtils.SelectNodeL1(doc, str, "Root");
        int unlock = AlralioUtils.ReadAttrInt(recorder, "unlock", 0);
        return unlock > 0;
    }

    /// <summary>
    /// Overwrites the star and score attributes whether or not the achievement is unlocked. Unknown
    /// names are ignored without loading or saving anything.
    /// </summary>
    public static void SetInfo(string typeStr, int star, int score)
    {
        AchivementType type = 0;
        try
        {
            type = (AchivementType)System.Enum.Parse(typeof(AchivementType), typeStr);
        }
        catch (Exception)
        {
            return;
        }

        if (doc == null)
            Load();

        string str = type.ToString();
        XmlElement recorder = AlralioUtils.SelectNodeL1(doc, str, "Root");
        recorder.SetAttribute("star", star.ToString());
        recorder.SetAttribute("score", score.ToString());

        Save();
    }

    /// <summary>
    /// Fills the out values from the named record. An unknown name leaves them at false, 0 and 0.
    /// </summary>
    public static void GetInfo(string typeStr, out bool unlock, out int star, out int score)
    {
        unlock = false;
        star = 0;
        score = 0;
        AchivementType type;
        try
        {
            type = (AchivementType)System.Enum.Parse(typeof(AchivementType), typeStr);
        }
        catch (Exception)
        {
            return;
        }

        if (doc == null)
            Load();

        string str = type.ToString();
        XmlElement recorder = AlralioUtils.SelectNodeL1(doc, str, "Root");
        unlock = AlralioUtils.ReadAttrInt(recorder, "unlock", 0) > 0;
        star = AlralioUtils.ReadAttrInt(recorder, "star", 0);
        score= AlralioUtils.ReadAttrInt(recorder, "score", 0);
    }

    /// <summary>
    /// Same as the four-value GetInfo, plus the unlock date. The date is empty when the record was
    /// never unlocked. AchivementType.None also returns the defaults without touching the document.
    /// </summary>
    public static void GetInfo(string typeStr, out bool unlock, out int star, out int score, out string date)
    {
        unlock = false;
        star = 0;
        score = 0;
        date = string.Empty;
        AchivementType type;
        try
        {
            type = (AchivementType)System.Enum.Parse(typeof(AchivementType), typeStr);
        }
        catch (Exception)
        {
            return;
        }
        if (type == AchivementType.None)
            return;
        if (doc == null)
            Load();

        string str = type.ToString();
        XmlElement recorder = AlralioUtils.SelectNodeL1(doc, str, "Root");
        unlock = AlralioUtils.ReadAttrInt(recorder, "unlock", 0) > 0;
        star = AlralioUtils.ReadAttrInt(recorder, "star", 0);
        score = AlralioUtils.ReadAttrInt(recorder, "score", 0);
        date = AlralioUtils.ReadAttrStr(recorder, "date", string.Empty);
    }

    /// <summary>
    /// Adds up the star attribute of the records iterated below; records without one count as 0.
    /// </summary>
    public static int GetTotalStar()
    {
        if (doc == null)
            Load();

        int star = 0;
        // Walks every enum value numerically from BallCrash to Test inclusive, so only types whose
        // values fall in that range are summed.
        for (int i = (int)AchivementType.BallCrash; i <= (int)AchivementType.Test; ++i)
        {
            AchivementType type = (AchivementType)i;
            XmlElement recorder = AlralioUtils.SelectNodeL1(doc, type.ToString(), "Root");
            star += AlralioUtils.ReadAttrInt(recorder, "star", 0);
        }
        return star;
    }
}
