/*
 * Keeps at most one open app, game and texter session and appends each to the file at _path when
 * it is stopped or when the service is disposed. Start methods stamp the start time. Save stamps
 * the end time and the controller last passed to SaveControllerInfo, writes one JSON line, and
 * clears the field through its ref parameter, so the same session is never written twice.
 */
using System;
using System.IO;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Interface;
using Newtonsoft.Json;

namespace Joystix_Pro_Communication.Services
{
    /// <summary>
    /// Writes each finished app, game and texter session, with the controller in use, to the
    /// metrics file as one JSON object a line. Nothing is written before Initialize.
    /// </summary>
    public class MetricService : IMetricService
    {
        private readonly object _lock = new object();
        private string _path;
        /// <summary>
        /// Read at save time, so a session carries the controller current when it ended.
        /// </summary>
        private string _controllerName;
        private string _controllerProductId;
        private MetricSession _appSession;
        private MetricSession _gameSession;
        private MetricSession _texterSession;

        public void Initialize(string path)
        {
            _path = path;
        }

        public void StartAppSession()
        {
            _appSession = NewSession("App", null);
        }

        public void SaveControllerInfo(string name, string productId)
        {
            _controllerName = name;
            _controllerProductId = productId;
        }

        public void StartGameSession(string gameName)
        {
            _gameSession = NewSession("Game", gameName);
        }

        public void StopGameSession()
        {
            Save(ref _gameSession);
        }

        public void StartTexterSession()
        {
            _texterSession = NewSession("Texter", null);
        }

        public void StopTexterSession()
        {
            Save(ref _texterSession);
        }

        /// <summary>
        /// Texter and game sessions close before the app session, so the app's line is written
        /// last.
        /// </summary>
        public void Dispose()
        {
            Save(ref _texterSession);
            Save(ref _gameSession);
            Save(ref _appSession);
        }

        private static MetricSession NewSession(string type, string gameName)
        {
            return new MetricSession { Type = type, GameName = gameName, Start = DateTime.UtcNow };
        }

        private void Save(ref MetricSession session)
        {
            lock (_lock)
            {
                // A stop without a running session, such as the first stik change, records nothing.
                if (session == null)
                    return;

                session.End = DateTime.UtcNow;
                session.ControllerName = _controllerName;
                session.ControllerProductId = _controllerProductId;
                // Without a path the session is still ended and dropped, unwritten.
                if (_path != null)
                {
                    // Creates the folder on first write; an existing folder is left as it is.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                    File.AppendAllText(_path, JsonConvert.SerializeObject(session) + Environment.NewLine);
                }

                session = null;
            }
        }
    }
}
