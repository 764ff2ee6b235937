using System.Collections.Generic;

namespace Joystix_Pro.Utility
{
    /// <summary>
    /// The library's user-facing strings, looked up by key.
    /// </summary>
    public static class Language
    {
        private static readonly Dictionary<string, string> _Strings = new Dictionary<string, string>
        {
            { "mainwindow_string23", "Mode - 1" },
            { "mainwindow_string24", "Mode - 2" },
            { "ctmc_string1", "The mode does not exist in this stik" }
        };

        public static string GetString(string key)
        {
            string value;
            return _Strings.TryGetValue(key, out value) ? value : key;
        }
    }
}
