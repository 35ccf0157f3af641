namespace ObveDex.Mobile.App
{
    public class XMeasurePnts
    {
    }
}
