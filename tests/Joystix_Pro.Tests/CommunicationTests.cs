/*
 * Checks the client's account, update and download code against a local HTTP server, and the file
 * cache against a bare TCP listener that sends hand-written responses. The fixture fills a
 * temporary data folder with controller files, an installer and a master file, starts the server
 * on a free loopback port and publishes its address and public key through two environment
 * variables. xUnit builds the collection fixture before it constructs the test class, so the
 * variables are already set when the field initializers create FullVersionWebService. Each test
 * registers a fresh account on the shared server. The cache tests control timing and truncation
 * byte by byte, and the metric test needs no server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using EvvaTo.Helpers;
using EvvaTo.Services;
using Joystix_Pro.Controller;
using Joystix_Pro.Services;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Enums;
using Joystix_Pro_Communication.Services;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Xunit;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// Starts the replacement web server (stubs/JoystixServer) on a free loopback port and points
    /// FullVersionWebService at it through JOYSTIX_SERVER_URL and AuthenticationService at its public
    /// key through JOYSTIX_SERVER_KEY. Tests that use the server join the
    /// "JoystixServer" collection, so the variables are set once.
    /// </summary>
    public class CommunicationServerFixture : IDisposable
    {
        /// <summary>
        /// KnownController has a server-side json and an image folder, and NewController has a json
        /// and a mapping file; the updater test creates the known one locally first, so only the
        /// new one should be fetched.
        /// </summary>
        public static readonly Guid KnownController = Guid.NewGuid();
        public static readonly Guid NewController = Guid.NewGuid();

        public CommunicationServerFixture()
        {
            // A GUID in the folder name keeps each fixture's data apart from leftovers of earlier
            // runs; Dispose deletes the whole tree.
            DataFolder = Path.Combine(Path.GetTempPath(), "JoystixServer" + Guid.NewGuid());
            var controllers = Path.Combine(DataFolder, "controllers");
            Directory.CreateDirectory(Path.Combine(controllers, KnownController.ToString()));
            Directory.CreateDirectory(Path.Combine(DataFolder, "update"));
            // The server copy reads "server" and the updater test's local copy reads "local", so
            // the test can tell whether the local file was overwritten.
            File.WriteAllText(Path.Combine(controllers, KnownController + ".json"), "server");
            File.WriteAllText(Path.Combine(controllers, KnownController.ToString(), "pad.png"), "png");
            File.WriteAllText(Path.Combine(controllers, NewController + ".json"), "{}");
            // The name "Pad" is what the updater test reads back after the mapping file is
            // downloaded.
            File.WriteAllText(Path.Combine(controllers, NewController + "_ControllerMapping.json"), "{\"Name\":\"Pad\"}");
            File.WriteAllText(Path.Combine(DataFolder, "update", "JoystixSetup.exe"), "installer");
            File.WriteAllText(Path.Combine(DataFolder, "master.stix"), "[]");

            // Binding to port 0 makes the OS pick a free port; the probe is stopped at once so the
            // server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // Version 2.0 is the server's current version: UpdateIsOfferedOnlyToOlderVersions
            // expects 1.5 to be offered the installer and 2.0 not.
            Server = new JoystixServer.Server($"http://127.0.0.1:{port}/", DataFolder, new Version(2, 0));
            Server.Start();
            // These are process-wide, so every service created afterwards in any test of the
            // collection reads the same server address and key file.
            Environment.SetEnvironmentVariable(FullVersionWebService.ServerUrlVariable, Server.Prefix);
            Environment.SetEnvironmentVariable(AuthenticationService.ServerKeyVariable, Server.PublicKeyPath);
        }

        public JoystixServer.Server Server { get; }

        public string DataFolder { get; }

        public void Dispose()
        {
            Server.Stop();
            // The recursive flag removes the controller, update and image subfolders together with
            // the files.
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// Member classes share one fixture instance, and their tests run one after another rather than
    /// in parallel.
    /// </summary>
    [CollectionDefinition("JoystixServer")]
    public class JoystixServerCollection : ICollectionFixture<CommunicationServerFixture>
    {
    }

    [Collection("JoystixServer")]
    public class CommunicationTests : TempFolderTests
    {
        private const string Password = "secret123";
        private readonly CommunicationServerFixture _fixture;
        /// <summary>
        /// The field initializer runs after the fixture has set the environment variables, because
        /// xUnit passes the fixture into the constructor.
        /// </summary>
        private readonly FullVersionWebService _web = new FullVersionWebService();
        private readonly AuthenticationService _auth;

        public CommunicationTests(CommunicationServerFixture fixture)
        {
            _fixture = fixture;
            // The token file lives in this test's own temp folder from TempFolderTests, so no two
            // tests share a saved session.
            _auth = new AuthenticationService(_web) { TokenFilePath = Path.Combine(_folder, "token.txt") };
        }

        private async Task<string> Register()
        {
            // "N" formats the GUID as 32 hex digits without hyphens, so each call yields an
            // address no other test has registered.
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var result = await _web.Register(email, Password, Password);
            Assert.False(result.HasErrors);
            return email;
        }

        [Fact]
        public async Task SignInKeepsTheTokenAndLogoutClearsIt()
        {
            var email = await Register();
            // A wrong password yields a null token rather than an exception.
            Assert.Null(await _web.GetLoginToken(email, "wrong-password"));

            var token = await _web.GetLoginToken(email, Password);
            // A newly registered account checks as Authorized and, per the next assertion, logs in
            // as a Trial account.
            Assert.Equal(AuthorizationStatus.Authorized, _auth.CheckToken(token));
            var changes = new List<string>();
            // The handler is attached after CheckToken, so only Login and Logout are recorded: one
            // CurrentUser notification from each.
            _auth.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            _auth.Login(token);
            Assert.Equal((email, AccountType.Trial, AuthorizationStatus.Authorized),
                (_auth.CurrentUser.Email, _auth.CurrentUser.AccountType, _auth.CurrentUser.Status));
            // Login saves the raw token text unchanged to TokenFilePath.
            Assert.Equal(token, File.ReadAllText(_auth.TokenFilePath));

            _auth.Logout();
            Assert.Null(_auth.CurrentUser);
            Assert.False(File.Exists(_auth.TokenFilePath));
            Assert.Equal(new[] { "CurrentUser", "CurrentUser" }, changes);
        }

        [Fact]
        public async Task SavedTokenIsRenewedAndHandMadeOnesRefused()
        {
            var email = await Register();
            _auth.Login(await _web.GetLoginToken(email, Password));

            // As LoadingSplash does on the next start.
            var saved = File.ReadAllText(_auth.TokenFilePath);
            // The overload that takes a saved token asks the server to renew it, and the renewed
            // token logs the same user in again.
            _auth.Login(await _web.GetLoginToken(saved));
            Assert.Equal(email, _auth.CurrentUser.Email);

            var claims = new[] { new Claim("email", email), new Claim("account_type", "Full") };
            // A new 2048-bit RSA key that the server never issued, so a token signed with it must
            // fail signature checks.
            var otherKey = new SigningCredentials(new RsaSecurityKey(new RSACryptoServiceProvider(2048)), SecurityAlgorithms.RsaSha256);
            var handler = new JwtSecurityTokenHandler();
            // Two forged tokens are tried: one unsigned and without expiry, and one valid for a
            // day but signed with the foreign key. Both must be refused by CheckToken locally and
            // by the server on renewal.
            foreach (var handMade in new[]
                     {
                         handler.WriteToken(new JwtSecurityToken(claims: claims)),
                         handler.WriteToken(new JwtSecurityToken(claims: claims, expires: DateTime.UtcNow.AddDays(1), signingCredentials: otherKey))
                     })
            {
                Assert.Equal(AuthorizationStatus.Unauthorized, _auth.CheckToken(handMade));
                // Writing the forged token to the file first lets the test see Login(null) delete
                // it.
                File.WriteAllText(_auth.TokenFilePath, handMade);
                var renewed = await _web.GetLoginToken(handMade);
                Assert.Null(renewed);
                // As LoadingSplash does with it: signed out, the token file gone.
                _auth.Login(renewed);
                Assert.Null(_auth.CurrentUser);
                Assert.False(File.Exists(_auth.TokenFilePath));
            }
        }

        [Fact]
        public async Task ExpiredTrialStaysExpiredUntilTheServerSaysBought()
        {
            var email = await Register();
            // Moving the trial end one day into the past makes the token that follows check as
            // Expired.
            _fixture.Server.SetTrialEnd(email, DateTime.UtcNow.AddDays(-1));
            var token = await _web.GetLoginToken(email, Password);
            Assert.Equal(AuthorizationStatus.Expired, _auth.CheckToken(token));

            _auth.Login(token);
            // Before the server records a payment, CheckForPurchase leaves the status Expired.
            await _auth.CheckForPurchase();
            Assert.Equal(AuthorizationStatus.Expired, _auth.CurrentUser.Status);

            // After MarkPaid, the next CheckForPurchase turns the user into a Full account with
            // Active status.
            _fixture.Server.MarkPaid(email);
            await _auth.CheckForPurchase();
            Assert.Equal((AccountType.Full, AuthorizationStatus.Active),
                (_auth.CurrentUser.AccountType, _auth.CurrentUser.Status));
        }

        [Fact]
        public async Task UpdateIsOfferedOnlyToOlderVersions()
        {
            // 1.5 is older than the server's 2.0, so an update is offered, and UpdateUri serves
            // the seeded installer whose content is "installer".
            var update = await _web.IsUpdateAvailable(new Version(1, 5), 0);
            Assert.True(update.IsUpdateAvailable);
            Assert.Equal("installer", await new HttpClient().GetStringAsync(update.UpdateUri));
            // An equal version gets no update.
            Assert.False((await _web.IsUpdateAvailable(new Version(2, 0), 0)).IsUpdateAvailable);
        }

        [Fact]
        public async Task ControllerUpdaterDownloadsOnlyMissingControllers()
        {
            // A local copy of the known controller with content "local" must survive the update
            // untouched.
            var known = Path.Combine(_folder, CommunicationServerFixture.KnownController + ".json");
            File.WriteAllText(known, "local");

            await new ControllerResourceUpdater().Update(_folder, _web);

            Assert.Equal("local", File.ReadAllText(known));
            // The known controller's image folder is not fetched, because its json already exists
            // locally.
            Assert.False(Directory.Exists(Path.Combine(_folder, CommunicationServerFixture.KnownController.ToString())));
            // As the splash loads them.
            var controllers = new DirectorySerializerService(new ProJsonSerializer())
                .GetAllFiles<ControllerInfo>(_folder, Constants.CONTROLLER_FILE_SUFFIX);
            // Single asserts that exactly one controller info is found by the suffix, the
            // downloaded NewController mapping named "Pad".
            Assert.Equal("Pad", controllers.Single().Name);
        }

        /// <summary>
        /// Answers each request on the listener with the next chunked body, after the delay.
        /// </summary>
        private static Task Serve(TcpListener listener, TimeSpan delay, params string[] chunkedBodies)
        {
            // Runs on a pool thread so the test can send its request at the same time; the task
            // completes after the last body is written and its connection closed.
            return Task.Run(async () =>
            {
                foreach (var body in chunkedBodies)
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        var stream = client.GetStream();
                        var reader = new StreamReader(stream);
                        // Reads and drops the request headers up to the blank line, or to the end
                        // of the stream where ReadLine returns null.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        // Nothing is sent before the delay, not even the status line.
                        await Task.Delay(delay);
                        // The bodies use chunked encoding: "3\r\npng\r\n0\r\n\r\n" is one 3-byte
                        // chunk "png" followed by the zero-length chunk that ends the body.
                        var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(answer, 0, answer.Length);
                    }
            });
        }

        [Fact]
        public async Task FileCacheWaitsForAServerThatAnswersInASecond()
        {
            // The static cache directory points at this test's folder, and the file is saved under
            // the URL's last segment.
            FileCache.AppCacheDirectory = _folder;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The one-second delay comes before any response byte, so the client must keep waiting
            // for the first byte.
            var serving = Serve(listener, TimeSpan.FromSeconds(1), "3\r\npng\r\n0\r\n\r\n");

            var downloaded = await FileCache.HitAsync($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/layout.png");
            // Awaiting the server task makes sure it has finished writing before the listener is
            // stopped.
            await serving;
            listener.Stop();

            Assert.Equal("png", new StreamReader(downloaded).ReadToEnd());
            // Besides returning a stream, HitAsync leaves the whole file in the cache folder.
            Assert.Equal("png", File.ReadAllText(Path.Combine(_folder, "layout.png")));
        }

        [Fact]
        public async Task FileCacheCachesAFileAgainAfterADownloadBrokeOff()
        {
            FileCache.AppCacheDirectory = _folder;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/pad.png";
            // The first answer closes before its chunked body ends.
            var serving = Serve(listener, TimeSpan.Zero, "2\r\npn\r\n", "3\r\npng\r\n0\r\n\r\n");

            // The truncated first answer yields null and leaves nothing that stops the second
            // call; that call gets the second, complete body.
            Assert.Null(await FileCache.HitAsync(url));
            Assert.Equal("png", new StreamReader(await FileCache.HitAsync(url)).ReadToEnd());
            await serving;
            listener.Stop();

            // The cached file holds the complete second download, not the two bytes of the first.
            Assert.Equal("png", File.ReadAllText(Path.Combine(_folder, "pad.png")));
        }
    }

    public class CommunicationMetricTests
    {
        [Fact]
        public void GameSessionIsWrittenToTheMetricsFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            using (var metrics = new MetricService())
            {
                metrics.Initialize(path);
                // A stop with no session started: Single on the file's lines below requires that
                // it writes nothing.
                metrics.StopGameSession();
                // Controller info saved before the session starts ends up as the session's
                // ControllerName.
                metrics.SaveControllerInfo("Pad", "42");
                metrics.StartGameSession("Quake");
                metrics.StopGameSession();
            }

            // The metrics file holds one JSON object per line, and this run must have produced
            // exactly one.
            var session = JsonConvert.DeserializeObject<MetricSession>(File.ReadAllLines(path).Single());
            File.Delete(path);
            Assert.Equal(("Game", "Quake", "Pad"), (session.Type, session.GameName, session.ControllerName));
            // The session's End must not come before its Start.
            Assert.True(session.End >= session.Start);
        }
    }
}
