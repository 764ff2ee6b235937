using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using Joystix_Pro_Communication.Class;

namespace Joystix_Pro_Communication
{
    /// <summary>
    /// The product's web service: controller and stik downloads, sign-in, registration, purchase
    /// and program updates.
    /// </summary>
    public interface IWebService
    {
        /// <summary>
        /// Controller id to the files that make up that controller; each Path is a download URL.
        /// </summary>
        Task<IDictionary<Guid, IEnumerable<NameAndPath>>> GetAvailableControllers();

        /// <summary>
        /// Signs in; null when the email or password is refused.
        /// </summary>
        Task<string> GetLoginToken(string email, string password);

        /// <summary>
        /// Renews a saved token; null when the service refuses it.
        /// </summary>
        Task<string> GetLoginToken(string token);

        Task<RegistrationResult> Register(string email, string password, string confirmPassword);

        /// <summary>
        /// A new token when the account has been bought, otherwise null.
        /// </summary>
        Task<string> CheckForPurchase(string token);

        Task<UpdateResult> IsUpdateAvailable(Version version, int channel);

        /// <summary>
        /// Downloads the installer to a temporary file and starts it on the dispatcher's thread.
        /// </summary>
        Task DownloadAndRun(Uri uri, Dispatcher dispatcher);

        /// <summary>
        /// When the master stix file last changed on the service; null when it has none.
        /// </summary>
        Task<DateTime?> GetMasterStixModifiedDate();

        Task DownloadMasterStix(string destinationPath);
    }
}
