namespace ObveDex.Mobile.App
{
    public class XSecWidthManageData
    {
    }
}
