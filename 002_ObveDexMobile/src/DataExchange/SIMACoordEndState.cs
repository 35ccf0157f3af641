/*
 * Ends the SIMA coordinate chain. On import it ignores the line and stays current. On export it
 * writes the closing A99 and G99 records and returns null, so the export loop stops.
 */
using ObveDex.Mobile.App;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    class SIMACoordEndState : State
    {
        public SIMACoordEndState()
        {
            Type = StateType.SIMA_COORD_END;
        }

        public async override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            await Task.Delay(1);
            return this;
        }

        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            if (context != null && param != null)
            {
                stringList.Add(AddCRLF("A99"));
                stringList.Add(AddCRLF("G99"));
                return null;
            }
            return null;
        }
    }
}
