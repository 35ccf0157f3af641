namespace ObveDex.Mobile.App
{
    public class FormCtrlTargetPnt
    {
    }
}
