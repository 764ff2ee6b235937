using System;
using System.IO;
using System.Threading.Tasks;
using Joystix_Pro.Interfaces;
using Joystix_Pro_Communication;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// Fetches the master stix when the server's is newer than the local file, then reloads the
    /// stix; otherwise the local file stays as it is.
    /// </summary>
    public class StixResourceUpdater : IUpdateResources
    {
        private readonly IWebService _WebService;
        private readonly IStixProvider _StixProvider;

        public StixResourceUpdater(IWebService webService, IStixProvider stixProvider)
        {
            _WebService = webService;
            _StixProvider = stixProvider;
        }

        public async Task Update(string path, IWebService webService)
        {
            DateTime? serverDate = await webService.GetMasterStixModifiedDate();
            if (!serverDate.HasValue || (File.Exists(path) && File.GetLastWriteTimeUtc(path) >= serverDate.Value.ToUniversalTime()))
                return;

            await webService.DownloadMasterStix(path);
            File.SetLastWriteTimeUtc(path, serverDate.Value.ToUniversalTime());
            _StixProvider.LoadStix();
        }
    }
}
