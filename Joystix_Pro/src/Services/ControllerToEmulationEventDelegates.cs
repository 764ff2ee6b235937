/*
 * Defines callback signatures for controller-driven key, scroll wheel, mode and texter events,
 * along with two file helpers. DirectorySerializerService turns objects into text through the
 * injected IProSerializer and writes them to disk under a sanitized file name. It also reads back
 * the files with a given extension in a directory and skips those that deserialize to null.
 * FileLogger appends timestamped lines on background tasks, and one lock shared by every instance
 * serializes all the writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// Holds only delegate types, and being abstract it is never instantiated.
    /// </summary>
    public abstract class ControllerToEmulationEventDelegates
    {
        public delegate void OnNewKeyPressed(KeyItem code);

        public delegate void OnNewKeyReleased(KeyItem code);

        public delegate void OnNewScrollWheelMove(MouseWheel direction);

        public delegate void OnModeChange(int mode);

        public delegate void OnTexterMode(bool inTexterMode);
    }

    public class DirectorySerializerService : IDirectorySerializerService
    {
        private readonly IProSerializer _Serializer;

        public DirectorySerializerService(IProSerializer serializer)
        {
            _Serializer = serializer;
        }

        /// <summary>
        /// Arguments are checked before the directory, so an empty argument throws even when the
        /// directory is missing, while a missing directory yields an empty sequence. ToList reads
        /// and deserializes every file at once, so a read or parse exception reaches the caller
        /// here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> GetAllFiles<T>(string directory, string extension) where T : class, new()
        {
            if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(extension))
            {
                throw new ArgumentException("Directory Path and the extension cannot be null or empty");
            }
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory, "*" + extension).Select(File.ReadAllText).Select(this.Deserialize<T>).Where(res => res != null).ToList()
                : Enumerable.Empty<T>();
        }

        /// <summary>
        /// Failures, including the argument check below, are caught, written to the console and
        /// reported as false instead of thrown.
        /// </summary>
        public bool ConvertAndSave(object item, string fullFilePath)
        {
            try
            {
                if (item == null || string.IsNullOrEmpty(fullFilePath))
                {
                    throw new ArgumentException("Item and Path cannot be null or empty");
                }
                // Serializing before touching the disk means a serializer failure leaves no new
                // directory behind.
                var serializedText = _Serializer.Serialize(item);

                var directory = Path.GetDirectoryName(fullFilePath);
                // A bare file name has no directory part and is saved in the working directory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Only the last backslash-separated segment is sanitized, so the directory keeps
                // its separators. For example, "Bob's?.stik" becomes "Bob`s .stik".
                var fileName = SanitizeStikName(fullFilePath.Split('\\').Last());
                
                File.WriteAllText(Path.Combine(directory, fileName), serializedText);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        public string SanitizeStikNameOld(string stikName)
        {
            return Path.GetInvalidFileNameChars().Aggregate(stikName, (current, badChar) => current.Replace(badChar, ' '));
        }
        /// <summary>
        /// Replaces each invalid file-name character with a space, as SanitizeStikNameOld does,
        /// then also turns apostrophes into backticks.
        /// </summary>
        public string SanitizeStikName(string stikName)
        {
            return Path.GetInvalidFileNameChars()
                .Aggregate(stikName, (current, badChar) => current.Replace(badChar, ' '))
                .Replace("'", "`");
        }

        private T Deserialize<T>(string jsonText) where T : class, new()
        {
            return _Serializer.Deserialize<T>(jsonText);
        }
    }

    public class FileLogger : ILogger
    {
        private string _Path;
        /// <summary>
        /// Static, so all FileLogger instances share it, and writes to different paths also wait on
        /// each other.
        /// </summary>
        private static readonly object _Locker = new object();

        public FileLogger(string logFilePath)
        {
            _Path = logFilePath;
            // The directory is prepared only when the file does not exist yet, and Log creates the
            // file itself.
            if (!File.Exists(_Path))
            {
                var directory = Path.GetDirectoryName(_Path);
                // A bare file name has no directory part and is written in the working directory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
        }

        /// <summary>
        /// Returns at once and writes on a task, so concurrent calls may land out of call order and
        /// write errors stay inside the task. A null message still creates the file but appends
        /// nothing.
        /// </summary>
        public void Log(string message)
        {
            Task.Factory.StartNew(() =>
            {
                lock (_Locker)
                {
                    // check if the file exists
                    if (!File.Exists(_Path))
                    {
                        // Close releases the handle opened by File.Create before AppendAllText
                        // opens the file.
                        File.Create(_Path).Close();
                    }

                    // write the message to the file
                    if (message != null) File.AppendAllText(_Path, string.Format("[{0}] {1}\r\n", DateTime.Now.ToString("G"), message));
                }
            });
        }
    }

}
