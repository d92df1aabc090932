using System.Configuration;

namespace JalvaTra.Properties
{
    /// <summary>The user's settings, kept between runs.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>Classify samples automatically when their limits or gradation change.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool autoclassify
        {
            get { return (bool)this["autoclassify"]; }
            set { this["autoclassify"] = value; }
        }
    }
}
