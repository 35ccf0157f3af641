namespace ObveDex.Mobile.App
{
    public class PoleMapData
    {
    }
}
