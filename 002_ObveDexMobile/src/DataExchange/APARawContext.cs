using System;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Context for exporting APA raw data (APARawState builds every block in one pass).
    /// </summary>
    internal class APARawContext : Context
    {
        private const int RESPONSE_TIMEOUT = 1000;

        public APARawContext()
        {
            Initialize();
        }

        /// <summary>
        /// 取り込みは無い(出力専用)
        /// </summary>
        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream) { throw new Exception("The method or operation is not implemented."); }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            ExportStates(new APARawState(), param, stream, RESPONSE_TIMEOUT);
        }
    }
}
