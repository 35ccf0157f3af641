namespace ObveDex.Mobile.App
{
    public class XSecWidthData
    {
    }
}
