namespace ObveDex.Mobile.App
{
    public class XSecRoadData
    {
    }
}
