/*
 * Message callback returns Task<bool> for a MessageType; progress callback takes two percentages.
 */
namespace ObveDex.Mobile.DBManager
{
    public delegate System.Threading.Tasks.Task<bool> MessageDelegate(MessageType type);

    public delegate void ProgressReportDelegate(int percentProgress, int percentNext);
}
