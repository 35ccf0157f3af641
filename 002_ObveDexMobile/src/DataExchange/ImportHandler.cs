/*
 * Runs one import. The constructor picks a Context for the format and opens a read DataStream on
 * an existing file or on the serial port, and the async Import hands that stream to Context.Import
 * and returns its result. A run that ends with a ReadLine count of 0 is treated as no data.
 * DataExchangeException IDs become plain Exceptions with localized, sometimes formatted messages.
 * The one exception is a user abort, which is rethrown as DataExchangeException after the error
 * list is cleared. The stream is closed in the finally step, so each instance serves one Import,
 * and SetCancelFlag flags both the context and the stream.
 */
namespace ObveDex.Mobile.DataExchange
{
    using System;
    using System.Threading.Tasks;
    using System.Xml;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Communications;
    using Properties = ObveDex.Mobile.App.Properties;

    /// <summary>
    /// インポートのハンドラです。インポートの処理全体を統括しています。
    /// </summary>
    public class ImportHandler
    {
        #region コンストラクタ
        /// <summary>
        /// インポートハンドラオブジェクトを初期化します。
        /// </summary>
        /// <param name="streamType">USB接続かどうか。</param>
        /// <param name="path">インポートファイルパス。</param>
        /// <param name="format">インポートフォーマット。</param>
        /// <param name="commObject">通信オブジェクト。</param>
        public ImportHandler(StreamType streamType, string path, ImportFormat format, BaseSerialPort commObject, string zmodemPortName)
        {
            // The format is kept so Import can copy it into param for the context.
            this.ImportFormat = format;

            this.InitializeContext(format);
            this.InitializeStream(streamType, path, format, commObject);
        }
        #endregion

        #region 展開時共通処理。

        /// <summary>
        /// インポートフォーマットを取得・設定します。
        /// </summary>
        private ImportFormat ImportFormat { get; set; }

        /// <summary>
        /// インポート用フォーマットに応じて、コンテクストを初期化します。
        /// </summary>
        /// <param name="format">インポートフォーマット。</param>
        private void InitializeContext(ImportFormat format)
        {
            // Only five formats get a context, with both CSV variants sharing CSVContext. Every
            // other value leaves Context null, and Import then fails with the import-failed
            // message.
            switch (format)
            {
                case ImportFormat.CSV_Coord:
                case ImportFormat.CSV_CoordGNSSControl:
                    this.Context = new CSVContext();
                    break;
                case ImportFormat.SIMA_Coord:
                    this.Context = new SIMACoordContext();
                    break;
                case ImportFormat.SIMA_Road:
                    this.Context = new SIMARoadContext();
                    break;
                case ImportFormat.APA_Coord:
                    this.Context = new APACoordContext();
                    break;
                case ImportFormat.GTFormControl:
                case ImportFormat.RXL_Road:
                    break;
            }
        }

