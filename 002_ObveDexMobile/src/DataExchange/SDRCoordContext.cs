/*
 * Builds an SDR export from two sources: the lines of the SDR state chain and one coordinate
 * record per selected point. Both are written between a start record and an end record, with
 * progress reported from 10 to 99 percent.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObveDex.Mobile.DataExchange
{
    class SDRCoordContext : Context
    {
        private const int TIMEOUT = 3000;
        /// <summary>
        /// Framing strings: the start record comes before all data lines and the end record after
        /// them. Ctrl-Z is added only on serial streams.
        /// </summary>
        private const string CTRL_Z = "\u001A";
        private const string SDR_START_REC = "\u0002\r\n";
        private const string SDR_END_REC = "\u00030000\r\n";

        public SDRCoordContext()
        {
            m_State = new SDRCoordState();
            base.Initialize();
        }

        private State m_State { get; set; }

        public override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            return null;
        }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            if (param != null && stream != null)
            {
                List<string> allStringList = new List<string>();
                State state = new SDRCoordState();
                ProgressReport(5, 10);
                // Each pass adds the state's lines and then the full coordinate record list, so
                // the coordinate records follow each state's output.
                while (state != null)
                {
                    List<string> stringList;
                    state = state.ExportExecute(this, param, out stringList);
                    allStringList.AddRange(stringList);
                    CheckCancel();
                    SDRCoordState sdrState = new SDRCoordState();
                    sdrState.CreateCoordListString(param, out stringList);
                    allStringList.AddRange(stringList);
                    CheckCancel();
                }
                WriteStartCode(stream);
                ProgressReport(10, 99);
                double start = 10.0;
                // The per-line progress step spreads 89 percent over all lines; e.g. 178 lines
                // give 0.5 each. With no lines the step is 99.
                double progress = ((allStringList.Count != 0) ? (double)(99 - start) / (double)allStringList.Count : 99.0);
                ExportFileMain(stream, allStringList, start, progress);
                WriteEndCode(stream);
                // On serial streams the end code is written a second time, so the end record and
                // Ctrl-Z each appear twice.
                if (stream.Type == StreamType.Serial)
                {
                    WriteEndCode(stream);
                }
            }
        }

        public void WriteEndCode(DataStream stream)
        {
            stream.WriteLine(SDR_END_REC);
            if (stream.Type == StreamType.Serial)
            {
                stream.WriteLine(CTRL_Z);
            }
        }

        private void WriteStartCode(DataStream stream)
        {
            stream.WriteLine(SDR_START_REC);
        }
    }
}
