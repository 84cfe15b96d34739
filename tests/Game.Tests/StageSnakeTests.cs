/*
 * Plays the snake stage. It steers the snake one grid move at a time until it eats the apple and
 * grows from 10 nodes to 11. The unsteered snake then runs into a wall. Steer, Head, Nodes and
 * Cell all work on the snake's Node children and grid cells derived from local positions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class StageSnakeTests : Fresh
    {
        [Fact]
        public void SteeredToTheAppleTheSnakeGrowsAndHittingTheWallLoses()
        {
            GameMain game = GameScene.Play("StageSnake");
            StageSnake stage = game.leftStageGO.GetComponent<StageSnake>();
            Snake snake = stage.snake;
            Engine.Run(0.1f);

            // Each pass steers at most once, then advances 1/30 s frames until the head changes
            // cell or the snake dies. The loop stops when the length leaves 10 or after 80 moves.
            for (int i = 0; i < 80 && Nodes(snake).Length == 10; i++)
            {
                Steer(snake);
                Vector2 head = Head(snake);
                while (Head(snake) == head && snake.live)
                    Engine.Step(1f / 30);
            }
            Assert.Equal(11, Nodes(snake).Length);

            // Left unsteered for 16 s, the snake hits the wall.
            Engine.Run(16);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
            Assert.Equal(0, Debug.errorCount);
        }

        /// <summary>Presses the button that takes the head to the apple without crossing the body (it starts on row 16 heading right).</summary>
        static void Steer(Snake snake)
        {
            Vector2 h = Head(snake), a = Cell(snake.transform.Find("Apple"));
            // On the same row, toY picks Up; it is pressed only while moving horizontally, and
            // there the equal row makes no turn needed.
            ClickButton toY = a.y >= h.y ? snake.buttonUp : snake.buttonDown;
            ClickButton toX = a.x > h.x ? snake.buttonRight : snake.buttonLeft;
            ClickButton press = null;
            if (snake.dir == Snake.Dir.Left || snake.dir == Snake.Dir.Right)
            {
                // Moving horizontally, the snake turns once its column matches the apple's or the
                // apple lies behind it. For example, heading right with the head at x 5 and the
                // apple at x 3 presses toY.
                if (h.x == a.x || (snake.dir == Snake.Dir.Right) != (a.x > h.x))
                    press = toY;
            }
            else if (h.y == a.y || (snake.dir == Snake.Dir.Up) != (a.y > h.y))
                press = toX;
            if (press != null)
            {
                EventSystem.Press(press.gameObject);
                EventSystem.Release(press.gameObject);
            }
        }

        static SpriteRenderer[] Nodes(Snake snake)
        {
            // Only direct children named Node count, so the length is the node count.
            return snake.transform.Cast<Transform>().Where(t => t.name == "Node").Select(t => t.GetComponent<SpriteRenderer>()).ToArray();
        }

        /// <summary>
        /// The head is the node showing the head sprite.
        /// </summary>
        static Vector2 Head(Snake snake) { return Cell(Nodes(snake).First(n => n.sprite == snake.snakeHeadSprite).transform); }

        /// <summary>
        /// Maps local position to cell: (x - 4) / 8, so x = 132 gives (132 - 4) / 8 = 16.
        /// </summary>
        static Vector2 Cell(Transform t) { return new Vector2((t.localPosition.x - 4) / 8, (t.localPosition.y - 4) / 8); }
    }
}
