/*
 * DispatcherPriority copies the names and numbers of WPF's DispatcherPriority, -1 to 10, so values
 * convert by cast; three rotate-flip modes follow.
 */
namespace ObveDex.Mobile.Common.Wrap
{
    public enum DispatcherPriority
    {
        Invalid = -1,
        Inactive = 0,
        SystemIdle = 1,
        ApplicationIdle = 2,
        ContextIdle = 3,
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        DataBind = 8,
        Normal = 9,
        Send = 10
    }

    public enum RotateFlipType { RotateNoneFlipX, RotateNoneFlipXY, RotateNoneFlipY }
}
