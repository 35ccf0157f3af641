using System.Collections.Generic;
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
            if (param == null || stream == null)
                return;

            StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            List<string> stringLine = new List<string>();
            // The state returns null after its single pass, so this loop normally runs once.
            State state = new APATraverseRawState();
            while (state != null)
            {
                List<string> stringList;
                state = state.ExportExecute(this, param, out stringList);
                stringLine.AddRange(stringList);
                CheckCancel();
            }

            ProgressReport(10, 99);
            double start = 10;
            // Progress from 10 to 99 is split evenly over the lines; with 100 lines each line adds
            // 0.89.
            double delta = stringLine.Count == 0 ? 99 : (99 - start) / (double)stringLine.Count;

            switch (stream.Type)
            {
                case StreamType.File:
                    ExportFileMain(stream, stringLine, start, delta);
                    break;
                case StreamType.Serial:
                    // The serial path waits up to RESPONSE_TIMEOUT for each response; the file
                    // path has no timeout.
                    ExportSerialMain(stream, stringLine, start, delta, RESPONSE_TIMEOUT);
                    break;
            }
        }
    }
}
