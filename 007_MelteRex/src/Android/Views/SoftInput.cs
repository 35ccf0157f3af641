using System;

namespace Android.Views
{
    /// <summary>
    /// Soft keyboard modes of an activity window; the state and adjust parts combine.
    /// </summary>
    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 0x03,
        AdjustResize = 0x10,
        AdjustPan = 0x20,
    }
}
