/*
 * Plays the ping-pong stage. A horizontal swipe moves the bat, the ball travels at a fixed speed,
 * and the ball reaching the bottom ends the round and stops it.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StagePingPongTests : Fresh
    {
        [Fact]
        public void ASwipeMovesTheBatAndABallOnTheBottomLoses()
        {
            GameMain game = GameScene.Play("StagePingPong");
            StagePingPong stage = game.leftStageGO.GetComponent<StagePingPong>();
            Transform bat = game.leftStageGO.transform.Find("Bat");

            Vector2 from = new Vector2(400, 300), to = new Vector2(600, 300);
            Input.Drag(from, to);
            Engine.Run(0.3f);
            float swiped = game.leftCamera.ScreenToWorldPoint(to).x - game.leftCamera.ScreenToWorldPoint(from).x;
            // The swipe must span more than 50 world units. The bat then sits at 1.25 times that
            // distance, which holds only if it starts at x = 0.
            Assert.True(swiped > 50);
            Assert.Equal(1.25f * swiped, bat.position.x, 3);

            Ball ball = game.leftStageGO.GetComponentInChildren<Ball>();
            // The ball's speed must be 100.
            Assert.Equal(100, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
            // Colliding the ball with the Bottom child ends the round and zeroes the ball's
            // velocity.
            Engine.Collide(ball.gameObject, game.leftStageGO.transform.Find("Bottom").gameObject);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.Equal(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity);
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
