/*
 * Plays the lane-based ship stage. One press of the right button moves the ship one lane, and a
 * stone hitting the ship destroys it and ends the round.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageShipFlyTests : Fresh
    {
        [Fact]
        public void TheShipStepsALaneOnItsButtonAndAStoneHittingItLoses()
        {
            GameMain game = GameScene.Play("StageShipFly");
            StageShipFly stage = game.leftStageGO.GetComponent<StageShipFly>();
            Engine.Run(0.1f);
            GameObject ship = stage.transform.Find("PlayerShip").gameObject;
            float x = ship.transform.position.x;

            GameObject right = game.inputCtrl.GetButton(true, 1).gameObject;
            EventSystem.Press(right);
            EventSystem.Release(right);
            Engine.Run(0.5f);
            // One lane is a seventh of the width between left and right. For example, -140 and 140
            // give a step of 40.
            Assert.Equal(x + (stage.right - stage.left) / 7, ship.transform.position.x, 3);

            // The first direct child named Grid is used as the stone.
            GameObject stone = stage.transform.Cast<Transform>().First(t => t.name == "Grid").gameObject;
            Engine.Collide(stone, ship);
            Engine.Run(1);
            // Unity's == null is true for a destroyed object, so the ship must be gone within 1 s.
            Assert.True(ship == null);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
