/*
 * Plays the gravity-flip stage. One tap reverses the runner's gravity and pushes him upward, and
 * touching a trap kills him and ends the round.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageGravityManTests : Fresh
    {
        [Fact]
        public void ATapFlipsGravityAndASpikeKillsTheRunner()
        {
            GameMain game = GameScene.Play("StageGravityMan");
            StageGravityMan stage = game.leftStageGO.GetComponent<StageGravityMan>();
            GravityMan man = game.leftStageGO.GetComponentInChildren<GravityMan>();

            Input.Tap(480, 540);
            Engine.Run(0.1f);
            // Within 0.1 s of the tap, gravity scale becomes -1 and the upward velocity 80.
            Assert.Equal(-1, man.GetComponent<Rigidbody2D>().gravityScale);
            Assert.Equal(80, man.GetComponent<Rigidbody2D>().velocity.y);

            // The first GravityTrap found under the stage serves as the spike.
            Engine.Collide(man.gameObject, game.leftStageGO.GetComponentInChildren<GravityTrap>().gameObject);
            Engine.Run(0.6f);
            Assert.True(man.die);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
