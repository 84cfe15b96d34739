/*
 * Plays the odd-colour stage. Tapping the one tile whose colour differs scores a point and brings
 * a board one column and one row larger. The test then checks that three taps on ordinary tiles
 * end the round without changing the score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageFindColorTests : Fresh
    {
        [Fact]
        public void TappingTheOddTileScoresAndGrowsTheBoardAndThreeWrongTapsLose()
        {
            GameMain game = GameScene.Play("StageFindColor");
            StageFindColor stage = game.leftStageGO.GetComponent<StageFindColor>();
            Engine.Run(0.1f);

            // 7 columns of 40 and 8 rows; the odd tile is the one of its own colour.
            GameObject[] tiles = Tiles(stage);
            Assert.Equal(7 * 8, tiles.Length);
            // GroupBy uses exact Color equality, and Single throws unless exactly one colour group
            // has a single tile, so a board with zero or two odd tiles fails here.
            GameObject odd = tiles.GroupBy(Colour).Single(g => g.Count() == 1).Single();
            EventSystem.Press(odd);
            EventSystem.Press(odd); // again in the pause before the next board: no second score
            Assert.Equal(1, stage.GetTimer().GetScore());
            // The 0.5 s pause lets the second board replace the first.
            Engine.Run(0.5f);

            tiles = Tiles(stage);
            // The board grows from 7×8 = 56 tiles to 8×9 = 72.
            Assert.Equal(8 * 9, tiles.Length);
            // The ordinary tiles are the one colour group that has more than one member.
            GameObject[] plain = tiles.GroupBy(Colour).Single(g => g.Count() > 1).ToArray();
            EventSystem.Press(plain[0]);
            EventSystem.Press(plain[1]);
            // Two wrong taps leave the round running; the third ends it.
            Engine.Run(0.1f);
            Assert.False(stage.IsOver());
            EventSystem.Press(plain[2]);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.Equal(1, stage.GetTimer().GetScore());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        /// <summary>
        /// Re-reads the stage's direct children on every call, because each board replaces the tile
        /// clones; only grid clones are kept.
        /// </summary>
        static GameObject[] Tiles(StageFindColor stage)
        {
            return Enumerable.Range(0, stage.transform.childCount).Select(i => stage.transform.GetChild(i).gameObject)
                .Where(o => o.name == "FindColorGrid(Clone)").ToArray();
        }

        /// <summary>
        /// The tile's material colour is the value the odd tile is told apart by.
        /// </summary>
        static Color Colour(GameObject tile)
        {
            return tile.GetComponent<Quad>().material.color;
        }
    }
}
