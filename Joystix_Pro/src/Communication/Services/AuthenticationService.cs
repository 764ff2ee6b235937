using System;
using System.ComponentModel;
using System.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;
using Joystix_Pro_Communication.Interface;
using Microsoft.IdentityModel.Tokens;

namespace Joystix_Pro_Communication.Services
{
    /// <summary>
    /// Keeps the signed-in user. A token counts only when it is signed with the service's key and
    /// within its lifetime; its claims (email, account_type, trial_end) then decide its status. The
    /// token itself is kept in TokenFilePath for the next run. The file with the service's public key
    /// is read from the JOYSTIX_SERVER_KEY environment variable, then from the JoystixServerKey
    /// appSettings key; without one no token is accepted.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        public const string ServerKeyVariable = "JOYSTIX_SERVER_KEY";
        public const string ServerKeySetting = "JoystixServerKey";

        private readonly IWebService _webService;
        private AppUser _currentUser;
        private string _token;

        public AuthenticationService(IWebService webService)
        {
            _webService = webService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string TokenFilePath { get; set; }

        public AppUser CurrentUser
        {
            get { return _currentUser; }
            private set
            {
                _currentUser = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentUser)));
            }
        }

        public AuthorizationStatus CheckToken(string token)
        {
            return ReadUser(token)?.Status ?? AuthorizationStatus.Unauthorized;
        }

        public void Login(string token)
        {
            var user = ReadUser(token);
            if (user == null)
            {
                Logout();
                return;
            }

            _token = token;
            File.WriteAllText(TokenFilePath, token);
            CurrentUser = user;
        }

        public void Logout()
        {
            _token = null;
            if (File.Exists(TokenFilePath))
                File.Delete(TokenFilePath);
            CurrentUser = null;
        }

        /// <summary>
        /// Asks the service whether the account was bought since the token was issued, and signs
        /// in with the new token it hands out when it was.
        /// </summary>
        public async Task CheckForPurchase()
        {
            if (_token == null)
                return;

            var token = await _webService.CheckForPurchase(_token);
            if (!string.IsNullOrEmpty(token))
                Login(token);
        }

        private static AppUser ReadUser(string token)
        {
            var keyPath = Environment.GetEnvironmentVariable(ServerKeyVariable) ??
                          ConfigurationManager.AppSettings[ServerKeySetting];
            if (keyPath == null || !File.Exists(keyPath))
                return null;

            JwtSecurityToken jwt;
            try
            {
                var rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(File.ReadAllText(keyPath));
                new JwtSecurityTokenHandler().ValidateToken(token,
                    new TokenValidationParameters { ValidateIssuer = false, ValidateAudience = false, IssuerSigningKey = new RsaSecurityKey(rsa) },
                    out var validated);
                jwt = (JwtSecurityToken)validated;
            }
            catch (Exception e) when (e is ArgumentException || e is SecurityTokenException)
            {
                return null;
            }

            string Claim(string type) => jwt.Claims.FirstOrDefault(c => c.Type == type)?.Value;

            var email = Claim("email");
            AccountType accountType;
            if (string.IsNullOrEmpty(email) || !Enum.TryParse(Claim("account_type"), out accountType))
                return null;

            var user = new AppUser { Email = email, AccountType = accountType, Status = AuthorizationStatus.Active };
            if (accountType == AccountType.Trial)
            {
                long trialEnd;
                if (!long.TryParse(Claim("trial_end"), out trialEnd))
                    return null;
                user.Status = DateTimeOffset.FromUnixTimeSeconds(trialEnd) > DateTimeOffset.UtcNow
                    ? AuthorizationStatus.Authorized
                    : AuthorizationStatus.Expired;
            }

            return user;
        }
    }
}
