using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageFindDiffTests : Fresh
    {
        [Fact]
        public void TappingTheOddPictureScoresAndGrowsTheBoardAndRunningOutOfTimeLosesShowingIt()
        {
            StageFindDiff prefab = GameScene.Prefab<StageFindDiff>();
            prefab.texNormalEasy = new[] { new Texture { name = "normal0" }, new Texture { name = "normal1" } };
            prefab.texDiffEasy = new[] { new Texture { name = "diff0" }, new Texture { name = "diff1" } };
            GameMain game = GameScene.Play("StageFindDiff");
            StageFindDiff stage = game.leftStageGO.GetComponent<StageFindDiff>();
            Engine.Run(0.1f);

            // 8 columns of 35 and 9 rows, one of them showing the other picture of the pair.
            GameObject[] tiles = Tiles(stage);
            Assert.Equal(8 * 9, tiles.Length);
            EventSystem.Press(tiles.Single(IsOdd));
            EventSystem.Press(tiles.Single(IsOdd)); // again in the pause before the next board: no second score
            Assert.Equal(1, stage.GetTimer().GetScore());
            Engine.Run(0.5f);

            // The next board has 9 columns of 31 and 10 rows, and 10 s plus half the time left.
            tiles = Tiles(stage);
            Assert.Equal(9 * 10, tiles.Length);
            Engine.Run(14.5f);
            Assert.False(stage.IsOver());
            Engine.Run(1);
            Assert.True(stage.IsOver());
            Assert.Equal(new Color(1, 0.6666667f, 0), tiles.Single(IsOdd).GetComponent<Quad>().material.color);
            Assert.Equal(1, stage.GetTimer().GetScore());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        static GameObject[] Tiles(StageFindDiff stage)
        {
            return Enumerable.Range(0, stage.transform.childCount).Select(i => stage.transform.GetChild(i).gameObject)
                .Where(o => o.name == "FindDiffGrid(Clone)").ToArray();
        }

        static bool IsOdd(GameObject tile)
        {
            return tile.GetComponent<Quad>().material.mainTexture.name.StartsWith("diff");
        }
    }
}