        #region インポートストリーム初期化関数
        /// <summary>
        /// インポートストリーム処理を行います。
        /// </summary>
        /// <param name="streamType">ストリームタイプ。</param>
        /// <param name="path">インポートパス。</param>
        /// <param name="format">インポートフォーマット。</param>
        /// <param name="commObject">インポート用コミュニケーションポート。</param>
        private void InitializeStream(StreamType streamType, string path, ImportFormat format, BaseSerialPort commObject)
        {
            try
            {
                // FileMode.Open with read access needs an existing file; a missing file throws and
                // is reported below as an import failure.
                this.Stream = new DataStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, streamType, commObject);

                // Every assignment in this block sets XonXoff to false, so imports never send XON
                // or XOFF. Only a null commObject skips the assignment, and the default is false
                // anyway.
                if (this.Stream != null && this.Stream.Type != StreamType.File)
                {
                    // シリアルか、zmodemファイルリモートファイル転送
                    if (this.Stream.Type == StreamType.RemoteFile)
                    {
                        // zmodemならでんぱっちんつない
                        this.Stream.XonXoff = false;
                    }
                    else if (format == ImportFormat.Bellerio_Raw)
                    {
                        this.Stream.XonXoff = false;
                    }
                    else
                    {
                        // USBならでんぱっちんつない
                        if (commObject != null)
                        {
                            this.Stream.XonXoff = false;
                        }
                    }
                }
            }
            catch
            {
                // The original exception is replaced. Serial and RemoteFile report a connection
                // problem, and other types report a general import failure.
                if (streamType == StreamType.Serial || streamType == StreamType.RemoteFile)
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_SerialImportConnection);
                }
                else
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_ImportFaild);
                }
            }
        }
        #endregion

        #endregion

        #region データ交換実行処理
        /// <summary>
        /// インポートコンテキストオブジェクト。
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// ファイルのストリームオブジェクト。
        /// </summary>
        private DataStream Stream { get; set; }

        /// <summary>
        /// インポートリードします。
        /// </summary>
        /// <param name="param">データ交換パラメータ。</param>
        /// <param name="progressReportCallback">進捗報告コールバック</param>
        /// <returns>インポート結果</returns>
        public async Task<Context.ImportAsyncData> Import(DataExchangeParam param, ProgressReportDelegate progressReportCallback, ProgressTimerEnableDelegate timerEnableCallback)
        {
            Context.ImportAsyncData retData = new Context.ImportAsyncData();

            try
            {
                if (this.Stream.Type == StreamType.Serial || this.Stream.Type == StreamType.RemoteFile)
                {
                    // Serial and remote imports always overwrite existing data, whatever the
                    // user's setting.
                    param.Settings.OverWriteAll = true;                    // 仕様によって一括上書き

                    if (Stream.Type == StreamType.Serial)
                    {
                        // Bytes already waiting in the port are dropped, so only data sent after
                        // this point is parsed.
                        Stream.CommObject.DiscardInBuffer();
                    }
                }

                param.ImportFormat = this.ImportFormat;

                // Formats without a context fail here, before anything is read.
                if (this.Context == null)
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_ImportFaild);
                }

                this.Context.ProgressReportCallback = progressReportCallback;
                this.Context.TimerEnableCallback = timerEnableCallback;

                //インポートデータ
                retData = await this.Context.Import(param, this.Stream);

                // 読込ないが0だった場合
                if (this.Context.ReadLine == 0)
                {
                    // This ERR_NODATA is caught by the handler just below and becomes the no-data
                    // message.
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
                }
            }
            catch (DataExchangeException exception)
            {
                // The list is passed by ref so the abort case can clear it. The module always
                // throws, so reaching it ends Import with an exception.
                var errorInfoList = retData.ErrorInfoList;
                this.DataExchangeExceptionModule(param, exception, ref errorInfoList);
                retData.ErrorInfoList = errorInfoList;
            }
            catch (XmlException exception)
            {
                // XML parse errors are rethrown as plain Exceptions carrying the parser's message.
                throw new Exception(exception.Message);
            }
            catch (Exception exception)
            {
                // Other exceptions, including the missing-context one above, go on to the caller.
                throw exception;
            }
            finally
            {
                // This runs on every path, including after the rethrows above, so the stream is
                // always closed.
                this.FinallyModule();
            }

            return retData;
        }

        #region 異常処理例外群

        /// <summary>
        /// データ交換器エラー時の処理。
        /// </summary>
        /// <param name="param">エラーの原因となるデータ交換パラメータ。</param>
        /// <param name="exception">データ交換例外。</param>
        /// <param name="errorInfoList">エラー情報リスト。</param>
        private void DataExchangeExceptionModule(DataExchangeParam param, DataExchangeException exception, ref System.Collections.Generic.List<Context.ErrorInfo> errorInfoList)
        {
            if (exception.Id == DataExchangeException.DeExceptionID.ERR_USERABORT)
            {
                // On an abort the collected errors are dropped, so the caller gets only the
                // cancellation.
                errorInfoList.Clear();
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_USERABORT);
            }

            // ストリームの解放などはfinallyで行う
            string exceptionMessage = null;

            // ここから上は例外のIDに応じて、ポップアップで出すメッセージを変える
            switch (exception.Id)
            {
                case DataExchangeException.DeExceptionID.ERR_FORMAT:
                    // The reported line is one past Context.ReadLine; for example, with ReadLine
                    // at 4 the message shows 5.
                    exceptionMessage = String.Format(Properties.Resources.DataExchangeMessage_Format, this.Context.ReadLine + 1);
                    break;
                case DataExchangeException.DeExceptionID.ERR_OVERRANGE:
                    // The limits are ±9999999.999 in the base distance unit. They are converted
                    // for display when the unit is IFeet or UFeet and shown unchanged for any
                    // other unit.
                    Distance rangeMin = (Distance)(-9999999.999);
                    Distance rangeMax = (Distance)9999999.999;
                    double min;
                    double max;

                    switch (ConstantData.DistanceUnit)
                    {
                        case DistanceUnit.IFeet:
                            min = rangeMin.ToIFeet();
                            max = rangeMax.ToIFeet();
                            break;
                        case DistanceUnit.UFeet:
                            min = rangeMin.ToUFeet();
                            max = rangeMax.ToUFeet();
                            break;
                        default:
                            min = (double)rangeMin;
                            max = (double)rangeMax;
                            break;
                    }

                    // The message takes the minimum, the maximum and the line stored in the
                    // exception.
                    exceptionMessage = String.Format(Properties.Resources.DataExchangeMessage_RangeOver, min, max, exception.ErrLine);
                    break;
                case DataExchangeException.DeExceptionID.ERR_NODATA:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_ImportNoData;
                    break;
                case DataExchangeException.DeExceptionID.ERR_ROADDATAEXIST:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_RoadDataExist;
                    break;
                case DataExchangeException.DeExceptionID.ERR_PTNAMELENGTH_OVER:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_PTNameLengthOver;
                    break;
                case DataExchangeException.DeExceptionID.ERR_CODELENGTH_OVER:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_CodeLengthOver;
                    break;
                case DataExchangeException.DeExceptionID.ERR_SERIAL_IMPORTCOMMECTION:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_SerialImportConnection;
                    break;
                case DataExchangeException.DeExceptionID.ERR_SERIAL_IMPORTTIMEOUT:
                    // The timeout message shows the line stored in the exception.
                    exceptionMessage = String.Format(Properties.Resources.DataExchangeMessage_SerialImportTimeout, exception.ErrLine);
                    break;
                default:
                    exceptionMessage = exception.Message;
                    break;
            }

            // If the chosen text is null, the format message is used instead.
            if (exceptionMessage == null)
            {
                exceptionMessage = Properties.Resources.DataExchangeMessage_Format;
            }

            throw new Exception(exceptionMessage);
        }
        #endregion

        /// <summary>
        /// ファイナリー処理モジュール。
        /// </summary>
        private void FinallyModule()
        {
            if (this.Stream != null)
            {
                if (this.Stream.Type == StreamType.Serial)
                {
                    // For serial imports, bytes still unread in the port are discarded before the
                    // stream detaches from it.
                    this.Stream.CommObject.DiscardInBuffer();
                }

                // 開いているストリームを閉じる
                this.Stream.Close();
                // With Stream null, a later SetCancelFlag on this instance skips the closed
                // stream.
                this.Stream = null;
            }
        }
        #endregion

        #region キャンセル処理
        /// <summary>
        /// 処理停止要求。
        /// </summary>
        public void SetCancelFlag()
        {
            // Either object may be null: Context for formats that have none, and Stream after
            // Import has finished.
            if (this.Context != null)
            {
                this.Context.Cancel = true;
            }

            if (this.Stream != null)
            {
                this.Stream.Cancel = true;
            }
        }
        #endregion
    }
}
