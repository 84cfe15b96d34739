/*
 * Plays one rock-paper-scissors-style stage set to a count of 1. It answers the opponent's hand
 * through the side's buttons: first with the beating hand, then with a tie. The player's hand
 * turns green on the win and red on the loss, and the tie ends the round.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageFingerGuessTests : Fresh
    {
        // The stage's buttons 0, 1, 2 answer hands 0, 2, 1 (buttons 1 and 2 are cross-wired).
        static void Answer(int hand)
        {
            // Maps hand to button: hand 0 → button 0, hand 1 → 3 - 1 = 2, hand 2 → 3 - 2 = 1.
            GameObject button = GameMain.inst.inputCtrl.GetButton(true, hand == 0 ? 0 : 3 - hand).gameObject;
            EventSystem.Press(button);
            EventSystem.Release(button);
        }

        [Fact]
        public void BeatingTheHandGoesOnAndATieLoses()
        {
            // The prefab is changed before Play, so the spawned stage takes count = 1.
            GameScene.Prefab<StageFingerGuess>().count = 1;
            GameMain game = GameScene.Play("StageFingerGuess");
            StageFingerGuess stage = game.leftStageGO.GetComponent<StageFingerGuess>();
            // The opponent's hand, then the player's.
            FingerGuess[] hands = (FingerGuess[])Object.FindObjectsOfType(typeof(FingerGuess));

            Engine.Run(0.7f);
            // (fingerType + 1) % 3 is the answer the test treats as winning. For example, opponent
            // hand 2 gives answer 0.
            Answer((hands[0].fingerType + 1) % 3);
            Answer(hands[0].fingerType); // a tie while the won hand still shows is not judged
            Engine.Run(0.3f);
            Assert.Equal(Color.green, hands[1].GetComponent<SpriteRenderer>().color);
            Assert.False(stage.IsOver());

            // After 0.9 s more, the next opponent hand is up, and answering with the same hand is
            // the losing tie.
            Engine.Run(0.9f);
            Answer(hands[0].fingerType);
            Engine.Run(0.5f);
            Assert.Equal(Color.red, hands[1].GetComponent<SpriteRenderer>().color);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
