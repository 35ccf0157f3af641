namespace Android.Views
{
    /// <summary>
    /// Options menu types of the Android screens. The WPF host shows overflow menus through
    /// PopupMenuItem lists instead, so these carry no members.
    /// </summary>
    public interface IMenu { }

    public interface IMenuItem { }

    public class MenuInflater { public MenuInflater() { } }
}
