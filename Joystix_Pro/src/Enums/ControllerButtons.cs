/*
 * Numbers each logical controller input, buttons first, then the D-pad, then four directions for
 * each thumbstick.
 */
namespace Joystix_Pro.Enums
{
    public enum ControllerButtons
    {
        AButton = 0,
        BButton = 1,
        XButton = 2,
        YButton = 3,
        SelButton = 4,
        StartButton = 5,
        LeftThumbButton = 6,
        RightThumbButton = 7,
        LeftShoulderButton = 8,
        RightShoulderButton = 9,
        LeftTriggerButton = 10,
        RightTriggerButton = 11,
        DPadUp = 12,
        DPadRight = 13,
        DPadDown = 14,
        DPadLeft = 15,
        /// <summary>
        /// Values 16 to 23 equal those in LeftThumbStickButtons and RightThumbStickButtons, so
        /// casting between the enums keeps the member name.
        /// </summary>
        LeftThumbStickUp = 16,
        LeftThumbStickRight = 17,
        LeftThumbStickDown = 18,
        LeftThumbStickLeft = 19,
        RightThumbStickUp = 20,
        RightThumbStickRight = 21,
        RightThumbStickDown = 22,
        RightThumbStickLeft = 23
    }
}
