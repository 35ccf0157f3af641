/*
 * Holds one settable Cancel flag, which is false until a handler sets it.
 */
namespace SiteMeasure
{
    public sealed class SplitViewPaneClosingEventArgs
    {
        public bool Cancel { get; set; }
    }
}
