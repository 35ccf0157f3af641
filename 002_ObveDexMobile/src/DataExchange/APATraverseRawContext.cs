using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Context for exporting APA traverse raw data.
    /// </summary>
    internal class APATraverseRawContext : Context
    {
        private const int RESPONSE_TIMEOUT = 1000; //delay..

        public APATraverseRawContext()
        {
            Initialize();
        }

        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream) { throw new Exception("The method or operation is not implemented."); }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            // The state returns null after its single pass, so the export loop normally runs once.
            ExportStates(new APATraverseRawState(), param, stream, RESPONSE_TIMEOUT);
        }
    }
}
