// Stand-in for UnityEngine.Screen: the screen size in pixels, set by the player.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}
