/*
 * Fetches a file by URL and keeps a copy on disk in a per-process folder under the user's
 * application data. It returns the bytes as a memory stream positioned at the start. The cache key
 * is only the last segment of the URL path, so two URLs ending in the same file name share one
 * cached file. A static dictionary marks names whose file is being written. While a name is
 * marked, reads skip the disk copy and download again, and only the download that marked the name
 * writes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace EvvaTo.Services
{
    public static class FileCache
    {
        #region Fields

        /// <summary>
        /// Only key presence matters here; the stored value is always true and is never read.
        /// </summary>
        private static readonly Dictionary<string, bool> IsWritingFile = new Dictionary<string, bool>();

        #endregion

        #region Constructors

        /// <summary>
        /// Example: a process named "Joystix_Pro" caches under
        /// ApplicationData\EvvaTo\Joystix_Pro.
        /// </summary>
        static FileCache()
        {
            AppCacheDirectory =
                $@"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\EvvaTo\{Process.GetCurrentProcess().ProcessName}";
        }

        #endregion

        #region Properties

        /// <summary>
        /// HitAsync reads this on every call and creates the folder if it is missing, so a value
        /// set later takes effect on the next call.
        /// </summary>
        public static string AppCacheDirectory { get; set; }

        #endregion

        #region Methods

        public static async Task<MemoryStream> HitAsync(string url)
        {
            if (!Directory.Exists(AppCacheDirectory)) Directory.CreateDirectory(AppCacheDirectory);

            var uri = new Uri(url);
            // Example: a URL whose path ends in /img/logo.png and carries a query string gives
            // "logo.png", since LocalPath excludes the query.
            var filename = Path.GetFileName(uri.LocalPath);
            var cachePath = Path.Combine(AppCacheDirectory, filename);
            var cachedMemoryStream = new MemoryStream();
            FileStream cacheStream = null;
            // The disk copy is read only while no download of the same name is running, so a
            // half-written file is never returned.
            if (!IsWritingFile.ContainsKey(filename) && File.Exists(cachePath))
            {
                using (cacheStream = new FileStream(cachePath, FileMode.Open, FileAccess.Read))
                {
                    await cacheStream.CopyToAsync(cachedMemoryStream);
                }
                cachedMemoryStream.Seek(0, SeekOrigin.Begin);
                return cachedMemoryStream;
            }

            var request = System.Net.WebRequest.Create(uri);
            // WebRequest.Timeout is in milliseconds, so this allows 30 s.
            request.Timeout = 30000;
            try
            {
                var response = await request.GetResponseAsync();
                var stream = response.GetResponseStream();
                if (stream == null) return null;
                // A concurrent download of a name already being written leaves cacheStream null
                // and fills only the memory stream.
                if (!IsWritingFile.ContainsKey(filename))
                {
                    IsWritingFile[filename] = true;
                    cacheStream = new FileStream(cachePath, FileMode.Create, FileAccess.Write);
                }

                using (stream)
                {
                    // Copies 100 bytes at a time to the memory stream, and to the file when this
                    // call owns it. The final zero-length read writes nothing and ends the loop.
                    var bytes = new byte[100];
                    while (true)
                    {
                        var read = await stream.ReadAsync(bytes, 0, 100);
                        if (cacheStream != null) await cacheStream.WriteAsync(bytes, 0, read);
                        await cachedMemoryStream.WriteAsync(bytes, 0, read);

                        if (read <= 0) break;
                    }

                    if (cacheStream != null)
                    {
                        await cacheStream.FlushAsync();
                        // Disposing here makes CanWrite false, so the finally block keeps the
                        // completed file.
                        cacheStream.Dispose();
                        IsWritingFile.Remove(filename);
                    }
                }
                cachedMemoryStream.Seek(0, SeekOrigin.Begin);
                return cachedMemoryStream;
            }
            catch (System.Net.WebException)
            {
                // A WebException gives null, and any other exception propagates. In both cases the
                // finally block removes a partial file.
                return null;
            }
            finally
            {
                // Still open only when the download failed part way: the partial file is dropped,
                // so it is never read as the cached file and a later call caches the name again.
                if (cacheStream != null && cacheStream.CanWrite)
                {
                    cacheStream.Dispose();
                    File.Delete(cachePath);
                    IsWritingFile.Remove(filename);
                }
            }
        }

        #endregion
    }
}
