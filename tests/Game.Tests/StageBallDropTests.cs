/*
 * Plays StageBallDrop at difficulty 4 on the left and checks a tap's kick and a fall onto the
 * bottom bound.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageBallDropTests : Fresh
    {
        [Fact]
        public void ATapOnItsSideKicksTheBallUpByTheDifficultyAndFallingOnTheBottomEndsTheRound()
        {
            GameMain game = GameScene.Play("StageBallDrop", diffcult: 4);
            StageBallDrop stage = game.leftStageGO.GetComponent<StageBallDrop>();
            Rigidbody2D ball = game.leftStageGO.GetComponentInChildren<BallDrop>().GetComponent<Rigidbody2D>();
            Engine.Run(0.1f);

            Input.Tap(480, 540);
            Engine.Run(0.1f);
            // At difficulty 4 the kick is 150 + 5 × 4 = 170 upward and the gravity scale is 22 + 4
            // = 26.
            Assert.Equal(new Vector2(0, 150 + 5 * 4), ball.velocity);
            Assert.Equal(22 + 4, ball.gravityScale);

            Engine.Collide(ball.gameObject, stage.boundBottom);
            Engine.Run(1);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
