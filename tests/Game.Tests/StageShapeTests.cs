using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

namespace Game.Tests
{
    public class StageShapeTests : Fresh
    {
        [Fact]
        public void BothSidesTracingTheirShapeEachScoreAndAnUndrawnShapeTimesOut()
        {
            // The left side draws the even shapes, the right side the odd ones.
            GameScene.Prefab<StageShape>().shapeAssetEasy = new[] { Shape("Square"), Shape("Diamond") };
            GameMain game = GameScene.Play("StageShape", "StageShape");
            StageShape left = game.leftStageGO.GetComponent<StageShape>(), right = game.rightStageGO.GetComponent<StageShape>();
            Engine.Run(0.1f);

            Vector2[] square = Outline("Square", 480), diamond = Outline("Diamond", 1440);
            for (int k = 0; k <= 121; k++)
                Input.Feed(Finger(0, square, k), Finger(1, diamond, k));
            Engine.Run(5);
            Assert.Equal(1, left.GetTimer().GetScore());
            Assert.Equal(1, right.GetTimer().GetScore());
            Assert.False(left.IsOver());

            Engine.Run(7);
            Assert.True(left.IsOver());
            Assert.Equal(Lang.Get("DrawShapeLose_TimeOut"), game.leftTopText.text);
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        [Fact]
        public void EndCapsKeepTheirMaterialsAfterTheFirstShapeIsCleared()
        {
            // As a fresh run: the end caps are not yet registered.
            typeof(ShapeView).GetField("_endCapInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            GameScene.Prefab<StageShape>().shapeAssetEasy = new[] { Shape("Square"), Shape("Diamond") };
            GameScene.Play("StageShape", "StageShape");
            Engine.Run(0.1f);
            Vector2[] square = Outline("Square", 480), diamond = Outline("Diamond", 1440);
            for (int k = 0; k <= 121; k++)
                Input.Feed(Finger(0, square, k), Finger(1, diamond, k));
            Engine.Run(5);

            // Both first shapes are done and cleared; the end caps registered on them are read from the stand-in's table.
            var caps = (Dictionary<string, (EndCap, Material, Texture2D, Texture2D)>)typeof(VectorLine)
                .GetField("caps", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.False(caps["RoundedEnd"].Item2 == null);
            Assert.False(caps["RedRoundedEnd"].Item2 == null);
        }

        [Fact]
        public void WithOneShapeBothSidesStartOnIt()
        {
            GameScene.Prefab<StageShape>().shapeAssetEasy = new[] { Shape("Square") };
            GameMain game = GameScene.Play("StageShape", "StageShape");
            Engine.Run(0.1f);
            Assert.True(game.rightStageGO.GetComponent<StageShape>().IsStart());
            Assert.StartsWith(Lang.Get("DrawShapeWait"), game.rightTopText.text);
            Assert.Equal(0, Debug.errorCount);
        }

        static TextAsset Shape(string name) { return Resources.Load<TextAsset>("Data/Shape/" + name); }

        /// <summary>A shape's vertices on the screen, as the stage places them: 264 px (55% of 480) round the half's centre.</summary>
        static Vector2[] Outline(string name, float centreX)
        {
            return ShapeData.Load(Shape(name)).points.Select(p => p * 264 + new Vector2(centreX, 540)).ToArray();
        }

        /// <summary>Frame k of a finger going once round the outline from its first vertex in 120 frames, then lifting.</summary>
        static Touch Finger(int id, Vector2[] outline, int k)
        {
            int n = outline.Length, perEdge = 120 / n, step = Mathf.Min(k, 120);
            Vector2 p = Vector2.Lerp(outline[step / perEdge % n], outline[(step / perEdge + 1) % n], (float)(step % perEdge) / perEdge);
            return new Touch { fingerId = id, position = p, phase = k == 0 ? TouchPhase.Began : k > 120 ? TouchPhase.Ended : TouchPhase.Moved };
        }
    }
}
