/*
 * Holds one saved profile: its names, the game's launch path, its images and a string-keyed action
 * dictionary, added to the inherited controller-to-button mappings.
 */
using System.Collections.Generic;
using Joystix_Pro.Containers;


namespace Joystix_Pro.Stix
{
    public class Stik : ControllerToButtonMappingCollection
    {
        public string StikName { get; set; } = null;
        public string GameName { get; set; } = null;
        public string GamePath { get; set; } = null;
        public string GameImagePath { get; set; } = null;

        public Dictionary<string, KeyItem> ActionList { get; set; }

        public string ImagePath { get; set; }
    }
}
