/*
 * Plays the stage where the uncle is defended. Tapping an enemy destroys it after two or three
 * taps, and the next enemy reaching the uncle ends the round.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageProtectUncleTests : Fresh
    {
        [Fact]
        public void AnEnemyTakesTwoOrThreeTapsAndOneReachingTheUncleLoses()
        {
            GameMain game = GameScene.Play("StageProtectUncle");
            StageProtectUncle stage = game.leftStageGO.GetComponent<StageProtectUncle>();
            Engine.Run(0.1f);

            ProtectEnemy enemy = Object.FindObjectOfType<ProtectEnemy>();
            int taps = 0;
            // The loop taps the same enemy until Unity's bool conversion reports it destroyed,
            // capped at 5 taps. taps counts the presses made.
            for (; enemy && taps < 5; taps++)
            {
                EventSystem.Press(enemy.gameObject);
                Engine.Run(0.1f);
            }
            Assert.InRange(taps, 2, 3);
            Assert.False(stage.IsOver());

            // The next wave comes 1.8 s after the first at difficulty 0.
            Engine.Run(2);
            // Whichever enemy exists 2 s later is pushed straight onto the uncle.
            Engine.Collide(Object.FindObjectOfType<ProtectEnemy>().gameObject, stage.uncle);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
