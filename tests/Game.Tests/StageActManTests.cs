/*
 * Plays StageActMan rounds on the left side through GameScene. The first test presses and releases
 * a side button through the event system, then collides the man with a cage's Knife child. The
 * second edits the shipped stage prefab before the round loads, so the number of men, and with it
 * the number of cages, follows the InlineData.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageActManTests : Fresh
    {
        [Fact]
        public void HeldGrabLiftsTheManAndACageKnifeTouchingHimLosesTheRound()
        {
            GameMain game = GameScene.Play("StageActMan");
            StageActMan stage = game.leftStageGO.GetComponent<StageActMan>();
            ActMan man = game.leftStageGO.GetComponentInChildren<ActMan>();
            float standY = man.transform.position.y;

            GameObject grab = game.inputCtrl.GetButton(true, 1).gameObject;
            Engine.Run(0.1f); // the man's first frame, before any press can reach him
            EventSystem.Press(grab);
            Engine.Run(0.5f);
            // Held for half a second, the man sits 15 above his standing height. 1.5 seconds after
            // release he is back at it.
            Assert.Equal(standY + 15, man.transform.position.y, 3);
            EventSystem.Release(grab);
            Engine.Run(1.5f);
            Assert.Equal(standY, man.transform.position.y, 3);

            Transform knife = game.leftStageGO.GetComponentInChildren<ActCage>().transform.Find("Knife");
            Engine.Collide(man.gameObject, knife.gameObject);
            Engine.Run(1);
            Assert.True(man.die);
            // Unity's overloaded equality makes a destroyed object compare equal to null.
            Assert.True(knife == null);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void EveryCageSpeedsUpAtTheTimersUpgrade(int men)
        {
            StageActMan prefab = GameScene.Prefab<StageActMan>();
            prefab.manCount = men;
            // Three colours are given so there is one per man even in the three-man case.
            prefab.leftManColor = new[] { Color.red, Color.green, Color.blue };
            GameMain game = GameScene.Play("StageActMan");

            ActCage[] cages = game.leftStageGO.transform.Cast<Transform>().Where(t => t.name == "ActCage(Clone)").Select(t => t.GetComponent<ActCage>()).ToArray();
            Assert.Equal(men, cages.Length);
            // Cage 0's starting genDuration is the baseline that every cage must fall below after
            // the first upgrade.
            float start = cages[0].genDuration;
            Engine.Run(61); // the 60 s round's first upgrade
            Assert.Equal(1, game.leftStageGO.GetComponent<StageActMan>().GetTimer().upgradeCount);
            Assert.All(cages, c => Assert.True(c.genDuration < start));
        }
    }
}
