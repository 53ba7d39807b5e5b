using UnityEngine;

public static class MouseInputEvents
{
    /// <summary>
    /// The lines the mouse wheel moved this frame: positive up, negative down, 0 when it is still.
    /// </summary>
    public static float ScrollLinesThisFrame
    {
        get => Input.mouseScrollDelta.y;
    }
}
