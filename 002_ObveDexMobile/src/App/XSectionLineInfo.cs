namespace ObveDex.Mobile.App
{
    public class XSectionLineInfo
    {
    }
}
