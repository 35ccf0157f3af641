/*
 * Overlay settings Auto, On and Off, with Auto as zero.
 */
namespace SiteMeasure
{
    public enum LightDismissOverlayMode
    {
        Auto,
        On,
        Off
    }
}
