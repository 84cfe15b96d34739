/*
 * Tracks free-mode play records in a shared XML document and derives quest completion and level
 * unlocks from them. GetRecord and SaveRecord find a record by matching all seven stage settings,
 * and SaveRecord writes the document to disk on every call. CalcLevelState tests every record
 * against fifteen quest predicates, three for each of levels 0 to 4, and then unlocks levels in
 * order. The static doc is loaded lazily and shared by these methods. LoadFreeLevel instead reads
 * a separate TempLevel.xml that describes the level to play.
 */
using UnityEngine;
using System.Xml;

public class FreeLevelRecord
{
    /// <summary>
    /// A quest test returns true when a single stored record meets that quest's conditions.
    /// </summary>
    public delegate bool QuestTest(Record record);
    /// <summary>
    /// Indexed as level * 3 + quest, so entries 0–2 belong to level 0 and entry 14 is level 4's
    /// third quest. CalcLevelState depends on this order and on there being exactly fifteen
    /// entries.
    /// </summary>
    static QuestTest[] questTest = {
        LevelQuest0_0,  LevelQuest0_1,  LevelQuest0_2,
        LevelQuest1_0,  LevelQuest1_1,  LevelQuest1_2,
        LevelQuest2_0,  LevelQuest2_1,  LevelQuest2_2,
        LevelQuest3_0,  LevelQuest3_1,  LevelQuest3_2,
        LevelQuest4_0,  LevelQuest4_1,  LevelQuest4_2,
    };

    /// <summary>
    /// A parsed copy of one stored record. Each attribute read supplies a fallback: an empty
    /// string, 0, InputLayout.Normal or false.
    /// </summary>
    public class Record
    {
        public string left;
        public string right;
        public int leftDiffcult;
        public int rightDiffcult;
        public InputLayout inputLayout;
        public bool leftInnerDisorder;
        public bool rightInnerDisorder;
        public int star;
        public int score;

        /// <summary>
        /// Level indices come from the stage names through LevelDefine. The quests test these
        /// indices, never the names.
        /// </summary>
        public int leftLevel;
        public int rightLevel;
        
        public Record(XmlElement e)
        {
            left = AlralioUtils.ReadAttrStr(e, "left", string.Empty);
            right = AlralioUtils.ReadAttrStr(e, "right", string.Empty);
            leftDiffcult = AlralioUtils.ReadAttrInt(e, "leftDiffcult", 0);
            rightDiffcult = AlralioUtils.ReadAttrInt(e, "rightDiffcult", 0);
            inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(e, "layout", InputLayout.Normal);
            leftInnerDisorder = AlralioUtils.ReadAttrBool(e, "leftInnerDisorder", false);
            rightInnerDisorder = AlralioUtils.ReadAttrBool(e, "rightInnerDisorder", false);
            star = AlralioUtils.ReadAttrInt(e, "star", 0);
            score = AlralioUtils.ReadAttrInt(e, "score", 0);
            leftLevel = LevelDefine.GetLevelOfFreeStage(left);
            rightLevel = LevelDefine.GetLevelOfFreeStage(right);
        }
    }

    /// <summary>
    /// Loaded once by Load and changed in place by SaveRecord. GetRecord and CalcLevelState read
    /// this same instance.
    /// </summary>
    static XmlDocument doc = null;
    /// <summary>
    /// Fifteen flags in questTest order, rebuilt from scratch by CalcLevelState.
    /// </summary>
    public static bool[] levelQuestComplete = new bool[15];
    /// <summary>
    /// One flag per level. Level 0 is set unlocked on every CalcLevelState call.
    /// </summary>
    public static bool[] levelUnlock = new bool[5];


