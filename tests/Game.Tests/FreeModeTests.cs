/*
 * Covers the free mode's menus and records. Records saved through FreeLevelRecord decide which
 * quests show as met and which tiers open in the tier menu. The select menu refuses stages of
 * locked tiers or achievements and layouts that a chosen stage does not allow. Start writes the
 * chosen level to TempLevel.xml and loads Game, and going back to the menu after the round counts
 * that round's record. Settings reach the menus through the FreeLevel PlayerPrefs keys set before
 * ScenePanels loads the scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FreeModeTests : Fresh
    {
        const float Dt = 1f / 30;

        /// <summary>A free-mode round's record, kept as GameMain keeps it.</summary>
        static void Record(string left, string right, int diffcult, InputLayout layout, bool innerDisorder, int star)
        {
            // Stage prefabs are loaded from Resources/Stage by name; both sides get the same
            // difficulty and inner-disorder flag.
            LevelInfo info = new LevelInfo();
            info.leftType = (GameObject)Resources.Load("Stage/" + left);
            info.rightType = (GameObject)Resources.Load("Stage/" + right);
            info.leftDiffcult = info.rightDiffcult = diffcult;
            info.inputLayout = layout;
            info.leftInnerDisorder = info.rightInnerDisorder = innerDisorder;
            FreeLevelRecord.SaveRecord(info, star, 0);
        }

        static Text Quest(FreeLevelShowMenu menu, int tier, int quest)
        {
            // Child 2 of a quest's row holds the Text whose rich-text color the checks read.
            return menu.Levels[tier].GetChild(quest).GetChild(2).GetComponent<Text>();
        }

        [Fact]
        public void RecordsCompleteQuestsAndATiersThreeQuestsUnlockTheNextTier()
        {
            Record("StagePingPong", "StageBallDrop", 4, InputLayout.Reverse, false, 3);
            // Meets quest 1 of tier 2, which stays locked.
            Record("StageTrapMan", "StageShipFly", 0, InputLayout.Reverse, false, 0);
            ScenePanels.LoadFree();
            FreeLevelShowMenu menu = ScenePanels.Tiers();
            Engine.Step(Dt);

            // The first record meets tier 0's quest 2, shown in 00ff00ff. Tier 1's quest 0, met by
            // the second record, is shown in ffc600ff, and tier 2's quest 1 in 3f3f3fff.
            Assert.Contains("00ff00ff", Quest(menu, 0, 2).text);
            Assert.Contains("ffc600ff", Quest(menu, 1, 0).text);
            Assert.Contains("3f3f3fff", Quest(menu, 2, 1).text);
            Assert.True(menu.Levels[1].gameObject.activeSelf);

            // Tier 1 is already shown. Pressing tier 2's button leaves it shown, since that tier
            // is still locked, while tier 0's button switches to tier 0 and hides tier 1.
            menu.levelSelectButtons[2].OnClick();
            Assert.True(menu.Levels[1].gameObject.activeSelf);
            menu.levelSelectButtons[0].OnClick();
            Assert.True(menu.Levels[0].gameObject.activeSelf);
            Assert.False(menu.Levels[1].gameObject.activeSelf);
        }

        static FreeStageSelectFrame Pick(FreeLevelSelectMenu menu, string stage)
        {
            // Presses the named stage's button in the left side's stage frame and returns the
            // frame so its OK button and text can be checked.
            FreeStageSelectFrame frame = menu.left.stageSelectMenu.frame;
            frame.transform.Find(stage).GetComponent<FreeStageButton>().OnClick();
            return frame;
        }

        [Fact]
        public void StagesOfALockedTierOrOfALockedAchivementCannotBeChosen()
        {
            Record("StagePingPong", "StageBallDrop", 4, InputLayout.Reverse, false, 3);
            Record("StageGoDown", "StageDodgeMan", 2, InputLayout.Reverse, false, 3);
            Record("StageGoDown", "StageDodgeMan", 0, InputLayout.Normal, true, 0);
            ScenePanels.LoadFree();
            FreeLevelSelectMenu menu = ScenePanels.Select();
            menu.left.OnClickSelect();

            // StageActMan is refused with the previous-level message, and StageBallDropTrap with
            // the Ball Breaker achievement message; the OK button stays hidden for both.
            FreeStageSelectFrame frame = Pick(menu, "StageActMan");
            Assert.False(frame.okButton.activeSelf);
            Assert.StartsWith("Complete the quests of the previous level", frame.selectStageNameText.text);
            Pick(menu, "StageBallDropTrap");
            Assert.False(frame.okButton.activeSelf);
            Assert.StartsWith("Get the achievement Ball Breaker", frame.selectStageNameText.text);
            Pick(menu, "StageTrapMan");
            Assert.True(frame.okButton.activeSelf);
            menu.left.stageSelectMenu.OnClickOK();
            // StageTrapMan is accepted, and the left side shows its level as "III".
            Assert.Equal("StageTrapMan", menu.left.curStageName);
            Assert.Equal("III", menu.left.stageLevel.text);

            // Once BallCrash is unlocked and the scene is loaded again, StageBallDropTrap can be
            // chosen.
            Achivement.Unlock(AchivementType.BallCrash);
            ScenePanels.LoadFree();
            menu = ScenePanels.Select();
            menu.left.OnClickSelect();
            Assert.True(Pick(menu, "StageBallDropTrap").okButton.activeSelf);
        }

        [Fact]
        public void OnlyTheLayoutsThatBothStagesAllowCanBePicked()
        {
            // StageFindColor allows layouts 0 and 2; the saved layout 3 is not among them.
            PlayerPrefs.SetString("FreeLevelLeftName", "StageFindColor");
            PlayerPrefs.SetInt("FreeLevelLayoutDiffcult", 3);
            ScenePanels.LoadFree();
            FreeLevelSelectMenu menu = ScenePanels.Select();
            Engine.Step(Dt);

            Toggle[] toggles = menu.layout.layoutToggles;
            Assert.Equal(new[] { true, false, true, false, false, false }, Array.ConvertAll(toggles, t => t.interactable));
            // Only toggles 0 and 2 can be clicked; the saved layout 3 is not among them and falls
            // back to 0.
            Assert.Equal(0, menu.layout.layoutDiffcult);
            // A click on the disabled toggle 1 leaves the layout at 0, while toggle 2 sets it and
            // saves it to the pref.
            EventSystem.Click(toggles[1].gameObject);
            Assert.Equal(0, menu.layout.layoutDiffcult);
            EventSystem.Click(toggles[2].gameObject);
            Assert.Equal(2, PlayerPrefs.GetInt("FreeLevelLayoutDiffcult"));
        }

        [Fact]
        public void StartWritesTheChosenLevelForGameAndTheReturnCountsItsRecord()
        {
            // The left side keeps its default stage.
            PlayerPrefs.SetString("FreeLevelRightName", "StageBallDrop");
            ScenePanels.LoadFree();
            FreeLevelSelectMenu menu = ScenePanels.Select();
            Engine.Step(Dt);
            // The slider sets the left difficulty to 2 and toggle 1 picks the Reverse layout; both
            // appear in the written level, next to the left's default StagePingPong1.
            menu.left.diffcultSlider.value = 2;
            EventSystem.Click(menu.layout.layoutToggles[1].gameObject);

            menu.OnClickStart();
            // Start writes TempLevel.xml, stores LevelMode.Free, and within 0.2 s the Game scene
            // is running.
            Engine.Run(0.2f);

            Assert.Contains("<FreeLevel left=\"StagePingPong1\" right=\"StageBallDrop\" leftDiffcult=\"2\" rightDiffcult=\"0\" time=\"60\" layout=\"Reverse\" />",
                File.ReadAllText(Path.Combine(dataPath, "TempLevel.xml")));
            Assert.Equal("Game", Engine.sceneName);
            Assert.Equal((int)LevelMode.Free, PlayerPrefs.GetInt("LevelMode"));

            Assert.NotNull(GameMain.inst.leftStageGO.GetComponent<StagePingPong>());
            // Losing the round and pressing Menu returns to FreeSelect with the round's record
            // counted.
            GameScene.CrashBall(GameMain.inst.rightStageGO);
            Engine.Run(1);
            GameMain.inst.OnClickMenu();
            Engine.Step(Dt);

            Assert.Equal("FreeSelect", Engine.sceneName);
            // Tier 0's quest 2 (Reverse layout, no inner disorder), met by the round's record.
            Assert.True(FreeLevelRecord.levelQuestComplete[2]);
        }
    }
}
