using System;
using System.Collections.Generic;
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
            if (param == null || stream == null)
                return;

            StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            List<string> stringLine = new List<string>();
            State state = new SIMACrossRoadResultState();
            while (state != null)
            {
                List<string> stringList;
                state = state.ExportExecute(this, param, out stringList);
                stringLine.AddRange(stringList);
                CheckCancel();
            }

            ProgressReport(10, 99);
            double start = 10;
            double delta = stringLine.Count == 0 ? 99 : (99 - start) / (double)stringLine.Count;

            switch (stream.Type)
            {
                case StreamType.File:
                    ExportFileMain(stream, stringLine, start, delta);
                    break;
                case StreamType.Serial:
                    ExportSerialMain(stream, stringLine, start, delta, RESPONSE_TIMEOUT);
                    break;
            }
        }
    }
}
