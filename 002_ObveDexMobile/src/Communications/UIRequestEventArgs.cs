/*
 * Handler signature for UI requests carrying UIRequestEventArgs.
 */
namespace ObveDex.Mobile.Communications
{
    public delegate void UIRequestEventHandler(object sender, UIRequestEventArgs e);
}
