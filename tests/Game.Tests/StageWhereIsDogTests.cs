using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageWhereIsDogTests : Fresh
    {
        [Fact]
        public void TappingTheDogScoresAndThreeWrongTapsLose()
        {
            GameMain game = GameScene.Play("StageWhereIsDog");
            StageWhereIsDog stage = game.leftStageGO.GetComponent<StageWhereIsDog>();
            Engine.Run(0.1f);

            // Tapping a second letter of the word in the pause before the next grid scores no more.
            foreach (DogGrid key in Tiles(stage).Where(g => g.right).Take(2))
                EventSystem.Press(key.gameObject);
            Engine.Run(0.5f);
            Assert.Equal(1, stage.GetTimer().GetScore());
            Assert.False(stage.IsOver());

            foreach (DogGrid wrong in Tiles(stage).Where(g => !g.right).Take(3))
                EventSystem.Press(wrong.gameObject);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        /// <summary>The board's tiles: the copies of gridType under the stage.</summary>
        static DogGrid[] Tiles(StageWhereIsDog stage)
        {
            return stage.transform.Cast<Transform>().Where(t => t.name == "DogGrid(Clone)").Select(t => t.GetComponent<DogGrid>()).ToArray();
        }
    }
}
