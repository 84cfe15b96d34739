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
            Assert.Equal(standY + 15, man.transform.position.y, 3);
            EventSystem.Release(grab);
            Engine.Run(1.5f);
            Assert.Equal(standY, man.transform.position.y, 3);

            Transform knife = game.leftStageGO.GetComponentInChildren<ActCage>().transform.Find("Knife");
            Engine.Collide(man.gameObject, knife.gameObject);
            Engine.Run(1);
            Assert.True(man.die);
            Assert.True(knife == null);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
