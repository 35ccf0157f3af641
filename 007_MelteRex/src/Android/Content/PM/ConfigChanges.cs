using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Configuration changes an activity handles itself; values are the platform's bit flags.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Locale = 0x0004,
        Keyboard = 0x0010,
        KeyboardHidden = 0x0020,
        Orientation = 0x0080,
        ScreenLayout = 0x0100,
        ScreenSize = 0x0400,
        FontScale = 0x40000000,
    }

    /// <summary>
    /// The same flags under the older name, typed as ConfigChanges so they combine with it.
    /// </summary>
    public static class ConfigChangeFlags
    {
        public const ConfigChanges Locale = ConfigChanges.Locale;
        public const ConfigChanges Orientation = ConfigChanges.Orientation;
        public const ConfigChanges ScreenSize = ConfigChanges.ScreenSize;
        public const ConfigChanges FontScale = ConfigChanges.FontScale;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum LaunchMode
    {
        SingleInstance = 3,
    }
}
