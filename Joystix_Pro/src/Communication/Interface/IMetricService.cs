using System;

namespace Joystix_Pro_Communication.Interface
{
    /// <summary>
    /// Records the program's own usage sessions in the metrics file.
    /// </summary>
    public interface IMetricService : IDisposable
    {
        void Initialize(string path);

        void StartAppSession();

        void SaveControllerInfo(string name, string productId);

        void StartGameSession(string gameName);

        void StopGameSession();

        void StartTexterSession();

        void StopTexterSession();
    }
}
