/*
 * Plays the tile-tapping stage. Pressing every lit tile for 6 s keeps the round going, and then
 * leaving tiles untapped ends it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageHitGridTests : Fresh
    {
        [Fact]
        public void TappingEveryLitTileKeepsTheBoardAndATileLeftLitLoses()
        {
            GameMain game = GameScene.Play("StageHitGrid");
            StageHitGrid stage = game.leftStageGO.GetComponent<StageHitGrid>();

            // Each batch lights a tile for 4 s; tapped tiles flip back and a new batch comes.
            for (int i = 0; i < 30; i++)
            {
                // FindObjectsOfType scans the whole scene. Every lit tile is pressed each 0.2 s
                // for 30 rounds, 6 s in all, longer than one 4 s lighting.
                foreach (HitGrid tile in Object.FindObjectsOfType(typeof(HitGrid)))
                    if (tile.IsAppear())
                        EventSystem.Press(tile.gameObject);
                Engine.Run(0.2f);
            }
            Assert.False(stage.IsOver());

            // With no taps, 5 s outlasts a tile's 4 s, so the tile left lit ends the round.
            Engine.Run(5);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }
    }
}
