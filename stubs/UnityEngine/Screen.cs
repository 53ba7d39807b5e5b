// Stand-in for the game engine: the game window's size, set by the caller.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width;
        public static int height;
    }
}
