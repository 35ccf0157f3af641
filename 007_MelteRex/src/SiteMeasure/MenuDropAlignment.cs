/*
 * Directions a menu can open: right, the default, or left.
 */
namespace SiteMeasure
{
    public enum MenuDropAlignment
    {
        OpenToRight,
        OpenToLeft
    }
}
