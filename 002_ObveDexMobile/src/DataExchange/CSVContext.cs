/*
 * Drives CSV import and export through a chain of State objects, starting from CSVCoordState.
 * Import reads the stream line by line, hands each line to the current state and replaces the
 * state with the one it returns. DataExchangeExceptions on a line are recorded as error entries
 * instead of stopping the import. Export calls ExportExecute until a state returns null, gathers
 * all produced lines, then writes them with progress reporting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// CSVコンテキストクラス
    /// </summary>
    internal class CSVContext : Context
    {
        /// <summary>
        /// The current import state, replaced after each processed line and not reset between calls
        /// to Import.
        /// </summary>
        private State m_State
        {
            get;
            set;
        }
        /// <summary>
        /// The timeout passed to StreamReadLineToTimeout for every line after the first.
        /// </summary>
        private const int TIMEOUT = 3000;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public CSVContext()
        {
            m_State = new CSVCoordState();

            // 初期化
            Initialize();
        }

        /// <summary>
        /// インポート
        /// </summary>
        /// <param name="param">入力パラメーター</param>
        /// <param name="stream">転送データ出力先</param>
        /// <returns>インポート結果</returns>
        public override async Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            // 出力値の設定
            ImportAsyncData retData = new ImportAsyncData();

            if (param != null && stream != null)
            {
                // データサイズの保存
                FileSize = stream.FileSize;
                string stringLine = string.Empty;
                string nextStringLine = string.Empty;
                // An end-code exception, or a timeout on a serial stream, ends the import quietly.
                // retData then remains the fresh object created above, not the result ImportCVS
                // was building.
                try
                {
                    retData = await ImportCVS(param, stream, stringLine, nextStringLine);
                    stringLine = retData.StringLine;
                    nextStringLine = retData.NextStringLine;
                }
                catch (DataExchangeException dee)
                {
                    if (dee.Id != DataExchangeException.DeExceptionID.ERR_SERIAL_END_CODE) throw dee;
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

        /// <summary>
        /// CSVファイルインポート
        /// </summary>
        /// <param name="param">入力パラメーター</param>
        /// <param name="stream">転送データ出力先</param>
        /// <param name="stringLine">データ文字列</param>
        /// <param name="nextStringLine">現在実施中の処理データ文字列</param>
        private async Task<ImportAsyncData> ImportCVS(DataExchangeParam param, DataStream stream, string stringLine, string nextStringLine)
        {
            ImportAsyncData retData = new ImportAsyncData()
            {
                Result = true,
            };

            nextStringLine = Stream_ReadLine(stream);
            // An empty line ends the loop.
            while (nextStringLine != string.Empty)
            {
                try
                {
                    // データベースへ各データインポート
                    m_State = await m_State.ImportExecute(this, param, nextStringLine);
                }
                catch (DataExchangeException dee)
                {
                    // m_State still holds the state that threw, since the assignment above never
                    // completed, so that state parses the point name for the error entry.
                    string pointName = m_State.GetPointName(nextStringLine, param);
                    List<ErrorInfo> errorInfoList = retData.ErrorInfoList;
                    AddErrorInfoList(pointName, dee, ref errorInfoList);
                    retData.ErrorInfoList = errorInfoList;

                    retData.Result = false;
                }

                ImportProgressReport(stream, ref stringLine, ref nextStringLine);

                // シリアル通信で改行までデータが来た場合は終了
                if (stream.EndCode)
                {
                    // Stops after the line that carried the serial end code.
                    break;
                }

                // A new line is read only while a state remains.
                if (m_State != null)
                {
                    nextStringLine = StreamReadLineToTimeout(stream, TIMEOUT);
                }

				retData.StringLine = stringLine;
				retData.NextStringLine = nextStringLine;
			}
            return retData;
        }

        /// <summary>
        /// CSVコンテキスト データ送信
        /// </summary>
        /// <param name="param">入力パラメータ</param>
        /// <param name="stream">転送データ出力先</param>
        public override void Export(DataExchangeParam param, DataStream stream)
        {
            if ((param != null) && (stream != null))
            {
                // データ作成中
                StateMessage = App.Properties.Resources.DataExchangeMessage_ExportCreateData;


                // 進捗報告
                ProgressReport(0, 10);

                // ファイルフォーマット文字列の取得
                List<string> strList = new List<string>();
                // Each ExportExecute returns the state that produces the next part of the output,
                // and null stops the loop. CheckCancel runs between states.
                State state = new CSVCoordState();
                while (state != null)
                {
                    List<string> newStrList;
                    state = state.ExportExecute(this, param, out newStrList);
                    strList.AddRange(newStrList);

                    CheckCancel();
                }

                // 進捗報告
                ProgressReport(10, 99);

                // 進捗報告初期値
                double minProgress = 10;
                // 進捗報告１レコードごとのパーセント
                double oneRecProgress = 0;
                // The remaining 89 points of progress are split per line, so 178 lines give 0.5
                // each. With no lines the step is 99.
                if (strList.Count != 0)
                {
                    oneRecProgress = ((99 - minProgress) / strList.Count);
                }
                else
                {
                    oneRecProgress = 99;
                }

                // 指定ファイルへ出力する
                ExportFileMain(stream, strList, minProgress, oneRecProgress);
            }
        }
    }
}
