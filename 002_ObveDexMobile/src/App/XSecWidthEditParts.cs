namespace ObveDex.Mobile.App
{
    public class XSecWidthEditParts
    {
    }
}
