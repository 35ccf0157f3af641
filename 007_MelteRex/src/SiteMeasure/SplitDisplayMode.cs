/*
 * Split view display modes, and left or right pane placement.
 */
namespace SiteMeasure
{
    public enum SplitViewDisplayMode
    {
        Overlay,
        Inline,
        CompactOverlay,
        CompactInline
    }

    public enum SplitViewPanePlacement
    {
        Left,
        Right
    }
}
