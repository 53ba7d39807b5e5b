// Stand-in for the game engine: only the key names that KeyBindings uses.
namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Numbered from 0 in order, unlike Unity, where Space is 32 and A 97.
        /// </summary>
        None,
        A, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        B, BackQuote, Backslash, CapsLock, Comma, D, Delete, DownArrow, E, End, Equals, Escape,
        F, F1, F2, F3, F4, F5, G, H, Home, I, Insert, J, K,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad8, Keypad9,
        KeypadDivide, KeypadEnter, KeypadMinus, KeypadMultiply, KeypadPeriod, KeypadPlus,
        L, LeftAlt, LeftArrow, LeftBracket, LeftControl, LeftCurlyBracket, LeftShift,
        M, Minus, Mouse0, Mouse1, Mouse2, N, O, P, PageDown, PageUp, Period, Q, Quote, R,
        RightAlt, RightArrow, RightBracket, RightControl, RightCurlyBracket, RightShift,
        S, Semicolon, Slash, Space, T, Tab, U, UpArrow, V, W, X, Y
    }
}
