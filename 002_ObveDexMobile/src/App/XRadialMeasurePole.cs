namespace ObveDex.Mobile.App
{
    public class XRadialMeasurePole
    {
    }
}
