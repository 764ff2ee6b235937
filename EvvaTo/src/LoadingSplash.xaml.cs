/*
 * Sets up the shared paths, folders, log and containers, runs the update checks, restores the
 * saved sign-in and then swaps itself for the main view. The constructor fills the Globals paths,
 * creates the data folders and the dated log. WindowLoaded then runs FinishInitialization, which
 * reads the stix and controller files, picks the start stik, builds the main container, starts the
 * app session and finally calls StartRealApplication. Order matters: the utilities container must
 * exist before CheckForUpdates resolves the stix provider, and Globals.Container only exists after
 * InitializeContainer.
 */
using Autofac;
using Joystix_Pro.Controller;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Class;
using Joystix_Pro_Communication.Interface;
using Joystix_Pro_Communication.Services;
using RaldeVex.Model;
using RaldeVex.View;
using EvvaTo.Bootstrap;
using EvvaTo.Helpers;
using EvvaTo.Services;
using EvvaTo.View;
using SlimDX;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace EvvaTo
{
	/// <summary>
	/// Interaction logic for LoadingSplash.xaml
	/// </summary>
	public partial class LoadingSplash : Window
	{
		private readonly IWebService _WebService;
		private readonly string _ConnectionString;

		private readonly ILogger _Logger;

		public LoadingSplash()
		{
			InitializeComponent();

			_WebService = new FullVersionWebService();

			Globals.ApplicationPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			// ProgramData holds data shared by every user; the AppData path below holds per-user
			// data. Both end in "Joystix Pro\Full Version".
			Globals.ProgramDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.ROOT_FOLDER, Constants.FULL_VERSION_PREFIX);
			Globals.UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Constants.ROOT_FOLDER, Constants.FULL_VERSION_PREFIX);
			FileCache.AppCacheDirectory = Path.Combine(Globals.ProgramDataPath, Constants.CACHE_FOLDER);

			if (!Directory.Exists(Globals.UserDataPath))
			{
				Directory.CreateDirectory(Globals.UserDataPath);
			}


			// Permissions change only when this run creates the folder, granting Everyone full
			// control inherited by subfolders and files so any user can write stix, controllers,
			// logs and metrics there; an existing folder keeps its permissions.
			if (!Directory.Exists(Globals.ProgramDataPath))
			{
				var directoryInfo = Directory.CreateDirectory(Globals.ProgramDataPath);
				var directorySecurity = directoryInfo.GetAccessControl();

				// Add the FileSystemAccessRule to the security settings. 
				directorySecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

				// Set the access control
				directoryInfo.SetAccessControl(directorySecurity);
			}

			// Kept so that code running off the UI thread, after the ConfigureAwait(false) calls
			// in CheckForUpdates, can reach the window.
			Globals.MainThreadDispatcher = Dispatcher;

			var errorLogPath = Path.Combine(Globals.ProgramDataPath, Constants.ERROR_LOG_DIRECTORY);
			// The log name comes from today's date in yyyy-MM-dd form, so every run on the same
			// day gets the same file name.
			errorLogPath = Path.Combine(errorLogPath, $"{DateTime.Now.ToString(Constants.DEFAULT_DATETIME_FILE_FORMAT)}.txt");
			_Logger = new FileLogger(errorLogPath);
		}

		/// <summary>
		/// An exception is logged and rethrown into the dispatcher as unhandled.
		/// </summary>
		private async void WindowLoaded(object sender, RoutedEventArgs e)
		{
			_Logger.Log("Start");
			try
			{
				await FinishInitialization(_Logger, _WebService);
			}
			catch (Exception ex)
			{
				_Logger.Log(ex.ToString());
				throw;
			}
		}

		private async Task FinishInitialization(ILogger logger, IWebService webService)
		{
			try
			{
				Globals.StikPath = Path.Combine(Globals.ProgramDataPath, Constants.STIX_FOLDER);
				Globals.ControllerPath = Path.Combine(Globals.ProgramDataPath, Constants.CONTROLLER_FOLDER);

				Globals.UtilitiesContainer = new Bootstrapper().InitializeUtilitiesContainer();
				var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
				// These paths must be set before LoadStix reads them: game paths and stik
				// overrides are per user, the master stix is shared.
				stixProvider.GamePathsFilePath = Path.Combine(Globals.UserDataPath, Constants.GAME_PATHS_FILENAME);
				stixProvider.MasterStixFilePath = Path.Combine(Globals.ProgramDataPath, Constants.MASTER_STIX_FILE);
				stixProvider.StikOverridePath = Path.Combine(Globals.UserDataPath, Constants.STIX_FOLDER);
				stixProvider.LoadStix();

				if (!Directory.Exists(Globals.StikPath))
					Directory.CreateDirectory(Globals.StikPath);

				// The updater started: the splash closed, so the app ends without starting.
				if (await CheckForUpdates(logger))
					return;

				Globals.UserProperties = new LocalProperties();
				// Reads each file in the Controllers folder whose name ends in
				// "_ControllerMapping.json".
				var controllers = Globals.UtilitiesContainer.Resolve<IDirectorySerializerService>()
					.GetAllFiles<ControllerInfo>(Globals.ControllerPath, Constants.CONTROLLER_FILE_SUFFIX);

				// An empty Stik is used when no stix loaded or no last name is saved. A saved name
				// no longer present falls back to the first stik, e.g. saved "Racing" with stix
				// [A, B] gives A.
				var mapping = new Stik();
				string lastStik = Globals.UserProperties.LastStikName;
				if (stixProvider.Stix != null && stixProvider.Stix.Any() && !string.IsNullOrEmpty(lastStik))
				{
					if (stixProvider.Stix.FirstOrDefault(s => s.StikName == lastStik) == null)
					{
						lastStik = stixProvider.Stix.FirstOrDefault()?.StikName;
					}

					var specificStik = stixProvider.Stix.Where(s => s.StikName == lastStik);


					if (specificStik.Any())
						mapping = specificStik.First();
				}

				// The inactivity timeout is fixed at 60 minutes; the chosen stik's mouse stick is
				// captured by the controller service registration.
				InitializeContainer(mapping, Globals.UserProperties.TexterColorStick, Globals.UserProperties.TexterTextStick, Globals.UserProperties.TexterHeight, Globals.UserProperties.TexterWidth, Globals.UserProperties.TexterPosition, TimeSpan.FromMinutes(60), logger, webService);

				var metricService = Globals.Container.Resolve<IMetricService>();
				metricService.Initialize(Path.Combine(Globals.ProgramDataPath, Constants.METRICS_FILE));

				var galtatraProService = Globals.Container.Resolve<IJoystixProService>();
				galtatraProService.InitializeControllers(controllers, mapping);

				var authService = Globals.Container.Resolve<IAuthenticationService>();
				authService.TokenFilePath = Path.Combine(Globals.UserDataPath, Constants.TOKEN_FILE_NAME);

				// A saved token that is not Unauthorized is renewed with the service. A null
				// answer makes Login find no user and sign out, deleting the file; a failed call
				// falls back to signing in with the saved token, which Login checks again.
				if (File.Exists(authService.TokenFilePath))
				{
					string token = File.ReadAllText(authService.TokenFilePath);

					if (authService.CheckToken(token) != Joystix_Pro_Communication.Enums.AuthorizationStatus.Unauthorized)
					{
						try
						{
							string newToken = await webService.GetLoginToken(token);
							authService.Login(newToken);
						}
						catch
						{
							authService.Login(token);
						}
					}
					else
					{
						File.Delete(authService.TokenFilePath);
					}

					token = null;
				}

				metricService.StartAppSession();
				// Invoke runs StartRealApplication on the UI thread whichever thread this
				// continuation is on.
				Globals.MainThreadDispatcher.Invoke(StartRealApplication);
			}
			catch (Exception e)
			{
				_Logger.Log(e.ToString());
				throw;
			}
		}

		private void StartRealApplication()
		{
			try
			{
				// The main view is shown before the splash closes, so a window stays open
				// throughout.
				new JoystixMainView().Show();
			}
			catch (Exception e)
			{
				_Logger.Log(e.ToString());
				throw;
			}

			this.Close();
		}

		private bool ValidateRegistration(ILogger logger)
		{
			return true;
		}

		private bool CheckForInternetConnection()
		{
			return true;
		}

		private void FixOldStix()
		{
		}

		/// <summary>
		/// Updates the master stix, then the controller files, then asks about a newer program.
		/// Returns true only when the user accepted and the installer was started, with the splash
		/// closing.
		/// </summary>
		private async Task<bool> CheckForUpdates(ILogger logger)
		{
			try
			{
				UpdateInitializingMessage("Checking for Stix Updates...");
				// After ConfigureAwait(false) the rest may run on a pool thread, which is why the
				// message and dialog go through the dispatcher.
				await new StixResourceUpdater(_WebService, Globals.UtilitiesContainer.Resolve<IStixProvider>()).Update(Path.Combine(Globals.ProgramDataPath, Constants.MASTER_STIX_FILE), _WebService).ConfigureAwait(false);
				UpdateInitializingMessage("Checking for Controller Updates...");
				var path = Path.Combine(Globals.ProgramDataPath, Constants.CONTROLLER_FOLDER);
				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);
				await new ControllerResourceUpdater().Update(path, _WebService).ConfigureAwait(false);

				UpdateInitializingMessage("Checking for Galtatra Program updates...");
				var updateAvailableResult = await _WebService.IsUpdateAvailable(Assembly.GetExecutingAssembly().GetName().Version, 0);

				if (updateAvailableResult.IsUpdateAvailable)
				{
					// Stays null when the dialog closes without a choice; only true installs.
					bool? result = null;
					Globals.MainThreadDispatcher.Invoke(() =>
					{
						var msg = new MessageBoxYesNoView { txtMessage = { Text = $"A new update for Galtatra Pro was found. Would you like to install it now?" } };
						result = msg.ShowDialog();
					});

					if (result.HasValue && result.Value)
					{
						await _WebService.DownloadAndRun(new Uri(updateAvailableResult.UpdateUri), Globals.MainThreadDispatcher);
						Globals.MainThreadDispatcher.Invoke(new Action(this.Close));
						return true;
					}
				}
				return false;
			}
			catch (Exception e)
			{
				logger.Log(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Sets Globals.Container, which every Resolve after this point depends on.
		/// </summary>
		public void InitializeContainer(Stik stik, Joystix_Pro.Enums.ThumbSticks texterColorStick, Joystix_Pro.Enums.ThumbSticks texterTextStick, int texterHeight, int texterWidth, Vector2 texterPosition, TimeSpan inactivityTimeout, ILogger logger, IWebService webService)
		{			
			Globals.Container = new Bootstrapper().InitializeContainer(stik, texterColorStick, texterTextStick, texterHeight, texterWidth, texterPosition, inactivityTimeout, logger, webService);
		}

		private void UpdateInitializingMessage(string message)
		{
			// Invoke blocks until the text is set, so the message shows before the next step
			// starts.
			Globals.MainThreadDispatcher.Invoke(new System.Threading.ThreadStart(() =>
			{
				txtUpdaterInformation.Text = message;
			}));
		}
	}
}
