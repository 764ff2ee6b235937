using System.Collections.Generic;

namespace Joystix_Pro_Communication.Class
{
    /// <summary>
    /// The service's answer to a registration: the errors per form field, none when it succeeded.
    /// </summary>
    public class RegistrationResult
    {
        public Dictionary<string, RegistrationError> Errors { get; set; } = new Dictionary<string, RegistrationError>();

        public bool HasErrors => Errors != null && Errors.Count > 0;
    }

    public class RegistrationError
    {
        public string Message { get; set; }
    }
}
