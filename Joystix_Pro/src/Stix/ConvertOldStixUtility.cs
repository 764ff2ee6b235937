/*
 * Converts an older XML controller profile into a Stik object and writes it as JSON to a ".stik"
 * file named after the game. ConvertToJsonStik does all the work in one pass. It first turns every
 * KeyMap of the first profile into a ConversionHelper, then adds one helper per bound action slot,
 * looking up keys among those KeyMap helpers. Three near-identical loops then turn the primary,
 * secondary and tertiary helpers into ControllerToButtonMapping lists for modes 0, 1 and 2.
 * IsModifierKey and SplitIfNecessary serve only the key-combination branch, and the two private
 * enums turn the XML's names into numbers through Enum.Parse.
 */
namespace Joystix_Pro.Stix
{
    using System;
    using System.Collections.Generic;

    using System.IO;

    using System.Linq;

    using System.Runtime.CompilerServices;
    using System.Xml.Linq;
    using Joystix_Pro.Containers;
    using Joystix_Pro.Enums;
    using Joystix_Pro.Services;

    public class ConvertOldStixUtility
    {
        /// <summary>
        /// Action ids in the XML are parsed against these names, and the resulting number, from 0
        /// to 23, is cast directly to ControllerButtons. Renumbering an entry here changes which
        /// gamepad button every converted binding lands on.
        /// </summary>
        private enum OldButtonMappings
        {
            A = 0,
            B = 1,
            X = 2,
            Y = 3,
            SEL = 4,
            STA = 5,
            L3 = 6,
            R3 = 7,
            LS = 8,
            RS = 9,
            LT = 10,
            RT = 11,
            DU = 12,
            DR = 13,
            DD = 14,
            DL = 15,
            LU = 16,
            LR = 17,
            LD = 18,
            LL = 19,
            RU = 20,
            RR = 21,
            RD = 22,
            RL = 23,
        }


        /// <summary>
        /// Each token of a binding is parsed against these names, case-sensitively, and the number
        /// is cast straight to VirtualKeyCode. A token spelled differently in the XML throws
        /// instead of converting.
        /// </summary>
        private enum OldKeyMappings
        {
            /// <summary>
            /// Left and right variants of Alt, Control and Shift share one value, as do several
            /// punctuation and numpad names, so the conversion cannot tell them apart once parsed.
            /// </summary>
            A = 0x41, ALT_LEFT = 0x12, ALT_RIGHT = 0x12, B = 0x42, BACK_SLASH = 220, BACKSPACE = 8, BRACKET_LEFT = 0xdb, BRACKET_RIGHT = 0xdd, C = 0x43,
            CAPSLOCK = 20, COMMA = 188, CONTROL_LEFT = 0x11, CONTROL_RIGHT = 0x11, D = 0x44, DELETE = 0x2e, DOWN_ARROW = 0x28, E = 0x45, EIGHT_8 = 0x38,
            END = 0x23, EQUALS = 0xbb, ESCAPE = 0x1b, F = 70, F1 = 0x70, F10 = 0x79, F11 = 0x7a, F12 = 0x7b, F2 = 0x71, F3 = 0x72, F4 = 0x73, F5 = 0x74,
            F6 = 0x75, F7 = 0x76, F8 = 0x77, F9 = 120, FIVE_5 = 0x35, FORWARD_SLASH = 0xbf, FOUR_4 = 0x34, G = 0x47, GRAVE = 0xc0, H = 0x48, HOME = 0x24, I = 0x49, 
            INSERT = 0x2d, J = 0x4a, K = 0x4b, L = 0x4c, LEFT_ARROW = 0x25, LEFT_CLICK = 1, M = 0x4d, MIDDLE_CLICK = 4, MINUS = 0xbd, N = 0x4e, NINE_9 = 0x39,
            NUMLOCK = 0x90, NUMPAD_0 = 0x60, NUMPAD_1 = 0x61, NUMPAD_2 = 0x62, NUMPAD_3 = 0x63, NUMPAD_4 = 100, NUMPAD_5 = 0x65, NUMPAD_6 = 0x66, NUMPAD_7 = 0x67,
            NUMPAD_8 = 0x68, NUMPAD_9 = 0x69, NUMPAD_FORWARD_SLASH = 0xbf, NUMPAD_MINUS = 0xbd, NUMPAD_PERIOD = 190, NUMPAD_PLUS = 0xbb, NUMPAD_RETURN = 13,
            O = 0x4f, ONE_1 = 0x31, P = 80, PAGE_DOWN = 0x22, PAGE_UP = 0x21, PERIOD = 190, PRINT_SCREEN = 0x2c, PRINT_SCREEN_SECOND = 0x2c, Q = 0x51,
            QUOTE = 0xde, R = 0x52, RETURN = 13, RIGHT_ARROW = 0x27, RIGHT_CLICK = 2, S = 0x53, SCROLL_LOCK = 0x91, SEMICOLON = 0xba, SEPARATOR = 0xbf,
            SEVEN_7 = 0x37, SHIFT_LEFT = 0x10, SHIFT_RIGHT = 0x10, SIX_6 = 0x36, SPACEBAR = 0x20, T = 0x54, TAB = 9, THREE_3 = 0x33, TWO_2 = 50, U = 0x55, 
            UP_ARROW = 0x26, V = 0x56, W = 0x57, X = 0x58, Y = 0x59, Z = 90, ZERO_0 = 0x30
        }

