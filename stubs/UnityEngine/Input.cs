// Stand-in for UnityEngine.Input: touches fed by the player or a test for the coming frames; the mouse follows the first touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static readonly Queue<Touch[]> frames = new Queue<Touch[]>();
        static Touch[] current = new Touch[0];
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>Queues the touches of one coming frame (an empty call queues a frame with none).</summary>
        public static void Feed(params Touch[] touchesOfFrame) { frames.Enqueue(touchesOfFrame); }

        /// <summary>Queues a tap at a screen point: began this frame, ended the next.</summary>
        public static void Tap(float x, float y, int finger = 0)
        {
            Feed(new Touch { fingerId = finger, position = new Vector2(x, y), phase = TouchPhase.Began, tapCount = 1 });
            Feed(new Touch { fingerId = finger, position = new Vector2(x, y), phase = TouchPhase.Ended, tapCount = 1 });
        }

        /// <summary>Queues a drag from one screen point to another over the given number of moves.</summary>
        public static void Drag(Vector2 from, Vector2 to, int moves = 5, int finger = 0)
        {
            Feed(new Touch { fingerId = finger, position = from, phase = TouchPhase.Began });
            Vector2 last = from;
            for (int i = 1; i <= moves; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / moves);
                Feed(new Touch { fingerId = finger, position = p, deltaPosition = p - last, phase = TouchPhase.Moved });
                last = p;
            }
            Feed(new Touch { fingerId = finger, position = to, phase = TouchPhase.Ended });
        }

        internal static void NextFrame()
        {
            current = frames.Count > 0 ? frames.Dequeue() : new Touch[0];
            bool held = false;
            mouseDown = mouseUp = false;
            if (current.Length > 0)
            {
                Touch t = current[0];
                mousePosition = t.position;
                mouseDown = t.phase == TouchPhase.Began;
                mouseUp = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
                held = !mouseUp;
            }
            else if (mouseHeld)
                mouseUp = true;
            mouseHeld = held;
        }

        internal static void Reset()
        {
            frames.Clear();
            current = new Touch[0];
            mouseHeld = mouseDown = mouseUp = false;
        }
    }
}
