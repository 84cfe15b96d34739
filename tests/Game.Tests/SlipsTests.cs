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
        public void RightSideDragMovesThroughTheRightCamera()
        {
            GameMain main = Object.Instantiate(Prefabs.Blank(typeof(GameMain))).GetComponent<GameMain>();
            main.leftCamera.rect = new Rect(0, 0, 0.5f, 1);
            main.rightCamera.rect = new Rect(0.5f, 0, 0.5f, 1);
            StageBallDrop left = Stage<StageBallDrop>("StageBallDrop");
            left.ballCount = 1;
            left.ballTypes = new GameObject[] { Prefabs.Blank(typeof(BallDrop)) };
            left.Init(true, main.leftCamera, new GameObject().AddComponent<Text>(), main.leftBottomText, 0, new GameTimer(10));
            StageDodgeBall right = Stage<StageDodgeBall>("StageDodgeBall");
            right.Init(false, main.rightCamera, new GameObject().AddComponent<Text>(), main.rightBottomText, 0, new GameTimer(10));
            main.inputCtrl.Init();
            main.inputCtrl.ApplyInputCtrlMode(left, right, false, false, InputLayout.Normal);
            right.StartGame();

            Vector2 from = new Vector2(1400, 500), to = new Vector2(1500, 500);
            Input.Drag(from, to);
            for (int i = 0; i < 8; i++)
            {
                Engine.Step(1f / 30);
                main.inputCtrl.OnUpdate();
            }

            float worldDx = main.rightCamera.ScreenToWorldPoint(to).x - main.rightCamera.ScreenToWorldPoint(from).x;
            Assert.Equal(worldDx * 1.25f, right.GetComponentInChildren<DodgeBallBat>().transform.position.x, 2);
        }

        [Fact]
        public void RightSideDragInARoundMovesThroughTheRightCamera()
        {
            // StageBallDrop sizes the left camera smaller than StageDodgeBall sizes the right one.
            GameMain game = GameScene.Play("StageBallDrop", "StageDodgeBall");
            Transform bat = game.rightStageGO.GetComponentInChildren<DodgeBallBat>().transform;

            Vector2 from = new Vector2(1400, 540), to = new Vector2(1500, 540);
            Input.Drag(from, to);
            Engine.Run(0.5f);

            float worldDx = game.rightCamera.ScreenToWorldPoint(to).x - game.rightCamera.ScreenToWorldPoint(from).x;
            Assert.Equal(worldDx * 1.25f, bat.position.x, 3);
        }

        [Fact]
        public void SameFailCheckAfterAStartReadsTheSavedStats()
        {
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
            stage.Init(true, cam.AddComponent<Camera>(), new GameObject().AddComponent<Text>(), new GameObject().AddComponent<Text>(), 0, new GameTimer(100));
            stage.StartGame();

            Engine.Run(18f);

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
