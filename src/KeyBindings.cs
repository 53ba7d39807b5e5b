/*
 * Holds the game's key bindings as public static KeyCode[] fields. Each field gets its default
 * keys from its KeyBinding attribute, and each field is also mapped to a KeyType value. The static
 * constructor first fills the fields from those attributes and only then builds keyTypeToKeysMap,
 * so the map never points at unset arrays. DisableKeyType, EnableKeyType and DisableAllKeys change
 * the shared disabledKeys set and the allKeysDisabled flag. The IsPressed, IsDown and IsUp
 * extensions read that state before they ask Unity's Input about each key. Rebinding through
 * SetKeyBinding swaps in a new array, so RefreshKeyTypeToKeysMap must run afterwards for map
 * lookups to see it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DV.Utils;
using UnityEngine;

/// <summary>
/// Reflection finds bindings by public field name, so every binding field must be public, static
/// and end in FIELD_NAME_END. Any other public field whose name ends that way would also be treated
/// as a binding.
/// </summary>
public static class KeyBindings
{
    /// <summary>
    /// Suffix that AllKeyBindFields matches on field names. Renaming a binding field so it no
    /// longer ends in this drops it from defaults and from the changeable list.
    /// </summary>
    public const string FIELD_NAME_END = "Keys";

    /// <summary>
    /// Holds references to the arrays that the fields held when RefreshKeyTypeToKeysMap last ran.
    /// SetKeyBinding assigns a new array to the field, so until the map is rebuilt it returns the
    /// old keys.
    /// </summary>
    public static Dictionary<KeyType, KeyCode[]> keyTypeToKeysMap;
    /// <summary>
    /// Disabling works per KeyCode, not per KeyType, so a disabled key is ignored for every binding
    /// that contains it. A HashSet keeps no count of how many types added a key.
    /// </summary>
    private static HashSet<KeyCode> disabledKeys = new HashSet<KeyCode>();
    /// <summary>
    /// A plain flag, not a counter: two DisableAllKeys calls are undone by one
    /// RevokeDisableAllKeys. It is checked before disabledKeys and does not change that set.
    /// </summary>
    private static bool allKeysDisabled = false;
    
    /// <summary>
    /// Every member has an explicit number, so reordering or inserting members does not change
    /// existing values. Each member needs its own entry in RefreshKeyTypeToKeysMap, or
    /// Disable/EnableKeyType log an error and do nothing for it.
    /// </summary>
    public enum KeyType
    {
        Empty = 100,
        InteractionPrimary = 200,
        InteractionSecondary = 201, 
        InteractionMiddle = 202,
        IncreaseThrottle = 300, 
        DecreaseThrottle = 301,
        IncreaseBrake = 302,
        DecreaseBrake = 303, 
        IncreaseIndependentBrake = 304,
        DecreaseIndependentBrake = 305, 
        IncreaseReverser = 306,
        DecreaseReverser = 307, 
        IncreaseDynamicBrake = 308,
        DecreaseDynamicBrake = 309,
        IncreaseHandbrake = 310,
        DecreaseHandbrake = 311,
        IncreaseCylCock = 325,
        DecreaseCylCock = 326,
        IncreaseSand = 327,
        DecreaseSand = 328,
        IncreaseHorn = 329,
        DecreaseHorn = 330,
        IncreaseWiper = 331,
        DecreaseWiper = 332,
        IncreaseHeadlightFront = 333,
        DecreaseHeadlightFront = 334,
        Alerter = 335,
        Pantograph = 336,
        CabOrient = 337,
        Bell = 338,
        IncreaseCabLight = 339,
        DecreaseCabLight = 340,
        ReleaseCyl = 341,
        IncreaseHeadlightRear = 342,
        DecreaseHeadlightRear = 343,
        IncreaseGearA = 350,
        DecreaseGearA = 351,
        IncreaseGearB = 352,
        DecreaseGearB = 353,
        OpenFireDoor = 400,
        CloseFireDoor = 401,
        OpenInjector = 402,
        CloseInjector = 403,
        IncreaseDraft = 404,
        DecreaseDraft = 405,
        IncreaseBlower = 406,
        DecreaseBlower = 407,
        IncreaseWaterDump = 408,
        DecreaseWaterDump = 409,
        IncreaseSteamRelease = 410,
        DecreaseSteamRelease = 411,
        FireOut = 412,
        Shovel = 413,
        SteamDump = 414,
        Lubricator = 415,
        AirPump = 416,
        Dynamo = 417,
        LightFire = 418,
        AshPan = 419,
        Couple = 500,
        Uncouple = 501,
        CouplerSelectionForward = 502,
        CouplerSelectionBack = 503,
        MoveLeft = 600,
        MoveRight = 601,
        MoveForward = 602,
        MoveBack = 603,
        CrouchModifier = 604,
        RunModifier = 605,
        SitToggle = 606,
        Jump = 607,
        LeanLeft = 608,
        LeanRight = 609,
        DropItem = 610,
        PlaceItem = 611,
        Teleport = 612,
        Zoom = 613,
        AlternativeScrollWheelUp = 614,
        AlternativeScrollWheelDown = 615,
        MouseLook = 616,
        InventoryMouseScrollEnabler = 617,
        PhotoMode = 651,
        ToggleHUD = 652,
        ContextMenu = 653,
        FirstPersonCamera = 654,
        ExternalCameraFollow = 655,
        ExternalCameraUnfollow = 656,
        InventorySlot0 = 700, 
        InventorySlot1 = 701,
        InventorySlot2 = 702, 
        InventorySlot3 = 703,
        InventorySlot4 = 704, 
        InventorySlot5 = 705,
        InventorySlot6 = 706, 
        InventorySlot7 = 707,
        InventorySlot8 = 708, 
        InventorySlot9 = 709,
        InventoryOpen = 710,
        InventoryClose = 711,
        InventorySlot10 = 712,
        InventorySlot11 = 713,
        InventoryQuickMoveModifier = 714,
        InventoryQuickEquipModifier = 715,
        FlipMultiplePagesModifier = 800,
        PreviousPage = 801,
        NextPage = 802,
        Recenter = 900,
        ToggleTrackingMode = 901,
        TurntableRotateLeft = 1000,
        TurntableRotateRight = 1001,
        Starter = 1200,
        FuelCutoff = 1201,
        StarterFuse = 1400,
        TractionMotorFuse = 1401,
        ElectricsFuse = 1402,
        MainMenu = 10000,
        Console = 10001,
    }

    /// <summary>
    /// Has no default keys, so it holds an empty array. HumanReadable reports it as
    /// "&lt;NOT SET&gt;".
    /// </summary>
    [UnchangeableKeyBinding()]
    public static KeyCode[] emptyKeys;

    #region Interaction

    /// <summary>
    /// Mouse1 is also the default for zoomKeys, so disabling interactionSecondary also blocks zoom
    /// until it is enabled again.
    /// </summary>
    [KeyBinding(KeyCode.Mouse0)]
    public static KeyCode[] interactionPrimaryKeys;
    [KeyBinding(KeyCode.Mouse1)]
    public static KeyCode[] interactionSecondaryKeys;
    [KeyBinding(KeyCode.Mouse2)]
    public static KeyCode[] interactionMiddleKeys;

    #endregion

    #region DriversSeat

    [KeyBinding(KeyCode.T)]
    public static KeyCode[] increaseThrottleKeys;
    [KeyBinding(KeyCode.G)]
    public static KeyCode[] decreaseThrottleKeys;
    [KeyBinding(KeyCode.U)] 
    public static KeyCode[] increaseBrakeKeys;
    [KeyBinding(KeyCode.J)] 
    public static KeyCode[] decreaseBrakeKeys;
    [KeyBinding(KeyCode.I)] 
    public static KeyCode[] increaseIndependentBrakeKeys;
    [KeyBinding(KeyCode.K)] 
    public static KeyCode[] decreaseIndependentBrakeKeys;
    [KeyBinding(KeyCode.Y)]
    public static KeyCode[] increaseReverserKeys;
    [KeyBinding(KeyCode.H)]
    public static KeyCode[] decreaseReverserKeys;
    [KeyBinding(KeyCode.O)]
    public static KeyCode[] increaseDynamicBrakeKeys;
    [KeyBinding(KeyCode.L)]
    public static KeyCode[] decreaseDynamicBrakeKeys;
    [KeyBinding(KeyCode.P)]
    public static KeyCode[] increaseHandbrakeKeys;
    [KeyBinding(KeyCode.Semicolon)]
    public static KeyCode[] decreaseHandbrakeKeys;
    [KeyBinding(KeyCode.Comma)]
    public static KeyCode[] increaseCylCockKeys;
    [KeyBinding(KeyCode.M)]
    public static KeyCode[] decreaseCylCockKeys;
    [KeyBinding(KeyCode.N)]
    public static KeyCode[] increaseSandKeys;
    [KeyBinding(KeyCode.B)]
    public static KeyCode[] decreaseSandKeys;
    [KeyBinding(KeyCode.KeypadPlus)]
    public static KeyCode[] increaseHornKeys;
    [KeyBinding(KeyCode.KeypadMinus)]
    public static KeyCode[] decreaseHornKeys;
    [KeyBinding(KeyCode.Slash)]
    public static KeyCode[] increaseWiperKeys;
    [KeyBinding(KeyCode.Period)]
    public static KeyCode[] decreaseWiperKeys;
    [KeyBinding(KeyCode.KeypadDivide)]
    public static KeyCode[] increaseHeadlightFrontKeys;
    [KeyBinding(KeyCode.Keypad8)]
    public static KeyCode[] decreaseHeadlightFrontKeys;
    [KeyBinding(KeyCode.KeypadMultiply)]
    public static KeyCode[] increaseHeadlightRearKeys;
    [KeyBinding(KeyCode.Keypad9)]
    public static KeyCode[] decreaseHeadlightRearKeys;
    /// <summary>
    /// An empty attribute leaves the default to KeyBindingAttribute. HumanReadable shows "&lt;NOT
    /// SET&gt;" only when the resulting array is null or empty.
    /// </summary>
    [KeyBinding()]
    public static KeyCode[] alerterKeys;
    [KeyBinding()]
    public static KeyCode[] pantographKeys;
    [KeyBinding()]
    public static KeyCode[] cabOrientKeys;
    [KeyBinding()]
    public static KeyCode[] bellKeys;
    [KeyBinding()]
    public static KeyCode[] increaseCabLightKeys;
    [KeyBinding()]
    public static KeyCode[] decreaseCabLightKeys;
    [KeyBinding()]
    public static KeyCode[] releaseCylKeys;
    [KeyBinding(KeyCode.LeftBracket)]
    public static KeyCode[] increaseGearAKeys;
    [KeyBinding(KeyCode.Quote)]
    public static KeyCode[] decreaseGearAKeys;
    [KeyBinding(KeyCode.RightBracket)]
    public static KeyCode[] increaseGearBKeys;
    [KeyBinding(KeyCode.Backslash)]
    public static KeyCode[] decreaseGearBKeys;
    [KeyBinding(KeyCode.Keypad0)]
    public static KeyCode[] openFireDoorKeys;
    [KeyBinding(KeyCode.KeypadPeriod)]
    public static KeyCode[] closeFireDoorKeys;
    [KeyBinding(KeyCode.Keypad4)]
    public static KeyCode[] openInjectorKeys;
    [KeyBinding(KeyCode.Keypad1)]
    public static KeyCode[] closeInjectorKeys;
    [KeyBinding(KeyCode.Keypad6)]
    public static KeyCode[] increaseDraftKeys;
    [KeyBinding(KeyCode.Keypad3)]
    public static KeyCode[] decreaseDraftKeys;
    [KeyBinding(KeyCode.Keypad5)]
    public static KeyCode[] increaseBlowerKeys;
    [KeyBinding(KeyCode.Keypad2)]
    public static KeyCode[] decreaseBlowerKeys;
    [KeyBinding()]
    public static KeyCode[] increaseWaterDumpKeys;
    [KeyBinding()]
    public static KeyCode[] decreaseWaterDumpKeys;
    [KeyBinding()]
    public static KeyCode[] increaseSteamReleaseKeys;
    [KeyBinding()]
    public static KeyCode[] decreaseSteamReleaseKeys;
    [KeyBinding()]
    public static KeyCode[] fireOutKeys;
    [KeyBinding(KeyCode.KeypadEnter)]
    public static KeyCode[] shovelKeys;
    [KeyBinding()]
    public static KeyCode[] steamDumpKeys;
    [KeyBinding()]
    public static KeyCode[] lubricatorKeys;
    [KeyBinding()]
    public static KeyCode[] airPumpKeys;
    [KeyBinding()]
    public static KeyCode[] dynamoKeys;
    [KeyBinding()]
    public static KeyCode[] lightFireKeys;
    [KeyBinding()]
    public static KeyCode[] ashPanKeys;

    #endregion

    #region Couplers

    [KeyBinding(KeyCode.Insert)]
    public static KeyCode[] coupleKeys;
    [KeyBinding(KeyCode.Delete)]
    public static KeyCode[] uncoupleKeys;
    [KeyBinding(KeyCode.Home)]
    public static KeyCode[] couplerSelectionForwardKeys;
    [KeyBinding(KeyCode.End)]
    public static KeyCode[] couplerSelectionBackKeys;

    #endregion

    #region Player

    /// <summary>
    /// Bindings with two defaults match if either key is active. HumanReadable shows only the first
    /// one, here "A".
    /// </summary>
    [KeyBinding(KeyCode.A, KeyCode.LeftArrow)]
    public static KeyCode[] moveLeftKeys;
    [KeyBinding(KeyCode.D, KeyCode.RightArrow)]
    public static KeyCode[] moveRightKeys;
    [KeyBinding(KeyCode.W, KeyCode.UpArrow)]
    public static KeyCode[] moveForwardKeys;
    [KeyBinding(KeyCode.S, KeyCode.DownArrow)]
    public static KeyCode[] moveBackKeys;
    [KeyBinding(KeyCode.LeftControl)]
    public static KeyCode[] crouchModifierKeys;
    /// <summary>
    /// HumanReadable gives "Shift" for this binding because only LeftShift, the first entry, is
    /// translated. The same LeftShift is also in inventoryQuickMoveModifierKeys and
    /// flipMultiplePagesModifierKeys.
    /// </summary>
    [KeyBinding(KeyCode.LeftShift, KeyCode.RightShift)]
    public static KeyCode[] runModifierKeys;
    [KeyBinding(KeyCode.X)]
    public static KeyCode[] sitToggleKeys;
    [KeyBinding(KeyCode.Space)]
    public static KeyCode[] jumpKeys;
    [KeyBinding(KeyCode.Q)]
    public static KeyCode[] leanLeftKeys;
    /// <summary>
    /// E is also the default of contextMenuKeys, so DisableKeyType(LeanRight) blocks the context
    /// menu as well.
    /// </summary>
    [KeyBinding(KeyCode.E)]
    public static KeyCode[] leanRightKeys;
    [KeyBinding(KeyCode.V)]
    public static KeyCode[] dropItemKeys;
    [KeyBinding(KeyCode.R)]
    public static KeyCode[] itemPlacementKeys;
    [KeyBinding(KeyCode.F)]
    public static KeyCode[] teleportKeys;
    [KeyBinding(KeyCode.Mouse1)] //M1 on Mouse, for zoom
    public static KeyCode[] zoomKeys;

    /// <summary>
    /// Unlike the empty KeyBinding() defaults, this one holds a single KeyCode.None entry.
    /// HumanReadable therefore prints "None" rather than "&lt;NOT SET&gt;".
    /// </summary>
    [KeyBinding(KeyCode.None)]
    public static KeyCode[] alternativeScrollWheelUpKeys;
    [KeyBinding(KeyCode.None)]
    public static KeyCode[] alternativeScrollWheelDownKeys;
    [KeyBinding(KeyCode.LeftAlt)]
    public static KeyCode[] mouseLookKeys;
    [KeyBinding(KeyCode.Tab)]
    public static KeyCode[] inventoryMouseScrollEnablerKeys;

    [KeyBinding(KeyCode.F5)]
    public static KeyCode[] photoModeKeys;
    [KeyBinding(KeyCode.F4)]
    public static KeyCode[] toggleHUDKeys;
    [KeyBinding(KeyCode.E)]
    public static KeyCode[] contextMenuKeys;
    [KeyBinding(KeyCode.F1)]
    public static KeyCode[] firstPersonCameraKeys;
    [KeyBinding(KeyCode.F2)]
    public static KeyCode[] externalCameraFollowKeys;
    [KeyBinding(KeyCode.F3)]
    public static KeyCode[] externalCameraUnfollowKeys;

    #endregion

    #region Inventory

    [KeyBinding(KeyCode.Alpha1)] 
    public static KeyCode[] inventorySlot0Keys;
    [KeyBinding(KeyCode.Alpha2)]
    public static KeyCode[] inventorySlot1Keys;
    [KeyBinding(KeyCode.Alpha3)]
    public static KeyCode[] inventorySlot2Keys;
    [KeyBinding(KeyCode.Alpha4)]
    public static KeyCode[] inventorySlot3Keys;
    [KeyBinding(KeyCode.Alpha5)]
    public static KeyCode[] inventorySlot4Keys;
    [KeyBinding(KeyCode.Alpha6)]
    public static KeyCode[] inventorySlot5Keys;
    [KeyBinding(KeyCode.Alpha7)]
    public static KeyCode[] inventorySlot6Keys;
    [KeyBinding(KeyCode.Alpha8)]
    public static KeyCode[] inventorySlot7Keys;
    /// <summary>
    /// Alpha9 and Alpha0 for slots 8 and 9 are the same keys as previousPageKeys and nextPageKeys
    /// below. Disabling one of these bindings disables the other.
    /// </summary>
    [KeyBinding(KeyCode.Alpha9)]
    public static KeyCode[] inventorySlot8Keys;
    [KeyBinding(KeyCode.Alpha0)]
    public static KeyCode[] inventorySlot9Keys;
    [KeyBinding(KeyCode.Minus)] 
    public static KeyCode[] inventorySlot10Keys;
    [KeyBinding(KeyCode.Equals)] 
    public static KeyCode[] inventorySlot11Keys;
    /// <summary>
    /// CapsLock is the default for both open and close, so one key can toggle the inventory.
    /// Disabling either type blocks both.
    /// </summary>
    [KeyBinding(KeyCode.CapsLock)]
    public static KeyCode[] inventoryOpenKeys;
    [KeyBinding(KeyCode.CapsLock, KeyCode.Escape)]
    public static KeyCode[] inventoryCloseKeys;
    [KeyBinding(KeyCode.LeftShift)]
    public static KeyCode[] inventoryQuickMoveModifierKeys;
    [KeyBinding(KeyCode.LeftAlt)]
    public static KeyCode[] inventoryQuickEquipModifierKeys;

    /// <summary>
    /// Unchangeable bindings are left out of AllChangeableKeyBindFields. They are still listed in
    /// AllKeyBindFields and in keyTypeToKeysMap.
    /// </summary>
    [UnchangeableKeyBinding(KeyCode.LeftShift)]
    public static KeyCode[] flipMultiplePagesModifierKeys;
    [UnchangeableKeyBinding(KeyCode.Alpha9)]
    public static KeyCode[] previousPageKeys;
    [UnchangeableKeyBinding(KeyCode.Alpha0)]
    public static KeyCode[] nextPageKeys;

    [KeyBinding(KeyCode.RightControl)]
    public static KeyCode[] recenterKeys;
    [KeyBinding(KeyCode.RightAlt)]
    public static KeyCode[] toggleTrackingModeKeys;

    [KeyBinding(KeyCode.PageDown)]
    public static KeyCode[] turntableRotateLeftKeys;
    [KeyBinding(KeyCode.PageUp)]
    public static KeyCode[] turntableRotateRightKeys;

    #endregion

    #region Fuses and starter

    [KeyBinding()]
    public static KeyCode[] starterKeys;
    [KeyBinding()]
    public static KeyCode[] fuelCutoffKeys;
    [KeyBinding()]
    public static KeyCode[] starterFuseKeys;
    [KeyBinding()]
    public static KeyCode[] tractionMotorFuseKeys;
    [KeyBinding()]
    public static KeyCode[] electricsFuseKeys;

    #endregion

    #region Misc

    /// <summary>
    /// Escape is also in inventoryCloseKeys, so disabling InventoryClose also silences
    /// mainMenuKeys.
    /// </summary>
    [UnchangeableKeyBinding(KeyCode.Escape)]
    public static KeyCode[] mainMenuKeys;

    [KeyBinding(KeyCode.BackQuote)]
    public static KeyCode[] consoleKeys;
    /// <summary>
    /// Raised by SetKeyBinding only when the console binding is assigned. The static constructor's
    /// default pass raises it with no subscribers, because subscribing to the event runs the static
    /// constructor first.
    /// </summary>
    public static event Action ConsoleKeybindingUpdated;

    #endregion

    /// <summary>
    /// Used only by HumanReadable. Key codes not listed here fall back to their enum name, so
    /// RightShift prints as "RightShift" while LeftShift prints as "Shift".
    /// </summary>
    public static Dictionary<KeyCode, string> keyTranslations = new Dictionary<KeyCode, string>
    {
        { KeyCode.Mouse0, "LMB" },
        { KeyCode.Mouse1, "RMB" },
        { KeyCode.Mouse2, "MMB" },
        { KeyCode.LeftControl, "Ctrl" },
        { KeyCode.LeftAlt, "Alt" },
        { KeyCode.LeftShift, "Shift" },
        { KeyCode.KeypadPlus, "Num+" },
        { KeyCode.KeypadMinus, "Num-" },
        { KeyCode.KeypadDivide, "Num/" },
        { KeyCode.KeypadMultiply, "Num*" },
        { KeyCode.KeypadEnter, "NumEnter" },
        { KeyCode.LeftBracket, "[" },
        { KeyCode.RightBracket, "]" },
        { KeyCode.LeftCurlyBracket, "{" },
        { KeyCode.RightCurlyBracket, "}" }
    };

    /// <summary>
    /// Type.GetFields() with no flags returns public fields only, so the private disabledKeys and
    /// allKeysDisabled are never matched. Property initializers run before the static constructor
    /// body, so this list is ready when the defaults are applied.
    /// </summary>
    public static List<FieldInfo> AllKeyBindFields { get; } = typeof(KeyBindings).GetFields().Where(t => t.Name.EndsWith(FIELD_NAME_END)).ToList();
    /// <summary>
    /// Filters out fields carrying UnchangeableKeyBindingAttribute, such as emptyKeys, the page
    /// keys and mainMenuKeys. The list is built once, when the class initializes.
    /// </summary>
    public static List<FieldInfo> AllChangeableKeyBindFields { get; } = AllKeyBindFields.Where(t => !Attribute.IsDefined(t, typeof(UnchangeableKeyBindingAttribute))).ToList();
    public static bool IsMouseOverGameWindow
    {
        // Input.mousePosition is in screen pixels with the origin at the bottom left, so both axes
        // are checked against the screen size through NumberUtil.IsInRange.
        get => NumberUtil.IsInRange(Input.mousePosition.x, 0, Screen.width) && NumberUtil.IsInRange(Input.mousePosition.y, 0, Screen.height);
    }

    /// <summary>
    /// Runs once, on first access to any static member of the class.
    /// </summary>
    static KeyBindings()
    {
        SetKeyBindingsToDefaultValues();
        // Must follow the defaults pass: the map copies the current array references, so building
        // it first would store nulls.
        RefreshKeyTypeToKeysMap();
    }

    /// <summary>
    /// Adds every key of the type's current binding to disabledKeys. Disabling a type twice is
    /// harmless because the set ignores duplicates.
    /// </summary>
    public static void DisableKeyType(KeyType keyType)
    {
        // The lookup uses the map, not the field, so after a rebinding it uses whatever arrays the
        // last refresh stored.
        if (!keyTypeToKeysMap.TryGetValue(keyType, out KeyCode[] keyCodes))
        {
            Debug.LogError($"Unexpected state: Key type {keyType} not found in {keyTypeToKeysMap}. Ignoring {nameof(DisableKeyType)} request");
            return;
        }

        // Shared keys are disabled for all bindings. For example, LeanRight adds E, which also
        // makes contextMenuKeys.IsDown() return false.
        disabledKeys.UnionWith(keyCodes);
    }

    /// <summary>
    /// Removes the type's current keys from disabledKeys, which also re-enables them for any other
    /// type that disabled the same key. For example, disabling RunModifier and
    /// InventoryQuickMoveModifier and then enabling only RunModifier frees LeftShift for both.
    /// </summary>
    public static void EnableKeyType(KeyType keyType)
    {
        // Keys are read from the map at this moment. If the map is rebuilt with different keys
        // between a disable and its matching enable, the earlier keys stay in disabledKeys.
        if (!keyTypeToKeysMap.TryGetValue(keyType, out KeyCode[] keyCodes))
        {
            Debug.LogError($"Unexpected state: Key type {keyType} not found in {keyTypeToKeysMap}. Ignoring {nameof(EnableKeyType)} request");
            return;
        }

        // An empty binding loops zero times and changes nothing.
        foreach (KeyCode keyCode in keyCodes)
        {
            if (!disabledKeys.Remove(keyCode))
            {
                // The other keys of the type are still removed; only the missing one is reported.
                Debug.LogError("Unexpected state: Missing key code " + keyCode + " in disabledKeys hashset. Ignoring EnableKeyType request");
            }
        }
    }

    public static void DisableAllKeys()
    {
        // Takes priority over disabledKeys in IsPressed, IsDown and IsUp unless the caller passes
        // ignoreDisabledKeysCheck.
        allKeysDisabled = true;
    }

    public static void RevokeDisableAllKeys()
    {
        // Leaves per-type disables in disabledKeys in place; only ResetState clears both.
        allKeysDisabled = false;
    }

    public static void ResetState()
    {
        // Drops every per-type disable at once, whichever types added the keys.
        disabledKeys.Clear();
        allKeysDisabled = false;
    }

    /// <summary>
    /// Also raises ConsoleKeybindingUpdated, because the console field goes through SetKeyBinding
    /// like the rest. keyTypeToKeysMap is not rebuilt here.
    /// </summary>
    public static void SetKeyBindingsToDefaultValues()
    {
        foreach (FieldInfo fieldInfo in AllKeyBindFields)
        {
            // Fields for which Attribute.IsDefined finds no KeyBindingAttribute are skipped and
            // keep their current value.
            if (Attribute.IsDefined(fieldInfo, typeof(KeyBindingAttribute)))
            {
                // ToArray gives each field a new array, so later edits to a binding array do not
                // touch the attribute's default list.
                SetKeyBinding(fieldInfo, fieldInfo.GetCustomAttribute<KeyBindingAttribute>().DefaultKeyCodes.ToArray());
            }
        }
    }

    /// <summary>
    /// Assigns the array as given and does no copy or null check. Callers must then run
    /// RefreshKeyTypeToKeysMap for keyTypeToKeysMap and DisableKeyType to see the change.
    /// </summary>
    public static void SetKeyBinding(FieldInfo keyBindingField, KeyCode[] keyCodes)
    {
        // The null target is required because every binding field is static.
        keyBindingField.SetValue(null, keyCodes);
        // Matching is by field name, so the event fires for consoleKeys whether or not the new
        // keys differ from the old ones.
        if (keyBindingField.Name == nameof(consoleKeys))
        {
            ConsoleKeybindingUpdated?.Invoke();
        }
    }

    public static void RefreshKeyTypeToKeysMap()
    {
        // A new dictionary is built on every call, so references to an older map keep the old
        // arrays. Adding a KeyType member without adding a line here makes lookups for it fail.
        keyTypeToKeysMap = new Dictionary<KeyType, KeyCode[]>
        {
            { KeyType.Empty, emptyKeys },
            { KeyType.InteractionPrimary, interactionPrimaryKeys },
            { KeyType.InteractionSecondary, interactionSecondaryKeys },
            { KeyType.InteractionMiddle, interactionMiddleKeys },
            { KeyType.IncreaseThrottle, increaseThrottleKeys },
            { KeyType.DecreaseThrottle, decreaseThrottleKeys },
            { KeyType.IncreaseBrake, increaseBrakeKeys },
            { KeyType.DecreaseBrake, decreaseBrakeKeys },
            { KeyType.IncreaseIndependentBrake, increaseIndependentBrakeKeys },
            { KeyType.DecreaseIndependentBrake, decreaseIndependentBrakeKeys },
            { KeyType.IncreaseReverser, increaseReverserKeys },
            { KeyType.DecreaseReverser, decreaseReverserKeys },
            { KeyType.IncreaseDynamicBrake, increaseDynamicBrakeKeys },
            { KeyType.DecreaseDynamicBrake, decreaseDynamicBrakeKeys },
            { KeyType.IncreaseHandbrake, increaseHandbrakeKeys },
            { KeyType.DecreaseHandbrake, decreaseHandbrakeKeys },
            { KeyType.Alerter, alerterKeys },
            { KeyType.Pantograph, pantographKeys },
            { KeyType.CabOrient, cabOrientKeys },
            { KeyType.Bell, bellKeys },
            { KeyType.IncreaseCabLight, increaseCabLightKeys },
            { KeyType.DecreaseCabLight, decreaseCabLightKeys },
            { KeyType.ReleaseCyl, releaseCylKeys },
            { KeyType.IncreaseCylCock, increaseCylCockKeys },
            { KeyType.DecreaseCylCock, decreaseCylCockKeys },
            { KeyType.IncreaseSand, increaseSandKeys },
            { KeyType.DecreaseSand, decreaseSandKeys },
            { KeyType.IncreaseHorn, increaseHornKeys },
            { KeyType.DecreaseHorn, decreaseHornKeys },
            { KeyType.IncreaseWiper, increaseWiperKeys },
            { KeyType.DecreaseWiper, decreaseWiperKeys },
            { KeyType.IncreaseHeadlightFront, increaseHeadlightFrontKeys },
            { KeyType.DecreaseHeadlightFront, decreaseHeadlightFrontKeys },
            { KeyType.IncreaseHeadlightRear, increaseHeadlightRearKeys },
            { KeyType.DecreaseHeadlightRear, decreaseHeadlightRearKeys },
            { KeyType.IncreaseGearA, increaseGearAKeys },
            { KeyType.DecreaseGearA, decreaseGearAKeys },
            { KeyType.IncreaseGearB, increaseGearBKeys },
            { KeyType.DecreaseGearB, decreaseGearBKeys },
            { KeyType.OpenFireDoor, openFireDoorKeys },
            { KeyType.CloseFireDoor, closeFireDoorKeys },
            { KeyType.OpenInjector, openInjectorKeys },
            { KeyType.CloseInjector, closeInjectorKeys },
            { KeyType.IncreaseDraft, increaseDraftKeys },
            { KeyType.DecreaseDraft, decreaseDraftKeys },
            { KeyType.IncreaseBlower, increaseBlowerKeys },
            { KeyType.DecreaseBlower, decreaseBlowerKeys },
            { KeyType.IncreaseWaterDump, increaseWaterDumpKeys },
            { KeyType.DecreaseWaterDump, decreaseWaterDumpKeys },
            { KeyType.IncreaseSteamRelease, increaseSteamReleaseKeys },
            { KeyType.DecreaseSteamRelease, decreaseSteamReleaseKeys },
            { KeyType.FireOut, fireOutKeys },
            { KeyType.Shovel, shovelKeys },
            { KeyType.SteamDump, steamDumpKeys },
            { KeyType.Lubricator, lubricatorKeys },
            { KeyType.AirPump, airPumpKeys },
            { KeyType.Dynamo, dynamoKeys },
            { KeyType.LightFire, lightFireKeys },
            { KeyType.AshPan, ashPanKeys },
            { KeyType.Couple, coupleKeys },
            { KeyType.Uncouple, uncoupleKeys },
            { KeyType.CouplerSelectionForward, couplerSelectionForwardKeys },
            { KeyType.CouplerSelectionBack, couplerSelectionBackKeys },
            { KeyType.MoveLeft, moveLeftKeys },
            { KeyType.MoveRight, moveRightKeys },
            { KeyType.MoveForward, moveForwardKeys },
            { KeyType.MoveBack, moveBackKeys },
            { KeyType.CrouchModifier, crouchModifierKeys },
            { KeyType.RunModifier, runModifierKeys },
            { KeyType.SitToggle, sitToggleKeys },
            { KeyType.Jump, jumpKeys },
            { KeyType.LeanLeft, leanLeftKeys },
            { KeyType.LeanRight, leanRightKeys },
            { KeyType.DropItem, dropItemKeys },
            { KeyType.PlaceItem, itemPlacementKeys },
            { KeyType.Teleport, teleportKeys },
            { KeyType.Zoom, zoomKeys },
            { KeyType.AlternativeScrollWheelUp, alternativeScrollWheelUpKeys },
            { KeyType.AlternativeScrollWheelDown, alternativeScrollWheelDownKeys },
            { KeyType.MouseLook, mouseLookKeys },
            { KeyType.InventoryMouseScrollEnabler, inventoryMouseScrollEnablerKeys },
            { KeyType.PhotoMode, photoModeKeys },
            { KeyType.ToggleHUD, toggleHUDKeys },
            { KeyType.ContextMenu, contextMenuKeys },
            { KeyType.FirstPersonCamera, firstPersonCameraKeys },
            { KeyType.ExternalCameraFollow, externalCameraFollowKeys },
            { KeyType.ExternalCameraUnfollow, externalCameraUnfollowKeys },
            { KeyType.InventorySlot0, inventorySlot0Keys },
            { KeyType.InventorySlot1, inventorySlot1Keys },
            { KeyType.InventorySlot2, inventorySlot2Keys },
            { KeyType.InventorySlot3, inventorySlot3Keys },
            { KeyType.InventorySlot4, inventorySlot4Keys },
            { KeyType.InventorySlot5, inventorySlot5Keys },
            { KeyType.InventorySlot6, inventorySlot6Keys },
            { KeyType.InventorySlot7, inventorySlot7Keys },
            { KeyType.InventorySlot8, inventorySlot8Keys },
            { KeyType.InventorySlot9, inventorySlot9Keys },
            { KeyType.InventorySlot10, inventorySlot10Keys },
            { KeyType.InventorySlot11, inventorySlot11Keys },
            { KeyType.InventoryOpen, inventoryOpenKeys },
            { KeyType.InventoryClose, inventoryCloseKeys },
            { KeyType.InventoryQuickMoveModifier, inventoryQuickMoveModifierKeys },
            { KeyType.InventoryQuickEquipModifier, inventoryQuickEquipModifierKeys },
            { KeyType.FlipMultiplePagesModifier, flipMultiplePagesModifierKeys },
            { KeyType.PreviousPage, previousPageKeys },
            { KeyType.NextPage, nextPageKeys },
            { KeyType.Recenter, recenterKeys },
            { KeyType.ToggleTrackingMode, toggleTrackingModeKeys },
            { KeyType.TurntableRotateLeft, turntableRotateLeftKeys },
            { KeyType.TurntableRotateRight, turntableRotateRightKeys },
            { KeyType.Starter, starterKeys },
            { KeyType.FuelCutoff, fuelCutoffKeys },
            { KeyType.StarterFuse, starterFuseKeys },
            { KeyType.TractionMotorFuse, tractionMotorFuseKeys },
            { KeyType.ElectricsFuse, electricsFuseKeys },
            { KeyType.MainMenu, mainMenuKeys },
            { KeyType.Console, consoleKeys }
        };
    }

    /// <summary>
    /// True while any enabled key of the array is held, via Input.GetKey. keys must not be null,
    /// because foreach over null throws. An empty array returns false.
    /// </summary>
    public static bool IsPressed(this KeyCode[] keys, bool ignoreDisabledKeysCheck = false)
    {
        // With everything disabled, the result is false without looking at any key.
        if (allKeysDisabled && !ignoreDisabledKeysCheck)
        {
            return false;
        }

        foreach (KeyCode keyCode in keys)
        {
            // A disabled key is skipped, but the other keys in the same array still count. For
            // example, with A disabled and LeftArrow held, moveLeftKeys.IsPressed() is true.
            if (disabledKeys.Contains(keyCode) && !ignoreDisabledKeysCheck)
            {
                continue;
            }

            // Returns at the first active key, so the remaining keys are not queried.
            if (Input.GetKey(keyCode))
            {
                return true;
            }
        }

        // Reached when no key is held or every held key is disabled.
        return false;
    }

    /// <summary>
    /// Same filtering as IsPressed, but uses Input.GetKeyDown, which is true only in the frame a
    /// key went down. Holding the key reports true once.
    /// </summary>
    public static bool IsDown(this KeyCode[] keys, bool ignoreDisabledKeysCheck = false)
    {
        if (allKeysDisabled && !ignoreDisabledKeysCheck)
        {
            return false;
        }

        foreach (KeyCode keyCode in keys)
        {
            // Passing ignoreDisabledKeysCheck true bypasses both the global flag and this per-key
            // check.
            if (disabledKeys.Contains(keyCode) && !ignoreDisabledKeysCheck)
            {
                continue;
            }

            // With several keys, a press of any one of them in this frame is enough.
            if (Input.GetKeyDown(keyCode))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Same filtering as IsPressed, but uses Input.GetKeyUp, which is true only in the frame a key
    /// was released.
    /// </summary>
    public static bool IsUp(this KeyCode[] keys, bool ignoreDisabledKeysCheck = false)
    {
        if (allKeysDisabled && !ignoreDisabledKeysCheck)
        {
            return false;
        }

        foreach (KeyCode keyCode in keys)
        {
            if (disabledKeys.Contains(keyCode) && !ignoreDisabledKeysCheck)
            {
                continue;
            }

            // A key that was disabled while held is skipped, so its release in that state is not
            // reported here.
            if (Input.GetKeyUp(keyCode))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns one step per frame: 1 for up, -1 for down, 0 otherwise. The wheel and the
    /// alternative keys feed the same result.
    /// </summary>
    public static int GetScrolling()
    {
        // When the pointer is outside the window, scrolling is ignored entirely, including the
        // alternative keys.
        if (!IsMouseOverGameWindow)
        {
            return 0;
        }

        // Up is checked first, so if up and down both fire in one frame the result is 1. The keys
        // use IsDown, so holding one gives a single step, not one per frame.
        if (MouseInputEvents.ScrollLinesThisFrame > 0 || alternativeScrollWheelUpKeys.IsDown())
        {
            return 1;
        }

        // The alternative keys go through IsDown, so DisableAllKeys and disabledKeys apply to
        // them. The wheel value is not filtered that way.
        if (MouseInputEvents.ScrollLinesThisFrame < 0 || alternativeScrollWheelDownKeys.IsDown())
        {
            return -1;
        }

        return 0;
    }

    public static Vector2 GetMouseAxisInput()
    {
        // The axis names must exist in Unity's Input Manager settings; Input.GetAxis throws for
        // undefined names. Disabled keys have no effect on this value.
        return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
    }

    /// <summary>
    /// Describes a binding by its first key only, so a second or later key never appears in the
    /// text.
    /// </summary>
    public static string HumanReadable(this KeyCode[] keys)
    {
        // Both a null array and an empty array give the same placeholder, so callers cannot tell
        // them apart from the text.
        if (keys == null || keys.Length == 0)
        {
            return "<NOT SET>";
        }

        KeyCode mainKeyCode = keys[0];
        // For example, [Mouse0] becomes "LMB", while [Q] falls back to the enum name "Q".
        return keyTranslations.TryGetValue(mainKeyCode, out string keyTranslation) ? keyTranslation : mainKeyCode.ToString();
    }
}
