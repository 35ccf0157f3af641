namespace ObveDex.Mobile.App
{
    public class XSecAllData
    {
    }
}
