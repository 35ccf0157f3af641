/*
 * Runs one export. The constructor picks a format-specific Context and opens a write DataStream on
 * a new file or on the serial port, and Export hands that stream to Context.Export. A failure
 * becomes an Exception with a localized message, after any half-written file is removed, while a
 * user abort is passed on as a DataExchangeException. The finally step closes the stream and drops
 * it, so each instance serves one Export call. SetCancelFlag flags both the context and the
 * stream, which also wakes a blocked serial read.
 */
namespace ObveDex.Mobile.DataExchange
{
    using System;
    using System.IO;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Communications;
    using Properties = ObveDex.Mobile.App.Properties;

    /// <summary>
    /// エクスポートの処理を統括するハンドラ。
    /// </summary>
    internal class ExportHandler
    {
        #region コンストラクタ
        /// <summary>
        /// エクスポートハンドラオブジェクトを初期化します。
        /// </summary>
        /// <param name="streamType">シリアル通信かどうか。</param>
        /// <param name="path">ファイルを書き出す場合のパス。</param>
        /// <param name="format">書き出しフォーマット。</param>
        /// <param name="commObject">通信オブジェクト。</param>
        public ExportHandler(StreamType streamType, string path, ExportFormat format, BaseSerialPort commObject)
        {
            // The format is kept so Export can copy it into the parameters the context reads.
            this.ExportFormat = format;

            // The context is chosen before the stream is opened. If opening the stream throws, the
            // constructor fails and the context goes with the object.
            this.InitializeContext(format);
            this.InitializeStream(streamType, path, format, commObject);
        }
        #endregion

        #region フォーマットタイプごとのコンテクスト初期化

        /// <summary>
        /// エクスポートフォーマットの種別を取得・設定します。
        /// </summary>
        private ExportFormat ExportFormat { get; set; }

        /// <summary>
        /// エクスポート用フォーマットに応じてコンテクストを初期化します。
        /// </summary>
        /// <param name="format">エクスポートフォーマット。</param>
        private void InitializeContext(ExportFormat format)
        {
            // Formats that share a case reuse one context class; for example, CSV_Coord and
            // CSV_CrossRoadCoord both get CSVContext. The four formats in the last case, and any
            // value not listed, leave Context null.
            switch (format)
            {
                case ExportFormat.CSV_Coord:
                case ExportFormat.CSV_CrossRoadCoord:
                    this.Context = new CSVContext();
                    break;
                case ExportFormat.Bellerio_Raw:
                    this.Context = new BellerioRawContext();
                    break;
                case ExportFormat.APA_Coord:
                    this.Context = new APACoordContext();
                    break;
                case ExportFormat.SIMA_Coord:
                case ExportFormat.SIMA_CoordXSecMeasure:
                    this.Context = new SIMACoordContext();
                    break;
                case ExportFormat.SIMA_Road:
                    this.Context = new SIMARoadContext();
                    break;
                case ExportFormat.SIMA_CrossRaw:
                    this.Context = new SIMACrossRawContext();
                    break;
                case ExportFormat.SIMA_CrossResult:
                    this.Context = new SIMACrossResultContext();
                    break;
                case ExportFormat.SIMA_CrossRoadResult:
                    this.Context = new SIMACrossRoadResultContext();
                    break;
                case ExportFormat.SIMA_CrossRoadCoord:
                    this.Context = new SIMACrossRoadCoordContext();
                    break;
                case ExportFormat.APA_Raw:
                    this.Context = new APARawContext();
                    break;
                case ExportFormat.APA_Tsuikai:
                    this.Context = new APATraverseRawContext();
                    break;
                case ExportFormat.SDR2x_Coord:
                case ExportFormat.SDR33_Coord:
                    this.Context = new SDRCoordContext();
                    break;
                case ExportFormat.SDR2x_Raw:
                case ExportFormat.SDR33_Raw:
                    this.Context = new SDRRawContext();
                    break;
                case ExportFormat.CSV_Surface:
                    this.Context = new CSVSurface();
                    break;
                case ExportFormat.XSections:
                case ExportFormat.IntermediatePoint:
                case ExportFormat.Log_HTML:
                case ExportFormat.RXL_Road:
                    break;
            }
        }
        #endregion
    
