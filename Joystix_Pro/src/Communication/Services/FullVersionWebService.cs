/*
 * Talks JSON over HTTP to the product's service: each public method sends one request to a fixed
 * route relative to the base address set in the constructor and reads the answer with Json.NET.
 * Sign-in, renewal and purchase checks go through Post and ReadToken, which take the Token field
 * from the body; the two file downloads share Download, which streams the body to disk. Every
 * method throws on a failed status, except the 401 case of GetLoginToken and the 400 case of
 * Register.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using Joystix_Pro_Communication.Class;
using Newtonsoft.Json;

namespace Joystix_Pro_Communication.Services
{
    /// <summary>
    /// HTTP client of the product's web service. The service's address is read from the
    /// JOYSTIX_SERVER_URL environment variable, then from the JoystixServerUrl appSettings key.
    /// </summary>
    public class FullVersionWebService : IWebService
    {
        public const string ServerUrlVariable = "JOYSTIX_SERVER_URL";
        public const string ServerUrlSetting = "JoystixServerUrl";
        /// <summary>
        /// Used only when neither the environment variable nor the setting is present.
        /// </summary>
        private const string DefaultServerUrl = "http://127.0.0.1:5080/";

        private readonly HttpClient _client;

        public FullVersionWebService()
        {
            var url = Environment.GetEnvironmentVariable(ServerUrlVariable) ??
                      ConfigurationManager.AppSettings[ServerUrlSetting] ?? DefaultServerUrl;
            if (!url.EndsWith("/"))
                url += "/";
            // One client is kept for the object's life and shared by every request.
            _client = new HttpClient { BaseAddress = new Uri(url) };
        }

        public async Task<IDictionary<Guid, IEnumerable<NameAndPath>>> GetAvailableControllers()
        {
            var json = await _client.GetStringAsync("api/controllers").ConfigureAwait(false);
            // The JSON object's keys must parse as GUIDs; the Dictionary also serves as the
            // IDictionary the interface returns.
            return JsonConvert.DeserializeObject<Dictionary<Guid, IEnumerable<NameAndPath>>>(json);
        }

        public Task<string> GetLoginToken(string email, string password)
        {
            return SignIn("api/login", new { Email = email, Password = password });
        }

        public Task<string> GetLoginToken(string token)
        {
            return SignIn("api/renew", new { Token = token });
        }

        public async Task<RegistrationResult> Register(string email, string password, string confirmPassword)
        {
            var response = await Post("api/register",
                new { Email = email, Password = password, ConfirmPassword = confirmPassword }).ConfigureAwait(false);
            // A refused form comes back as 400 with its errors.
            if (response.StatusCode != HttpStatusCode.BadRequest)
                response.EnsureSuccessStatusCode();
            // Both a success and a 400 body are read as RegistrationResult, so HasErrors tells
            // them apart.
            return JsonConvert.DeserializeObject<RegistrationResult>(
                await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        public async Task<string> CheckForPurchase(string token)
        {
            // Unlike SignIn there is no 401 case here, so any failed status throws from ReadToken.
            return await ReadToken(await Post("api/purchase", new { Token = token }).ConfigureAwait(false)).ConfigureAwait(false);
        }

        public async Task<UpdateResult> IsUpdateAvailable(Version version, int channel)
        {
            // Version.ToString gives dotted numbers such as 1.2.3, which need no escaping in the
            // query.
            var json = await _client.GetStringAsync($"api/update?version={version}&channel={channel}").ConfigureAwait(false);
            return JsonConvert.DeserializeObject<UpdateResult>(json);
        }

        public async Task DownloadAndRun(Uri uri, Dispatcher dispatcher)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetFileName(uri.LocalPath));
            await Download(uri.ToString(), path).ConfigureAwait(false);
            // After ConfigureAwait(false) the code may be on a pool thread, so the installer is
            // started through the dispatcher; Invoke waits until Process.Start returns.
            dispatcher.Invoke(() => Process.Start(path));
        }

        public async Task<DateTime?> GetMasterStixModifiedDate()
        {
            var json = await _client.GetStringAsync("api/stix/modified").ConfigureAwait(false);
            // Expects an object with a Modified field; a null or absent Modified gives null.
            return JsonConvert.DeserializeAnonymousType(json, new { Modified = (DateTime?)null }).Modified;
        }

        public Task DownloadMasterStix(string destinationPath)
        {
            // A relative route, resolved against the base address like the other requests.
            return Download("api/stix/master", destinationPath);
        }

        private Task<HttpResponseMessage> Post(string route, object body)
        {
            // Json.NET keeps the anonymous object's property names as written, so the body reads
            // {"Email":...,"Password":...}.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return _client.PostAsync(route, content);
        }

        /// <summary>
        /// The token the service hands out; null when it refuses the sign-in.
        /// </summary>
        private async Task<string> SignIn(string route, object body)
        {
            var response = await Post(route, body).ConfigureAwait(false);
            // A refused sign-in is the only status turned into null; other failures throw in
            // ReadToken.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                return null;
            return await ReadToken(response).ConfigureAwait(false);
        }

        private static async Task<string> ReadToken(HttpResponseMessage response)
        {
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The anonymous template only fixes the shape; the value comes from the body's Token
            // field.
            return JsonConvert.DeserializeAnonymousType(json, new { Token = "" }).Token;
        }

        private async Task Download(string uri, string destinationPath)
        {
            // An absolute URI, as DownloadAndRun passes, overrides the base address; a relative
            // route is joined to it.
            using (var response = await _client.GetAsync(uri).ConfigureAwait(false))
            {
                // Checked before the file is created, so a refused download leaves no file behind.
                response.EnsureSuccessStatusCode();
                using (var file = File.Create(destinationPath))
                {
                    await response.Content.CopyToAsync(file).ConfigureAwait(false);
                }
            }
        }
    }
}
