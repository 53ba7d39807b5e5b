// Stand-in for the game engine: plays the keyboard and mouse from plain state that a caller sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        public static HashSet<KeyCode> keysDownThisFrame = new HashSet<KeyCode>();
        public static HashSet<KeyCode> keysUpThisFrame = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static bool GetKey(KeyCode key)
        {
            return heldKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDownThisFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUpThisFrame.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // An axis name missing from axes gives 0 here, unlike Unity, which throws an
            // ArgumentException.
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }
}
