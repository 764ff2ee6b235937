namespace Joystix_Pro_Communication.Enums
{
    /// <summary>
    /// What a login token allows: Unauthorized when it cannot be read, Expired when its trial has
    /// ended, Authorized for a trial in force and Active for a bought account.
    /// </summary>
    public enum AuthorizationStatus
    {
        Unauthorized,
        Expired,
        In_Trial,
        Active,
        Authorized
    }
}
