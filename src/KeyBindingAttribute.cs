using System;
using UnityEngine;

/// <summary>
/// Marks a KeyBindings field as a key binding and holds the keys it gets by default.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class KeyBindingAttribute : Attribute
{
    public KeyCode[] DefaultKeyCodes { get; }

    public KeyBindingAttribute(params KeyCode[] defaultKeyCodes)
    {
        DefaultKeyCodes = defaultKeyCodes;
    }
}
