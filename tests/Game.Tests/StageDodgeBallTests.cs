/*
 * Plays one dodge-ball round on the left side, driven by scripted input and the simulated engine
 * clock. A screen drag moves the bat, balls are spawned at a fixed speed, and a ball touching the
 * bat ends the round. It then checks that the ball stops and the result panel opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageDodgeBallTests : Fresh
    {
        [Fact]
        public void ADragMovesTheBatBallsComeOneASecondAndABallTouchingTheBatLoses()
        {
            GameMain game = GameScene.Play("StageDodgeBall");
            StageDodgeBall stage = game.leftStageGO.GetComponent<StageDodgeBall>();
            Transform bat = game.leftStageGO.GetComponentInChildren<DodgeBallBat>().transform;

            Vector2 from = new Vector2(480, 540), to = new Vector2(580, 500);
            Input.Drag(from, to);
            Engine.Run(1.5f);
            // The bat should move 1.25 times the drag's world distance. The assertions compare the
            // bat's absolute position, so they hold only when the bat starts at the world origin.
            Vector3 moved = (game.leftCamera.ScreenToWorldPoint(to) - game.leftCamera.ScreenToWorldPoint(from)) * 1.25f;
            Assert.Equal(moved.x, bat.position.x, 3);
            Assert.Equal(moved.y, bat.position.y, 3);
            Transform[] balls = Enumerable.Range(0, stage.transform.childCount).Select(stage.transform.GetChild).Where(t => t.name == "Ball(Clone)").ToArray();
            // At 1.5 s in, exactly two ball clones must be direct children of the stage.
            Assert.Equal(2, balls.Length);
            Assert.Equal(75, balls[0].GetComponent<Rigidbody2D>().velocity.magnitude, 3);

            Engine.Collide(balls[0].gameObject, bat.gameObject);
            // The 0.1 s after the collision lets the stage react before the round, the frozen ball
            // and the panel are checked.
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.Equal(Vector2.zero, balls[0].GetComponent<Rigidbody2D>().velocity);
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
