/*
 * Plays the arithmetic stage with sprites named after their signs, so the shown question can be
 * read back and solved. A wrong answer shows the wrong mark and a right one scores. The question
 * clock then ends the round.
 */
using System.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageNumberTests : Fresh
    {
        /// <summary>
        /// These names are given to the sprites by index, so sprite i shows Signs[i].
        /// </summary>
        const string Signs = "0123456789+-*/=";

        /// <summary>The question as the player reads it from its sprites, worked out.</summary>
        static int Solve(NumberShow question)
        {
            // Joins sprite names in child order, for example "3+4=", then drops the trailing "="
            // and evaluates the rest with DataTable.Compute.
            string text = "";
            foreach (Transform sign in question.transform)
                text += sign.GetComponent<SpriteRenderer>().sprite.name;
            return (int)new DataTable().Compute(text.TrimEnd('='), null);
        }

        /// <summary>
        /// Each key clicks the stage's child named key + "_Left", so 'E' clicks the child named
        /// E_Left.
        /// </summary>
        static void Type(GameObject stageGO, string keys)
        {
            foreach (char key in keys)
                EventSystem.Click(stageGO.transform.Find(key + "_Left").gameObject);
        }

        [Fact]
        public void ARightAnswerScoresAWrongOneDoesNotAndTheClockEndsTheRound()
        {
            StageNumber prefab = GameScene.Prefab<StageNumber>();
            Sprite[] signs = new Sprite[Signs.Length];
            for (int i = 0; i < signs.Length; i++)
                signs[i] = new Sprite { name = Signs[i].ToString() };
            // The question and the answer display share one sprite array, so both show the named
            // signs.
            prefab.numberQuestion.numberSprite = prefab.numberAnswer.numberSprite = signs;
            GameMain game = GameScene.Play("StageNumber");
            StageNumber stage = game.leftStageGO.GetComponent<StageNumber>();

            int answer = Solve(stage.numberQuestion);
            // answer + 1 is never the answer, so Enter must show the wrong mark.
            Type(game.leftStageGO, (answer + 1) + "E");
            Assert.True(stage.wrong.activeSelf);
            Engine.Run(1);
            // The second E is pressed while the right mark shows, and the score stays 1.
            Type(game.leftStageGO, answer + "EE");
            Assert.True(stage.right.activeSelf);
            Assert.Equal(1, stage.GetTimer().GetScore());

            // 14 s a question at difficulty 0; a right answer carries half the time left over.
            Engine.Run(20);
            // For example, answered after about 1 s of 14, about 13 s are left and 6.5 carry over.
            // The next question then lasts about 20.5 s: still running after 20 s, and over within
            // 8 s more.
            Assert.False(stage.IsOver());
            Engine.Run(8);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
