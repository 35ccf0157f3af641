/*
 * Callback that reports DXF import progress as an integer percentage.
 */
namespace ObveDex.Mobile.BgiManager.DXF
{
    public delegate void ImportProgressDelegate(int percent);
}
