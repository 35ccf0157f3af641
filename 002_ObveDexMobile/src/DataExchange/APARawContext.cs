using System;
using System.Collections.Generic;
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
            if (param == null || stream == null)
                return;

            StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            List<string> stringLine = new List<string>();
            State state = new APARawState();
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
