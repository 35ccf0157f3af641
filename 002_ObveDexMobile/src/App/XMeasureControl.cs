namespace ObveDex.Mobile.App
{
    public class XMeasureControl
    {
    }
}
