using System.Configuration;
using SlimDX;

namespace RaldeVex.Properties
{
    /// <summary>
    /// The user settings of the DirectX texter: where it sits, how large it is and how opaque.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<Vector2><X>0</X><Y>0</Y></Vector2>")]
        public Vector2 TexterPosition
        {
            get { return (Vector2)this["TexterPosition"]; }
            set { this["TexterPosition"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float TexterScale
        {
            get { return (float)this["TexterScale"]; }
            set { this["TexterScale"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public float Size
        {
            get { return (float)this["Size"]; }
            set { this["Size"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("255")]
        public ushort Alpha
        {
            get { return (ushort)this["Alpha"]; }
            set { this["Alpha"] = value; }
        }
    }
}
