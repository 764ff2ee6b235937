/*
 * Downloads the controller resource files that are not yet in a local folder. Update collects the
 * GUIDs named by the folder's json files and asks the web service for the available controllers
 * keyed by GUID. For each unknown GUID it starts one download per listed name and address, then
 * waits for all of them. IsInsideFolder keeps every target inside the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Joystix_Pro.Interfaces;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Class;
using Newtonsoft.Json.Linq;

namespace Joystix_Pro.Services
{
    public class ControllerResourceUpdater : IUpdateResources
    {
        public async Task Update(string path, IWebService webService)
        {
            IEnumerable<Guid> localFileNames = GetLocalFileList(path);

            var availableControllers = await webService.GetAvailableControllers();

            // Except keeps only server GUIDs with no local file; for example, server {A,B} and
            // local {A} leaves just B.
            var newFiles = availableControllers.Keys.Except(localFileNames);

            var downloads = new List<Task>();
            foreach (var newFileGuid in newFiles)
            {
                var toDownload = availableControllers.Where(kv => kv.Key == newFileGuid);
                foreach (var namesAndPaths in toDownload)
                {
                    foreach (var nameAndPath in namesAndPaths.Value)
                    {
                        if (string.IsNullOrEmpty(nameAndPath.Path))
                            continue;

                        var completePath = Path.Combine(path, nameAndPath.Name);

                        // Name comes from the service, so a name such as ..\x resolves outside the
                        // folder and is skipped.
                        if (!IsInsideFolder(path, completePath))
                            continue;

                        if(!Directory.Exists(Path.GetDirectoryName(completePath)))
                            Directory.CreateDirectory(Path.GetDirectoryName(completePath));

                        var webClient = new WebClient();
                        var download = webClient.DownloadFileTaskAsync(nameAndPath.Path, completePath);
                        // The client is disposed whether the download succeeds or fails.
                        download.ContinueWith(finished => webClient.Dispose());
                        downloads.Add(download);
                    }
                }
            }
            // If any download fails, the await rethrows, but only after all downloads have ended.
            await Task.WhenAll(downloads);
        }

        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            // An empty folder means the current directory. The trailing separator stops a sibling
            // such as C:\data2 from matching the root C:\data.
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            var fullPath = Path.GetFullPath(candidate);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<Guid> GetLocalFileList(string path)
        {
            var localIds = new HashSet<Guid>();

            if (!Directory.Exists(path))
                return localIds;

            var files = Directory.GetFiles(path, "*.json");
            foreach (var file in files)
            {
                var fileName = Path.GetFileNameWithoutExtension(file);
                Guid id;
                // Only file names that parse as a GUID count as present.
                if (Guid.TryParse(fileName, out id))
                    localIds.Add(id);
            }

            return localIds;
        }
    }
}