        #region ストリーム初期化
        /// <summary>
        /// ファイル出力か、シリアル出力かに応じて、必要な初期化を行います。
        /// </summary>
        /// <param name="streamType">ストリームタイプ。</param>
        /// <param name="path">ファイルパス。</param>
        /// <param name="format">エクスポートフォーマット。</param>
        /// <param name="commObject">通信オブジェクト。</param>
        private void InitializeStream(StreamType streamType, string path, ExportFormat format, BaseSerialPort commObject)
        {
            try
            {
                // 横断管理ファイルはレイアウトファイルを作成するだけ
                if (format == ExportFormat.XSections || format == ExportFormat.IntermediatePoint)
                {
                    // These two formats return before any DataStream is made, so Stream stays null
                    // and nothing is opened.
                    return;
                }

                // FileMode.Create makes a new file or truncates an existing one.
                this.Stream = new DataStream(path, FileMode.Create, FileAccess.Write, streamType, commObject);

                // シリアルなら、でんぱっちんを切ります。
                if (this.Stream != null
                    && this.Stream.Type == StreamType.Serial)
                {
                    this.SetSerialXonXoff(format, commObject);
                }
            }
            catch
            {
                // Whatever failed, the original exception is replaced by one whose resource
                // message depends only on the stream type.
                if (streamType == StreamType.Serial)
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_SerialExportCommection);
                }
                else
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_ExportFaild);
                }
            }
        }

        /// <summary>
        /// シリアル出力に応じて、でんぱっちんを切ったり繋げたりします。
        /// </summary>
        /// <param name="format">エクスポートフォーマット。</param>
        /// <param name="commObject">通信オブジェクト。</param>
        private void SetSerialXonXoff(ExportFormat format, BaseSerialPort commObject)
        {
            if (commObject != null)
            {
                // Every case sets XonXoff to false, so exports never send XON or XOFF. With a null
                // commObject the property keeps its default of false.
                switch (format)
                {
                    case ExportFormat.CSV_Coord:
                    case ExportFormat.Bellerio_Raw:
                        if (this.Stream != null)
                        {
                            this.Stream.XonXoff = false;
                        }
                        break;
                    default:
                        if (this.Stream != null)
                        {
                            this.Stream.XonXoff = false;
                        }
                        break;
                }
            }
        }
        #endregion

        #region エクスポート処理
        /// <summary>
        /// エクスポートオブジェクト。
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// ストリームオブジェクトを取得・設定します。
        /// </summary>
        private DataStream Stream { get; set; }

        /// <summary>
        /// エクスポートします。
        /// </summary>
        /// <param name="param">エクスポートパラメータ。</param>
        /// <param name="progressCallback">進捗報告コールバック</param>
        public void Export(DataExchangeParam param, ProgressReportDelegate progressCallback, ProgressTimerEnableDelegate timerEnableCallback)
        {
            try
            {
                // Unsent bytes still pending in the port are discarded before writing starts.
                if (this.Stream != null && this.Stream.Type == StreamType.Serial)
                {
                    this.Stream.CommObject.DiscardOutBuffer();
                }

                this.Context.ProgressReportCallback = progressCallback;
                this.Context.TimerEnableCallback = timerEnableCallback;
                // The handler's format is copied into param so the context sees the format this
                // handler was built for.
                param.ExportFormat = ExportFormat;

                // ファイル出力もしくはシリアル出力
                this.Context.Export(param, this.Stream);
            }
            catch (DataExchangeException exception)
            {
                // DataExchangeException is caught first so its Id can choose the message; any
                // other exception goes to OtherExceptionModule.
                this.DataExchangeExceptionModule(param, exception);
            }
            catch (Exception)
            {
                OtherExceptionModule(param);
            }
            finally
            {
                // This runs after the error modules too, so the stream is closed even when they
                // throw.
                FinallyModule();
            }
        }

        #region 異常系モジュール処理
        /// <summary>
        /// データ交換器エラー発生時の処理。
        /// </summary>
        /// <param name="param">エクスポートパラメータ。</param>
        /// <param name="exception">発生した例外。</param>
        private void DataExchangeExceptionModule(DataExchangeParam param, DataExchangeException exception)
        {
            if (this.Stream != null)
            {
                // Only file exports clean up here, because a serial export leaves no file behind.
                if (this.Stream.Type == StreamType.File)
                {
                    // ゴミファイルがあったら削除しとく
                    if (File.Exists(param.FilePath))
                    {
                        // Closing first releases the handle opened with FileMode.Create so that
                        // File.Delete can remove the file; FinallyModule closes the stream again
                        // afterwards.
                        this.Stream.Close();

                        File.Delete(param.FilePath);
                    }
                }
            }

            // A user abort is rethrown as a DataExchangeException with the same Id so the caller
            // can tell cancellation from failure. Every other case becomes a plain Exception
            // below.
            if (exception.Id == DataExchangeException.DeExceptionID.ERR_USERABORT)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_USERABORT);
            }

            string exceptionMessage = string.Empty;

            // ここから上は例外のIDをみて出力するメッセージを変える
            switch (exception.Id)
            {
                case DataExchangeException.DeExceptionID.ERR_NODATA:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_ExportNoData;
                    break;
                case DataExchangeException.DeExceptionID.ERR_SERIAL_EXPORTTIMEOUT:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_SerialExportTimeout;
                    break;
                case DataExchangeException.DeExceptionID.ERR_SERIAL_EXPORTCOMMECTION:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_SerialExportCommection;
                    break;
                case DataExchangeException.DeExceptionID.RXL_ERR_PointName:
                    exceptionMessage = Properties.Resources.DataExchangeMessage_ExportInvalidString;
                    break;
                default:
                    // An Id with no mapping falls back to the exception's own message.
                    exceptionMessage = exception.Message;
                    break;
            }

            throw new Exception(exceptionMessage);
        }

        /// <summary>
        /// それ以外のエラー発生時の処理。
        /// </summary>
        /// <param name="param">エクスポートパラメータ。</param>
        private void OtherExceptionModule(DataExchangeParam param)
        {
            // With a stream present this method always throws. A file export removes its partial
            // file and reports a write failure, and a serial export reports a connection failure.
            if (this.Stream != null)
            {
                if (this.Stream.Type == StreamType.File)
                {
                    if (File.Exists(param.FilePath))
                    {
                        // 中断時は、作成途中のファイルを削除する
                        try
                        {
                            // Errors from Close are ignored, and the finally block still tries the
                            // delete.
                            this.Stream.Close();
                        }
                        catch
                        {
                            // 閉じる動作は全て無視する。
                        }
                        finally
                        {
                            File.Delete(param.FilePath);
                        }
                    }
                    throw new Exception(Properties.Resources.DataExchangeMessage_ExportFaild);
                }
                else
                {
                    throw new Exception(Properties.Resources.DataExchangeMessage_SerialExportCommection);
                }
            }

            // 横断管理ファイルへのエクスポートで、レイアウトファイルを作る前に例外が発生！！
            if (Path.GetExtension(param.FilePath).ToLower() == ".xml")
            {
                if (File.Exists(param.FilePath))
                {
                    File.Delete(param.FilePath);
                }

                throw new Exception(Properties.Resources.DataExchangeMessage_ExportFaild);
            }
        }

        /// <summary>
        /// ファイナリー処理モジュール。
        /// </summary>
        private void FinallyModule()
        {
            if (this.Stream != null)
            {
                this.Stream.Close();
                // With Stream null, a later SetCancelFlag on this instance no longer reaches the
                // closed stream.
                this.Stream = null;
            }
        }
        #endregion
        #endregion

        #region キャンセル処理
        /// <summary>
        /// 処理停止要求。
        /// </summary>
        public void SetCancelFlag()
        {
            // Either object may be null: Context for formats that have none, and Stream for
            // XSections and IntermediatePoint or after Export has finished.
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
