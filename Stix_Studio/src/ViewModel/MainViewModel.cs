/*
 * Runs the main window, listing the loaded stik configurations by GameName. From there the user
 * can open one in the editor, copy it, or create a new one. The CopyStik and CreateStik commands
 * only reveal the new-name section and set _Copy. GoCommand, reached through the Go button or the
 * Return key in the name box, then reads _Copy to decide whether to clone the selected stik or
 * build a blank one. The new stik is checked, saved through the IStixProvider taken from
 * Globals.UtilitiesContainer, and opened in the editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Joystix_Pro.Containers;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Services;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using Microsoft.Win32;
using Stix_Studio.Class;
using Stix_Studio.View;


namespace Stix_Studio.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the loaded stix. Name lookups and duplicate checks read only this list, and it is
        /// refilled in place because the field is readonly.
        /// </summary>
        private readonly List<Stik> _stix;
        private string _SelectedStik;
        private Visibility _ShowNewStikSection;
        private string _NewStikName;
        private RelayCommand _RefreshStixList;
        private RelayCommand _EditStik;
        private RelayCommand _CopyStik;
        private RelayCommand _CreateStik;
        private RelayCommand<KeyEventArgs> _NewStikNameKeyUp;
        private Stix_Studio.Services.StikService _StikService;
        private StikEditorViewModel _StikEditorViewModel;
        private RelayCommand _Go;
        private bool _Copy;

        public MainViewModel(StikEditorViewModel stikEditorViewModel)
        {
            _stix             = new List<Stik>();
            _ShowNewStikSection = Visibility.Hidden;
            _StikEditorViewModel = stikEditorViewModel;
            // The list is loaded once here and loaded again by RefreshStixListCommand after the
            // StikService has been created.
            var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
            stixProvider.LoadStix();
            _stix.AddRange(stixProvider.Stix);
            _StikService = new Stix_Studio.Services.StikService();
            RefreshStixListCommand();
        }
        public Visibility ShowNewStikSection
        {
            get { return _ShowNewStikSection; }
            set
            {
                _ShowNewStikSection = value;
                RaisePropertyChanged(nameof(ShowNewStikSection));
            }
        }

        public IEnumerable<string> StikNames
        {
            get
            {
                // The query is deferred and runs again on each read, so raising StikNames is
                // enough after _stix changes.
                return from x in _stix
                       select x.GameName;
            }
        }

        public string SelectedStik
        {
            get { return _SelectedStik; }
            set
            {
                _SelectedStik = value;
                // Picking another stik hides any pending copy or create section, so Go cannot run
                // against a stale choice.
                ShowNewStikSection = Visibility.Hidden;
                RaisePropertyChanged(nameof(SelectedStik));
            }
        }

        public string NewStikName
        {
            get { return _NewStikName; }
            set
            {
                _NewStikName = value;
                RaisePropertyChanged(nameof(NewStikName));
            }
        }

        public RelayCommand RefreshStixList => _RefreshStixList ?? (_RefreshStixList = new RelayCommand(RefreshStixListCommand, false));

        /// <summary>
        /// The listing first writes an action list into each stik file that lacks one, then the
        /// provider reloads the files.
        /// </summary>
        public void RefreshStixListCommand()
        {
            _StikService.GetStixAndPaths();
            var stixProvider = Globals.UtilitiesContainer.Resolve<IStixProvider>();
            stixProvider.LoadStix();
            // The old entries are cleared first so that reloaded stix are not listed twice.
            _stix.Clear();
            _stix.AddRange(stixProvider.Stix);
            RaisePropertyChanged(nameof(StikNames));
        }

        public RelayCommand EditStik => _EditStik ?? (_EditStik = new RelayCommand(EditStikCommand, false));

        private void EditStikCommand()
        {
            ShowNewStikSection = Visibility.Hidden;
            // Nothing opens without a selection, but the new-name section is hidden either way.
            if (string.IsNullOrEmpty(SelectedStik))
            {
                return;
            }

            // First throws if no loaded stik has the selected GameName.
            _StikEditorViewModel.SetStik(_stix.First(x => x.GameName == SelectedStik));

            var stikEditor       = new StikEditorView();
            // The editor is modal, so this command returns only after it closes.
            stikEditor.ShowDialog();
        }

        public RelayCommand CopyStik => _CopyStik ?? (_CopyStik = new RelayCommand(CopyStikCommand, false));

        private void CopyStikCommand()
        {
            if (string.IsNullOrEmpty(SelectedStik))
            {
                return;
            }

            // Copy needs a selection because GoCommand clones SelectedStik.
            ShowNewStikSection = Visibility.Visible;
            _Copy = true;
        }

        public RelayCommand CreateStik => _CreateStik ?? (_CreateStik = new RelayCommand(CreateStikCommand, false));

        private void CreateStikCommand()
        {
            ShowNewStikSection = Visibility.Visible;
            _Copy = false;
        }

        public RelayCommand Go => _Go ?? (_Go = new RelayCommand(GoCommand, false));

        public RelayCommand<KeyEventArgs> NewStikNameKeyUp => _NewStikNameKeyUp ?? (_NewStikNameKeyUp = new RelayCommand<KeyEventArgs>(NewStikNameKeyUpCommand, false));

        private void NewStikNameKeyUpCommand(KeyEventArgs args)
        {
            // Return in the name box runs the same path as the Go button.
            if (args.Key == Key.Return)
            {
                GoCommand();
            }
        }

        private void GoCommand()
        {
            string            filePath     = string.Empty;
            var jsonSerializer             = new ProJsonSerializer();
            // Names must be non-empty and must not match a loaded GameName. The check runs before
            // invalid characters are replaced, so "a/b" passes even when "a b" exists.
            if (string.IsNullOrEmpty(NewStikName) || _stix.FirstOrDefault(x => x.GameName == NewStikName)!= null)
            {
                MessageBox.Show("You cannot use an empty name or the same name as an existing Stik File.");
                return;
            }

            // This instance is replaced in the copy branch.
            var stik = new Stik();
            if (_Copy)
            {
                // The JSON round trip yields an independent object, so renaming it below leaves
                // the loaded original untouched.
                var json = jsonSerializer.Serialize(_stix.FirstOrDefault(x => x.GameName == SelectedStik));
                stik     = jsonSerializer.Deserialize<Stik>(json);               //deep copy
            }
            else
            {
                //Bare bones configuration
                stik.ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>> { { 0, new List<ControllerToButtonMapping>() } };
                // A new stik starts with one empty mapping list under key 0 and a single
                // "Type,True" action with Texter set.
                stik.ActionList = new Dictionary<string, KeyItem> { { "Type,True", new KeyItem { Texter = true } } };
                stik.WindowsTexter = true;
            }
            if (NewStikName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                // '/', '\' and the other characters invalid in a file name would act as directory
                // separators or make the file path invalid, so each becomes a space. For example,
                // "Foo/Bar" becomes "Foo Bar".
                NewStikName = Path.GetInvalidFileNameChars().Aggregate(NewStikName, (current, badChar) => current.Replace(badChar, ' '));
            }
            // GameName and StikName both take the cleaned name, and the file name is built from
            // StikName.
            stik.GameName = NewStikName;
            stik.StikName = NewStikName;
            // The image path is cleared, so a copy does not keep the source's image.
            stik.GameImagePath = null;
            // For example, the name "Foo Bar" gives "Foo Bar.stik" inside Globals.StikPath.
            filePath = Path.Combine(Globals.StikPath, stik.StikName + ".stik");
            if (File.Exists(filePath))
            {
                // Any answer other than Yes, including Cancel, stops before saving and leaves the
                // name section visible.
                if (MessageBox.Show("WARNING -- A Stik with this filename already exists. If you save, the existing file will be overwritten.", "Duplicate File Name", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    return;
            }

            // The new stik is saved before the editor opens. It is not added to _stix, so it shows
            // in StikNames only after RefreshStixList runs.
            Globals.UtilitiesContainer.Resolve<IStixProvider>().SaveStik(stik);

            if (string.IsNullOrEmpty(filePath))
            {

                return;
            }

            ViewModelLocator viewModels         = new ViewModelLocator();
            // The editor receives the new stik through a fresh ViewModelLocator rather than
            // through _StikEditorViewModel.
            viewModels.StikEditor.SetStik(stik);
            ShowNewStikSection            = Visibility.Hidden;
            var stikEditor       = new StikEditorView();
            stikEditor.ShowDialog();
        }

    }
}
