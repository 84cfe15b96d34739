/*
 * Plays the stacking-rows stage at difficulty 10. It steps the ship under each gap of the bottom
 * row and bombs it until the full row explodes. It then waits for the stack to reach the ship and
 * end the round.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageShootDispelTests : Fresh
    {
        [Fact]
        public void BombsFillingTheBottomRowExplodeItAndTheStackReachingTheShipLoses()
        {
            GameMain game = GameScene.Play("StageShootDispel", diffcult: 10);
            StageShootDispel stage = game.leftStageGO.GetComponent<StageShootDispel>();
            Engine.Run(3);
            // The bottom row is the last node of lines.
            StageShootDispel.Line bottom = stage.lines.Last.Value;

            // Aim at a gap of the bottom row (one step at a time) and bomb it, until the row is full.
            for (int i = 0; i < 60 && stage.lines.Contains(bottom); i++)
            {
                // gap is the first empty cell, or -1 when the row is full. col is the ship's
                // column: for example, x = left + 2.5 × gridSize gives round(2.0) = 2. The button
                // is then left if the gap is to the left, right if it is to the right, bomb if
                // aligned, and none if the row is full.
                int gap = System.Array.FindIndex(bottom.grids, g => g == null);
                int col = Mathf.RoundToInt((stage.transform.Find("PlayerShip").position.x - stage.left) / stage.gridSize - 0.5f);
                Click(game, gap < 0 ? -1 : gap < col ? 0 : gap > col ? 2 : 1);
                // A bomb gets 1 s to land, while a step needs only 0.2 s.
                Engine.Run(gap == col ? 1 : 0.2f);
            }
            Assert.False(stage.lines.Contains(bottom));
            // Exploding the row also removes its container object.
            Assert.True(bottom.container == null);
            Assert.False(stage.IsOver());

            // The stack gets up to 60 s to reach the ship.
            for (int i = 0; i < 60 && !stage.IsOver(); i++)
                Engine.Run(1);
            Engine.Run(0.1f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        /// <summary>Presses and releases the side's button: 0 left, 1 bomb, 2 right.</summary>
        static void Click(GameMain game, int button)
        {
            if (button < 0)
                return;
            GameObject go = game.inputCtrl.GetButton(true, button).gameObject;
            EventSystem.Press(go);
            EventSystem.Release(go);
        }
    }
}
