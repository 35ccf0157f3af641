/*
 * Drives SIMA coordinate import and export through a chain of states. Import reads lines one at a
 * time, checks that each starts with a known SIMA record code, and hands it to the current state,
 * which returns the state for the next line. Per-line errors are collected with their point names
 * instead of stopping the import. Export runs the start, coordinate and end states in turn,
 * gathers their lines and writes them with progress reporting. The current import state lives on
 * the instance, starts at the start state, and is not reset between Import calls.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.DataExchange
{
    class SIMACoordContext : Context
    {
        #region CONST
        private const int TIMEOUT = 3000; // タイムアウト
        #endregion

        public SIMACoordContext()
        {
            m_State = new SIMACoordStartState();
            base.Initialize();
        }

        private State m_State { get; set; }

        /// <summary>
        /// データを取り込みます。
        /// </summary>
        /// <param name="param">データ交換パラメータ</param>
        /// <param name="stream">データストリーム</param>
        public async override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            ImportAsyncData retData = new ImportAsyncData();
            if (param != null && stream != null)
            {
                FileSize = stream.FileSize;
                string stringLine = string.Empty;
                string nextStringLine = string.Empty;
                // Only a serial end-code exception, or a timeout on a serial stream, counts as a
                // normal finish. In those cases the freshly created retData is returned, not
                // ImportSIMA's result.
                try
                {
                    retData = await ImportSIMA(param, stream, stringLine, nextStringLine);
                    stringLine = retData.StringLine;
                    nextStringLine = retData.NextStringLine;
                }
                catch (DataExchangeException de)
                {
                    if (de.Id != DataExchangeException.DeExceptionID.ERR_SERIAL_END_CODE)
                    {
                        throw de;
                    }
                }
                catch (TimeoutException te)
                {
                    if (stream.Type != StreamType.Serial)
                    {
                        throw te;
                    }
                }
            }
            return retData;
        }

        private async Task<ImportAsyncData> ImportSIMA(DataExchangeParam param, DataStream stream, string stringLine, string nextStringLine)
        {
            // Result starts true and is cleared by the first rejected line.
            ImportAsyncData retData = new ImportAsyncData { Result = true };
            nextStringLine = Stream_ReadLine(stream);
            // An empty line ends the import.
            while (nextStringLine != string.Empty)
            {
                // Each line must start with one of the listed record codes followed by a comma.
                // Any other line aborts the whole import with ERR_FORMAT instead of being recorded
                // as a line error.
                Regex regex = new Regex("^\\s*((A0[01])|(A99)|(B0[1-4])|(C0[0-4])|(C99)|(D00)|(D99)|(E0[0-3])|(E99)|(F0[03])|(F99)|(H0[01])|(H99)|(I0[0-2])|(I99)|(J0[0-8])|(J99)|(L0[0-9])|(L1[0-6])|(L19)|(L99)|(G00)|(G99)|(Z0[01]))\\s*,");
                Match match = regex.Match(nextStringLine);
                if (match.Success)
                {
                    try
                    {
                        m_State = await m_State.ImportExecute(this, param, nextStringLine);
                    }
                    catch (DataExchangeException de)
                    {
                        // m_State keeps its previous value here, so the state that rejected the
                        // line names it, and the next line goes to that same state.
                        string pt = m_State.GetPointName(nextStringLine, param);
                        List<ErrorInfo> errorInfoList = retData.ErrorInfoList;
                        AddErrorInfoList(pt, de, ref errorInfoList);
                        retData.ErrorInfoList = errorInfoList;
                        retData.Result = false;
                    }
                }
                else
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                }
                ImportProgressReport(stream, ref stringLine, ref nextStringLine);
                if (stream.EndCode == true)
                {
                    // The serial end code finishes the import normally.
                    break;
                }
                // When the state is null no new line is read here; the loop continues with
                // whatever ImportProgressReport left in nextStringLine.
                if (m_State != null)
                {
                    nextStringLine = StreamReadLineToTimeout(stream, TIMEOUT);
                }
                retData.StringLine = stringLine;
                retData.NextStringLine = nextStringLine;
            }
            return retData;
        }

        public override void Export(DataExchangeParam param, DataStream stream)
        {
            if (param != null && stream != null)
            {
                StateMessage = Resources.DataExchangeMessage_ExportCreateData;
                ProgressReport(0, 10);
                List<string> allStringList = new List<string>();
                // The states chain from start to coordinates to end; each ExportExecute returns
                // the next state, and the end state returns null.
                State state = new SIMACoordStartState();
                while (state != null)
                {
                    List<string> stringList;
                    state = state.ExportExecute(this, param, out stringList);
                    allStringList.AddRange(stringList);
                    CheckCancel();
                }
                ProgressReport(10, 99);
                double start = 10.0;
                // Spreads 89 percent of the progress bar over all lines; e.g. 89 lines give 1
                // percent each.
                double progress = allStringList.Count != 0 ? (double)(99 - start) / (double)allStringList.Count : 99.0;
                ExportFileMain(stream, allStringList, start, progress);
                if (stream.Type == StreamType.Serial)
                {
                    WriteEndCode(stream);
                }
            }
        }
    }
}
