/*
 * Three separate checks: a right-side drag moving the right stage's bat through the right camera,
 * SameFail reading saved stats after loaded files are forgotten, and trap cleanup on a stand-alone
 * StageBallDropTrap. Stage instantiates a stage prefab directly and calls Lang.Init first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SlipsTests : Fresh
    {
        static T Stage<T>(string path) where T : Component
        {
            Lang.Init();
            return Object.Instantiate((GameObject)Resources.Load("Stage/" + path)).GetComponent<T>();
        }

        [Fact]
        public void RightSideDragInARoundMovesThroughTheRightCamera()
        {
            // StageBallDrop sizes the left camera smaller than StageDodgeBall sizes the right one.
            GameMain game = GameScene.Play("StageBallDrop", "StageDodgeBall");
            Transform bat = game.rightStageGO.GetComponentInChildren<DodgeBallBat>().transform;

            // Both points lie at y 540 with x from 1400 to 1500. The bat must move 1.25 times the
            // world distance between them as the right camera maps it.
            Vector2 from = new Vector2(1400, 540), to = new Vector2(1500, 540);
            Input.Drag(from, to);
            Engine.Run(0.5f);

            float worldDx = game.rightCamera.ScreenToWorldPoint(to).x - game.rightCamera.ScreenToWorldPoint(from).x;
            Assert.Equal(worldDx * 1.25f, bat.position.x, 3);
        }

        [Fact]
        public void SameFailCheckAfterAStartReadsTheSavedStats()
        {
            // Loaded files are forgotten before the 30 failed results of L1 are written and again
            // before the check. This makes GetAchivementFromStat read them back from what was
            // saved.
            ForgetLoadedFiles();
            for (int i = 0; i < 30; i++)
                Stat.LevelStat("L1", false, 5f);
            // With Fail unlocked, its Stat.GetTotal check is skipped, so SameFail makes the first Stat read.
            Achivement.Unlock(AchivementType.Fail);
            ForgetLoadedFiles();

            Achivement.GetAchivementFromStat();

            Assert.True(Achivement.IsUnlock("SameFail"));
        }

        [Fact]
        public void TrapsThatLeftTheStageAreDestroyed()
        {
            GameObject cam = new GameObject("Camera");
            StageBallDropTrap stage = Stage<StageBallDropTrap>("StageBallDropTrap");
            // Init gets a fresh camera, two throwaway Text objects, 0 and a GameTimer of 100, so
            // the stage runs without GameMain.
            stage.Init(true, cam.AddComponent<Camera>(), new GameObject().AddComponent<Text>(), new GameObject().AddComponent<Text>(), 0, new GameTimer(100));
            stage.StartGame();

            Engine.Run(18f);

            // After 18 seconds exactly four Trap children remain, and every one lies right of x
            // -500, so traps that scrolled past are destroyed rather than kept.
            int traps = 0;
            foreach (Transform t in stage.transform)
                if (t.name == "Trap")
                {
                    traps++;
                    Assert.True(t.position.x > -500f);
                }
            Assert.Equal(4, traps);
        }
    }
}
