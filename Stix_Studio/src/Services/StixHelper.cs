/*
 * Holds a static cache of Stik definitions read from the *.dlc JSON files in one folder, keyed by
 * GameName, and builds the editor's binding tables for a chosen game. LoadStix must run first:
 * _Stix is null until then, and GetBladeList and both binding methods read it. Each binding method
 * also sets LoadedStik to the chosen game's stik, which stays visible as shared state.
 * GetDescriptionWithModifiers and GetDescription turn keys into display text through
 * DescriptionAttribute, and that text keys the GetBladeGameBindings table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;


namespace Stix_Studio.Services
{
    public static class StixHelper
    {
        /// <summary>
        /// Null until LoadStix runs. It holds one stik per GameName, taken from the first file read
        /// for that name.
        /// </summary>
        private static SortedList<string, Stik> _Stix;
        public static Stik LoadedStik { get; private set; }
        public static void LoadStix(string stixPath)
        {
            // The cache is rebuilt from scratch, so a reload drops games whose files have gone.
            _Stix = new SortedList<string, Stik>();
            // Directory.GetFiles searches only the top folder and throws if the folder does not
            // exist. That error is not caught here.
            var fileList = Directory.GetFiles(stixPath, "*.dlc");
            foreach (var file in fileList) {
                GetStikInfo(file);
            }

        }

        private static void GetStikInfo(string file)
        {
            // Read errors and deserialize-or-add errors are caught separately, but both are only
            // printed, so a bad file is skipped and loading goes on. A null deserialize result or
            // a null GameName also ends up in the inner catch.
            try {
                var data = File.ReadAllText(file);
                var jsonSerializer = new ProJsonSerializer();
                try {
                    var stik = jsonSerializer.Deserialize<Stik>(data);
                    if (!_Stix.ContainsKey(stik.GameName))
                        _Stix.Add(stik.GameName, stik);
                        
                }
                catch (Exception error) {
                    Console.WriteLine("Error deserializing or adding to blades");
                    Console.WriteLine(error);
                }
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Gets the list of all the blade names
        /// </summary>
        /// <returns> list of blades </returns>
        public static IEnumerable<string> GetBladeList()
        {
            // SortedList.Keys is a live, sorted view of the cache, not a copy.
            return _Stix.Keys;
        }

        public static SortedList<string, ActionAndToggle> GetBladeGameBindings(string gameName)
        {
            // An unknown name throws KeyNotFoundException and leaves LoadedStik unchanged.
            LoadedStik = _Stix[gameName];

            // Keyed by each key's display text. When two actions share that text, only the first
            // one is kept.
            var returnList = new SortedList<string, ActionAndToggle>();

            if (LoadedStik.ActionList != null) {
                foreach (var actionKey in LoadedStik.ActionList) {
                    var splitKey = actionKey.Key.Split(',');
                    var actionToggle = new ActionAndToggle();
                    // A key without a comma, or with nothing after it such as the bare ",", is
                    // treated as not a toggle; a second part that is not "True" or "False" throws.
                    if (splitKey.Length > 1 && splitKey[1].Length > 0)
                        actionToggle = new ActionAndToggle {
                            Action = splitKey[0],
                            Toggle = bool.Parse(splitKey[1])
                        };
                    else
                        actionToggle = new ActionAndToggle {
                            Action = splitKey[0],
                            Toggle = false
                        };

                    // A null KeyItem describes as "". Every action without a KeyItem therefore
                    // shares one "" entry, and only the first such action is kept.
                    var description = GetDescriptionWithModifiers(actionKey.Value);
                    if (!returnList.ContainsKey(description))
                        returnList.Add(description, actionToggle);
                }
            }
            else {
                // With no ActionList, every mapping of every mode is read. A mapping with key
                // items is keyed by its first item's text. Otherwise wheel, mode key and Texter
                // are tried in that order, and a mapping matching none of them adds nothing.
                foreach (var buttonMapping in LoadedStik.ButtonMappings.SelectMany(m => m.Value)) {
                    if (buttonMapping.KeyItems.Count > 0) {
                        if (!returnList.ContainsKey(GetDescriptionWithModifiers(buttonMapping.KeyItems[0])))
                            returnList.Add(GetDescriptionWithModifiers(buttonMapping.KeyItems[0]),
                                new ActionAndToggle {
                                    Action = buttonMapping.ActionName,
                                    Toggle = buttonMapping.IsToggle()
                                });
                    }
                    else if (buttonMapping.IsMouseWheel()) {
                        if (buttonMapping.MouseWheelMove.HasValue) {
                            if (buttonMapping.MouseWheelMove.Value == MouseWheel.Up)
                                if (!returnList.ContainsKey("MouseWheelUp"))
                                    returnList.Add("MouseWheelUp",
                                        new ActionAndToggle {
                                            Action = buttonMapping.ActionName,
                                            Toggle = buttonMapping.IsToggle()
                                        });
                            if (buttonMapping.MouseWheelMove.Value == MouseWheel.Down)
                                if (!returnList.ContainsKey("MouseWheelDown"))
                                    returnList.Add("MouseWheelDown",
                                        new ActionAndToggle {
                                            Action = buttonMapping.ActionName,
                                            Toggle = buttonMapping.IsToggle()
                                        });
                        }
                    }
                    else if (buttonMapping.IsModeKey()) {
                        if (buttonMapping.ModeChange.HasValue) {
                            if (buttonMapping.ModeChange.Value == 1)
                                if (!returnList.ContainsKey(GamePadModes.ChangeMode1))
                                    returnList.Add(GamePadModes.ChangeMode1,
                                        new ActionAndToggle {
                                            Action = buttonMapping.ActionName,
                                            Toggle = buttonMapping.IsToggle()
                                        });
                            if (buttonMapping.ModeChange.Value == 2)
                                if (!returnList.ContainsKey(GamePadModes.ChangeMode2))
                                    returnList.Add(GamePadModes.ChangeMode2,
                                        new ActionAndToggle {
                                            Action = buttonMapping.ActionName,
                                            Toggle = buttonMapping.IsToggle()
                                        });
                        }
                    }
                    else if (buttonMapping.IsTexter()) {
                        // Texter entries are always marked as toggles, whatever the mapping says.
                        if (!returnList.ContainsKey(GamePadButtons.Texter))
                            returnList.Add(GamePadButtons.Texter,
                                new ActionAndToggle {
                                    Action = GamePadButtons.Texter,
                                    Toggle = true
                                });
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Gets the button bindings for a blade game
        /// </summary>
        public static SortedList<string, string[]> GetBladeButtonBindings(string gameName)
        {
            LoadedStik = _Stix[gameName];

            var actionList = GetBladeGameBindings(gameName);
            actionList.Add(GamePadModes.ChangeMode1, new ActionAndToggle {
                Action = GamePadModes.ChangeMode2,
                Toggle = false
            });
            actionList.Add(GamePadModes.ChangeMode2, new ActionAndToggle {
                Action = GamePadModes.Default,
                Toggle = false
            });
            actionList.Add(GamePadButtons.Texter, new ActionAndToggle {
                Action = GamePadButtons.Texter,
                Toggle = true
            });

            // Maps each button's name to three slots, one per mode, using buttonMap.Key directly
            // as the slot index. A mode key outside 0 to 2 throws IndexOutOfRangeException.
            var returnList = new SortedList<string, string[]>();

            foreach (var buttonMap in LoadedStik.ButtonMappings) {
                var mode = buttonMap.Key;
                foreach (var mapping in buttonMap.Value) {
                    if (!returnList.ContainsKey(mapping.GamePadbutton.ToString()))
                        returnList.Add(mapping.GamePadbutton.ToString(), new string[3]);
                    // Texter wins over mode keys, which win over ActionName. When a button has
                    // several mappings in one mode, the last one sets the slot.
                    if (mapping.IsTexter())
                        returnList[mapping.GamePadbutton.ToString()][mode] = GamePadButtons.Texter;
                    else if (mapping.IsModeKey()) {
                        // A mode key whose ModeChange is neither 1 nor 2 leaves its slot null
                        // until the loop below.
                        if (mapping.ModeChange == 1)
                            returnList[mapping.GamePadbutton.ToString()][mode] = GamePadModes.ChangeMode1;
                        if (mapping.ModeChange == 2)
                            returnList[mapping.GamePadbutton.ToString()][mode] = GamePadModes.ChangeMode2;
                    }
                    else returnList[mapping.GamePadbutton.ToString()][mode] = mapping.ActionName;
                }
            }

            // Every null slot becomes "", so each row holds three non-null strings. Editing the
            // array elements inside foreach is allowed because only the array contents change, not
            // the list itself.
            foreach (var pair in returnList) {
                if (pair.Value[0] == null) pair.Value[0] = string.Empty;
                if (pair.Value[1] == null) pair.Value[1] = string.Empty;
                if (pair.Value[2] == null) pair.Value[2] = string.Empty;
            }

            return returnList;
        }

        /// <summary>
        /// Modifiers come first in list order, each followed by " + ", and the key comes last. With
        /// modifiers M1 and M2 and key K, the result is "d(M1) + d(M2) + d(K)", where d is
        /// GetDescription. A null item gives "", and a null or empty modifier list gives the key
        /// alone.
        /// </summary>
        public static string GetDescriptionWithModifiers(KeyItem keyItem)
        {
            var descriptionBuilder = new StringBuilder();
            if (keyItem == null) return "";
            if (keyItem.Modifiers != null && keyItem.Modifiers.Count > 0) {
                foreach (var modifier in keyItem.Modifiers) {
                    descriptionBuilder.Append(GetDescription(modifier));
                    descriptionBuilder.Append(" + ");
                }
            }

            descriptionBuilder.Append(GetDescription(keyItem.Key));
            return descriptionBuilder.ToString();
        }

        /// <summary>
        /// Looks up the enum member named by ToString and returns its DescriptionAttribute text, or
        /// the ToString text when there is no such attribute. An undefined value such as 5, or a
        /// flags mix such as "A, B", matches no single member, so its ToString text comes back.
        /// </summary>
        public static string GetDescription(Enum en)
        {
            var memberInfo = en.GetType().GetMember(en.ToString());

            if (memberInfo.Length != 0) {
                var descriptionAttributes =
                    memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (descriptionAttributes.Length > 0) return ((DescriptionAttribute)descriptionAttributes[0]).Description;
            }

            return en.ToString();
        }
    }
}
