/*
 * Plays the shooter stage. Tapped shots kill an enemy and refill ammo, and an enemy left alone for
 * 40 s crosses the line and ends the round.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StageShooterTests : Fresh
    {
        [Fact]
        public void ATappedShotKillingAnEnemyRefillsAmmoAndAnEnemyPassingTheLineLoses()
        {
            GameMain game = GameScene.Play("StageShooter");
            StageShooter stage = game.leftStageGO.GetComponent<StageShooter>();
            Engine.Run(0.1f);
            GameObject enemy = stage.transform.Find("Enemy").gameObject;

            int shots = 0;
            for (; shots < 2 && enemy != null; shots++)
            {
                Input.Tap(480, 540);
                Engine.Run(0.2f);
                // The newest bullet is the last child of bulletsNode, and it is collided with the
                // enemy directly.
                Engine.Collide(stage.bulletsNode.GetChild(stage.bulletsNode.childCount - 1).gameObject, enemy);
                Engine.Run(0.1f);
            }
            Assert.True(enemy == null);
            // The count must exceed 3 minus the shots fired. For example, after one shot more than
            // 2 must remain, which shows the kill refilled ammo.
            Assert.True(stage.shooter.bulletCount > 3 - shots);
            Assert.False(stage.IsOver());

            // Without further shots, 40 s lets an enemy pass the line.
            Engine.Run(40);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
