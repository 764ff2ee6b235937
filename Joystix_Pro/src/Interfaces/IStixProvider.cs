using System.Collections.Generic;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Interfaces
{
    public interface IStixProvider
    {
        string GamePathsFilePath { get; set; }
        string MasterStixFilePath { get; set; }
        string StikOverridePath { get; set; }
        IEnumerable<Stik> Stix { get; }
        void LoadStix();
        bool SaveStik(Stik stik);
        void ChangeGamePath(Stik stik, string gamePath);
    }
}
