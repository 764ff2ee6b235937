using Joystix_Pro_Communication.Enums;

namespace Joystix_Pro_Communication.Class
{
    /// <summary>
    /// The signed-in user, as read from the claims of the login token.
    /// </summary>
    public class AppUser
    {
        public string Email { get; set; }

        public AccountType AccountType { get; set; }

        public AuthorizationStatus Status { get; set; }
    }
}
