namespace Joystix_Pro.Enums
{
    /// <summary>
    /// Mode indexes as ButtonMappings and ModeChange use them.
    /// </summary>
    public enum Modes
    {
        First_Mode = 0,
        Second_Mode = 1,
        Third_Mode = 2
    }
}
