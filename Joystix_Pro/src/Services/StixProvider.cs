using System.Collections.Generic;
using System.IO;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// The stix the program offers: the master stix (a JSON list of Stik) with the user's own
    /// .stik files over it, by StikName, and the user's game paths (StikName to path) applied.
    /// </summary>
    public class StixProvider : IStixProvider
    {
        private readonly IProSerializer _Serializer;
        private readonly IDirectorySerializerService _DirectorySerializerService;

        public StixProvider(IProSerializer serializer, IDirectorySerializerService directorySerializerService)
        {
            _Serializer = serializer;
            _DirectorySerializerService = directorySerializerService;
        }

        public string GamePathsFilePath { get; set; }
        public string MasterStixFilePath { get; set; }
        public string StikOverridePath { get; set; }
        public IEnumerable<Stik> Stix { get; private set; }

        public void LoadStix()
        {
            var stix = new List<Stik>();
            if (File.Exists(MasterStixFilePath))
                stix.AddRange(_Serializer.Deserialize<List<Stik>>(File.ReadAllText(MasterStixFilePath)) ?? new List<Stik>());

            foreach (var ownStik in _DirectorySerializerService.GetAllFiles<Stik>(StikOverridePath, ".stik"))
            {
                stix.RemoveAll(s => s.StikName == ownStik.StikName);
                stix.Add(ownStik);
            }

            var gamePaths = LoadGamePaths();
            foreach (var stik in stix)
            {
                string gamePath;
                if (stik.StikName != null && gamePaths.TryGetValue(stik.StikName, out gamePath))
                    stik.GamePath = gamePath;
            }
            Stix = stix;
        }

        public bool SaveStik(Stik stik)
        {
            return _DirectorySerializerService.ConvertAndSave(stik, Path.Combine(StikOverridePath, stik.StikName + ".stik"));
        }

        /// <summary>
        /// A null path clears the stik's game path; the game paths file keeps the change.
        /// </summary>
        public void ChangeGamePath(Stik stik, string gamePath)
        {
            stik.GamePath = gamePath;
            var gamePaths = LoadGamePaths();
            if (gamePath == null)
                gamePaths.Remove(stik.StikName);
            else
                gamePaths[stik.StikName] = gamePath;

            Directory.CreateDirectory(Path.GetDirectoryName(GamePathsFilePath));
            File.WriteAllText(GamePathsFilePath, _Serializer.Serialize(gamePaths));
        }

        private Dictionary<string, string> LoadGamePaths()
        {
            return File.Exists(GamePathsFilePath)
                ? _Serializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(GamePathsFilePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}
