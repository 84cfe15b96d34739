using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageCountTests : Fresh
    {
        [Fact]
        public void TheShownCountTypedOnTheKeypadScoresAndASecondWrongAnswerLoses()
        {
            GameMain game = GameScene.Play("StageCount", diffcult: 10);
            StageCount stage = game.leftStageGO.GetComponent<StageCount>();
            Transform keypad = stage.answerPanel;

            Engine.Run(1);
            int shown = Enumerable.Range(0, stage.transform.childCount).Select(stage.transform.GetChild)
                .Count(t => t.name == "Quad(Clone)" && t.GetComponent<Renderer>().enabled);
            Engine.Run(8); // the shapes show for 8 s at difficulty 10
            Assert.True(keypad.gameObject.activeSelf);
            foreach (char digit in shown.ToString())
                EventSystem.Press(keypad.Find(digit.ToString()).gameObject);
            EventSystem.Press(keypad.Find("Enter").gameObject);
            EventSystem.Press(keypad.Find("Enter").gameObject);
            Assert.Equal(1, stage.GetTimer().GetScore());
            Assert.True(stage.right.activeSelf);

            // The right mark, then the next question; Enter with nothing typed is a wrong answer, and
            // Enter again while its mark shows is not another one.
            Engine.Run(9);
            EventSystem.Press(keypad.Find("Enter").gameObject);
            EventSystem.Press(keypad.Find("Enter").gameObject);
            Engine.Run(1);
            Assert.False(stage.IsOver());
            EventSystem.Press(keypad.Find("Enter").gameObject);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
