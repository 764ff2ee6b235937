namespace EvvaTo.ViewModel.Enums
{

    /// <summary>
    /// Represents which control to load in the body of the main window.
    /// </summary>
    public enum BodyControl
    {
        /// <summary>
        /// Only one body control shows at a time; Splash comes first by default.
        /// </summary>
        Splash,
        Login,
        CreateAccount,
        GameSelect,
        Controls,
        TrialExpired
    }

}
