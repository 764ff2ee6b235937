using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// Used to deserialize and serilize STIK files into the controller.
    /// </summary>
    public class StikHelper
    {
        private string _Path;
        private IProSerializer _Serializer;
        private DirectorySerializerService _DirectorySerializerService;

        /// <summary>
        /// Blocks parameterless construction so a directory is always validated.
        /// </summary>
        private StikHelper() { }


        /// <summary>
        /// Creates a new instance of a StikHelper. Will throw if the path is not found.
        /// </summary>
        /// <param name="stikDirectory">The directory where one or many stix exist.</param>
        public StikHelper(string stikDirectory, IProSerializer serializer)
        {
            _Serializer = serializer;
            _DirectorySerializerService = new DirectorySerializerService(_Serializer);

            // The directory is checked only here; deletion afterwards surfaces as IO errors from
            // later calls.
            if (Directory.Exists(stikDirectory))
            {
                _Path = stikDirectory;
            }
            else
            {
                throw new ArgumentException("Stik directory could not be found.");
            }
        }

        /// <summary>
        /// Get the stix from a directory.
        /// </summary>
        /// <returns>The stix within the directory.</returns>
        public IEnumerable<string> GetStix()
        {
            // Returns names without extension, suitable for GetStik.
            return Directory.GetFiles(_Path, "*.stik").Select(Path.GetFileNameWithoutExtension).ToList();
        }

        /// <summary>
        /// Gets the stix from a full directory pat
        /// </summary>
        /// <returns>The stix within the directory.</returns>
        public IEnumerable<string> GetStixFullPath()
        {
            return Directory.GetFiles(_Path, "*.stik").ToList();
        }

        /// <summary>
        /// Gets the STIK by file name.
        /// </summary>
        /// <param name="stikFileName">Filename of the stix, it will extend with a .stik if no extension were provided.</param>
        /// <returns>A <see cref="Stik"/></returns>
        public Stik GetStik(string stikFileName)
        {
            // An absolute stikFileName makes Path.Combine ignore _Path.
            string path = Path.Combine(_Path, stikFileName);
            // Any existing extension is kept, so "a.txt" is read as-is rather than as
            // "a.txt.stik".
            if (!Path.HasExtension(path))
            {
                path = path + ".stik";
            }
            string value = File.ReadAllText(path);
            // Malformed JSON returns null; a missing file throws.
            return _Serializer.Deserialize<Stik>(value);
        }

        /// <summary>
        /// Gets the STIK by full path. For imports
        /// </summary>
        /// <param name="stikFileName">Filename of the stix, it will extend with a .stik if no extension were provided.</param>
        /// <returns>A <see cref="Stik"/></returns>
        public Stik GetStikFromFullPath(string stikFileName)
        {
            string path = stikFileName;
            if (!Path.HasExtension(path))
            {
                path = path + ".stik";
            }
            // The directory comes from the original argument, while the file name comes from the
            // path with .stik appended.
            string dir = Path.GetDirectoryName(stikFileName);
            string fileName;
            // More than one colon selects the newer name sanitiser; otherwise the older one is
            // used.
            if(stikFileName.Count(f=>f ==':')>1)
            {
                fileName = path.Split('\\').Last();
                fileName = _DirectorySerializerService.SanitizeStikName(fileName);
            }
            else
            {
                fileName = Path.GetFileName(path);
                fileName = _DirectorySerializerService.SanitizeStikNameOld(fileName);
            }
            // Reads the sanitised file name inside the original directory, so the file on disk
            // must already carry that sanitised name.
            var json = File.ReadAllText(Path.Combine(dir, fileName));
            return _Serializer.Deserialize<Stik>(json);
        }
    }
}
