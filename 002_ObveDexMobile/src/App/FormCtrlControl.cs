namespace ObveDex.Mobile.App
{
    public class FormCtrlControl
    {
    }
}
