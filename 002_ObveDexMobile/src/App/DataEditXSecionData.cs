namespace ObveDex.Mobile.App
{
    public class DataEditXSecionData
    {
    }
}
