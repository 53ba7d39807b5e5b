using UnityEngine;

/// <summary>
/// A key binding that gets its defaults like any other but is left out of
/// KeyBindings.AllChangeableKeyBindFields, so it cannot be rebound from the settings.
/// </summary>
public class UnchangeableKeyBindingAttribute : KeyBindingAttribute
{
    public UnchangeableKeyBindingAttribute(params KeyCode[] defaultKeyCodes) : base(defaultKeyCodes)
    {
    }
}
