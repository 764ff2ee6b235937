namespace Joystix_Pro_Communication.Class
{
    /// <summary>
    /// One downloadable file: its name relative to the local folder and the URL it comes from.
    /// </summary>
    public class NameAndPath
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
