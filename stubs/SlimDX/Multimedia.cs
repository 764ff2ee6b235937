// Stand-in for the SlimDX device API (a device: not rebuilt). There is no hardware here; these
// are the HID usage values the stand-in pads report.
namespace SlimDX.Multimedia
{
    /// <summary>HID usage page of a device.</summary>
    public enum UsagePage
    {
        Generic = 1
    }

    /// <summary>HID usage of a device within its page.</summary>
    public enum UsageId
    {
        Joystick = 4,
        Gamepad = 5
    }
}
