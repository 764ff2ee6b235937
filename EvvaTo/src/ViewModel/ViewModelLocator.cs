/*
 * Hands view models to XAML bindings, creating each one on first access and returning that same
 * instance afterwards. The main, login and game-path view models sit in static fields, so every
 * locator shares them. The registration view model sits in an instance field, so each locator
 * builds its own.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using RaldeVex.ViewModel;

namespace EvvaTo.ViewModel
{
    /// <summary>
    ///     This class contains static references to all the view models in the
    ///     application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        #region Fields

        private static JoystixMainViewModel _JoystixMain;

        private static GamePathSelectionViewModel _GamePathSelectionViewModel;

        private static LoginViewModel _loginViewModel;
        private RegistrationViewModel _registrationViewModel;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
        }

        #endregion

        #region Properties

        public JoystixMainViewModel JoystixMain =>
            _JoystixMain ?? (_JoystixMain = new JoystixMainViewModel());

        public GamePathSelectionViewModel GamePathSelection
        {
            get
            {
                // Only a selected stik caches the game-path view model under its name. With no
                // stik selected and nothing cached, each read builds a fresh placeholder. Once a
                // view model is cached, selecting another stik still returns the first one.
                if (RaldeVex.Model.Globals.SelectedStik != null)
                    return (_GamePathSelectionViewModel ??
                            (_GamePathSelectionViewModel =
                                new GamePathSelectionViewModel(RaldeVex.Model.Globals.SelectedStik
                                    .StikName)));

                return (_GamePathSelectionViewModel ??
                            new GamePathSelectionViewModel("No Stik Selected"));
            }
        }

        public LoginViewModel LoginViewModel =>
            _loginViewModel ?? (_loginViewModel = new LoginViewModel());

        public RegistrationViewModel RegistrationViewModel =>
            _registrationViewModel ??
            (_registrationViewModel = new RegistrationViewModel());

        #endregion
    }
}
