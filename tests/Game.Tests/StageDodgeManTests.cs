/*
 * Plays one round of the spike-dodging stage. Held left and right buttons set the man's horizontal
 * speed, and the first row of spikes starts falling within a few seconds. A spike landing on the
 * man kills him and ends the round.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageDodgeManTests : Fresh
    {
        [Fact]
        public void HeldButtonsRunTheManARowOfSpikesDropsAndASpikeOnHimLoses()
        {
            GameMain game = GameScene.Play("StageDodgeMan");
            StageDodgeMan stage = game.leftStageGO.GetComponent<StageDodgeMan>();
            DodgeMan man = game.leftStageGO.GetComponentInChildren<DodgeMan>();
            GameObject leftButton = game.inputCtrl.GetButton(true, 0).gameObject;
            GameObject rightButton = game.inputCtrl.GetButton(true, 1).gameObject;
            // Time is advanced once before any button is pressed, so the presses reach a running
            // stage.
            Engine.Run(0.1f);

            EventSystem.Press(rightButton);
            Engine.Run(0.1f);
            // Holding right gives +120 and holding left gives -120 on x, each read 0.1 s after the
            // press.
            Assert.Equal(120, man.GetComponent<Rigidbody2D>().velocity.x);
            EventSystem.Release(rightButton);
            EventSystem.Press(leftButton);
            Engine.Run(0.1f);
            Assert.Equal(-120, man.GetComponent<Rigidbody2D>().velocity.x);
            EventSystem.Release(leftButton);

            // Every spike of the first row waits at most half the row interval (5 s), then falls.
            Engine.Run(2.6f);
            // Spikes are found by name among the stage's direct children only. All 15 of the first
            // row must already have gravity scale 4 by 2.6 s.
            Rigidbody2D[] spikes = Enumerable.Range(0, stage.transform.childCount).Select(stage.transform.GetChild)
                .Where(t => t.name == "Trap").Select(t => t.GetComponent<Rigidbody2D>()).ToArray();
            Assert.Equal(15, spikes.Length);
            Assert.All(spikes, s => Assert.Equal(4, s.gravityScale));

            // One spike is enough to kill the man, and the 0.6 s afterwards gives his death time
            // to end the round.
            Engine.Collide(spikes[0].gameObject, man.gameObject);
            Engine.Run(0.6f);
            Assert.True(man.die);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
