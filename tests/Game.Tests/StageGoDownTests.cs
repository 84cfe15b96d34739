/*
 * Two rounds of the falling-man stage. The first checks that holding the right button runs the man
 * at a fixed speed and that the spiked top kills him. The second checks that a man already killed
 * by the top is not killed again by a kill zone, by counting blood effects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageGoDownTests : Fresh
    {
        [Fact]
        public void TheRightButtonRunsTheManAndTheSpikedTopKillsHim()
        {
            GameMain game = GameScene.Play("StageGoDown");
            StageGoDown stage = game.leftStageGO.GetComponent<StageGoDown>();
            GameObject right = game.inputCtrl.GetButton(true, 1).gameObject;

            EventSystem.Press(right);
            Engine.Run(0.2f);
            // While right is held, the man's x velocity is 110.
            Assert.Equal(110, stage.goDownMan.GetComponent<Rigidbody2D>().velocity.x);
            EventSystem.Release(right);

            // The stage's child named Top is the ceiling hit here; the following 0.6 s lets the
            // death end the round.
            Engine.Collide(stage.goDownMan.gameObject, game.leftStageGO.transform.Find("Top").gameObject);
            Engine.Run(0.6f);
            Assert.True(stage.goDownMan.die);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        [Fact]
        public void AManKilledByTheTopDoesNotDieAgainOnTheKillZone()
        {
            GameMain game = GameScene.Play("StageGoDown");
            StageGoDown stage = game.leftStageGO.GetComponent<StageGoDown>();
            // The kill zone is a new object whose stage link is set by hand, and the man is tagged
            // Player before any collision happens.
            GoDownBottom killZone = new GameObject("KillZone").AddComponent<GoDownBottom>();
            killZone.stage = stage;
            stage.goDownMan.tag = "Player";

            Engine.Run(0.1f); // the man's first frame
            Engine.Collide(stage.goDownMan.gameObject, game.leftStageGO.transform.Find("Top").gameObject);
            Engine.Run(0.1f);
            Engine.Collide(stage.goDownMan.gameObject, killZone.gameObject);
            Engine.Run(1);
            // Exactly one blood effect clone proves that the second collision did not run a second
            // death.
            Assert.Single(stage.goDownMan.transform.Cast<Transform>(), t => t.name == "bloodEffect(Clone)");
            Assert.True(stage.IsOver());
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
