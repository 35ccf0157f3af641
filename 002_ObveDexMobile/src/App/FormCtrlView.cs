namespace ObveDex.Mobile.App
{
    public class FormCtrlView
    {
    }
}
