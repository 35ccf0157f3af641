namespace ObveDex.Mobile.App
{
    public class FormCtrlTarget
    {
    }
}
