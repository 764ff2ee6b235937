/*
 * View model for a dialog that asks the user for a game path. The constructor picks the message
 * text, and the path is filled by the Browse command, by a file drop or by direct binding. OnOk
 * hands that path and the globally selected stik to the stik provider resolved from the shared
 * container, then clears it. Both bound properties raise change notifications, so the view
 * refreshes after each assignment.
 */
namespace RaldeVex.ViewModel
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;

    using Autofac;
    using Microsoft.Win32;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using Joystix_Pro.GenericClasses;
    using Joystix_Pro.Interfaces;

    using Model;
    using DataFormats = System.Windows.DataFormats;
    using DialogResult = System.Windows.Forms.DialogResult;
    using DragEventArgs = System.Windows.DragEventArgs;
    using MessageBox = System.Windows.MessageBox;
    using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

    #endregion

    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.mvvmlight.net
    /// </para>
    /// </summary>
    public class GamePathSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// In design mode only sample values are set; at run time the message depends on which stik
        /// id was passed.
        /// </summary>
        public GamePathSelectionViewModel(string stikId)
        {
            if (IsInDesignMode)
            {
                this.GamePath = @"\\nas.example\Saturn\games\Saturn.iso";
                this.MessageText = @"Joystick Pro was unable to locate the following Stik.";
            }

            // Returning here keeps the design-time sample text from being replaced by the run-time
            // message choice below.
            if (IsInDesignMode)
            {
                return;
            }

            // Any id other than this one device path gets the earlier-release message; that exact
            // path gets the unable-to-locate message.
            if (stikId != @"\\?\hid#vid_1d50&pid_6070#6&f217ed0&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}")
            {
                this.MessageText = @"Joystick lost track of the path to your games in an earlier release.";
            }
            else
            {
                this.MessageText = @"Joystick Pro was unable to locate the following Stik.";
            }
        }


        /// <summary>
        /// Backing field for GamePath; it is written through the property so the change
        /// notification fires.
        /// </summary>
        private string _GamePath;

        public string MessageText
        {
            get
            {
                return this._MessageText;
            }

            set
            {
                this._MessageText = value;
                this.RaisePropertyChanged("MessageText");
            }
        }

        public string GamePath
        {
            get
            {
                return this._GamePath;
            }

            set
            {
                this._GamePath = value;
                this.RaisePropertyChanged("GamePath");

            }
        }

        private RelayCommand _Browse;

        public RelayCommand Browse
        {
            get
            {
                return _Browse
                       ?? (_Browse = new RelayCommand(OnBrowse));
            }
        }

        /// <summary>
        /// GamePath changes only when the dialog reports a confirmed selection; cancelling keeps
        /// the previous value.
        /// </summary>
        void OnBrowse()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog().Value)
            {
                GamePath = ofd.FileName;
            }
        }

        /// <summary>
        /// Clearing GamePath after the hand-off means a second call would pass an empty path.
        /// </summary>
        public void OnOk()
        {
            IStixProvider stixprovider = Model.Globals.UtilitiesContainer.Resolve<IStixProvider>();
            stixprovider.ChangeGamePath(Model.Globals.SelectedStik, GamePath);
            GamePath = string.Empty;
        }

        private RelayCommand<DragEventArgs> _Drop;

        private string _MessageText;

        public RelayCommand<DragEventArgs> Drop
        {
            get { return _Drop ?? (_Drop = new RelayCommand<DragEventArgs>(OnDrop)); }
        }


        /// <summary>
        /// Each dropped file whose name passes the filter overwrites sNewFile, so the last
        /// resolvable one wins; if none resolves, GamePath is set to empty.
        /// </summary>
        public void OnDrop(DragEventArgs e)
        {
            string sNewFile = string.Empty;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                if (files != null)
                {
                    // The filter matches the substrings anywhere in the name, but the branches
                    // below compare the exact, case-sensitive extension, so a name passing here
                    // can still yield nothing.
                    foreach (string dfp in files.Where(dfp => dfp.Contains(".lnk") || dfp.Contains(".url") || dfp.Contains(".iso")))
                    {
                        if (Path.GetExtension(dfp) == ".lnk")
                        {
                            ShellShortcut shortcut = new ShellShortcut(dfp);
                            sNewFile = shortcut.Path;
                        }
                        else if (Path.GetExtension(dfp) == ".url")
                        {
                            string[] lines = File.ReadAllLines(dfp);
                            // The target is the first line containing FILE:, with every occurrence
                            // of that marker removed, for example FILE:C:\g.iso gives C:\g.iso.
                            string fileLine = lines.FirstOrDefault(line => line.Contains("FILE:"));
                            if (fileLine != null)
                            {
                                sNewFile = fileLine.Replace("FILE:", string.Empty);
                            }
                        }
                        else if (Path.GetExtension(dfp) == ".iso")
                        {
                            sNewFile = dfp;
                        }
                    }
                }

                // This runs only when file-drop data was present; other kinds of drop leave
                // GamePath untouched.
                GamePath = sNewFile;
            }
        }
    }
}
