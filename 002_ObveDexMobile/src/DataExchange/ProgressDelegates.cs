/*
 * Distinct from DBManager's same-shaped ProgressReportDelegate; instances don't convert between
 * them.
 */
namespace ObveDex.Mobile.DataExchange
{
    public delegate void ProgressReportDelegate(int percentProgress, int percentNext);

    public delegate void ProgressTimerEnableDelegate(bool enable);
}