    static bool LevelQuest0_0(Record record)
    {
        // Both sides on level 0 with at least 3 stars. Difficulty and layout are not checked.
        if (record.leftLevel == 0 && record.rightLevel == 0 && record.star >= 3)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest0_1(Record record)
    {
        // Needs difficulty 4 or more on both sides, with no star requirement.
        if (record.leftLevel == 0 && record.rightLevel ==0 && record.leftDiffcult >= 4 && record.rightDiffcult >= 4 )
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest0_2(Record record)
    {
        // Reverse layout with inner disorder off on both sides. Stars, score and difficulty are
        // not checked.
        if (record.leftLevel == 0 && record.rightLevel == 0 && record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == false && record.rightInnerDisorder == false )
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest1_0(Record record)
    {
        if (record.leftLevel == 1 && record.rightLevel == 1 && record.leftDiffcult >= 2 && record.rightDiffcult >= 2 && record.star >= 3)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest1_1(Record record)
    {
        if (record.leftLevel == 1 && record.rightLevel ==1 && record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == false && record.rightInnerDisorder == false)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest1_2(Record record)
    {
        // Unlike the first two quests of a level, the third needs only one side on that level. A
        // record with leftLevel 1 and rightLevel 3 passes this check.
        if (record.leftLevel == 1 || record.rightLevel == 1)
        {
            if (record.inputLayout == InputLayout.Normal && record.leftInnerDisorder == true && record.rightInnerDisorder == true)
            {
                return true;
            }
        }
        return false;
    }

    static bool LevelQuest2_0(Record record)
    {
        if (record.leftLevel == 2 && record.rightLevel == 2 && record.leftDiffcult >= 3 && record.rightDiffcult >= 3 && record.star >= 3)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest2_1(Record record)
    {
        if (record.leftLevel == 2 && record.rightLevel ==2 && record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == false && record.rightInnerDisorder == false)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest2_2(Record record)
    {
        if (record.leftLevel == 2 || record.rightLevel == 2)
        {
            if (record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == true && record.rightInnerDisorder == true)
            {
                return true;
            }
        }
        return false;
    }

    static bool LevelQuest3_0(Record record)
    {
        if (record.leftLevel == 3 && record.rightLevel == 3 && record.leftDiffcult >= 4 && record.rightDiffcult >= 4 && record.star >= 3)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest3_1(Record record)
    {
        // Same shape as quest 1 of levels 1 and 2, plus a minimum difficulty of 2 on each side.
        if (record.leftLevel == 3 && record.rightLevel == 3 && record.leftDiffcult >= 2 && record.rightDiffcult >= 2 && record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == false && record.rightInnerDisorder == false)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest3_2(Record record)
    {
        if (record.leftLevel == 3 || record.rightLevel == 3)
        {
            // Disorder layout with both inner disorders off.
            if (record.inputLayout == InputLayout.Disorder && record.leftInnerDisorder == false && record.rightInnerDisorder == false)
            {
                return true;
            }
        }
        return false;
    }

    static bool LevelQuest4_0(Record record)
    {
        if (record.leftLevel == 4 && record.rightLevel == 4 && record.leftDiffcult >= 5 && record.rightDiffcult >= 5 && record.star >= 3)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest4_1(Record record)
    {
        if (record.leftLevel == 4 && record.rightLevel == 4 && record.leftDiffcult >= 3 && record.rightDiffcult >= 3 && record.inputLayout == InputLayout.Reverse && record.leftInnerDisorder == false && record.rightInnerDisorder == false)
        {
            return true;
        }
        return false;
    }

    static bool LevelQuest4_2(Record record)
    {
        if (record.leftLevel == 4 || record.rightLevel == 4)
        {
            // Disorder layout with both inner disorders on, the hardest combination among the
            // quests.
            if (record.inputLayout == InputLayout.Disorder && record.leftInnerDisorder == true && record.rightInnerDisorder == true)
            {
                return true;
            }
        }
        return false;
    }


    public static void Load()
    {
        // Only the first call reads storage. Later calls reuse doc, so they do not see changes
        // made to the file after that first load.
        if (doc == null)
        {
            doc = AlralioUtils.LoadXML("FreeLevel", "Root");
        }
    }

    public static void CalcLevelState()
    {
        Load();
        XmlElement elem = AlralioUtils.SelectNodeL1(doc, "Record", "Root");
        // Every flag is reset so the results come only from the records now in the document.
        for (int i = 0; i < 15; ++i)
        {
            levelQuestComplete[i] = false;
        }
        for (int i = 1; i < 5; ++i)
        {
            levelUnlock[i] = false;
        }
        levelUnlock[0] = true;

        foreach (XmlNode xmlChild in elem.ChildNodes)
        {
            if (xmlChild.NodeType == XmlNodeType.Element)
            {
                XmlElement childElem = (XmlElement)xmlChild;

                Record dbRecord = new Record(childElem);

                // Each record is tested against every quest not yet complete. Flags are set
                // independently, so the descending loop order does not change the result.
                for (int i = 14; i >= 0; --i)
                {
                    if (levelQuestComplete[i] == false && questTest[i](dbRecord))
                    {
                        levelQuestComplete[i] = true;
                    }
                }
            }
        }

        // Finishing all three quests of an unlocked level i unlocks level i+1; level 4 unlocks
        // nothing further.
        for (int i = 0; i < 5; ++i)
        {
            // The loop runs upward, so an unlock set for level i+1 is seen when i+1 is checked in
            // the same pass. With all six quests of levels 0 and 1 done, levels 1 and 2 both
            // unlock.
            if (levelUnlock[i] && levelQuestComplete[i * 3] && levelQuestComplete[i * 3 + 1] && levelQuestComplete[i * 3 + 2])
            {
                if (i < 4)
                    levelUnlock[i + 1] = true;
            }
        }

        // Quests of levels that are still locked are cleared. If level 1 stays locked, flags 3–5
        // read false even when a record met them.
        for (int i = 0; i < 5; ++i)
        {
            if (levelUnlock[i] == false)
            {
                levelQuestComplete[i * 3] = false;
                levelQuestComplete[i * 3 + 1] = false;
                levelQuestComplete[i * 3 + 2] = false;
            }
        }

    }

    public static void Save()
    {
        // Writes the whole shared document. SaveRecord calls this after each change.
        AlralioUtils.SaveXML(doc, "FreeLevel");
    }

    public static LevelInfo LoadFreeLevel()
    {
        // A local document, separate from the shared save doc. XmlDocument.Load throws if the file
        // is missing.
        XmlDocument doc = new XmlDocument();
        doc.Load(Application.persistentDataPath + "/TempLevel.xml");
        // The level settings are read from the /Root/FreeLevel element.
        XmlElement elem = (XmlElement)doc.SelectSingleNode("/Root/FreeLevel");
        LevelInfo levelInfo = new LevelInfo();

        string left = AlralioUtils.ReadAttrStr(elem, "left", "StageEmpty");
        // Stage prefabs load by name from Resources/Stage. A missing attribute falls back to the
        // StageEmpty prefab.
        levelInfo.leftType = Resources.Load("Stage/" + left) as GameObject;

        string right = AlralioUtils.ReadAttrStr(elem, "right", "StageEmpty");
        levelInfo.rightType = Resources.Load("Stage/" + right) as GameObject;

        // Falls back to Config.challengeTime when the file gives no time.
        levelInfo.time = AlralioUtils.ReadAttrFloat(elem, "time", Config.challengeTime);
        levelInfo.leftDiffcult = AlralioUtils.ReadAttrInt(elem, "leftDiffcult", 0);
        levelInfo.rightDiffcult = AlralioUtils.ReadAttrInt(elem, "rightDiffcult", 0);
        levelInfo.inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(elem, "layout", InputLayout.Normal);
        levelInfo.leftInnerDisorder = AlralioUtils.ReadAttrBool(elem, "leftInnerDisorder", false);
        levelInfo.rightInnerDisorder = AlralioUtils.ReadAttrBool(elem, "rightInnerDisorder", false);

        return levelInfo;
    }

    public static void GetRecord(LevelInfo levelInfo, out int star, out int score)
    {
        // Both stay zero when no stored record matches.
        star = 0;
        score = 0;
        if (doc == null)
        {
            Load();
        }

        XmlElement elem = AlralioUtils.SelectNodeL1(doc, "Record", "Root");
        foreach (XmlNode xmlChild in elem.ChildNodes)
        {
            if (xmlChild.NodeType == XmlNodeType.Element)
            {
                XmlElement childElem = (XmlElement)xmlChild;
                string left = AlralioUtils.ReadAttrStr(childElem, "left", string.Empty);
                string right = AlralioUtils.ReadAttrStr(childElem, "right", string.Empty);
                int leftDiffcult = AlralioUtils.ReadAttrInt(childElem, "leftDiffcult", 0);
                int rightDiffcult = AlralioUtils.ReadAttrInt(childElem, "rightDiffcult", 0);
                InputLayout inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(childElem, "layout", InputLayout.Normal);
                bool leftInnerDisorder = AlralioUtils.ReadAttrBool(childElem, "leftInnerDisorder", false);
                bool rightInnerDisorder = AlralioUtils.ReadAttrBool(childElem, "rightInnerDisorder", false);

                // A record matches only when all seven settings are equal: both prefab names, both
                // difficulties, the layout and both inner-disorder flags. The first matching
                // element wins.
                if (levelInfo.leftType.name == left && levelInfo.rightType.name == right
                    && levelInfo.leftDiffcult == leftDiffcult && levelInfo.rightDiffcult == rightDiffcult
                    && levelInfo.inputLayout == inputLayout
                    && levelInfo.leftInnerDisorder == leftInnerDisorder && levelInfo.rightInnerDisorder == rightInnerDisorder)
                {
                    star = AlralioUtils.ReadAttrInt(childElem, "star", 0);
                    score = AlralioUtils.ReadAttrInt(childElem, "score", 0);
                    return;
                }
            }
        }
    }

    public static void SaveRecord(LevelInfo levelInfo, int star, int score)
    {
        if (doc == null)
        {
            Load();
        }

        XmlElement elem = AlralioUtils.SelectNodeL1(doc, "Record", "Root");
        foreach (XmlNode xmlChild in elem.ChildNodes)
        {
            if (xmlChild.NodeType == XmlNodeType.Element)
            {
                XmlElement childElem = (XmlElement)xmlChild;
                string left = AlralioUtils.ReadAttrStr(childElem, "left", string.Empty);
                string right = AlralioUtils.ReadAttrStr(childElem, "right", string.Empty);
                int leftDiffcult = AlralioUtils.ReadAttrInt(childElem, "leftDiffcult", 0);
                int rightDiffcult = AlralioUtils.ReadAttrInt(childElem, "rightDiffcult", 0);
                InputLayout inputLayout = AlralioUtils.ReadAttrEnum<InputLayout>(childElem, "layout", InputLayout.Normal);
                bool leftInnerDisorder = AlralioUtils.ReadAttrBool(childElem, "leftInnerDisorder", false);
                bool rightInnerDisorder = AlralioUtils.ReadAttrBool(childElem, "rightInnerDisorder", false);

                if (levelInfo.leftType.name == left && levelInfo.rightType.name == right
                    && levelInfo.leftDiffcult == leftDiffcult && levelInfo.rightDiffcult == rightDiffcult
                    && levelInfo.inputLayout == inputLayout
                    && levelInfo.leftInnerDisorder == leftInnerDisorder && levelInfo.rightInnerDisorder == rightInnerDisorder)
                {
                    // The matching record's star and score are overwritten with the new values,
                    // whatever they were before.
                    childElem.SetAttribute("star", star.ToString());
                    childElem.SetAttribute("score", score.ToString());
                    Save();
                    return;
                }
            }
        }

        // No record matched, so a new element is appended and each distinct combination of
        // settings gets its own entry. Flags are written as lowercase true or false, and the
        // layout as its enum name.
        XmlElement newElem = doc.CreateElement("L");
        elem.AppendChild(newElem);
        newElem.SetAttribute("left", levelInfo.leftType.name);
        newElem.SetAttribute("right", levelInfo.rightType.name);
        newElem.SetAttribute("leftDiffcult", levelInfo.leftDiffcult.ToString());
        newElem.SetAttribute("rightDiffcult", levelInfo.rightDiffcult.ToString());
        newElem.SetAttribute("layout", levelInfo.inputLayout.ToString());
        newElem.SetAttribute("leftInnerDisorder", levelInfo.leftInnerDisorder ? "true" : "false");
        newElem.SetAttribute("rightInnerDisorder", levelInfo.rightInnerDisorder ? "true" : "false");
        newElem.SetAttribute("star", star.ToString());
        newElem.SetAttribute("score", score.ToString());

        // The new element is written to disk right away, like the update branch above.
        Save();
    }
}
