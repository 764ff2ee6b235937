/*
 * Startup splash window that sets up global paths and a file logger, then, once loaded, builds the
 * utilities container, configures the stix provider, migrates legacy .joystik files, loads stix
 * data and runs resource and application update checks. The steps run in a fixed order:
 * constructor, WindowLoaded, FinishInitialization (FixOldStix before LoadStix, CheckForUpdates
 * after it), then StartRealApplication unless an accepted update closed the splash. State is
 * shared through the static Globals class and the captured dispatcher, which every status update
 * and dialog uses to reach the UI thread. Failures at each stage are logged and rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using Joystix_Pro;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using RaldeVex.View;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Services;
using EvvaTo.Bootstrap;
using EvvaTo.Services;

namespace Stix_Studio
{
	public partial class LoadingSplash
    {
	    /// <summary>
	    /// One web client shared by both resource updaters and by the application update check and
	    /// download.
	    /// </summary>
	    private readonly IWebService _WebService;

        private readonly string _ConnectionString;

        private readonly ILogger _Logger;

        public LoadingSplash() 
		{
			InitializeComponent();
		    // Directory of the running executable; FixOldStix and the controller update both look
		    // for folders beside it.
		    Globals.ApplicationPath = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            Globals.ProgramDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Joystix Pro", "Stix Studio");
			Globals.UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Joystix Pro", "Stix Studio");
            FileCache.AppCacheDirectory = Path.Combine(Globals.ProgramDataPath, "Cache");
            // Provisional value: FinishInitialization replaces StikPath with the per-user Stiks
            // folder before any conversion or loading uses it.
            Globals.StikPath = Path.Combine(Globals.ProgramDataPath, "Stiks");
            Globals.ControllerPath = Path.Combine(Globals.ProgramDataPath, "Controllers");

		    var logPath = Path.Combine(Globals.ProgramDataPath, "Logs");
		    // The name embeds the current date as yyyy-MM-dd, so each day writes to its own file
		    // in the Logs folder.
		    logPath = Path.Combine(logPath, $"StixStudio{DateTime.Now.ToString("yyyy-MM-dd")}.txt");

		    _Logger = new FileLogger(logPath);
		    // Captured here on the UI thread so later code can marshal UI work through Invoke from
		    // any thread.
		    Globals.MainThreadDispatcher = Dispatcher;

            _WebService = new FullVersionWebService();
		}

        private async void WindowLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The method is async void, so a rethrown exception has no caller to return to and
                // is raised on the dispatcher's context instead.
                await FinishInitialization();
            }
            catch (Exception ex)
            {
                _Logger.Log(ex.ToString());
                throw;
            }
        }

        private async Task FinishInitialization()
        {
            try
            {
                Globals.UtilitiesContainer = new Bootstrapper().InitializeUtilitiesContainer();
                var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
                stixProvider.GamePathsFilePath = Path.Combine(Globals.UserDataPath, "GamePaths.json");
                stixProvider.MasterStixFilePath = Path.Combine(Globals.ProgramDataPath, "master.stix");
                // This must come before FixOldStix so that converted files are written to the
                // per-user folder rather than the ProgramData one.
                Globals.StikPath = stixProvider.StikOverridePath = Path.Combine(Globals.UserDataPath, "Stiks");
                FixOldStix();
                stixProvider.LoadStix();
                // The updater started: the splash closed, so the app ends without starting.
                if (await CheckForUpdates())
                    return;
                Globals.MainThreadDispatcher.Invoke(StartRealApplication);
            }
            catch (Exception ex)
            {
                _Logger.Log(ex.ToString());
                throw;
            }
        }

	    private void StartRealApplication()
	    {
	        try
	        {
                // The main window is shown before the splash closes, so a window stays open
                // throughout; if construction or Show throws, Close is skipped and the splash
                // stays open.
                new View.MainWindow().Show();
            }
            catch (Exception ex)
            {
                _Logger.Log(ex.ToString());
                throw;
            }
            Close();
	    }

	    private void FixOldStix()
	    {
	        var oldStikDir = Path.Combine(Globals.ApplicationPath, "Stiks");
            if (!Directory.Exists(oldStikDir))
            {
                return;
            }

            UpdateInitializingMessage("Updating Stix Files");


            // Only files with the .joystik extension are treated as legacy stix.
            var stixFiles = Directory.GetFiles(oldStikDir, "*.joystik");
            if (stixFiles.Count() <= 0)
            {
                return;
            }
            var convertUtility = new ConvertOldStixUtility();

            foreach (var stix in stixFiles)
            {
                try
                {
                    // Deletion follows only a successful conversion: a file whose conversion
                    // throws stays in place and is tried again on the next start, with its error
                    // discarded.
                    convertUtility.ConvertToJsonStik(stix, Globals.StikPath);
                    File.Delete(stix);
                }
                catch
                {
                }
            }

	    }


	    private async Task<bool> CheckForUpdates()
	    {
	        try
	        {
                UpdateInitializingMessage("Checking For Global Stix Updates");

                var stixResourceUpdater = new StixResourceUpdater(_WebService
                    , Globals.UtilitiesContainer.Resolve<IStixProvider>());
                
                await stixResourceUpdater.Update(Path.Combine(Globals.ProgramDataPath, "master.stix"), _WebService);

                UpdateInitializingMessage("Checking For Controller Updates");
                var controllerResourceUpdater = new ControllerResourceUpdater();
                // Controllers are updated beside the executable, and the folder is created first
                // if missing so Update has a target.
                var controllerPath = Path.Combine(Globals.ApplicationPath, "Controllers");
                if (!Directory.Exists(controllerPath))
                {
                    Directory.CreateDirectory(controllerPath);
                }
                await controllerResourceUpdater.Update(controllerPath,_WebService);

                UpdateInitializingMessage("Checking For Application Updates");

               var updateAvailable = await _WebService.IsUpdateAvailable(Assembly.GetExecutingAssembly().GetName().Version, 0);

                if (updateAvailable.IsUpdateAvailable)
                {
                    // Stays null until the dialog returns; a null or false result both count as
                    // declining.
                    bool? result = null;
                    // Invoke blocks until the modal dialog closes, so result is set before it is
                    // read below.
                    Globals.MainThreadDispatcher.Invoke(() =>
                    {
                        var msg = new MessageBoxYesNoView {txtMessage = {Text = "An Application Update is Available, Do You want to Install?"}};
                        result = msg.ShowDialog();
                    });
                    if (result != null && result.Value)
                    {
                        await _WebService.DownloadAndRun(new Uri(updateAvailable.UpdateUri), Dispatcher);
                        // The splash closes only when the update was accepted.
                        Close();
                        return true;
                    }
                }
                // Reached when no update exists or it was declined, letting startup continue to
                // the main window.
                return false;
            }
	        catch (Exception e)
	        {
	            _Logger.Log(e.ToString());
	            throw;
	        }
	    }

	    private void UpdateInitializingMessage(string message)
	    {
	        // Invoke lets callers on any thread change the status text and waits until it is set.
	        Globals.MainThreadDispatcher.Invoke(() => txtUpdaterInformation.Text = message);
	    }
	}
}
