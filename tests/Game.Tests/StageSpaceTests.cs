/*
 * Plays the StageSpace scene and drives it by simulated time, button presses and forced
 * collisions. It checks that the ship moves, that a bullet destroys a target, and that the stage
 * is lost when a target hits the ship. Children returns the stage's direct children with the given
 * names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageSpaceTests : Fresh
    {
        [Fact]
        public void TheShipMovesOnItsButtonItsBulletKillsAndAnEnemyHittingItLoses()
        {
            GameMain game = GameScene.Play("StageSpace");
            StageSpace stage = game.leftStageGO.GetComponent<StageSpace>();
            Engine.Run(3);
            GameObject ship = stage.transform.Find("PlayerShip").gameObject;

            GameObject right = game.inputCtrl.GetButton(true, 1).gameObject;
            EventSystem.Press(right);
            Engine.Run(0.5f);
            EventSystem.Release(right);
            Assert.InRange(ship.transform.position.x, 70, 90);

            GameObject[] targets = Children(stage, "EnemyShip", "Stone");
            // Runs up to 20 simulated seconds, re-collecting after each second, until at least two
            // targets exist, since both targets[0] and targets[1] are used below.
            for (int i = 0; i < 20 && targets.Length < 2; i++, targets = Children(stage, "EnemyShip", "Stone"))
                Engine.Run(1);
            Engine.Collide(Children(stage, "Bullet").Last(), targets[0]);
            Engine.Run(0.1f);
            // Unity's overloaded == makes a destroyed object compare equal to null.
            Assert.True(targets[0] == null);
            Assert.False(stage.IsOver());

            Engine.Collide(targets[1], ship);
            Engine.Run(1);
            Assert.True(ship == null);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        static GameObject[] Children(StageSpace stage, params string[] names)
        {
            // Enumerating a Transform yields only its direct children, so deeper descendants are
            // not matched.
            return stage.transform.Cast<Transform>().Where(t => names.Contains(t.name)).Select(t => t.gameObject).ToArray();
        }
    }
}