        /// <summary>
        /// The set is checked against the raw token text, spelled as OldKeyMappings spells them.
        /// </summary>
        private static HashSet<string> _ModifierKeys = new HashSet<string> { "SHIFT_LEFT", "SHIFT_RIGHT", "CONTROL_LEFT", "ALT_LEFT", "ALT_RIGHT", "CONTROL_RIGHT" };
        /// <summary>
        /// One record serves two roles. KeyMap helpers carry only Key and CommonName and act as a
        /// lookup table. Binding helpers add Button plus exactly one slot, except mode switches,
        /// which fill all three slots.
        /// </summary>
        private class ConversionHelper
        {
            public string CommonName { get; set; }
            /// <summary>
            /// Holds the KeyMap's code attribute, which is compared for exact equality with the
            /// action slot strings.
            /// </summary>
            public string Key { get; set; }
            public string Button { get; set; }
            public string Primary { get; set; }
            public string Secondary { get; set; }
            public string Tertiary { get; set; }
        }



        /// <summary>
        /// Builds the whole Stik in memory before touching the disk. Any exception during parsing
        /// or conversion therefore leaves no partial file behind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertToJsonStik(string filePath, string stikPath)
        {
            // A missing file or malformed XML throws here, before any conversion work starts.
            XDocument oldStik = XDocument.Load(filePath);

            var stik = new Stik();

            var conversionHelpers = new List<ConversionHelper>();
            // Only the first Profile of the first Game is read. A missing element or attribute
            // along this path throws a NullReferenceException.
            var stikElement = oldStik.Element("Configuration").Element("Game");
            stik.GameName = stikElement.Attribute("name").Value;
            // StikName takes the same game name attribute, while the output file name below is
            // derived from GameName alone.
            stik.StikName = stikElement.Attribute("name").Value;
            var profile = stikElement.Element("Profiles").Element("Profile");


            // Both queries are lazy and are not read until the AddRange and the foreach below
            // enumerate them.
            var keyMaps = profile.Element("KeyMaps").Elements("KeyMap");
            var actions = profile.Element("Actions").Element("Buttons").Elements("Action");
            var convList = keyMaps.Select(keyMap => 
                new ConversionHelper
                {
                    Key = keyMap.Attribute("code").Value,
                    CommonName = keyMap.Attribute("name").Value
                });

            // AddRange runs the Select once and stores every KeyMap helper ahead of any binding
            // helper. This order is what later lookups rely on.
            conversionHelpers.AddRange(convList);

            // An action is kept when at least one of its three slots is not NO_ACTION. A missing
            // primary, secondary or tertiary attribute throws a NullReferenceException here.
            var boundActions = actions.Where(m => m.Attribute("primary").Value != "NO_ACTION" || m.Attribute("secondary").Value != "NO_ACTION" ||
                                     m.Attribute("tertiary").Value != "NO_ACTION");

            // The list grows while this loop runs, and each slot lookup scans the list as it
            // stands at that moment.
            foreach (var action in boundActions)
            {
                var button = action.Attribute("id").Value;
                var primary = action.Attribute("primary").Value;
                var secondary = action.Attribute("secondary").Value;
                var tertiary = action.Attribute("tertiary").Value;

                // Only the primary slot is checked for MODE_ONE and MODE_TWO. In the secondary or
                // tertiary slot, those values produce a helper only if some KeyMap carries that
                // same code.
                if (primary != "NO_ACTION")
                {
                    // Mode switches are copied into all three slots so the button changes mode
                    // whichever mode is active. Because the helper has no Key, CommonName stays
                    // null.
                    if (primary == "MODE_ONE" || primary ==  "MODE_TWO")
                    {
                        conversionHelpers.Add(new ConversionHelper
                        {
                            Button = button,
                            Primary = primary,
                            Secondary = primary,
                            Tertiary = primary
                        });
                    }

                    if (primary == "MOUSE_LOCK")
                    {
                        conversionHelpers.Add(new ConversionHelper
                        {
                            Button = button,
                            Primary = primary
                        });
                        // Any MOUSE_LOCK binding turns WindowsTexter off for the whole profile,
                        // and that button becomes a Texter mapping.
                        stik.WindowsTexter = false;
                    }
                    
                    // A key is only matched when an action string equals a KeyMap code exactly; a
                    // combined value such as "CONTROL_LEFT+A" finds a helper only if a KeyMap
                    // carries that same code.
                    if (conversionHelpers.Where(ch => ch.Key == primary).FirstOrDefault() != null)
                    {
                        // Each binding gets a helper of its own with the KeyMap's key and name, so
                        // a key bound in several actions or slots keeps each binding's Button.
                        var keyMap = conversionHelpers.Where(ch => ch.Key == primary).FirstOrDefault();
                        // FirstOrDefault yields the earliest helper with that Key, which is the
                        // first KeyMap in document order with that code. If two KeyMaps share a
                        // code, the first one's name becomes the ActionName.
                        conversionHelpers.Add(new ConversionHelper { Key = keyMap.Key, CommonName = keyMap.CommonName, Button = button, Primary = primary });
                    }
                }

                // Same steps as the primary slot, minus the mode-switch case. The new helper sets
                // only Secondary, so it reaches only the second conversion loop.
                if (secondary != "NO_ACTION")
                {
                    if (secondary == "MOUSE_LOCK")
                    {
                        conversionHelpers.Add(new ConversionHelper
                        {
                            Button = button,
                            Secondary = secondary
                        });
                        stik.WindowsTexter = false;
                    }

                    if (conversionHelpers.Where(ch => ch.Key == secondary).FirstOrDefault() != null)
                    {
                        var keyMap = conversionHelpers.Where(ch => ch.Key == secondary).FirstOrDefault();
                        conversionHelpers.Add(new ConversionHelper { Key = keyMap.Key, CommonName = keyMap.CommonName, Button = button, Secondary = secondary });
                    }
                }

                // Mirrors the secondary slot. Its helpers set only Tertiary and end up in mode 2.
                if (tertiary != "NO_ACTION")
                {
                    if (tertiary == "MOUSE_LOCK")
                    {
                        conversionHelpers.Add(new ConversionHelper
                        {
                            Button = button,
                            Tertiary = tertiary
                        });
                        stik.WindowsTexter = false;
                    }

                    // Slot values that match no KeyMap and are not MOUSE_LOCK are dropped
                    // silently, with no mapping and no error.
                    if (conversionHelpers.Where(ch => ch.Key == tertiary).FirstOrDefault() != null)
                    {
                        var keyMap = conversionHelpers.Where(ch => ch.Key == tertiary).FirstOrDefault();
                        conversionHelpers.Add(new ConversionHelper { Key = keyMap.Key, CommonName = keyMap.CommonName, Button = button, Tertiary = tertiary });
                    }
                }
            }

            // Drops KeyMap entries no action referred to, so every remaining helper has a button
            // name for Enum.Parse below.
            conversionHelpers = conversionHelpers.Where(ch => ch.Button != null).ToList();

            // Both mouse speeds are fixed at 10 because the old format supplies no value for them.
            stik.MouseSpeedX = 10;
            stik.MouseSpeedY = 10;
            // Replaces whatever mapping dictionary the new Stik held, so only the three lists
            // built below end up in the file.
            stik.ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>>();

            // One list per mode. They are kept separate until the end so that an empty mode can be
            // left out of the dictionary.
            var primaries = new List<ControllerToButtonMapping>();
            var secondaries = new List<ControllerToButtonMapping>();
            var tertiaries = new List<ControllerToButtonMapping>();

            
            // A mode-switch helper has all three slots set, so it passes this filter and both
            // later ones, and yields one mapping in each mode.
            foreach (var conversionHelper in conversionHelpers.Where(ch => !string.IsNullOrEmpty(ch.Primary)))
            {
                // For example, an action id of "LT" parses to 10 and becomes ControllerButtons
                // value 10. An id that is neither a declared name nor a number throws
                // ArgumentException.
                var controllerButton = new ControllerToButtonMapping
                {
                    ActionName = conversionHelper.CommonName,
                    GamePadbutton = (ControllerButtons)(int)Enum.Parse(typeof(OldButtonMappings), conversionHelper.Button)
                };

                // A MOUSE_LOCK binding carries no KeyItem, only the Texter flag.
                if (conversionHelper.Primary == "MOUSE_LOCK")
                {
                    controllerButton.Texter = true;
                    primaries.Add(controllerButton);
                    continue;
                }

                // Pointer-style bindings produce no button mapping; they only choose which stick
                // drives the mouse. If several appear, the last one processed sets
                // MouseThumbStick, and a button outside the listed names leaves it unchanged.
                if (conversionHelper.Primary == "ABSOLUTE" || conversionHelper.Primary == "RELATIVE" || 
                    conversionHelper.Primary == "POINTER" || conversionHelper.Primary == "GLOBAL")
                {
                    // For example, a pointer binding on "LR" selects the left stick. Buttons such
                    // as "A" or "LT" match no case and only skip the mapping.
                    switch (conversionHelper.Button)
                    {
                        case "LS":
                        case "L3":
                        case "LL":
                        case "LR":
                            stik.MouseThumbStick = ThumbSticks.Left;
                            break;
                        case "RS":
                        case "R3":
                        case "RL":
                        case "RR":
                            stik.MouseThumbStick = ThumbSticks.Right;
                            break;
                    }
                    continue;
                }

                // The number given to ModeChange is the target mode, and it matches the dictionary
                // keys used for the lists at the end.
                if (conversionHelper.Primary == "MODE_ONE")
                {
                    controllerButton.ModeChange = 1;
                    primaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Primary == "MODE_TWO")
                {
                    controllerButton.ModeChange = 2;
                    primaries.Add(controllerButton);
                    continue;
                }

                // The wheel cases are reached only when the slot value matched a KeyMap code,
                // because no other branch creates a helper for them.
                if (conversionHelper.Primary == "MOUSE_WHEEL_DOWN")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Down;
                    primaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Primary == "MOUSE_WHEEL_UP")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Up;
                    primaries.Add(controllerButton);
                    continue;

                }

