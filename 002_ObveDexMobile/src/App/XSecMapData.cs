namespace ObveDex.Mobile.App
{
    public class XSecMapData
    {
    }
}
