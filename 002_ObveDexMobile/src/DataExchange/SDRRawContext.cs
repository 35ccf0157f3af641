/*
 * Builds SDR raw output by running SDRRawState until it returns null, which SDRRawState does after
 * its single pass. It collects all records first, then writes the start record, the records and
 * the SDR end code to the stream.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// Export-only context for SDR raw data; Import returns null.
    /// </summary>
    class SDRRawContext : Context
    {
        private const string SDR_START_REC = "\u0002\r\n";

        public SDRRawContext()
        {
            base.Initialize();
        }

        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            return null;
        }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            // With a null param or stream, nothing is written and no error is raised.
            if (param != null && stream != null)
            {
                StateMessage = ObveDex.Mobile.App.Properties.Resources.DataExchangeMessage_ExportCreateData;
                List<string> allStringList = new List<string>();
                State state = new SDRRawState();
                ProgressReport(5, 10);
                while (state != null)
                {
                    List<string> stringList;
                    state = state.ExportExecute(this, param, out stringList);
                    allStringList.AddRange(stringList);
                    CheckCancel();
                }
                // The start record goes out once, before any data record.
                stream.WriteLine(SDR_START_REC);
                ProgressReport(10, 99);
                double start = 10.0;
                // Progress runs from 10 to 99 across the records; for example, 178 lines advance
                // (99 - 10) / 178 = 0.5 per line, and an empty list uses 99.
                double progress = ((allStringList.Count != 0) ? (double)(99 - start) / (double)allStringList.Count : 99.0);
                ExportFileMain(stream, allStringList, start, progress);
                // SDRCoordContextと同じ終了レコード(シリアルはCtrl-Z付き)
                new SDRCoordContext().WriteEndCode(stream);
            }
        }
    }
}
