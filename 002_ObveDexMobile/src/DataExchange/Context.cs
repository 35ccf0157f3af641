/*
 * Base class for data exchange transports. It holds the counters, progress, cancel flag and error
 * list that State steps share during one import or export. Export runs a chain of State objects
 * until one returns null, then writes the collected lines to a file, or over serial line by line
 * with an ACK or NCK wait and a closing CTRL+Z. Import helpers read lines, count them, turn read
 * size into progress, and collect tolerable point errors. ProgressReport checks Cancel first, so
 * every progress update is a point where a user abort can be raised.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using System.Threading.Tasks;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
    public abstract class Context
    {
        #region 定数

        //	データ交信に使用するコード
        private const char ACK_CODE = '\x06'; //ACK
        /// <summary>
        /// These are ASCII control characters: 0x06 is ACK, 0x15 is NAK (named NCK here), and 0x1A
        /// is SUB, the Ctrl+Z end-of-data marker sent on the serial line.
        /// </summary>
        private const char NCK_CODE = '\x15'; //NCK
        private const char CTRLZ_CODE = '\x1a'; //CTRL+Z
        /// <summary>
        /// This is the number of attempts allowed per line in ExportSerialMain; an NCK reply and a
        /// timeout each use one attempt.
        /// </summary>
        protected const int MAX_RETRY_COUNT = 60;       //リトライ回数

        #endregion to

        #region メンバ変数

        /// <summary>
        /// Backing fields for ReadLine and WriteLine; setting either property through its setter
        /// also rewrites StateMessage with the new count.
        /// </summary>
        private int m_readLine;
        private int m_writeLine;

        #endregion メンバ変数

        #region 抽象メソッド

        /// <summary>
        /// データ取り込み
        /// </summary>
        /// <param name="param"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public abstract Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream);

        /// <summary>
        /// データ出力
        /// </summary>
        /// <param name="param"></param>
        /// <param name="stream"></param>
        public abstract void Export(DataExchangeParam param, DataStream stream);

        #endregion 抽象メソッド

        #region プロパティ

        /// <summary>
        /// データ取込行数Getter/Setter
        /// </summary>
        public int ReadLine
        {
            get { return m_readLine; }
            set
            {
                m_readLine = value;
                // Every assignment, including the ++ in the export and import loops, rebuilds the
                // status text from the resource format string.
                this.StateMessage = string.Format(Resources.DataExchangeMessage_Import, m_readLine);
            }
        }

        /// <summary>
        ///データ出力行数Getter/Setter
        /// </summary>
        public int WriteLine
        {
            get { return m_writeLine; }
            set
            {
                m_writeLine = value;
                this.StateMessage = string.Format(Resources.DataExchangeMessage_Export, m_writeLine);
            }
        }
        /// <summary>
        /// 入力ファイルのファイルサイズ
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// プログレスの値
        /// </summary>
        public double ProgressValue { get; set; }

        /// <summary>
        /// 入力ファイルの読み込み済みデータサイズ
        /// </summary>
        public long ReadDataSize { get; set; }

        /// <summary>
        /// 中止フラグ
        /// 
        /// ファイル入力の場合は、スレッドから値を設定します。
        /// シリアル出力の場合は、データコレクタ側から値を設定します。
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// エラーの情報も含んだリスト
        /// </summary>
        public List<ErrorInfo> ErrList { get; set; }

        /// <summary>
        /// State状態
        /// </summary>
        public State State { get; set; }

        /// <summary>
        /// ステータスバーに表示するメッセージ
        /// </summary>
        public string StateMessage { get; set; }

        /// <summary>
        /// プログレスバー値の変更コールバック
        /// </summary>
        public ProgressReportDelegate ProgressReportCallback { private get; set; }

        /// <summary>
        /// プログレスのタイマーを有効化・無効化する
        /// </summary>
        public ProgressTimerEnableDelegate TimerEnableCallback { private get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            this.ReadLine = 0;
            this.WriteLine = 0;
            // This must come after the ReadLine and WriteLine resets, because those setters write
            // a count message into StateMessage.
            this.StateMessage = string.Empty;
            this.Cancel = false;
            this.ReadDataSize = 0;
            this.FileSize = 0;
            this.ProgressValue = 0.0;
            // Only the progress callback is cleared here; TimerEnableCallback keeps whatever value
            // it had.
            this.ProgressReportCallback = null;
        }

        /// <summary>
        /// Progress値計算(%)
        /// </summary>
        /// <param name="readString">読み込み文字列</param>
        /// <returns></returns>
        protected double CalcPerentReadSize(string readString)
        {
            if (!string.IsNullOrEmpty(readString))
            {
                // ReadDataSize grows by the character count of the line passed in, so passing the
                // same line twice counts it twice.
                this.ReadDataSize += readString.ToCharArray().Length; //現在の読み込みサイズ
            }
            // With a known file size the result is the share read: 500 of 2000 gives 25. Without a
            // file size each line counts as 3, so ReadLine 10 gives 30. From ReadLine 34 on the
            // value passes 100, and ProgressReport then ignores it.
            return ((this.FileSize > 0)
                        //	ファイル入力の場合
                        ? ((double)this.ReadDataSize) / this.FileSize
                        //	シリアル入力の場合
                        : (double)this.ReadLine * 0.03 //ファイルサイズが取得できない場合、3%づつインクリメント
                    ) * 100; //結果に１００を掛ける
        }
        /// <summary>
        /// ネクスト値計算(%)
        /// </summary>
        /// <param name="readString">読み込み文字列</param>
        /// <returns></returns>
        protected double CalcNextReadSize(string readString)
        {
            // Uses the same formula as CalcPerentReadSize but on a local copy. It previews the
            // percentage after the next line without changing ReadDataSize, and serial input uses
            // ReadLine + 1.
            long readDataSize = this.ReadDataSize;
            if (!string.IsNullOrEmpty(readString))
            {
                readDataSize += readString.ToCharArray().Length; //現在の読み込みサイズ
            }
            return ((this.FileSize > 0)
                        //	ファイル入力の場合
                        ? ((double)readDataSize) / (double)this.FileSize
                        //	シリアル入力の場合
                        : (double)(this.ReadLine + 1) * 0.03 //ファイルサイズが取得できない場合、3%づつインクリメント
                    ) * 100; //結果に１００を掛ける
        }

        /// <summary>
        /// キャンセルのチェック
        /// </summary>
        public void CheckCancel()
        {
            // Throws ERR_USERABORT once Cancel is set. It is called between export states, before
            // each serial write attempt and at the start of every ProgressReport.
            if (this.Cancel)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_USERABORT);
            }
        }

        /// <summary>
        /// ProgressReportをコールする
        /// </summary>
        /// <param name="percentCompleted">現在値</param>
        /// <param name="percentNext">次の値</param>
        public void ProgressReport(double percentCompleted, double percentNext)
        {
            this.ProgressReport(percentCompleted, percentNext, true);
        }

        /// <summary>
        /// ProgressReportをコールする
        /// </summary>
        /// <param name="percentCompleted">現在値</param>
        /// <param name="percentNext">次の値</param>
        /// <param name="timerEnable">Progressのタイマーを有効にするかどうか</param>
        public void ProgressReport(double percentCompleted, double percentNext, bool timerEnable)
        {
            // Checked first, so a cancelled run throws before either the timer or the progress
            // callback fires.
            this.CheckCancel();
            if ((timerEnable == true)
                && (this.TimerEnableCallback != null))
            {
                this.TimerEnableCallback(true);
            }
            // Values outside 0 to 100 skip the callback silently, even though the timer may
            // already have been enabled. The doubles are truncated, so 12.9 is reported as 12.
            if ((this.ProgressReportCallback != null)
                && (0 <= percentCompleted && percentCompleted <= 100)
                && (0 <= percentNext && percentNext <= 100))
            {
                this.ProgressReportCallback((int)percentCompleted, (int)percentNext);
            }
        }


        /// <summary>
        /// Progressのタイマーを有効化・無効化する
        /// </summary>
        /// <param name="enable"></param>
        public void TimerEnable(bool enable)
        {
            if (this.TimerEnableCallback != null)
            {
                this.TimerEnableCallback(enable);
            }
        }

        #endregion メソッド

        #region PRIVATE PROPERTY

        protected string ACKCode
        {
            get
            {
                // The frame is the control character, a comma, the State.CalcCkS value of those
                // two characters, another comma and CRLF.
                string strCK = "" + ACK_CODE + ",";
                strCK += Mobile.DataExchange.State.CalcCkS(strCK) + "," + "\r\n";
                return strCK;
            }
        }

        protected string NCKCode
        {
            get
            {
                string strCK = "" + NCK_CODE + ",";
                strCK += Mobile.DataExchange.State.CalcCkS(strCK) + "," + "\r\n";
                return strCK;
            }
        }

        /// <summary>
        /// CTRL-Zを書きこむ
        /// </summary>
        /// <param name="stream"></param>
        protected static void WriteEndCode(DataStream stream)
        {
            // The terminator is sent through DataStream.WriteLine like any data line.
            stream.WriteLine(CTRLZ_CODE.ToString());
        }

        #endregion

        #region ストリーム

        /// <summary>
        /// データ待機する
        /// </summary>
        /// <param name="stream"></param>
        private void DataRecivedWait(DataStream stream, int waitTime)
        {
            // There is no waiting loop. Non-serial streams return at once, and a serial port with
            // buffered bytes also returns. An empty serial buffer throws TimeoutException
            // immediately.
            if (stream.Type != StreamType.Serial)
            {
                return;
            }
            #region データ受信
            int bytesToRead = stream.CommObject.BytesToRead;

            if (stream.CommObject.BytesToRead > 0)
            {
                return;
            }
            //	タイムアウト
            throw new TimeoutException();
            #endregion
        }

        protected string Stream_ReadLine(DataStream stream)
        {
            // Forwards -1 as the timeout to DataStream.ReadLine.
            return Stream_ReadLine(stream, -1);
        }

        protected string Stream_ReadLine(DataStream stream, int timeout)
        {
            return stream.ReadLine(timeout);
        }

        /// <summary>
        /// 受信したデータが制御コードかどうかを判定する。
        /// 
        /// 受信したデータがACKコード、NCKコードの場合のみ処理する
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>受信データ，ACKの場合：true、NCKの場合：false</returns>
        protected bool DataRecivedWaitForACKorNCK(DataStream stream, int timeout)
        {
            string readString = string.Empty;
            bool isAck = false;
            bool isNak = false;

            // Reads lines until one starts with ACK or NCK, and ignores all other lines.
            // ERR_SERIAL_END_CODE is swallowed and readString keeps the previous line, which
            // cannot be ACK or NCK because the loop would already have ended, so reading
            // continues. Other DataExchangeException IDs are rethrown, and TimeoutException
            // reaches the caller uncaught.
            do
            {
                try
                {
                    readString = this.Stream_ReadLine(stream, timeout);
                }
                catch (DataExchangeException e)
                {
                    //	シリアル I/F では、制御コードだけが入力可能
                    if (e.Id != DataExchangeException.DeExceptionID.ERR_SERIAL_END_CODE)
                    {
                        throw e;
                    }
                }
                if (readString.Length > 0)
                {
                    if (readString.ToCharArray()[0] == ACK_CODE)
                    {
                        // ACK
                        isAck = true;
                    }
                    else if (readString.ToCharArray()[0] == NCK_CODE)
                    {
                        // NCK
                        isNak = true;
                    }
                }
            } while (!isAck && !isNak);
            return isAck;
        }



        protected void Stream_WriteLine(DataStream stream, string strLine)
        {
            Stream_WriteLine(stream, strLine, -1);
        }

        /// <summary>
        /// 文字列の入出力
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="strLine"></param>
        protected void Stream_WriteLine(DataStream stream, string strLine, int timeout)
        {
            // wait is a counter advanced by 500 per timeout, not measured elapsed time. With a
            // timeout of 3000, the sixth consecutive TimeoutException brings wait to 3000 and is
            // rethrown. With a timeout of 0 or -1, the write is retried until it succeeds or
            // Cancel is set.
            int wait = 0;
            if (stream.Type == StreamType.Serial)
            {
                while ((true))
                {
                    // CheckCancel sits outside the try, so ERR_USERABORT is not converted by the
                    // catch-all below.
                    CheckCancel();

                    try
                    {
                        stream.WriteLine(strLine);
                        break;
                    }
                    catch (TimeoutException)
                    {
                        TimerEnable(false);
                        if(timeout > 0)
                        {
                            wait += 500;
                            if (wait >= timeout)
                            {
                                //	リトライ回数を越えた場合
                                throw new TimeoutException();
                            }
                        }
                    }
                    catch//通信エラーの場合
                    {
                        // Any failure other than a timeout becomes ERR_SERIAL_EXPORTCOMMECTION
                        // immediately, with no retry.
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_SERIAL_EXPORTCOMMECTION);
                    }
                }
            }
            else
            {
                //ファイルの場合
                stream.WriteLine(strLine);
            }
        }

        /// <summary>
        /// 入力モジュールを順次取得しデータ転送する
        /// </summary>
        /// <param name="stream">出力先データストリーム</param>
        /// <param name="state">Stateインスタンス</param>
        /// <param name="param"></param>
        protected void ExportModule(State state, DataExchangeParam param, DataStream stream)
        {
            // Builds every line first and then writes them. This path has no ACK handshake; serial
            // output only gets the trailing CTRL+Z.
            List<string> outStringList = new List<string>();
            //	データの作成
            this.StateMessage = Resources.DataExchangeMessage_ExportCreateData;
            //  プログレスバー：０％に
            this.ProgressReport(0, 10);

            #region データ作成
            //	全モジュールのメインデータを作成し、リストにする
            while (state != null)
            {
                List<string> tmpOutStrList;
                // ExportExecute returns the next state, and null ends the loop. A state must hand
                // back a list, because AddRange throws on null.
                state = state.ExportExecute(this, param, out tmpOutStrList);

                outStringList.AddRange(tmpOutStrList);

                // Cancel is checked after each state, so a long chain can be aborted between
                // steps.
                CheckCancel();
            }
            #endregion
            //  プログレスバー：最大10％に
            this.ProgressReport(10, 99);

            //	データ出力
            double progressValue = 10;
            // The 10 to 99 band is split evenly by line count. With 89 lines the step is 1, so the
            // first line reports 10 to 11 and the last reports 98 to 99. With no lines the loop
            // never runs.
            double step = (outStringList.Count > 0) ? (99 - progressValue) / outStringList.Count : 99;
            foreach (string outString in outStringList)
            {
                // 出力データ送出
                Stream_WriteLine(stream, outString);

                //	データ作成行数カウント
                this.WriteLine++;
                //  プログレスバー：最大99％に
                this.ProgressReport(progressValue, progressValue + step);
                progressValue += step;
            }

            //	シリアル出力データには最後に CTRL+Z を付ける
            if (StreamType.Serial == stream.Type)
            {
                // CTRL+Z marks the end of serial data; file output gets no terminator.
                WriteEndCode(stream);
            }
        }

        /// <summary>
        /// 入力モジュールを順次取得し、ファイルへ、またはシリアルへ(1行ごとに応答を responseTimeout まで待って)出力する
        /// </summary>
        /// <param name="state">最初のStateインスタンス</param>
        /// <param name="param"></param>
        /// <param name="stream">出力先データストリーム</param>
        /// <param name="responseTimeout">シリアル出力の応答待ち時間</param>
        protected void ExportStates(State state, DataExchangeParam param, DataStream stream, int responseTimeout)
        {
            // A null param or stream returns silently, with nothing written and no progress
            // reported.
            if (param == null || stream == null)
                return;

            StateMessage = Resources.DataExchangeMessage_ExportCreateData;
            ProgressReport(0, 10);

            List<string> stringLine = new List<string>();
            while (state != null)
            {
                List<string> stringList;
                state = state.ExportExecute(this, param, out stringList);
                stringLine.AddRange(stringList);
                CheckCancel();
            }

            ProgressReport(10, 99);
            double start = 10;
            // Uses the same split as ExportModule: 178 lines give a step of 0.5.
            double delta = stringLine.Count == 0 ? 99 : (99 - start) / (double)stringLine.Count;

            // Stream types other than File and Serial fall through, so the built lines are never
            // written.
            switch (stream.Type)
            {
                case StreamType.File:
                    ExportFileMain(stream, stringLine, start, delta);
                    break;
                case StreamType.Serial:
                    // The serial path waits up to responseTimeout for each response; the file
                    // path has no timeout.
                    ExportSerialMain(stream, stringLine, start, delta, responseTimeout);
                    break;
            }
        }

        /// <summary>
        /// ファイル出力
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="outStringList"></param>
        /// <param name="progressValue"></param>
        /// <param name="step"></param>
        protected void ExportFileMain(DataStream stream, List<string> outStringList, double progressValue, double step)
        {
            // StateMessage shows the count before each line, and the WriteLine++ that follows
            // overwrites it with the new count.
            if ((stream != null) && (outStringList != null))
            {
                foreach (string strFlieLine in outStringList)
                {
                    //  1行分メッセージ書き込み
                    this.StateMessage = string.Format(Resources.DataExchangeMessage_Export, WriteLine);

                    // 出力データ送出
                    Stream_WriteLine(stream, strFlieLine);

                    //	データ作成行数カウント
                    this.WriteLine++;
                    //  プログレスバー：最大99％に
                    this.ProgressReport(progressValue, progressValue + step); // Percent : 99
                    progressValue += step; // 12.55などの小数値が入る
                }
            }
        }

        /// <summary>
        /// シリアル出力
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="outStringList"></param>
        /// <param name="progressValue"></param>
        /// <param name="step"></param>
        /// <exception cref="DataExchangeException">リトライ回数超過時</exception>
        protected void ExportSerialMain(DataStream stream, List<string> outStringList, double progressValue, double step, int timeout)
        {
            // Each line gets up to MAX_RETRY_COUNT attempts, and each attempt is a write followed
            // by a wait for ACK or NCK. After 60 failed attempts, ERR_SERIAL_EXPORTTIMEOUT stops
            // the whole export. CTRL+Z is sent only after every line has been acknowledged, and no
            // reply is awaited for it.
            if ((stream != null) && (outStringList != null))
            {
                //	■出力
                foreach (string serialLine in outStringList)
                {
                    int retryCount = 0;
                    bool isDone = false;

                    //	リトライ回数分繰り返し
                    do
                    {
                        // Only TimeoutException is caught, so ERR_SERIAL_EXPORTCOMMECTION and
                        // ERR_USERABORT end the export at once.
                        try
                        {
                            //  1行分メッセージ書き込み
                            this.StateMessage = string.Format(Resources.DataExchangeMessage_Export, WriteLine);

                            //	送信文字列を出力する
                            Stream_WriteLine(stream, serialLine, timeout);

                            // Ackもしくはnakが返ってくるまでタイムアウトするまで待つ
                            if (DataRecivedWaitForACKorNCK(stream, timeout))
                            {
                                // The progress timer is re-enabled only after an ACK; an NCK falls
                                // through, disables it and resends the same line.
                                TimerEnable(true);
                                // OKが返ってきた
                                isDone = true;
                                if (isDone == true)
                                {
                                    break;
                                }
                            }
                            TimerEnable(false);

                        }
                        catch (TimeoutException)
                        {
                            TimerEnable(false);
                            //タイムアウトはリトライ回数分待つ
                        }

                        // The counter advances for NCK and timeout alike.
                        retryCount++;
                    } while (retryCount < MAX_RETRY_COUNT);

                    if (isDone == false)
                    {
                        //	リトライ回数を越えた場合
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_SERIAL_EXPORTTIMEOUT);
                    }
                    //	データ作成行数カウント
                    this.WriteLine++;
                    //  プログレスバー：最大99％に
                    this.ProgressReport(progressValue, progressValue + step); // Percent : 99
                    progressValue += step; // 12.55などの小数値が入る
                }
                //Export終了合図
                //	シリアル出力データには最後に CTRL+Z を付ける
                WriteEndCode(stream);
            }
        }

        /// <summary>
        /// 座標取得可能のエラーの場合にエラーリストに追加する。
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="e"></param>
        /// <param name="errorInfoList"></param>
        internal bool AddErrorInfoList(string pointName, DataExchangeException e, ref List<ErrorInfo> errorInfoList)
        {
            if (e.Id == DataExchangeException.DeExceptionID.ERR_OVERRANGE ||
                //座標が取得できないが、後続で座標を取得し仮値を表示して計算をしているため警告扱いとする。別途、エラーリストへメッセージを記載してOKとする。
                e.Id == DataExchangeException.DeExceptionID.ERR_PTNAMELENGTH_OVER ||
                e.Id == DataExchangeException.DeExceptionID.ERR_CODELENGTH_OVER)
            {
                errorInfoList = AddToErrorInfo(errorInfoList, e.Id, pointName, ReadLine + 1);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion MyRegion ストリーム

        #region プライベート メソッド

        /// <summary>
        /// Creates the list when it is null and returns it, so the ref parameter in
        /// AddErrorInfoList receives the new list.
        /// </summary>
        private List<ErrorInfo> AddToErrorInfo(List<ErrorInfo> ErrorInfoList, DataExchangeException.DeExceptionID id, string ptName, int lineNum)
        {
            ErrorInfo newErrorInfo = new ErrorInfo();
            newErrorInfo.id = id;
            newErrorInfo.PointName = ptName;
            newErrorInfo.LineNumber = lineNum;

            if (ErrorInfoList == null)
            {
                ErrorInfoList = new List<ErrorInfo>();
            }
            ErrorInfoList.Add(newErrorInfo);
            return ErrorInfoList;
        }

        /// <summary>
        /// 進捗更新処理
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stringLine"></param>
        /// <param name="nextStringLine"></param>
        /// <returns></returns>
        internal bool ImportProgressReport(DataStream stream, ref string stringLine, ref string nextStringLine)
        {
            // Works on a two-line window: stringLine is the line just handled and nextStringLine
            // is the lookahead. If either is null, it returns false with nothing changed.
            // Otherwise it counts the line, reports progress (which can throw ERR_USERABORT),
            // moves nextStringLine into stringLine and empties the lookahead for the next read.
            if ((stringLine != null) && (nextStringLine != null))
            {
                // On serial input the reported progress is ReadLine % 100, so ReadLine 99 reports
                // 99 to 0 and ReadLine 100 reports 0 to 1.
                this.ReadLine++; //処理行数インクリメント
                //ファイル入力の場合
                if (StreamType.File == stream.Type)
                {
                    // File progress is skipped when FileSize is 0. CalcPerentReadSize adds
                    // stringLine's characters to ReadDataSize here, so each line is counted once,
                    // when it leaves the window.
                    if (this.FileSize > 0)
                    {
                        //Progress値計算
                        this.ProgressReport(CalcPerentReadSize(stringLine), CalcNextReadSize(nextStringLine));
                    }
                }
                //	シリアル入力の場合
                else if (StreamType.Serial == stream.Type)
                {
                    //	位置にかかわらず、進捗を更新させる。
                    this.ProgressReport(this.ReadLine % 100, (this.ReadLine + 1) % 100);
                }
                //処理続行のための次の行に更新
                stringLine = nextStringLine;
                // Emptied so the caller reads a fresh lookahead line before the next call.
                nextStringLine = string.Empty;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 入力ファイル読み込み
        /// </summary>
        /// <param name="stream">ストリームオブジェクト</param>
        /// <param name="timeout">タイムアウト値</param>
        /// <returns>文字列格納</returns>
        protected string StreamReadLine(DataStream stream, int timeout)
        {
            // The timeout applies only to serial streams; file reads always forward -1.
            string readLine = string.Empty;
            //	シリアル入力の場合
            if (StreamType.Serial == stream.Type)
            {
                readLine = Stream_ReadLine(stream, timeout);
            }
            else
            {
                readLine = Stream_ReadLine(stream);
            }

            return readLine;
        }

        /// <summary>
        /// StreamReadLine; over serial, a read timeout means the sender has stopped, so an empty
        /// line is given and the data read so far is kept.
        /// </summary>
        protected string StreamReadLineToTimeout(DataStream stream, int timeout)
        {
            try
            {
                // On file streams a TimeoutException is not caught and still reaches the caller.
                return StreamReadLine(stream, timeout);
            }
            catch (TimeoutException) when (stream.Type == StreamType.Serial)
            {
                return string.Empty;
            }
        }

        #endregion メソッド

        #region 内部クラス
        //
        //	内部クラス
        //

        /// <summary>
        /// 非同期処理 集約データ
        /// </summary>
        public class ImportAsyncData : State.BaseAsyncData
        {
            /// <summary>
            /// エラー時に、どの点数またはどの行で発生したかの情報を保つリスト
            /// </summary>
            public List<ErrorInfo> ErrorInfoList { get; set; }

            /// <summary>
            /// 入力文字列一時保存用
            /// </summary>
            public string StringLine { get; set; }

            /// <summary>
            /// 次の入力文字列一時保存用
            /// </summary>
            public string NextStringLine { get; set; }
        }

        /// <summary>
        /// ErrorInfo is a value type, so the list holds copies; changing an entry read back from
        /// the list does not change the stored one.
        /// </summary>
        public struct ErrorInfo
        {
            //	ポイント名
            public string PointName;

            //	エラーインポートデータの行
            public int LineNumber;

            //	エラー種別
            public DataExchangeException.DeExceptionID id;
        }

        #endregion 内部クラス
    }
}
