using System;

namespace Joystix_Pro_Communication.Class
{
    /// <summary>
    /// One usage session (App, Game or Texter) as written to the metrics file.
    /// </summary>
    public class MetricSession
    {
        public string Type { get; set; }

        public string GameName { get; set; }

        public string ControllerName { get; set; }

        public string ControllerProductId { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }
}
