// Stand-in for UnityEngine.TextAnchor and RectOffset: values that UI text and layout keep.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}
