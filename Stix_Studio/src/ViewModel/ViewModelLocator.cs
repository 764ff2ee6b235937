using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Stix_Studio.Services;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using RaldeVex.Model;

namespace Stix_Studio.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
             // The null checks mean only the first locator creates the view models, and every
             // later instance shares the same static ones; the application path is still reset
             // each time.
             Globals.ApplicationPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            if (_StikEditorViewModel == null)
            {
                _StikEditorViewModel = new StikEditorViewModel();
            }

            if (_main == null)
            {
                // Must follow the StikEditor creation, because MainViewModel is handed that shared
                // instance.
                _main = new MainViewModel(_StikEditorViewModel);
            }

            if (_BindingEditorViewModel == null)
            {
                _BindingEditorViewModel = new BindingEditorViewModel();
            }
        }

        /// <summary>
        /// Static, so all locator instances from XAML resources return the same view models.
        /// </summary>
        private static MainViewModel _main = null;
        private static StikEditorViewModel _StikEditorViewModel = null;
        private static BindingEditorViewModel _BindingEditorViewModel = null;
        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _main;
            }
        }

        /// <summary>
        /// Gets the StikEditor property.
        /// </summary>
        public StikEditorViewModel StikEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _StikEditorViewModel;
            }
        }

        /// <summary>
        /// Gets the BindingEditor property.
        /// </summary>
        public BindingEditorViewModel BindingEditor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _BindingEditorViewModel;
            }
        }
    }
}
