namespace ObveDex.Mobile.App
{
    public class XSecRoadDispData
    {
    }
}
