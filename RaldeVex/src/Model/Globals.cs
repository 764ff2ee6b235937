using System.Windows.Threading;
using Autofac;
using Joystix_Pro.Stix;

namespace RaldeVex.Model
{
    /// <summary>
    /// What the apps share: their folders, the selected stik, the user's properties, the UI
    /// dispatcher and the two Autofac containers the splash builds.
    /// </summary>
    public static class Globals
    {
        public static string ApplicationPath { get; set; }
        public static string ProgramDataPath { get; set; }
        public static string UserDataPath { get; set; }
        public static string StikPath { get; set; }
        public static string ControllerPath { get; set; }
        public static Stik SelectedStik { get; set; }
        public static LocalProperties UserProperties { get; set; }
        public static Dispatcher MainThreadDispatcher { get; set; }
        public static IContainer Container { get; set; }
        public static IContainer UtilitiesContainer { get; set; }

        /// <summary>
        /// The controller picture in each controller's folder, and the folder of the 360 mini's.
        /// </summary>
        public static string ControllerPng { get; set; } = "Controller.png";
        public static string Joystix360MiniFolder { get; set; } = "JOYSTIX360_MINI";
    }
}
