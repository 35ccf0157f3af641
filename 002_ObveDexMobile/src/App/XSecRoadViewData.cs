namespace ObveDex.Mobile.App
{
    public class XSecRoadViewData
    {
    }
}
