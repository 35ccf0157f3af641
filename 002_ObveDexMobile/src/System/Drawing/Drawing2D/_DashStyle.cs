/*
 * Names line dash patterns, numbered from Solid at 0 to Custom at 5.
 */
namespace System.Drawing.Drawing2D
{
    public enum _DashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom
    }
}
