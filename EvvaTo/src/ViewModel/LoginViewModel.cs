/*
 * Runs a login form. The login command takes Email and the password from the password box passed
 * to it, gets a token from the resolved web service, then has the authentication service check the
 * token and log in with it. Each failure is reported through Error, whose setter also refreshes
 * ErrorVisibility so the message shows or hides. _allowLogin is cleared while the token request is
 * awaited, which disables the command.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Joystix_Pro_Communication;
using Joystix_Pro_Communication.Enums;
using Joystix_Pro_Communication.Interface;
using RaldeVex.Model;
using Xceed.Wpf.Toolkit;

namespace EvvaTo.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        private string _error;
        /// <summary>
        /// Read by CheckEnabled. It is false only while LoginCommand awaits the token, so the
        /// button can't start a second request.
        /// </summary>
        private bool _allowLogin;

        public string Email { get; set; }

        public string Error
        {
            get => _error;
            set
            {
                Set(ref _error, value);
                // ErrorVisibility is computed from _error and has no backing field, so its change
                // must be raised here whenever Error changes.
                RaisePropertyChanged(nameof(ErrorVisibility));
            }
        }

        public Visibility ErrorVisibility
        {
            get
            {
                if (!string.IsNullOrEmpty(_error))
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public ICommand LoginButtonClickCommand { get; set; }
        public ICommand HyperlinkNavigate { get; set; }

        public LoginViewModel()
        {
            _allowLogin = true;
            // The command parameter is the password box itself, and CheckEnabled is re-evaluated
            // by the WPF command manager to enable or disable the button.
            LoginButtonClickCommand = new RelayCommand<WatermarkPasswordBox>(LoginCommand, CheckEnabled);
            HyperlinkNavigate = new RelayCommand<string>(OpenWebsite);
        }

        private void OpenWebsite(string url)
        {
            Process.Start(url);
        }

        private bool CheckEnabled(WatermarkPasswordBox passwordBox)
        {
            if (passwordBox == null)
                return false;

            // Enabled only with a non-empty email, at least one password character and no request
            // in flight.
            return !string.IsNullOrEmpty(Email) && passwordBox.SecurePassword.Length > 0 && _allowLogin;
        }

        private async void LoginCommand(WatermarkPasswordBox passwordBox)
        {
            // Repeats the CheckEnabled checks, so a direct call gets a readable message instead of
            // sending a request.
            if (string.IsNullOrEmpty(Email))
            {
                Error = @"Email address missing.";
                return;
            }

            if (passwordBox.SecurePassword.Length == 0)
            {
                Error = @"Password missing.";
                return;
            }

            var webService = Globals.Container.Resolve<IWebService>();
            var authenticationService = Globals.Container.Resolve<IAuthenticationService>();

            var password = passwordBox.Password;

            _allowLogin = false;
            var token = await webService.GetLoginToken(Email, password);
            _allowLogin = true;

            if (string.IsNullOrEmpty(token))
            {
                Error = @"Invalid username or password.";
                return;
            }

            var authenticationStatus = authenticationService.CheckToken(token);

            // Any status other than Unauthorized or Expired counts as success.
            if (authenticationStatus != AuthorizationStatus.Unauthorized &&
                authenticationStatus != AuthorizationStatus.Expired)
            {
                Error = @"";
                authenticationService.Login(token);
            }
            else
            {
                Error = @"An error occurred while validating your token, please login again later.";
            }
        }
    }
}
