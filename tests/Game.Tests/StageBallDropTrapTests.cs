/*
 * Plays StageBallDropTrap on the left. It checks where its pipes are after one second, the
 * velocity a tap gives the ball, and that touching a pipe ends the round.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageBallDropTrapTests : Fresh
    {
        [Fact]
        public void PipesScrollInFromTheFarEdgeATapHopsTheBallAndTouchingAPipeEndsTheRound()
        {
            GameMain game = GameScene.Play("StageBallDropTrap");
            StageBallDropTrap stage = game.leftStageGO.GetComponent<StageBallDropTrap>();
            Rigidbody2D ball = game.leftStageGO.GetComponentInChildren<BallDrop>().GetComponent<Rigidbody2D>();

            Engine.Run(1);
            // Pipes are the stage's direct children named Trap; pipes[0] is whichever comes first
            // in child order.
            Transform[] pipes = Enumerable.Range(0, stage.transform.childCount).Select(stage.transform.GetChild).Where(t => t.name == "Trap").ToArray();
            Assert.Equal(2, pipes.Length);
            // Made half a width (20) beyond the right edge, then moved left at 40 a second.
            Assert.All(pipes, p => Assert.InRange(p.position.x, stage.right - 20, stage.right - 15));
            Input.Tap(480, 540);
            Engine.Run(0.1f);
            // The hop is a fixed 250 upward here, with difficulty left at its default of 0.
            Assert.Equal(new Vector2(0, 250), ball.velocity);

            Engine.Collide(ball.gameObject, pipes[0].gameObject);
            Engine.Run(1);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
