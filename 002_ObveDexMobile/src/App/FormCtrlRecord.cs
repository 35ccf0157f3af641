namespace ObveDex.Mobile.App
{
    public class FormCtrlRecord
    {
    }
}