                // The KeyItem is built only for real key bindings. Every special value above has
                // already continued past this point.
                var keyItem = new KeyItem();

                // A "+" marks a combination; the tokens become modifiers or the main key according
                // to _ModifierKeys.
                if (conversionHelper.Primary.Contains("+"))
                {
                    // For example, "SHIFT_LEFT+A" splits into SHIFT_LEFT, which parses to 0x10 and
                    // goes into Modifiers, and A, which parses to 0x41 and becomes Key.
                    foreach (var item in SplitIfNecessary(conversionHelper.Primary))
                    {
                        // Enum.Parse throws ArgumentException for any token not declared in
                        // OldKeyMappings, which aborts the whole conversion and writes no file.
                        var key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), item);

                        if (IsModifierKey(item))
                        {
                            keyItem.Modifiers.Add(key);
                            continue;
                        }

                        // When a combination has several non-modifier tokens, each overwrites Key,
                        // so only the last one is kept.
                        keyItem.Key = key;
                    }
                }
                else
                {
                    // Without a "+", no modifier check is made, so a lone "SHIFT_LEFT" becomes the
                    // main Key rather than a modifier.
                    keyItem.Key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), conversionHelper.Primary);
                }

                // Every key mapping gets exactly one KeyItem, even when it comes from a
                // combination.
                controllerButton.KeyItems.Add(keyItem);
                primaries.Add(controllerButton);
            }

            // This loop and the tertiary loop repeat the primary logic line for line. A change to
            // how one slot converts has to be made in all three loops.
            foreach (var conversionHelper in conversionHelpers.Where(ch => !string.IsNullOrEmpty(ch.Secondary)))
            {
                var controllerButton = new ControllerToButtonMapping
                {
                    ActionName = conversionHelper.CommonName,
                    GamePadbutton = (ControllerButtons)(int)Enum.Parse(typeof(OldButtonMappings), conversionHelper.Button)
                };

                if (conversionHelper.Secondary == "MOUSE_LOCK")
                {
                    controllerButton.Texter = true;
                    secondaries.Add(controllerButton);
                    continue;
                }

                // As in the primary loop, the last pointer binding processed across all three
                // loops decides MouseThumbStick.
                if (conversionHelper.Secondary == "ABSOLUTE" || conversionHelper.Secondary == "RELATIVE" ||
                    conversionHelper.Secondary == "POINTER" || conversionHelper.Secondary == "GLOBAL")
                {
                    switch (conversionHelper.Button)
                    {
                        case "LS":
                        case "L3":
                        case "LL":
                        case "LR":
                            stik.MouseThumbStick = ThumbSticks.Left;
                            break;
                        case "RS":
                        case "R3":
                        case "RL":
                        case "RR":
                            stik.MouseThumbStick = ThumbSticks.Right;
                            break;
                    }
                    continue;
                }

                if (conversionHelper.Secondary == "MODE_ONE")
                {
                    controllerButton.ModeChange = 1;
                    secondaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Secondary == "MODE_TWO")
                {
                    controllerButton.ModeChange = 2;
                    secondaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Secondary == "MOUSE_WHEEL_DOWN")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Down;
                    secondaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Secondary == "MOUSE_WHEEL_UP")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Up;
                    secondaries.Add(controllerButton);
                    continue;

                }

                var keyItem = new KeyItem();
                
                // Combination parsing here follows the same rules as the primary loop, including
                // the last non-modifier token winning.
                if (conversionHelper.Secondary.Contains("+"))
                {
                    foreach (var item in SplitIfNecessary(conversionHelper.Secondary))
                    {
                        var key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), item);

                        if (IsModifierKey(item))
                        {
                            keyItem.Modifiers.Add(key);
                            continue;
                        }

                        keyItem.Key = key;
                    }
                }
                else
                {
                    keyItem.Key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), conversionHelper.Secondary);
                }
                
                controllerButton.KeyItems.Add(keyItem);
                secondaries.Add(controllerButton);
            }

            // The tertiary helpers feed mode 2. The order of mappings in each list follows the
            // order of helpers, which follows the action order in the XML.
            foreach (var conversionHelper in conversionHelpers.Where(ch => !string.IsNullOrEmpty(ch.Tertiary)))
            {
                var controllerButton = new ControllerToButtonMapping
                {
                    ActionName = conversionHelper.CommonName,
                    GamePadbutton = (ControllerButtons)(int)Enum.Parse(typeof(OldButtonMappings), conversionHelper.Button)
                };

                if (conversionHelper.Tertiary == "MOUSE_LOCK")
                {
                    controllerButton.Texter = true;
                    tertiaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Tertiary == "ABSOLUTE" || conversionHelper.Tertiary == "RELATIVE" ||
                    conversionHelper.Tertiary == "POINTER" || conversionHelper.Tertiary == "GLOBAL")
                {
                    switch (conversionHelper.Button)
                    {
                        case "LS":
                        case "L3":
                        case "LL":
                        case "LR":
                            stik.MouseThumbStick = ThumbSticks.Left;
                            break;
                        case "RS":
                        case "R3":
                        case "RL":
                        case "RR":
                            stik.MouseThumbStick = ThumbSticks.Right;
                            break;
                    }
                    continue;
                }

                if (conversionHelper.Tertiary == "MODE_ONE")
                {
                    controllerButton.ModeChange = 1;
                    tertiaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Tertiary == "MODE_TWO")
                {
                    controllerButton.ModeChange = 2;
                    tertiaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Tertiary == "MOUSE_WHEEL_DOWN")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Down;
                    tertiaries.Add(controllerButton);
                    continue;
                }

                if (conversionHelper.Tertiary == "MOUSE_WHEEL_UP")
                {
                    controllerButton.MouseWheelMove = MouseWheel.Up;
                    tertiaries.Add(controllerButton);
                    continue;
                }

                var keyItem = new KeyItem();

                // A token not declared in OldKeyMappings throws here just as in the other loops,
                // aborting the whole conversion.
                if (conversionHelper.Tertiary.Contains("+"))
                {
                    foreach (var item in SplitIfNecessary(conversionHelper.Tertiary))
                    {
                        var key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), item);

                        if (IsModifierKey(item))
                        {
                            keyItem.Modifiers.Add(key);
                            continue;
                        }

                        keyItem.Key = key;
                    }
                }
                else
                {
                    keyItem.Key = (VirtualKeyCode)(int)Enum.Parse(typeof(OldKeyMappings), conversionHelper.Tertiary);
                }

                controllerButton.KeyItems.Add(keyItem);
                tertiaries.Add(controllerButton);
            }

            // Modes 0, 1 and 2 hold the primary, secondary and tertiary bindings. A mode with no
            // bindings gets no dictionary entry at all, rather than an empty list.
            if (primaries.Count > 0)
            {
                // ButtonMappings was created empty just above, so these Add calls cannot meet a
                // duplicate key.
                stik.ButtonMappings.Add(0, primaries);
            }

            if (secondaries.Count > 0)
            {
                stik.ButtonMappings.Add(1, secondaries);
            }

            if (tertiaries.Count > 0)
            {
                stik.ButtonMappings.Add(2, tertiaries);
            }

            
            // The complete Stik is serialized to a string before the file name is worked out, so
            // serialization errors also prevent any write.
            var jsonSerializer = new ProJsonSerializer();
            var jsonFile = jsonSerializer.Serialize(stik);
            // The name is cleaned of invalid characters, so it can never add folder levels to the
            // path.
            var cleanName = stik.GameName;

            // Each pass removes every occurrence of that character.
            foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                // For example, a game named "Half:Life" loses the colon and becomes "HalfLife". A
                // name made only of invalid characters leaves an empty string, giving ".stik".
                if (cleanName.Contains(invalidFileNameChar))
                {
                    cleanName = cleanName.Replace(invalidFileNameChar.ToString(), string.Empty);
                }
            }

            // The extension is added to the whole name, so a game named "Foo.Bar" produces
            // "Foo.Bar.stik".
            cleanName = cleanName + ".stik";
            // The stik is written into the given folder, which is created when it is absent.
            Directory.CreateDirectory(stikPath);
            // Path.Combine puts the cleaned file name inside stikPath. A rooted stikPath is used
            // as given, and a relative one resolves against the current directory.
            cleanName = Path.Combine(stikPath, cleanName);

            // An existing profile with the same name is never overwritten, and nothing tells the
            // caller that the conversion was skipped.
            if (!File.Exists(cleanName))
                File.WriteAllText(cleanName, jsonFile);
        }

        /// <summary>
        /// The match is exact and case-sensitive, because the HashSet uses the default string
        /// comparer, and it is made on the raw token text before parsing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsModifierKey(string key)
        {
            return _ModifierKeys.Contains(key);
        }

        /// <summary>
        /// Callers invoke this only after finding a "+", so in practice it returns at least two
        /// tokens; "A+" gives "A" and an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEnumerable<string> SplitIfNecessary(string toBeSplit)
        {
            // A value with no "+" comes back as a single-item list. Empty tokens, for example from
            // "A++B", fail in Enum.Parse.
            return toBeSplit.Split('+').ToList();
        }
    }
}
