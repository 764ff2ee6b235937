namespace Joystix_Pro_Communication.Class
{
    public class UpdateResult
    {
        public bool IsUpdateAvailable { get; set; }

        /// <summary>
        /// Where the installer of the newer version is downloaded from.
        /// </summary>
        public string UpdateUri { get; set; }
    }
}
