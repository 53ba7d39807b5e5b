using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the host's part: holds the keys named on the command line on the stand-in keyboard, then
/// lists every binding with its display name and whether it is pressed.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        foreach (string keyName in args)
        {
            if (Enum.IsDefined(typeof(KeyCode), keyName))
            {
                Input.heldKeys.Add(Enum.Parse<KeyCode>(keyName));
            }
            else
            {
                Console.Error.WriteLine($"Not a KeyCode name, skipped: {keyName}");
            }
        }

        foreach (FieldInfo keyBindingField in KeyBindings.AllKeyBindFields)
        {
            KeyCode[] keys = (KeyCode[])keyBindingField.GetValue(null);
            Console.WriteLine($"{keyBindingField.Name}: {keys.HumanReadable()}, pressed: {keys.IsPressed()}");
        }
    }
}
