/*
 * Plays level, challenge, achievement and no-ad-test rounds of GameMain by advancing the engine
 * clock. It checks the PlayerPrefs the game writes (level marks, records, best scores and
 * consumable counts), the result panel, the time scale and the alpha that fading items come back
 * with. A round is lost either by crashing the right stage's ball or, in Lose, by calling the
 * stage's SetLose through reflection.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameMainTests : Fresh
    {
        // Level 1: StagePingPong (left) and StageBallDrop (right), 20 seconds.
        const int BallDropLevel = 1;

        [Fact]
        public void LevelRoundPlaysMusicAndSurvivedPastItsTimeIsPassedWithItsStarAndRecord()
        {
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            Assert.True(SoundCtrl.instance.bgm.isPlaying);
            // Level 1 lasts 20 s, so a crash after 21 s still passes it: the level's mark at index
            // 1 becomes '1' and a record of at least 21 s is kept.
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
            // All 70 level marks start at '0', and one respawn is owned.
            PlayerPrefs.SetString("LevelPass", new string('0', 70));
            PlayerPrefs.SetInt("Respawn", 1);
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            Engine.Run(2);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            Assert.Equal("Game over", game.resultText.text);
            Assert.Equal('0', PlayerPrefs.GetString("LevelPass")[BallDropLevel]);

            // Continuing spends the respawn and hides the panel. After 20 s more the ball stage is
            // still running, so play totals about 23 s, past the level's 20 s, and the next crash
            // marks the level passed.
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
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);
            // In fresh prefs no respawn is owned, so Continue turns to the store: the panel stays
            // up and the gift window reads "Purchasing...".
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
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);

            // The first click slows time to Config.slowDownScale. The second, made while slowed,
            // spends no further use: the single owned use ends at 0 with a use count of 1, and
            // time is back at 1 after slowDownTime + 1 s.
            game.OnClickSlowDown();
            Assert.Equal(Config.slowDownScale, Time.timeScale);
            game.OnClickSlowDown();
            Engine.Run(Config.slowDownTime + 1);

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, PlayerPrefs.GetInt("SlowDown"));
            Assert.Equal(1, PlayerPrefs.GetInt("SlowDownUse"));
        }

        [Fact]
        public void FirstWindowShownAgainAfterItsFadeStartsAtFullAlpha()
        {
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            // A Text is added under the first window so its alpha can be read once the window is
            // shown again.
            UnityEngine.UI.Text line = new GameObject("line").AddComponent<UnityEngine.UI.Text>();
            line.transform.SetParent(game.firstWindow.transform);
            Engine.Run(2);
            Assert.False(game.firstWindow.gameObject.activeSelf);

            game.firstWindow.Show();
            Engine.Step(1f / 30);

            Assert.Equal(1f, line.color.a);
        }

        [Fact]
        public void SlowDownTipsShownAgainAfterItsFadeStartsAtFullAlpha()
        {
            GameMain game = GameScene.Load(LevelMode.Level, BallDropLevel);
            // After 5 s the tips have faded and hidden; shown again, their text and icon both
            // start at alpha 1.
            Engine.Run(5);
            Assert.False(game.slowDownTips.gameObject.activeSelf);

            game.slowDownTips.gameObject.SetActive(true);
            Engine.Step(1f / 30);

            Assert.Equal(1f, game.slowDownTips.GetComponent<UnityEngine.UI.Text>().color.a);
            Assert.Equal(1f, game.slowDownTips.icon.color.a);
        }
    
        /// <summary>The stage reports its loss, as its own rule would.</summary>
        static void Lose(GameObject stageGO)
        {
            // SetLose is looked up by name on the concrete stage type. It is called with false
            // when it takes a parameter, with none otherwise, and the engine then runs one second.
            System.Reflection.MethodInfo m = stageGO.GetComponent<IStage>().GetType().GetMethod("SetLose");
            m.Invoke(stageGO.GetComponent<IStage>(), m.GetParameters().Length == 0 ? null : new object[] { false });
            Engine.Run(1);
        }

        [Fact]
        public void ChallengeRoundKeepsItsBestScore()
        {
            // A seeded random state keeps the challenge round repeatable. A score above the saved
            // best of 5 replaces it, and the hard-mode best stays 0.
            PlayerPrefs.SetInt("ChallengeScore", 5);
            Random.InitState(3);
            GameMain game = GameScene.Load(LevelMode.Challenge, 0);
            Engine.Run(4);
            Lose(game.leftStageGO);

            int score = int.Parse(game.scoreText.text);
            Assert.True(score > 5);
            Assert.Equal(score, PlayerPrefs.GetInt("ChallengeScore"));
            Assert.Equal(0, PlayerPrefs.GetInt("ChallengeHardScore"));
        }

        [Fact]
        public void AchivementLevelResultIsKeptForItsAchivement()
        {
            // In achievement mode the level number is the achievement's enum value; after 61 s the
            // crash saves star 1 and the shown score for BallCrash.
            GameMain game = GameScene.Load(LevelMode.Ach, (int)AchivementType.BallCrash);
            Engine.Run(61);
            GameScene.CrashBall(game.rightStageGO);
            Engine.Run(1);

            bool unlock;
            int star, score;
            Achivement.GetInfo("BallCrash", out unlock, out star, out score);
            Assert.Equal(1, star);
            Assert.Equal(int.Parse(game.scoreText.text), score);
        }

        [Fact]
        public void NoAdTestResultKeepsItsStarAndRecord()
        {
            // After 61 s and a loss, the no-ad test keeps star 1 and the shown score as its
            // record.
            GameMain game = GameScene.Load(LevelMode.NoAdTest, 0);
            Engine.Run(61);
            Lose(game.leftStageGO);

            Assert.Equal(1, PlayerPrefs.GetInt("BuyNoAdTestStar"));
            Assert.Equal(int.Parse(game.scoreText.text), PlayerPrefs.GetInt("BuyNoAdTestRecord"));
        }
    }
}
