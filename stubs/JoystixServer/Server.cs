// Stand-in for the product's web server, which cannot be had: it serves what the program's own
// web client (Joystix_Pro_Communication.Services.FullVersionWebService) asks for, on 127.0.0.1.
// Controller files, the master stix file and the installer come from the data folder it is given:
//   controllers/<guid>.json                              a controller's marker, which the updater checks for
//   controllers/<guid>_ControllerMapping.json            its ControllerInfo, which the apps load
//   controllers/<guid>/...                               its images and scripts (all listed under <guid>)
//   master.stix                                          the master stix file
//   update/<installer>                                   offered to clients older than the configured version
//   accounts.json, signing.private.xml                   kept by the server itself
//   signing.public.xml                                   the public key the clients check tokens with
// Sign-in is a plain stand-in: registered accounts start as trials and tokens are JWTs signed with
// the server's RSA key, with the claims email, account_type and trial_end. The purchase check
// answers unpaid: an account is paid only in memory, after a caller in the same process (a test)
// marks it with MarkPaid; no HTTP route and nothing in the data folder does.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace JoystixServer
{
    public class Server
    {
        private const int TrialDays = 14;
        private const int MinimumPasswordLength = 8;

        private readonly string _dataFolder;
        private readonly Version _latestVersion;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Account> _accounts;
        private readonly HashSet<string> _paid = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly RsaSecurityKey _key;

        public Server(string prefix, string dataFolder, Version latestVersion)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _dataFolder = dataFolder;
            _latestVersion = latestVersion;
            Directory.CreateDirectory(dataFolder);

            var accountsPath = Path.Combine(dataFolder, "accounts.json");
            _accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(accountsPath))
                JsonConvert.PopulateObject(File.ReadAllText(accountsPath), _accounts);

            var keyPath = Path.Combine(dataFolder, "signing.private.xml");
            PublicKeyPath = Path.Combine(dataFolder, "signing.public.xml");
            var rsa = new RSACryptoServiceProvider(2048);
            if (File.Exists(keyPath))
                rsa.FromXmlString(File.ReadAllText(keyPath));
            else
                File.WriteAllText(keyPath, rsa.ToXmlString(true));
            File.WriteAllText(PublicKeyPath, rsa.ToXmlString(false));
            _key = new RsaSecurityKey(rsa);
        }

        public string Prefix { get; }

        /// <summary>
        /// The file with the public part of the signing key, for the clients' JOYSTIX_SERVER_KEY.
        /// </summary>
        public string PublicKeyPath { get; }

        public void Start()
        {
            _listener.Prefixes.Add(Prefix);
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Makes an account paid. For tests only: the purchase route never does this.
        /// </summary>
        public void MarkPaid(string email)
        {
            lock (_accounts)
            {
                _paid.Add(email);
            }
        }

        /// <summary>
        /// Moves an account's trial end, so a test can let a trial expire.
        /// </summary>
        public void SetTrialEnd(string email, DateTime trialEnd)
        {
            ChangeAccount(email, a => a.TrialEnd = trialEnd.ToUniversalTime());
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }

                var _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var route = Uri.UnescapeDataString(request.Url.AbsolutePath)
                    .Substring(new Uri(Prefix).AbsolutePath.Length);
                var body = request.HasEntityBody
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(new StreamReader(request.InputStream).ReadToEnd())
                    : new Dictionary<string, string>();
                string Field(string name) => body != null && body.TryGetValue(name, out var value) ? value : null;

                switch (request.HttpMethod + " " + route)
                {
                    case "GET api/controllers":
                        Reply(response, 200, ListControllers());
                        break;
                    case "GET api/update":
                        Reply(response, 200, CheckUpdate(Version.Parse(request.QueryString["version"])));
                        break;
                    case "GET api/stix/modified":
                        var master = Path.Combine(_dataFolder, "master.stix");
                        Reply(response, 200, new { Modified = File.Exists(master) ? File.GetLastWriteTimeUtc(master) : (DateTime?)null });
                        break;
                    case "GET api/stix/master":
                        SendFile(response, Path.Combine(_dataFolder, "master.stix"));
                        break;
                    case "POST api/register":
                        Register(response, Field("Email"), Field("Password"), Field("ConfirmPassword"));
                        break;
                    case "POST api/login":
                        ReplyToken(response, CheckPassword(Field("Email"), Field("Password")), false);
                        break;
                    case "POST api/renew":
                        ReplyToken(response, ReadToken(Field("Token")), false);
                        break;
                    case "POST api/purchase":
                        ReplyToken(response, ReadToken(Field("Token")), true);
                        break;
                    default:
                        if (request.HttpMethod == "GET" && (route.StartsWith("controllers/") || route.StartsWith("update/")))
                            SendFile(response, Path.Combine(_dataFolder, route));
                        else
                            Reply(response, 404, new { Error = "Not found" });
                        break;
                }
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException)
            {
                Reply(response, 400, new { Error = e.Message });
            }
            catch (Exception e)
            {
                Reply(response, 500, new { Error = e.Message });
            }
        }

        private Dictionary<Guid, List<object>> ListControllers()
        {
            var root = Path.GetFullPath(Path.Combine(_dataFolder, "controllers"));
            var listing = new Dictionary<Guid, List<object>>();
            if (!Directory.Exists(root))
                return listing;

            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                var name = file.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                // controllers/<guid>.json, controllers/<guid>_ControllerMapping.json and everything
                // under controllers/<guid>/ belong to <guid>: the first 36 characters name it.
                if (!Guid.TryParse(new string(name.Split('/')[0].Take(36).ToArray()), out var id))
                    continue;
                if (!listing.ContainsKey(id))
                    listing[id] = new List<object>();
                listing[id].Add(new { Name = name, Path = Prefix + "controllers/" + Escape(name) });
            }

            return listing;
        }

        private object CheckUpdate(Version clientVersion)
        {
            var folder = Path.Combine(_dataFolder, "update");
            var installer = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault() : null;
            var available = installer != null && _latestVersion > clientVersion;
            return new
            {
                IsUpdateAvailable = available,
                UpdateUri = available ? Prefix + "update/" + Escape(Path.GetFileName(installer)) : null
            };
        }

        private void Register(HttpListenerResponse response, string email, string password, string confirmPassword)
        {
            var errors = new Dictionary<string, object>();
            if (email == null || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                errors["Email"] = new { Message = "Please enter a valid email address." };
            if (password == null || password.Length < MinimumPasswordLength)
                errors["Password"] = new { Message = $"The password must be at least {MinimumPasswordLength} characters long." };
            else if (password != confirmPassword)
                errors["ConfirmPassword"] = new { Message = "The passwords do not match." };

            lock (_accounts)
            {
                if (email != null && _accounts.ContainsKey(email))
                    errors["Email"] = new { Message = "An account with this email address already exists." };

                if (errors.Count == 0)
                {
                    var salt = RandomBytes(16);
                    _accounts[email] = new Account
                    {
                        Salt = Convert.ToBase64String(salt),
                        Hash = Hash(password, salt),
                        TrialEnd = DateTime.UtcNow.AddDays(TrialDays)
                    };
                    SaveAccounts();
                }
            }

            Reply(response, errors.Count == 0 ? 200 : 400, new { Errors = errors });
        }

        private string CheckPassword(string email, string password)
        {
            lock (_accounts)
            {
                return email != null && password != null && _accounts.TryGetValue(email, out var account) &&
                       account.Hash == Hash(password, Convert.FromBase64String(account.Salt))
                    ? email
                    : null;
            }
        }

        /// <summary>
        /// The email of a token this server signed, for an account it still has; otherwise null.
        /// </summary>
        private string ReadToken(string token)
        {
            try
            {
                var principal = new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(token,
                    new TokenValidationParameters { ValidateIssuer = false, ValidateAudience = false, IssuerSigningKey = _key },
                    out _);
                var email = principal.FindFirst("email")?.Value;
                lock (_accounts)
                {
                    return email != null && _accounts.ContainsKey(email) ? email : null;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is SecurityTokenException)
            {
                return null;
            }
        }

        /// <summary>
        /// 401 without an account; for the purchase check a token only when the account is paid.
        /// </summary>
        private void ReplyToken(HttpListenerResponse response, string email, bool onlyWhenPaid)
        {
            if (email == null)
            {
                Reply(response, 401, new { Error = "Unauthorized" });
                return;
            }

            Account account;
            bool paid;
            lock (_accounts)
            {
                account = _accounts[email];
                paid = _paid.Contains(email);
            }

            Reply(response, 200, new { Token = onlyWhenPaid && !paid ? null : IssueToken(email, account, paid) });
        }

        private string IssueToken(string email, Account account, bool paid)
        {
            var claims = new List<Claim> { new Claim("email", email), new Claim("account_type", paid ? "Full" : "Trial") };
            if (!paid)
                claims.Add(new Claim("trial_end", new DateTimeOffset(account.TrialEnd).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64));

            var token = new JwtSecurityToken("JoystixServer", null, claims, DateTime.UtcNow, DateTime.UtcNow.AddDays(30),
                new SigningCredentials(_key, SecurityAlgorithms.RsaSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        private void ChangeAccount(string email, Action<Account> change)
        {
            lock (_accounts)
            {
                change(_accounts[email]);
                SaveAccounts();
            }
        }

        private void SaveAccounts()
        {
            File.WriteAllText(Path.Combine(_dataFolder, "accounts.json"), JsonConvert.SerializeObject(_accounts, Formatting.Indented));
        }

        private void SendFile(HttpListenerResponse response, string path)
        {
            var root = Path.GetFullPath(_dataFolder) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(root) || !File.Exists(path))
            {
                Reply(response, 404, new { Error = "Not found" });
                return;
            }

            var bytes = File.ReadAllBytes(path);
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static void Reply(HttpListenerResponse response, int status, object value)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static string Escape(string name)
        {
            return string.Join("/", name.Split('/').Select(Uri.EscapeDataString));
        }

        private static string Hash(string password, byte[] salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        private static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }

        internal class Account
        {
            public string Salt { get; set; }
            public string Hash { get; set; }
            public DateTime TrialEnd { get; set; }
        }
    }
}
