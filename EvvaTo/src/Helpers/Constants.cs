namespace EvvaTo.Helpers
{
    /// <summary>
    /// The folder and file names the splash lays out under ProgramData and AppData.
    /// </summary>
    public static class Constants
    {
        public const string ROOT_FOLDER = "Joystix Pro";
        public const string FULL_VERSION_PREFIX = "Full Version";
        public const string CACHE_FOLDER = "Cache";
        public const string ERROR_LOG_DIRECTORY = "Logs";
        public const string DEFAULT_DATETIME_FILE_FORMAT = "yyyy-MM-dd";
        public const string STIX_FOLDER = "Stiks";
        public const string CONTROLLER_FOLDER = "Controllers";
        public const string GAME_PATHS_FILENAME = "GamePaths.json";
        public const string MASTER_STIX_FILE = "master.stix";

        /// <summary>
        /// The ending of the controller mapping files, "&lt;product id&gt;_ControllerMapping.json",
        /// as the advanced view saves them.
        /// </summary>
        public const string CONTROLLER_FILE_SUFFIX = "_ControllerMapping.json";
        public const string METRICS_FILE = "Metrics.json";
        public const string TOKEN_FILE_NAME = "Token.txt";
    }
}
