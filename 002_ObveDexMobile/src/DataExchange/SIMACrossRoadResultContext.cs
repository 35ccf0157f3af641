/*
 * Export-only context for SIMA road cross-section results. Its constructor initializes the base
 * Context, and Import always throws. Export passes a new SIMACrossRoadResultState to the base
 * ExportStates, with a response timeout of 1000.
 */
using System;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA横断(道路横断観測)結果の出力コンテキスト
    /// </summary>
    internal class SIMACrossRoadResultContext : Context
    {
        private const int RESPONSE_TIMEOUT = 1000;

        public SIMACrossRoadResultContext()
        {
            Initialize();
        }

        /// <summary>
        /// 取り込みは無い(出力専用)
        /// </summary>
        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream) { throw new Exception("The method or operation is not implemented."); }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            ExportStates(new SIMACrossRoadResultState(), param, stream, RESPONSE_TIMEOUT);
        }
    }
}
