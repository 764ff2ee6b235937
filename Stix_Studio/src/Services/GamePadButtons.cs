namespace Stix_Studio.Services
{
    /// <summary>
    /// Names of the actions that press no key: the editor stores and tests these same names.
    /// </summary>
    public static class GamePadButtons
    {
        public const string Texter = "Texter";
    }

    /// <summary>
    /// A mode action is named by the mode change it stores: First_Mode is ModeChange 1 and
    /// Second_Mode is ModeChange 2, as in the editor's ChangeMapping.
    /// </summary>
    public static class GamePadModes
    {
        public const string ChangeMode1 = "First_Mode";
        public const string ChangeMode2 = "Second_Mode";
        public const string Default = "Default";
    }
}
