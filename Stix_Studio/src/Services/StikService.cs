/*
 * Lists the stik files under Globals.StikPath as a sorted map from name to path, and fills in a
 * missing ActionList along the way. GetStixAndPaths gets the paths from StikHelper and loads each
 * stik. It hands any stik without an ActionList to AddActionList. AddActionList reloads the file,
 * builds the list from the stik's button mappings and passes the result, with the path, to the
 * serializer's ConvertAndSave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;

namespace Stix_Studio.Services
{
    public class StikService
    {
        /// <summary>
        /// Gets the list of stix and their paths
        /// </summary>
        /// <returns>List of Game Names and their paths</returns>
        public IDictionary<string, string> GetStixAndPaths()
        {
            var returnList = new SortedDictionary<string, string>();

            if (!Directory.Exists(Globals.StikPath)) Directory.CreateDirectory(Globals.StikPath);
            var jsonSerializer = new ProJsonSerializer();
            var stikHelper = new StikHelper(Globals.StikPath, jsonSerializer);
            var directorySerializer = new DirectorySerializerService(jsonSerializer);
            var paths = stikHelper.GetStixFullPath();

            // A failure while loading any one file is written out and rethrown, so a single bad
            // file ends the whole listing.
            foreach (var path in paths.ToList())
                try {
                    var stik = stikHelper.GetStikFromFullPath(path);


                    // When two files share a StikName, the first path seen is kept. The later file
                    // still gets its ActionList filled in on the next line.
                    if (stik != null && !returnList.ContainsKey(stik.StikName)) returnList.Add(stik.StikName, path);
                    if (stik != null && stik.ActionList == null) AddActionList(path, stikHelper, directorySerializer);
                }
                catch (Exception e) {
                    Console.WriteLine(e);
                    throw;
                }


            return returnList;
        }

        private void AddActionList(string stikPath, StikHelper stikHelper, IDirectorySerializerService directorySerializer)
        {
            if (!File.Exists(stikPath)) return;
            var stik = stikHelper.GetStikFromFullPath(stikPath);

            if (stik.ButtonMappings == null) return;
            // Each key joins a name and the toggle flag: an ActionName of Jump whose IsToggle() is
            // true gives "Jump,True". The value is the mapping's first KeyItem, or null if it has
            // none.
            var actionlist = new Dictionary<string, KeyItem>();
            foreach (var mappingCollection in stik.ButtonMappings.Values) {
                foreach (ControllerToButtonMapping mapping in mappingCollection) {
                    try {
                        // The name comes from ActionName, else FriendlyActionName, else the Texter
                        // label. A mapping with none of these is skipped, and for a repeated key
                        // the first mapping wins.
                        if (!string.IsNullOrEmpty(mapping.ActionName)) {
                            var key = mapping.ActionName + "," + mapping.IsToggle();
                            var keyItem = mapping.KeyItems.FirstOrDefault();
                            if (!actionlist.ContainsKey(key))
                                actionlist.Add(key, keyItem);
                        }
                        else if (!string.IsNullOrEmpty(mapping.FriendlyActionName)) {
                            var key = mapping.FriendlyActionName + "," + mapping.IsToggle();
                            var keyItem = mapping.KeyItems.FirstOrDefault();
                            if (!actionlist.ContainsKey(key))
                                actionlist.Add(key, keyItem);
                        }
                        else if (mapping.Texter) {
                            var key = GamePadButtons.Texter + "," + mapping.IsToggle();
                            var keyItem = mapping.KeyItems.FirstOrDefault();
                            if (!actionlist.ContainsKey(key))
                                actionlist.Add(key, keyItem);
                        }
                    }
                    catch (Exception error) {
                        // A failing mapping, such as one whose KeyItems is null, is only traced,
                        // so the remaining mappings are still processed.
                        System.Diagnostics.Trace.WriteLine(error);
                    }
                }
            }

            stik.ActionList = actionlist;


            directorySerializer.ConvertAndSave(stik, stikPath);
        }
    }
}
