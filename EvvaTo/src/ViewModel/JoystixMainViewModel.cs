/*
 * Acts as the view model for the main window. It picks the body content from the login state,
 * lists game profiles through a text filter, follows controller connect and disconnect events,
 * passes texter events to a texter service, and launches the selected game. Outside design mode,
 * the constructor resolves its services from the Globals containers; in design mode it fills in
 * sample data instead. Several members share the current game through
 * Globals.UserProperties.LastStikName and Globals.SelectedStik. ControllerFound gates the layout
 * and save commands, and commands are created lazily on first access.
 */
using System;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Autofac;
using Joystix_Pro.Enums;
using Joystix_Pro_Communication.Interface;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using EvvaTo.Controls;
using EvvaTo.View;
using EvvaTo.Services;
using GalaSoft.MvvmLight.Command;
using RaldeVex.Service;
using Joystix_Pro_Communication.Enums;
using EvvaTo.ViewModel.Enums;
using Transitionals;
using Transitionals.Transitions;
using RaldeVex.View;
using Microsoft.IdentityModel.Tokens;
using System.Reflection;
using System.IO;

namespace EvvaTo.ViewModel
{
    public class JoystixMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by OpenAdvancedViewCommand and closed by SaveAdvancedViewCommand, so saving relies
        /// on the advanced view having been opened first.
        /// </summary>
        private AdvancedView _advancedView;
        private string _applicationVersion;
        private UIElement _bodyElement;
        private string _controllerDetectingText;
        private bool _controllerFound;
        private BitmapImage _controllerImage;
        /// <summary>
        /// Created on demand by GameControl or the GameSelect branch of SwitchControl, then reused.
        /// ToggleBetweenGameAndControls compares BodyElement against this exact reference.
        /// </summary>
        private GameSelector _gameControl;
        private List<string> _games;
        private IntPtr _handle;

        /// <summary>
        /// Assigned only outside design mode, so it stays null in the designer; members that use it
        /// without a null check assume a running application.
        /// </summary>
        private readonly IJoystixProService _joystixProService;
        private RelayCommand _openAdvancedView;
        private RelayCommand _play;
        private RelayCommand _logoutCommand;
        private BitmapImage _playButton;
        private bool _playButtonEnabled;
        private RelayCommand<Stik> _resetGamePath;
        private RelayCommand _saveAdvancedView;
        private string _statusMessage;
        private bool _isStatusShown;
        private Visibility _searchVisibility;
        private IntPtr _Handle;
        private string _selectPath;
        /// <summary>
        /// Rebuilt by ShowStikControls each time a stik's controls are shown, and null until that
        /// first happens.
        /// </summary>
        private StikBindingShowcase _showcaseControl;
        private string _startPath;
        private string _stixFilter;
        private RelayCommand<Stik> _playStik;
        private RelayCommand<Stik> _viewControls;
        private RelayCommand<BodyControl> _switchControl;
        private RelayCommand _texterInstructions;
        /// <summary>
        /// Like _joystixProService, this is only created outside design mode.
        /// </summary>
        private readonly TexterViewService _texterViewService;
        private RelayCommand _toggleControls;
        private RelayCommand _viewControllerLayout;
        private RelayCommand _windowClosing;
        private string _selectedGame;
        private RelayCommand _buyNow;
        private RelayCommand _windowFocusedCommand;

