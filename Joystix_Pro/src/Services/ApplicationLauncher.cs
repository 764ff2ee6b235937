/*
 * Starts a game from a stored path: Launch runs CheckGamePath first and returns silently when it
 * fails. Only a path that passes reaches LaunchGame, which starts the process.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Joystix_Pro.Services
{
    public class ApplicationLauncher : Interfaces.ILaunchApplications
    {
        public void Launch(string gamePath)
        {
            if (!CheckGamePath(gamePath))
                return;

            LaunchGame(gamePath);
        }

        private static bool CheckGamePath(string gamePath)
        {
            // A path containing STEAM in any letter case passes without a file check; any other
            // path must name an existing file.
            return gamePath != null && (gamePath.ToUpper().Contains("STEAM") || File.Exists(gamePath));
        }

        private static void LaunchGame(string gamePath)
        {
            if (gamePath == null) return;

            ProcessStartInfo applicationStarterInfo = new ProcessStartInfo(gamePath)
            {
                WorkingDirectory = Path.GetDirectoryName(gamePath)
            };

            Process.Start(applicationStarterInfo);
        }
    }
}
