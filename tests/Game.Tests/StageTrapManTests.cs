/*
 * Plays StageTrapMan and puts the man on his block by calling the private OnCollisionStay2D
 * through reflection. It then holds a button for a second and expects him to have risen by more
 * than 15 with rightward velocity. Finally, hitting the Top border must end the stage with a score
 * of 1.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageTrapManTests : Fresh
    {
        [Fact]
        public void TheManRidesHisBlockRunsOnItsButtonAndTheTopBorderLoses()
        {
            GameMain game = GameScene.Play("StageTrapMan");
            StageTrapMan stage = game.leftStageGO.GetComponent<StageTrapMan>();
            Engine.Run(0.1f);
            GameObject man = stage.transform.Find("TrapMan(Clone)").gameObject;
            // The collision is built from the TrapBlock object so the man counts as touching his
            // block before any physics step.
            typeof(TrapMan).GetMethod("OnCollisionStay2D", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(man.GetComponent<TrapMan>(), new object[] { new Collision2D(stage.transform.Find("TrapBlock").gameObject) });

            // The height is taken before the press so the rise is measured from here.
            float y = man.transform.position.y;
            EventSystem.Press(game.inputCtrl.GetButton(true, 1).gameObject);
            Engine.Run(1);
            Assert.True(man.transform.position.y > y + 15);
            Assert.True(man.GetComponent<Rigidbody2D>().velocity.x > 0);

            Engine.Collide(man, stage.transform.Find("Top").gameObject);
            Engine.Run(1);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(1, stage.GetTimer().GetScore());
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
