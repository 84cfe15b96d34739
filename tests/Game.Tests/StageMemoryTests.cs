/*
 * Plays the memory stage. After the numbers have been shown, tapping them in order scores and
 * starts a new memorising phase. Three wrong taps then end the round.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageMemoryTests : Fresh
    {
        /// <summary>
        /// Presses every cell in the scene whose number matches; a number found on no cell presses
        /// nothing.
        /// </summary>
        static void TapNumber(int number)
        {
            foreach (MemoryGrid cell in Object.FindObjectsOfType(typeof(MemoryGrid)))
                if (cell.number == number)
                    EventSystem.Press(cell.gameObject);
        }

        [Fact]
        public void NumbersTappedInOrderScoreAndThreeWrongTapsLose()
        {
            GameMain game = GameScene.Play("StageMemory");
            StageMemory stage = game.leftStageGO.GetComponent<StageMemory>();

            // 8.5 s to memorise five numbers at difficulty 0.
            Engine.Run(9);
            for (int n = 0; n < 5; n++)
                TapNumber(n);
            Engine.Run(0.5f);
            Assert.Equal(1, stage.GetTimer().GetScore());
            // After the score, the stage is back in its memorising phase.
            Assert.True(stage.inMemoryTime);

            Engine.Run(9);
            // Each of the three presses of 2 is taken as a wrong tap on the new board.
            for (int i = 0; i < 3; i++)
                TapNumber(2);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
