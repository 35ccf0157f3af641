namespace ObveDex.Mobile.App
{
    public class XRadialMeasureControl
    {
    }
}
