/*
 * Wraps a list of context error entries so they travel as one object.
 */
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
namespace ObveDex.Mobile.DataExchange
{
    public class ErrorInfo
    {
        public List<Context.ErrorInfo> List { get; set; }
    }
}
