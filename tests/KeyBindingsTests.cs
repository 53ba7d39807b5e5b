using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// KeyBindings and the engine's stand-in are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KeyBindingsTests
{
    /// <summary>
    /// Puts KeyBindings and the stand-in keyboard and mouse back as they are at start, with the
    /// pointer inside an 800 by 600 window.
    /// </summary>
    public KeyBindingsTests()
    {
        KeyBindings.ResetState();
        KeyBindings.SetKeyBindingsToDefaultValues();
        // This has to come after the defaults are set, because the map keeps the arrays from its
        // last refresh. Run earlier, it would hold keys rebound by a previous test.
        KeyBindings.RefreshKeyTypeToKeysMap();
        Input.heldKeys.Clear();
        Input.keysDownThisFrame.Clear();
        Input.keysUpThisFrame.Clear();
        Input.axes.Clear();
        Input.mouseScrollDelta = new Vector2(0, 0);
        // This puts the pointer at the window's centre, because GetScrolling gives 0 while the
        // pointer is outside the window.
        Input.mousePosition = new Vector3 { x = 400, y = 300 };
        Screen.width = 800;
        Screen.height = 600;
    }

    private static string ErrorsLoggedBy(Action action)
    {
        TextWriter standardError = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            action();
        }
        finally
        {
            // Standard error is restored in finally, so a throwing action cannot leave later tests
            // writing into this buffer.
            Console.SetError(standardError);
        }

        return errors.ToString();
    }

    [Fact]
    public void FieldsHoldTheirAttributesKeys()
    {
        // The attribute's keys must come back in the order they were declared.
        Assert.Equal(new[] { KeyCode.A, KeyCode.LeftArrow }, KeyBindings.moveLeftKeys);
        Assert.Equal(new[] { KeyCode.Escape }, KeyBindings.mainMenuKeys);
        Assert.Equal(new[] { KeyCode.Alpha9 }, KeyBindings.previousPageKeys);
        Assert.Equal(new[] { KeyCode.Alpha0 }, KeyBindings.nextPageKeys);
        Assert.Equal(new[] { KeyCode.LeftShift }, KeyBindings.flipMultiplePagesModifierKeys);
        // A binding with no default keys holds an empty array rather than null.
        Assert.Empty(KeyBindings.alerterKeys);
        Assert.Empty(KeyBindings.emptyKeys);
    }

    [Fact]
    public void SettingsScreenListsAllAndChangeableBindings()
    {
        // 117 bindings in all and 112 changeable means five are marked unchangeable. mainMenuKeys
        // is one of them.
        Assert.Equal(117, KeyBindings.AllKeyBindFields.Count);
        Assert.Equal(112, KeyBindings.AllChangeableKeyBindFields.Count);
        Assert.DoesNotContain(KeyBindings.AllChangeableKeyBindFields, field => field.Name == nameof(KeyBindings.mainMenuKeys));
    }

    [Fact]
    public void RebindingRaisesConsoleEventOnlyForConsoleAndResetRestoresDefaults()
    {
        int consoleUpdates = 0;
        Action onConsoleUpdated = () => consoleUpdates++;
        // The event is static, so the handler is removed in finally. Otherwise a failed assert
        // would leave it counting for later tests.
        KeyBindings.ConsoleKeybindingUpdated += onConsoleUpdated;
        try
        {
            KeyBindings.SetKeyBinding(typeof(KeyBindings).GetField(nameof(KeyBindings.increaseThrottleKeys)), new[] { KeyCode.F });
            // Rebinding any binding other than the console's raises no console event.
            Assert.Equal(0, consoleUpdates);
            KeyBindings.SetKeyBinding(typeof(KeyBindings).GetField(nameof(KeyBindings.consoleKeys)), new[] { KeyCode.F1 });
            Assert.Equal(1, consoleUpdates);
        }
        finally
        {
            KeyBindings.ConsoleKeybindingUpdated -= onConsoleUpdated;
        }

        // SetKeyBinding leaves the map alone. The map still shows the default T until
        // RefreshKeyTypeToKeysMap runs.
        Assert.Equal(new[] { KeyCode.T }, KeyBindings.keyTypeToKeysMap[KeyBindings.KeyType.IncreaseThrottle]);
        KeyBindings.RefreshKeyTypeToKeysMap();
        Assert.Equal(new[] { KeyCode.F }, KeyBindings.keyTypeToKeysMap[KeyBindings.KeyType.IncreaseThrottle]);

        // Changing the array in place and then restoring defaults shows that defaults undo edits
        // made that way as well.
        KeyBindings.increaseThrottleKeys[0] = KeyCode.G;
        KeyBindings.SetKeyBindingsToDefaultValues();
        Assert.Equal(new[] { KeyCode.T }, KeyBindings.increaseThrottleKeys);
        Assert.Equal(new[] { KeyCode.BackQuote }, KeyBindings.consoleKeys);
    }

    [Fact]
    public void KeyQueriesReadInputAndSkipDisabledKeysUnlessIgnored()
    {
        // Defaults are T for raising the throttle, G for lowering it and U for raising the brake.
        // Each key is put in a different one of the three input sets.
        Input.heldKeys.Add(KeyCode.T);
        Input.keysDownThisFrame.Add(KeyCode.G);
        Input.keysUpThisFrame.Add(KeyCode.U);
        Assert.True(KeyBindings.increaseThrottleKeys.IsPressed());
        Assert.True(KeyBindings.decreaseThrottleKeys.IsDown());
        Assert.True(KeyBindings.increaseBrakeKeys.IsUp());
        // A key that went down this frame is not in heldKeys, so IsPressed is false for it.
        Assert.False(KeyBindings.decreaseThrottleKeys.IsPressed());

        KeyBindings.DisableKeyType(KeyBindings.KeyType.IncreaseThrottle);
        KeyBindings.DisableKeyType(KeyBindings.KeyType.DecreaseThrottle);
        KeyBindings.DisableAllKeys();
        Assert.False(KeyBindings.increaseThrottleKeys.IsPressed());
        Assert.False(KeyBindings.decreaseThrottleKeys.IsDown());
        Assert.False(KeyBindings.increaseBrakeKeys.IsUp());
        // ignoreDisabledKeysCheck gets past both the per-action disables and DisableAllKeys.
        Assert.True(KeyBindings.increaseThrottleKeys.IsPressed(ignoreDisabledKeysCheck: true));
        Assert.True(KeyBindings.decreaseThrottleKeys.IsDown(ignoreDisabledKeysCheck: true));
        Assert.True(KeyBindings.increaseBrakeKeys.IsUp(ignoreDisabledKeysCheck: true));
    }

    [Fact]
    public void DisablingAnActionMutesItsKeysForEveryActionSharingThem()
    {
        // E is the default for both ContextMenu and LeanRight. Disabling works per key code, so
        // muting one action mutes the other, and enabling either one brings both back.
        Input.heldKeys.Add(KeyCode.E);
        KeyBindings.DisableKeyType(KeyBindings.KeyType.ContextMenu);
        Assert.False(KeyBindings.leanRightKeys.IsPressed());
        Assert.False(KeyBindings.contextMenuKeys.IsPressed());

        KeyBindings.EnableKeyType(KeyBindings.KeyType.LeanRight);
        Assert.True(KeyBindings.contextMenuKeys.IsPressed());
    }

    [Fact]
    public void EveryKeyTypeIsInTheMapSoItCanBeDisabled()
    {
        Assert.All(Enum.GetValues<KeyBindings.KeyType>(), keyType => Assert.True(KeyBindings.keyTypeToKeysMap.ContainsKey(keyType), keyType.ToString()));
        Input.heldKeys.Add(KeyCode.Minus);
        // Minus is the default key for inventory slot 10.
        KeyBindings.DisableKeyType(KeyBindings.KeyType.InventorySlot10);
        Assert.False(KeyBindings.inventorySlot10Keys.IsPressed());
    }

    [Fact]
    public void UnknownKeyTypeAndNeverDisabledKeyLogErrors()
    {
        Input.heldKeys.Add(KeyCode.Space);
        // Disabling a KeyType value that has no map entry logs "not found" instead of throwing.
        Assert.Contains("not found", ErrorsLoggedBy(() => KeyBindings.DisableKeyType((KeyBindings.KeyType)1)));
        // Enabling an action whose key was never disabled logs an error, and the key stays usable.
        Assert.Contains("Missing key code Space", ErrorsLoggedBy(() => KeyBindings.EnableKeyType(KeyBindings.KeyType.Jump)));
        Assert.True(KeyBindings.jumpKeys.IsPressed());
    }

    [Fact]
    public void DisableAllKeysKeepsPerKeyStateUntilResetState()
    {
        Input.heldKeys.Add(KeyCode.T);
        Input.heldKeys.Add(KeyCode.Space);
        // The per-key disable of Space is separate from the DisableAllKeys switch.
        KeyBindings.DisableKeyType(KeyBindings.KeyType.Jump);
        KeyBindings.DisableAllKeys();
        Assert.False(KeyBindings.increaseThrottleKeys.IsPressed());

        // Revoking DisableAllKeys brings back only the keys with no disable of their own, so Space
        // stays muted.
        KeyBindings.RevokeDisableAllKeys();
        Assert.True(KeyBindings.increaseThrottleKeys.IsPressed());
        Assert.False(KeyBindings.jumpKeys.IsPressed());

        KeyBindings.DisableAllKeys();
        // ResetState clears the switch and the per-key disables together.
        KeyBindings.ResetState();
        Assert.True(KeyBindings.increaseThrottleKeys.IsPressed());
        Assert.True(KeyBindings.jumpKeys.IsPressed());
    }

    [Fact]
    public void ScrollingFollowsTheWheelDirection()
    {
        Assert.Equal(0, KeyBindings.GetScrolling());
        Input.mouseScrollDelta = new Vector2(0, 3);
        // Only the direction counts: a wheel delta of 3 lines still gives 1.
        Assert.Equal(1, KeyBindings.GetScrolling());
        Input.mouseScrollDelta = new Vector2(0, -1);
        Assert.Equal(-1, KeyBindings.GetScrolling());
    }

    [Fact]
    public void AlternativeScrollKeysAreBlockedByDisableAllKeysButTheWheelIsNot()
    {
        KeyBindings.SetKeyBinding(typeof(KeyBindings).GetField(nameof(KeyBindings.alternativeScrollWheelDownKeys)), new[] { KeyCode.PageDown });
        Input.keysDownThisFrame.Add(KeyCode.PageDown);
        // A PageDown press this frame counts as one step down, the same as the wheel.
        Assert.Equal(-1, KeyBindings.GetScrolling());

        KeyBindings.DisableAllKeys();
        // DisableAllKeys mutes the PageDown key, but the wheel still scrolls afterwards.
        Assert.Equal(0, KeyBindings.GetScrolling());
        Input.mouseScrollDelta = new Vector2(0, 1);
        Assert.Equal(1, KeyBindings.GetScrolling());
    }

    [Fact]
    public void ScrollingIsZeroWhileThePointerIsOutsideTheWindow()
    {
        Input.mouseScrollDelta = new Vector2(0, 1);
        // A pointer at exactly 800 by 600 still counts as inside, so both edges are included.
        Input.mousePosition = new Vector3 { x = 800, y = 600 };
        Assert.Equal(1, KeyBindings.GetScrolling());
        Input.mousePosition = new Vector3 { x = 801, y = 300 };
        // One pixel past the right edge, or below zero, stops scrolling.
        Assert.Equal(0, KeyBindings.GetScrolling());
        Input.mousePosition = new Vector3 { x = 400, y = -1 };
        Assert.Equal(0, KeyBindings.GetScrolling());
    }

    [Fact]
    public void MouseAxisInputGivesTheEnginesMouseAxes()
    {
        Input.axes["Mouse X"] = 0.5f;
        Input.axes["Mouse Y"] = -2f;
        // DisableAllKeys does not touch the mouse axes.
        KeyBindings.DisableAllKeys();
        Vector2 axisInput = KeyBindings.GetMouseAxisInput();
        Assert.Equal(0.5f, axisInput.x);
        Assert.Equal(-2f, axisInput.y);
    }

    [Fact]
    public void HumanReadableShowsTheFirstKeysShortNameOrNotSet()
    {
        // Only the first key is shown, using a short name such as Shift, LMB or Num+.
        Assert.Equal("Shift", KeyBindings.runModifierKeys.HumanReadable());
        Assert.Equal("LMB", KeyBindings.interactionPrimaryKeys.HumanReadable());
        Assert.Equal("Num+", KeyBindings.increaseHornKeys.HumanReadable());
        Assert.Equal("A", KeyBindings.moveLeftKeys.HumanReadable());
        Assert.Equal("<NOT SET>", KeyBindings.alerterKeys.HumanReadable());
        // An empty array and a null array both give "<NOT SET>".
        Assert.Equal("<NOT SET>", ((KeyCode[])null).HumanReadable());
    }
}
