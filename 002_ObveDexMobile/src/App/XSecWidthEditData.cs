namespace ObveDex.Mobile.App
{
    public class XSecWidthEditData
    {
    }
}
