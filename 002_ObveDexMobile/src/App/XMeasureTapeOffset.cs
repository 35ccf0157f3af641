namespace ObveDex.Mobile.App
{
    public class XMeasureTapeOffset
    {
    }
}