        /// <summary>
        /// Order matters here: _stix must exist before either branch adds to it, and
        /// _joystixProService is resolved before SelectedGame is assigned, because that setter
        /// calls ChangeStik on the service.
        /// </summary>
        public JoystixMainViewModel()
        {
            _stixFilter = string.Empty;
            _stix = new ObservableCollection<Stik>();
            _pausePlayButtonText = "Pause";
            // Design mode uses hard-coded sample games so the designer can render without the
            // service containers; the joystick and texter services stay unset.
            if (IsInDesignMode)
            {
                ControllerImage =
                    new BitmapImage(new Uri(@"Images/JSP_Image.png", UriKind.Relative));

                GameList = new List<string>
                {
                    "HIGHWAY_LEMMINGS",
                    "BOOK OF GOLD 2: DOUBLE DOWN"
                };

                Stix.Add(new Stik
                {
                    GameName = "HIGHWAY_LEMMINGS",
                    GameImagePath = @"Thumbnails\HIGHWAY_LEMMINGS.png"
                });

                Stix.Add(new Stik
                {
                    GameName = "ACHIEVE",
                    GameImagePath = @"Thumbnails\Achieve1.bmp"
                });

                Stix.Add(new Stik
                {
                    GameName = "DRAGONBALL",
                    GameImagePath = @"Thumbnails\DRAGONBALL.png"
                });

                Stix.Add(new Stik
                {
                    GameName = "EVENING_CIRCUIT",
                    GameImagePath = @"Thumbnails\Evening_Circuit.png"
                });
                SelectedGame = "HIGHWAY_LEMMINGS";
                ControllerFound = true;
            }
            else
            {
                ControllerImage = null;
                PlayButton =
                new BitmapImage(new Uri(@"Images/Paused.png", UriKind.Relative));
                PlayButtonEnabled = false;
                var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
                // Only stix with a non-empty StikName enter GameList, sorted by name, while Stix
                // below receives every stik from the provider.
                GameList = stixProvider.Stix.Where(s => !String.IsNullOrEmpty(s.StikName)).Select(s => s.StikName).OrderBy(s => s).ToList();


                var lastStikName = Globals.UserProperties.LastStikName;

                _joystixProService = Globals.Container.Resolve<IJoystixProService>();
                // Restores the last used game if it is still offered; otherwise it takes the first
                // name, or null for an empty list, in which case the SelectedGame setter disables
                // the play button.
                if (GameList.Contains(lastStikName))
                {
                    SelectedGame = lastStikName;
                }
                else
                {
                    SelectedGame = GameList.FirstOrDefault();
                }
                ControllerFound = false;
                _texterViewService = new TexterViewService(_joystixProService, new WindowsTexterViewService());
                _joystixProService.OnControllerLostEvent += ControllerLost;
                _joystixProService.TexterModeChange += TexterModeChange;
                _joystixProService.TexterModeButtonPressed += TexterButtonPressed;
                _joystixProService.TexterModeButtonReleased += TexterButtonReleased;

                // A controller already reported in ControllerInfo is handled right away, and the
                // subscription that follows covers later acquisitions.
                if (_joystixProService.ControllerInfo != null && !_controllerFound)
                {
                    ControllerAcquired(_joystixProService.ControllerInfo);
                }
                _joystixProService.ControllerAcquired += ControllerAcquired;

                foreach (var s in stixProvider.Stix)
                {
                    Stix.Add(s);
                }
            }

            // The collection view wraps Stix, so filtering hides items without removing them;
            // FilterStix reads _stixFilter on every Refresh.
            _filteredStix = new ListCollectionView(Stix);
            FilteredStix.Filter = FilterStix;
            // The authentication service is resolved in both modes, so the designer also needs
            // Globals.Container.
            _authService = Globals.Container.Resolve<IAuthenticationService>();
            AuthService.PropertyChanged += AuthService_PropertyChanged;
            ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Reacts only to CurrentUser changes. A null user goes to Login and an expired user goes
        /// to TrialExpired. A valid user moves to game selection only when the body is currently
        /// the login or trial-expired screen, so an update while the controls view is open leaves
        /// it in place.
        /// </summary>
        private void AuthService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentUser")
            {
                if (AuthService.CurrentUser == null)
                {
                    SwitchControl(BodyControl.Login);
                }
                else
                {
                    if (AuthService.CurrentUser.Status == AuthorizationStatus.Expired)
                    {
                        SwitchControl(BodyControl.TrialExpired);
                        return;
                    }
                    else
                    {
                        if (_bodyElement is TrialExpired || _bodyElement is JSPLogin)
                        {
                            SwitchControl(BodyControl.GameSelect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wires the selector's play and view-controls commands to PlayStik and ViewControls, so a
        /// click on a game routes to PlayNewStik or ShowStikControls.
        /// </summary>
        private GameSelector MakeDefaultGameView()
        {
            return new GameSelector
            {
                PlayCommand = PlayStik,
                ViewControlsCommand = ViewControls
            };
        }

        private GameSelector GameControl => _gameControl ?? (_gameControl = MakeDefaultGameView());
        private readonly IAuthenticationService _authService;

        public IAuthenticationService AuthService => _authService;

        /// <summary>
        /// On first read, the getter picks the content from the login state and stores it in
        /// _bodyElement without raising a change notice; later changes go through the setter,
        /// normally from SwitchControl.
        /// </summary>
        public UIElement BodyElement
        {
            get
            {
                if (_bodyElement != null)
                {
                    return _bodyElement;
                }
                else
                {
                    if (AuthService.CurrentUser == null)
                    {
                        return _bodyElement = new JSPLogin();
                    }
                    else
                    {
                        if (AuthService.CurrentUser.Status == AuthorizationStatus.Expired)
                        {
                            return _bodyElement = new TrialExpired();
                        }
                        else
                        {
                            return _bodyElement = GameControl;
                        }
                    }
                }
            }
            set { Set(() => BodyElement, ref _bodyElement, value); }
        }

        private Transition _transition;
        /// <summary>
        /// SwitchControl assigns this before BodyElement in most branches, so a wipe or no
        /// animation is chosen for the content change; the TrialExpired branch keeps whatever
        /// transition was last set.
        /// </summary>
        public Transition TransitionEffect
        {
            get { return _transition ?? (_transition = null); }
            set
            {
                Set(() => TransitionEffect, ref _transition, value);
            }
        }

        /// <summary>
        /// The setter raises no change notice of its own; Refresh re-runs FilterStix on every item
        /// in Stix.
        /// </summary>
        public string StixFilter
        {
            get => _stixFilter;
            set
            {
                _stixFilter = value;
                FilteredStix.Refresh();
            }
        }

        public Visibility SearchVisibility
        {
            get => _searchVisibility;
            set => Set(ref _searchVisibility, value);
        }

        private readonly ObservableCollection<Stik> _stix;
        public ObservableCollection<Stik> Stix => _stix;


        private readonly ListCollectionView _filteredStix;
        public ListCollectionView FilteredStix => _filteredStix;

        private JoystixMainView _parent;
        public JoystixMainView Parent
        {
            get => _parent;
            set => _parent = value;
        }

        public int LeftDeadZone
        {
            // Converts the service's fraction to a whole percent, truncating: 0.257 reads back as
            // 25.
            get { return (int)(_joystixProService.LeftDeadZone * 100); }
            // The slider works in percent and the service works in fractions. A value of 25 is
            // stored as 0.25, and the getter turns 0.25 back into 25. A value of 0 is not
            // divided, and 1 is stored as 0.01.
            set
            {
                float controllerValue = value;
                if (controllerValue >= 1.0f)
                {
                    controllerValue = controllerValue / 100.0f;
                }
                _joystixProService.LeftDeadZone = controllerValue;
                // The notice goes out for LeftDeadZoneText, so bindings on that name refresh; none
                // is raised for LeftDeadZone itself.
                RaisePropertyChanged("LeftDeadZoneText");
            }
        }

        public int RightDeadZone
        {
            // Truncating conversion as for LeftDeadZone: 0.409 reads back as 40.
            get { return (int)(_joystixProService.RightDeadZone * 100); }

            // Same percent-to-fraction rule as LeftDeadZone: 40 is stored as 0.40, and a value of
            // 0 is passed through unchanged.
            set
            {
                float controllerValue = value;
                if (controllerValue >= 1.0f)
                {
                    controllerValue = controllerValue / 100.0f;
                }
                _joystixProService.RightDeadZone = controllerValue;
                // As on the left side, only RightDeadZoneText is announced.
                RaisePropertyChanged("RightDeadZoneText");
            }
        }

        public string ApplicationVersion
        {
            get => _applicationVersion;
            set => Set(ref _applicationVersion, value);
        }


        public BitmapImage ControllerImage
        {
            get => _controllerImage;
            set => Set(ref _controllerImage, value);
        }

        public List<string> GameList
        {
            get => _games;
            set => Set(ref _games, value);
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => Set(() => StatusMessage, ref _statusMessage, value);
        }

        public bool IsStatusShown
        {
            get => _isStatusShown;
            set => Set(() => IsStatusShown, ref _isStatusShown, value);
        }

        /// <summary>
        /// Outside design mode this has no backing field: the getter returns the stored
        /// LastStikName, so the selection persists wherever UserProperties does.
        /// </summary>
        public string SelectedGame
        {
            get
            {
                if (!IsInDesignMode)
                {
                    return Globals.UserProperties.LastStikName;
                }
                else
                {
                    return _selectedGame;
                }
            }
            set
            {
                // A null or empty name leaves the selection as it is and disables the play button.
                if (!string.IsNullOrEmpty(value))
                {
                    if (IsInDesignMode)
                    {
                        _selectedGame = value;
                        RaisePropertyChanged("SelectedGame");
                        PlayButton =
                            new BitmapImage(new Uri(@"Images/Paused.png", UriKind.Relative));
                        PlayButtonEnabled = true;
                        return;
                    }
                    // The work runs only when the name changes or no stik is selected yet. For
                    // example, picking the current game again with SelectedStik already set skips
                    // the lookup, ChangeStik and the change notice. First throws if no provider
                    // stik has that name.
                    if (Globals.UserProperties.LastStikName != value ||
                    Globals.SelectedStik == null)
                    {
                        Globals.SelectedStik =
                        Globals.UtilitiesContainer.Resolve<IStixProvider>().Stix.First(s => s.StikName == value);

                        Globals.UserProperties.LastStikName = Globals.SelectedStik.StikName;
                        _joystixProService?.ChangeStik(Globals.SelectedStik);
                        RaisePropertyChanged("SelectedGame");

                        PlayButton =
                        new BitmapImage(new Uri(@"Images/Paused.png", UriKind.Relative));
                        PlayButtonEnabled = true;
                        return;
                    }

                }
                else
                {
                    PlayButton =
                    new BitmapImage(new Uri(@"Images/Paused.png", UriKind.Relative));
                    PlayButtonEnabled = false;
                }
            }
        }

        public BitmapImage PlayButton
        {
            get => _playButton;
            set => Set(ref _playButton, value);
        }

        public bool PlayButtonEnabled
        {
            get => _playButtonEnabled;
            set => Set(ref _playButtonEnabled, value);
        }

        /// <summary>
        /// Raises its change notice on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ControllerFound
        {
            get => _controllerFound;
            set
            {
                _controllerFound = value;
                RaisePropertyChanged("ControllerFound");
                // The layout and save commands ask ControllerFound again, on the UI thread:
                // controller events arrive off it (there is no dispatcher in design mode).
                Globals.MainThreadDispatcher?.Invoke(() =>
                {
                    ViewControllerLayout.RaiseCanExecuteChanged();
                    SaveAdvancedView.RaiseCanExecuteChanged();
                });
                if (value)
                {
                    ControllerDetectingText = "Controller Detected!";
                }
                else
                {
                    ControllerDetectingText = "Please Attach Controller";
                    // An empty path makes SetControllerImage show a blank image in place of the
                    // old controller picture.
                    SetControllerImage(string.Empty);
                }
            }
        }

        public string ControllerDetectingText
        {
            get => _controllerDetectingText;
            set => Set(ref _controllerDetectingText, value);
        }

        /// <summary>
        /// Keeps the window handle and passes it to the texter service; this needs the non-design
        /// path, where _texterViewService exists.
        /// </summary>
        public void SetParent(IntPtr handle)
        {
            _handle = handle;
            _texterViewService.SetDirectXTexterService(handle);
        }

        /// <summary>
        /// Matches a case-insensitive substring of GameName: the filter "lem" keeps
        /// "HIGHWAY_LEMMINGS", and an empty filter keeps everything.
        /// </summary>
        private bool FilterStix(object o)
        {
            Stik s = (Stik)o;
            if (string.IsNullOrEmpty(_stixFilter))
            {
                return true;
            }

            return s.GameName.IndexOf(_stixFilter, StringComparison.InvariantCultureIgnoreCase) != -1;
        }

        /// <summary>
        /// The texter handlers only forward controller events to _texterViewService, which holds
        /// the texter behaviour.
        /// </summary>
        private void TexterButtonReleased(ControllerButtons releasedItem)
        {
            _texterViewService.TexterButtonReleased(releasedItem);
        }

        private void TexterButtonPressed(ControllerButtons changedItem)
        {
            _texterViewService.TexterButtonPressed(changedItem);
        }

        private void TexterModeChange(bool inTexterMode)
        {
            _texterViewService.TexterModeChange(inTexterMode);
        }


        private void WindowsTexterButtonPressed(ControllerButtons changedItem)
        {
            _texterViewService.WindowsTexterButtonPressed(changedItem);
        }

        /// <summary>
        /// Clears ControllerFound first, which also resets the image and the command states, then
        /// tells the texter service.
        /// </summary>
        private void ControllerLost()
        {
            ControllerFound = false;

            _texterViewService.ControllerLost();
        }

        /// <summary>
        /// Looks for per-controller files under Globals.ControllerPath in a folder named by
        /// ProductId and falls back to the SPJS-Pro folder when a file is missing. For example,
        /// ProductId 1234 first tries ControllerPath\1234\javascript.txt.
        /// </summary>
        private void ControllerAcquired(IControllerInfo controllerInfo)
        {
            ControllerFound = true;

            _texterViewService.ControllerFound();

            var productId = controllerInfo.ProductId.ToString();
            var path = Path.Combine(Globals.ControllerPath, productId, "javascript.txt");
            if (File.Exists(path))
            {
                _texterViewService.TexterSelectPath = path;
            }
            else
            {
                _texterViewService.TexterSelectPath = Path.Combine(Globals.ControllerPath, "SPJS-Pro", "javascript.txt");
            }

            var startPath = Path.Combine(Globals.ControllerPath, productId, "start.txt");
            if (File.Exists(startPath))
            {
                _texterViewService.TexterStartPath = startPath;
            }
            else
            {
                _texterViewService.TexterStartPath = Path.Combine(Globals.ControllerPath, "SPJS-Pro", "start.txt");
            }

            //Get controller thumbnail
            var imageName = string.Empty;
            // Names containing "-Advanced" use the SPJS-Pro thumbnail; other names use the product
            // folder without checking that it exists, and SetControllerImage turns a missing file
            // into a blank image.
            if (!controllerInfo.Name.Contains("-Advanced"))
            {
                imageName = Path.Combine(Globals.ControllerPath, productId, "thumbnail.png");
            }
            else
            {
                imageName = Path.Combine(Globals.ControllerPath, "SPJS-Pro", "thumbnail.png");
            }
            SetControllerImage(imageName);
        }

        //Has to be dispatched.
        public void SetControllerImage(string thumbnailPath)
        {
            Globals.MainThreadDispatcher.Invoke(() =>
            {
                var image = new BitmapImage();
                if (!string.IsNullOrEmpty(thumbnailPath) && File.Exists(thumbnailPath))
                {
                    image = new BitmapImage(new Uri(thumbnailPath, UriKind.Absolute));
                }

                ControllerImage = image;
            });
        }

        /// <summary>
        /// Switches by reference: from the cached selector to the showcase and back. Any other
        /// body, such as login, is left alone, and reading BodyElement here may first create the
        /// initial content.
        /// </summary>
        public void ToggleBetweenGameAndControls()
        {
            if (BodyElement == _gameControl)
            {
                SwitchControl(BodyControl.Controls);

            }
            else if (BodyElement == _showcaseControl)
            {
                SwitchControl(BodyControl.GameSelect);
            }
        }


        /// <summary>
        /// Minimizes the window first, then asks for a game path if none is stored. It checks again
        /// afterwards because the dialog can close without one, in which case nothing launches and
        /// the window stays minimized.
        /// </summary>
        public void PlayGame()
        {
            Parent.WindowState = WindowState.Minimized;
            if (string.IsNullOrEmpty(Globals.SelectedStik.GamePath))
            {
                var pathSelectView = new GamePathSelectionView();
                pathSelectView.ShowDialog();
            }

            if (string.IsNullOrEmpty(Globals.SelectedStik.GamePath))
            {
                return;
            }

            ILaunchApplications launchApplications = new ApplicationLauncher();

            launchApplications.Launch(Globals.SelectedStik.GamePath);
        }

        private void ShowTexterInstructions()
        {
            var texterInstructions = new TexterInstructionView();
            texterInstructions.ShowDialog();
        }

        /// <summary>
        /// Does nothing until a stik has been selected; the command is also gated on
        /// ControllerFound.
        /// </summary>
        private void ShowControllerLayout()
        {
            if (Globals.SelectedStik == null)
            {
                return;
            }

            var controlView = new BindingShowcaseView(Globals.SelectedStik, _joystixProService);
            controlView.ShowDialog();
        }

        private void OpenAdvancedViewCommand()
        {
            _advancedView = new AdvancedView();
            _advancedView.ShowDialog();
        }

        /// <summary>
        /// Copies the service's current dead zones into ControllerInfo and writes it as JSON. The
        /// suffix is added to the combined path, so ProductId 1234 gives
        /// ControllerPath\1234_ControllerMapping.json, beside the product folder rather than inside
        /// it.
        /// </summary>
        private void SaveAdvancedViewCommand()
        {
            var serializer = new DirectorySerializerService(new ProJsonSerializer());

            var info = _joystixProService.ControllerInfo;
            info.LeftDeadZone = _joystixProService.LeftDeadZone;
            info.RightDeadZone = _joystixProService.RightDeadZone;
            serializer.ConvertAndSave(info, Path.Combine(Globals.ControllerPath, info.ProductId.ToString()) + @"_ControllerMapping.json");

            _advancedView.Close();
        }

        /// <summary>
        /// Disposes the texter service and then the joystick service; the service instance must
        /// implement IDisposable, since the direct cast throws otherwise.
        /// </summary>
        private void OnWindowClosing()
        {
            _texterViewService?.Dispose();
            ((IDisposable)_joystixProService)?.Dispose();
        }

        /// <summary>
        /// Launches through PausePlay, then records whether a path now exists, which may have been
        /// chosen in the dialog, before showing the stik's controls.
        /// </summary>
        private void PlayNewStik(Stik stik)
        {
            PausePlay.Execute(stik);
            IsGamepathSet = !string.IsNullOrEmpty(stik.GamePath);
            ShowStikControls(stik);
        }


        /// <summary>
        /// Builds a fresh showcase for this stik. Setting SelectedGame updates the stored selection
        /// and the service's current stik before the view switches.
        /// </summary>
        private void ShowStikControls(Stik stik)
        {
            IsGamepathSet = !string.IsNullOrEmpty(stik.GamePath);
            _showcaseControl = new StikBindingShowcase(stik, _joystixProService);
            SelectedGame = stik.StikName;
            SwitchControl(BodyControl.Controls);
        }

        /// <summary>
        /// Splash only clears the transition and leaves the body as it is. GameSelect reuses the
        /// cached selector, while Login and CreateAccount create new views on every switch.
        /// </summary>
        private void SwitchControl(BodyControl control)
        {
            switch (control)
            {
                case BodyControl.Splash:
                    TransitionEffect = null;
                    break;
                case BodyControl.Login:
                    TransitionEffect = null;
                    BodyElement = new JSPLogin();
                    break;
                case BodyControl.CreateAccount:
                    TransitionEffect = null;
                    BodyElement = new JSPRegistration();
                    break;
                case BodyControl.GameSelect:
                    if (_gameControl == null)
                    {
                        _gameControl = MakeDefaultGameView();
                    }
                    TransitionEffect = new HorizontalWipeTransition();
                    BodyElement = _gameControl;

                    break;
                case BodyControl.Controls:
                    TransitionEffect = new HorizontalWipeTransition();
                    BodyElement = _showcaseControl;
                    break;
                case BodyControl.TrialExpired:
                    BodyElement = new TrialExpired();
                    break;
            }
        }

        /// <summary>
        /// The view switch happens afterwards in AuthService_PropertyChanged, when CurrentUser
        /// changes, not here.
        /// </summary>
        private void LogoutCommand()
        {
            AuthService.Logout();
        }

        /// <summary>
        /// Set when the purchase page is opened, so the next window activation checks for a
        /// purchase once.
        /// </summary>
        private bool _buyNowActivated;
        private void BuyNowCommand()
        {
            // Encodes the email as Base64Url so it fits in a query string; CurrentUser must be
            // non-null here.
            var base64 = Base64UrlEncoder.Encode(AuthService.CurrentUser.Email);
            System.Diagnostics.Process.Start("http://jsp.example/payment?email=" + base64);
            _buyNowActivated = true;
        }
        private string _pausePlayButtonText;
        /// <summary>
        /// Works like PlayGame but first makes the given stik current. It bypasses SelectedGame, so
        /// LastStikName and the service's ChangeStik are not updated here.
        /// </summary>
        public void PausePlayCommand(Stik stik)
        {
            Parent.WindowState = WindowState.Minimized;
            Globals.SelectedStik = stik;
            if (string.IsNullOrEmpty(stik.GamePath))
            {
                var pathSelectView = new GamePathSelectionView();
                pathSelectView.ShowDialog();
            }

            if (string.IsNullOrEmpty(stik.GamePath))
            {
                return;
            }

            ILaunchApplications launchApplications = new ApplicationLauncher();

            launchApplications.Launch(stik.GamePath);
            IsGamepathSet = !string.IsNullOrEmpty(stik.GamePath);
        }

        public string PausePlayButtonText
        {
            get { return _pausePlayButtonText; }
            set
            {
                Set(() => PausePlayButtonText, ref _pausePlayButtonText, value);
            }
        }

        private bool _isGamepathSet;
        /// <summary>
        /// Says whether the stik last shown or launched has a game path; ResetGamePathCommand sets
        /// it back to false.
        /// </summary>
        public bool IsGamepathSet
        {
            get { return _isGamepathSet; }
            set
            {
                Set(() => IsGamepathSet, ref _isGamepathSet, value);
            }
        }

        private RelayCommand<Stik> _pausePlay;

        public RelayCommand<Stik> PausePlay
        {
            get { return _pausePlay ?? (_pausePlay = new RelayCommand<Stik>(PausePlayCommand)); }
        }
        public RelayCommand<Stik> ResetGamePath
        {
            get { return _resetGamePath ?? (_resetGamePath = new RelayCommand<Stik>(ResetGamePathCommand)); }
        }
        /// <summary>
        /// Clears the stored path through the provider; as the message says, the reset applies when
        /// a new stik is selected.
        /// </summary>
        private void ResetGamePathCommand(Stik stik)
        {
            var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
            stixProvider.ChangeGamePath(stik, null);
            MessageBox.Show("Saved. Game path will be reset when you select a new Stik");
            IsGamepathSet = false;
        }
        public RelayCommand Play
        {
            get { return _play ?? (_play = new RelayCommand(PlayGame)); }
        }

        public RelayCommand TexterInstructions
        {
            get
            {
                return _texterInstructions ?? (_texterInstructions = new RelayCommand(ShowTexterInstructions));
            }
        }

        /// <summary>
        /// CanExecute reads ControllerFound, whose setter raises CanExecuteChanged on the UI
        /// thread, so the button follows the controller state.
        /// </summary>
        public RelayCommand ViewControllerLayout
        {
            get
            {
                return _viewControllerLayout ?? (_viewControllerLayout = new RelayCommand(ShowControllerLayout,
                () => ControllerFound));
            }
        }

        public RelayCommand Logout
        {
            get
            {
                return _logoutCommand ?? (_logoutCommand = new RelayCommand(LogoutCommand));
            }
        }

        public RelayCommand WindowClosing
        {
            get
            {
                return _windowClosing ?? (_windowClosing = new RelayCommand(OnWindowClosing));
            }
        }

        public RelayCommand AdvancedView
        {
            get
            {
                return _openAdvancedView ?? (_openAdvancedView = new RelayCommand(OpenAdvancedViewCommand));
            }
        }

        public RelayCommand SaveAdvancedView
        {
            // Gated on ControllerFound like the layout command, because saving reads the service's
            // ControllerInfo.
            get { return _saveAdvancedView ??
                        (_saveAdvancedView = new RelayCommand(SaveAdvancedViewCommand, () => ControllerFound)); }
        }

        /// <summary>
        /// Exposes SwitchControl to bindings that pass a BodyControl value as the command
        /// parameter.
        /// </summary>
        public RelayCommand<BodyControl> SwitchMainControl
        {
            get
            {
                return _switchControl ?? (_switchControl = new RelayCommand<BodyControl>(SwitchControl));
            }
        }

        public RelayCommand ToggleControls
        {
            get
            {
                return _toggleControls ?? (_toggleControls = new RelayCommand(ToggleBetweenGameAndControls));
            }
        }

        public RelayCommand<Stik> PlayStik
        {
            get
            {
                return _playStik ?? (_playStik = new RelayCommand<Stik>(PlayNewStik));
            }
        }

        public RelayCommand<Stik> ViewControls
        {
            get
            {
                return _viewControls ?? (_viewControls = new RelayCommand<Stik>(ShowStikControls));
            }
        }

        public RelayCommand BuyNow
        {
            get
            {
                return _buyNow ?? (_buyNow = new RelayCommand(BuyNowCommand));
            }
        }

        public RelayCommand WindowActivated
        {
            get { return _windowFocusedCommand ?? (_windowFocusedCommand = new RelayCommand(WindowActivatedCommand)); }
        }

        /// <summary>
        /// Runs on every activation but acts only after BuyNow, and clears the flag so each visit
        /// to the purchase page triggers a single purchase check.
        /// </summary>
        private void WindowActivatedCommand()
        {
            if (_buyNowActivated)
            {
                _authService.CheckForPurchase();
                _buyNowActivated = false;
            }
        }
    }
}
