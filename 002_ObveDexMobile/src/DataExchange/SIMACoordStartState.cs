/*
 * Opens the SIMA coordinate chain. Export writes the G00 job header with the job name, the Z00 and
 * Z01 records and the A00 marker, then hands over to the coordinate state.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.DataExchange
{
    class SIMACoordStartState : State
    {
        public SIMACoordStartState()
        {
            Type = StateType.SIMA_COORD_START;
        }

        public async override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            if (context != null && param != null)
            {
                // A00 may appear anywhere in the line, but A01 only at its start. An A01 line is
                // passed straight to a new coordinate state so that first point is stored. An A00
                // line only switches state, and any other line, such as a G00 or Z00 header,
                // leaves this state current.
                Regex regex = new Regex("(?:\\s*(?<kind>A00)\\s*)|^(?:\\s*(?<kind>A01)\\s*,(?<no>[^,]*),(?<name>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*))");
                Match match = regex.Match(strLine);
                if (match.Success)
                {
                    if (match.Groups["kind"].Value == "A01")
                    {
                        return await new SIMACoordState().ImportExecute(context, param, strLine);
                    }
                    return new SIMACoordState();
                }
                return this;
            }
            throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
        }

        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            if (context != null && param != null)
            {
                string jobName = string.Format("G00,04,{0:s}", param.Job.JobName);
                
                stringList.Add(AddCRLF(jobName));
                stringList.Add(AddCRLF("Z00,/座標/"));
                stringList.Add(AddCRLF("Z01,"));
                stringList.Add(AddCRLF("A00"));
                return new SIMACoordState();
            }
            return null;
        }
    }
}
