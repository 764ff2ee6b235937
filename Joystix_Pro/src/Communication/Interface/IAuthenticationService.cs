using System.ComponentModel;
using System.Threading.Tasks;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;

namespace Joystix_Pro_Communication.Interface
{
    public interface IAuthenticationService : INotifyPropertyChanged
    {
        /// <summary>
        /// Where the token of the signed-in user is kept between runs.
        /// </summary>
        string TokenFilePath { get; set; }

        AppUser CurrentUser { get; }

        AuthorizationStatus CheckToken(string token);

        void Login(string token);

        void Logout();

        Task CheckForPurchase();
    }
}
