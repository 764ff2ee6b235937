/*
 * Runs a registration form. Register checks the email and that both passwords match, sends them to
 * the resolved web service and, on success, shows a confirmation dialog. If the form's marketing
 * option is set, it also posts the email to a marketing endpoint, flagged by whether the address
 * looks academic, and ignores any send failure. It then switches the main view to the login
 * screen. _registering disables the command while the request is awaited, and Error drives
 * ErrorVisibility.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Joystix_Pro_Communication;
using RaldeVex.Model;
using EvvaTo.Converters;
using EvvaTo.ViewModel.Enums;

namespace EvvaTo.ViewModel
{
    public class RegistrationViewModel : ViewModelBase
    {
        private bool _registering;
        private string _error;
        private RelayCommand<RegistrationForm> _registerCommand;

        public string Email { get; set; }

        /// <summary>
        /// Created on first read, so every later read returns the same command instance.
        /// </summary>
        public ICommand RegisterCommand =>
            _registerCommand ?? (_registerCommand = new RelayCommand<RegistrationForm>(Register, CanRegister));

        public string Error
        {
            get => _error;
            set
            {
                Set(ref _error, value);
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

        private bool CanRegister(RegistrationForm passwordBoxes)
        {
            if (passwordBoxes == null)
                return false;

            // Requires no registration in flight, a non-empty email, a non-empty first password,
            // and matching passwords as reported by the form.
            return !_registering &&
                   !string.IsNullOrEmpty(Email) &&
                   passwordBoxes.PasswordBox.SecurePassword.Length > 0 &&
                   passwordBoxes.AreEqual;
        }

        private async void Register(RegistrationForm registrationForm)
        {
            if (string.IsNullOrEmpty(Email))
            {
                Error = @"Email address missing.";
                return;
            }

            if (!registrationForm.AreEqual)
            {
                Error = @"Passwords should be identical.";
                return;
            }

            var webService = Globals.Container.Resolve<IWebService>();
            _registering = true;
            var registration = await webService.Register(Email, registrationForm.PasswordBox.Password,
                registrationForm.ConfirmPasswordBox.Password);
            _registering = false;

            if (registration.HasErrors)
            {
                // Only the first entry in the response's error collection is shown.
                Error = registration.Errors.Values.First().Message;
                return;
            }

            MessageBox.Show(
                @"Registration complete, an email with a verification link has been sent. Please verify your account before logging in.",
                @"Email sent");

            if (registrationForm.AllowMarketing)
            {
                using var httpClient = new HttpClient();
                using var request =
                    new HttpRequestMessage(HttpMethod.Post, @"https://api.marketing.example/v2/marketing_settings/email");
                var emailEnding = Email.ToLower().Substring(Email.LastIndexOf(@"@"));
                var edu = emailEnding.EndsWith(@".edu") ||
                          emailEnding.EndsWith(@".ac.uk") ||
                          emailEnding.EndsWith(@".edu.au") ||
                          (emailEnding.Contains(@"csn") && emailEnding.Contains(@".unr")) ||
                          emailEnding.EndsWith(@".ac");

                // These are the form fields for the POST. The academic flag is sent as the bool's
                // text, 'True' or 'False'.
                var list = new System.Collections.Generic.Dictionary<string, string>
                {
                    {@"email", Email},
                    {@"subscription", @"registration_pro_tool_sgenetool_audits_mvp"},
                    {@"school", edu.ToString()}
                };

                request.Content = new FormUrlEncodedContent(list);

                // The response is disposed unread and a failed send is swallowed, so it does not
                // stop the switch to the login screen.
                try
                {
                    (await httpClient.SendAsync(request)).Dispose();
                }
                catch
                {
                    /* ignored */
                }
            }

            // Reached on every successful registration, whether or not the marketing call was
            // made.
            new ViewModelLocator()?.JoystixMain.SwitchMainControl.Execute(BodyControl.Login);
        }
    }
}
