namespace ObveDex.Mobile.App
{
    public class XSecWidthCalc
    {
    }
}
