using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameMainTests : Fresh
    {
        // Level 1: StagePingPong (left) and StageBallDrop (right), 20 seconds.
        const int BallDropLevel = 1;

        [Fact]
        public void LevelRoundSurvivedPastItsTimeIsPassedWithItsStarAndRecord()
        {
            GameScene.SetUpBallDrop();
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            Engine.Run(21);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);

            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal('1', PlayerPrefs.GetString("LevelPass")[BallDropLevel]);
            Assert.True(PlayerPrefs.GetInt("LevelRecord_" + BallDropLevel) >= 21);
            Assert.Equal("Passed", game.resultText.text);
            Assert.Equal(0, Debug.errorCount);
        }

        [Fact]
        public void LostRoundKeepsNoStarAndContinuesWithAKeptRespawn()
        {
            PlayerPrefs.SetString("LevelPass", new string('0', 70));
            PlayerPrefs.SetInt("Respawn", 1);
            GameScene.SetUpBallDrop();
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            Engine.Run(2);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            Assert.Equal("Game over", game.resultText.text);
            Assert.Equal('0', PlayerPrefs.GetString("LevelPass")[BallDropLevel]);

            game.OnClickContinue();
            Engine.Run(20);

            Assert.Equal(0, PlayerPrefs.GetInt("Respawn"));
            Assert.False(game.resultPanel.activeSelf);
            Assert.False(game.rightStageGO.GetComponent<StageBallDrop>().IsOver());
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            Assert.Equal('1', PlayerPrefs.GetString("LevelPass")[BallDropLevel]);
        }

        [Fact]
        public void ContinueWithNoRespawnLeftOnlyAsksTheStore()
        {
            GameScene.SetUpBallDrop();
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            AlralioAppTool.InitIAP(Config.items, Config.consumeItems, null, null, null, null);

            game.OnClickContinue();
            Engine.Run(2);

            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal("Purchasing...", game.giftWindow.text.text);
        }

        [Fact]
        public void SlowDownSpendsAUseAndEndsAfterItsTime()
        {
            PlayerPrefs.SetInt("SlowDown", 1);
            GameScene.SetUpBallDrop();
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);

            game.OnClickSlowDown();
            Assert.Equal(Config.slowDownScale, Time.timeScale);
            game.OnClickSlowDown();
            Engine.Run(Config.slowDownTime + 1);

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, PlayerPrefs.GetInt("SlowDown"));
            Assert.Equal(1, PlayerPrefs.GetInt("SlowDownUse"));
        }
    }
}
