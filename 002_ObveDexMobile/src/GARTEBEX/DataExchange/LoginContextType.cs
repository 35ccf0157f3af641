/*
 * Lists login context kinds as fixed integer values.
 */
namespace GARTEBEX.DataExchange
{
    public enum LoginContextType
    {
        TCC = 0,
        TC = 1,
        /// <summary>
        /// None is 2, so an unset default value reads as TCC.
        /// </summary>
        None = 2
    }
}
