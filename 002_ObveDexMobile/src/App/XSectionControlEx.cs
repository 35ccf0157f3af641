namespace ObveDex.Mobile.App
{
    public class XSectionControlEx
    {
    }
}
