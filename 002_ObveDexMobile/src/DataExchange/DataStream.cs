/*
 * Wraps either a file or a serial port behind one line-oriented read and write interface, and the
 * constructor picks the path once from StreamType. Serial input arrives through the port's
 * DataReceived event, which only signals an AutoResetEvent. ReadLine then drains the port into an
 * int list and cuts out lines that end in a 0x0A byte, keeping any later bytes for the next call.
 * Text goes through a Shift_JIS Encoding in both directions, and writes are checked before they go
 * out. The Cancel property sets a flag and wakes a blocked read, and Close releases the file or
 * detaches from the port.
 */
namespace ObveDex.Mobile.DataExchange
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Text;
    using System.Threading;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Communications;

    /// <summary>
    /// データストリームを管理するクラスです。
    /// </summary>
    public class DataStream
    {
        #region オブジェクト作成
        /// <summary>
        /// 輸送インスタンスを初期化します。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        /// <param name="mode"> ファイルの操作モード。</param>
        /// <param name="access"> ファイルのアクセス権。</param>
        /// <param name="type">輸送タイプ。</param>
        /// <param name="commObject">シリアル通信オブジェクト。</param>
        public DataStream(string path, FileMode mode, FileAccess access, StreamType type, BaseSerialPort commObject)
        {
            this.Type = type;
            // CommObject is cleared first so a file stream never holds a port; only
            // InitializeSerial assigns it.
            this.CommObject = null;

            switch (type)
            {
                case StreamType.File:
                    this.InitializeFile(path, mode, access);
                    break;
                case StreamType.Serial:
                    this.InitializeSerial(commObject);
                    break;
                // Only File and Serial are handled; any other StreamType value reaches this branch
                // and throws a plain Exception.
                default:
                    // ここにくることはない
                    throw new Exception();
            }
        }
        #endregion

        #region ファイルストリーム関係

        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        /// <param name="mode"> ファイルの操作モード。</param>
        /// <param name="access"> ファイルのアクセス権。</param>
        private void InitializeFile(string path, FileMode mode, FileAccess access)
        {
            // A null or empty path opens nothing, so Stream and FileInfo stay null. ReadLine then
            // returns an empty string, WriteLine does nothing and FileSize reports 0.
            if (!string.IsNullOrEmpty(path))
            {
                // The file stays open until Close. With FileMode.Create an existing file is
                // truncated; with FileMode.Open a missing file throws.
                this.Stream = new FileStream(path, mode, access);
                this.FileInfo = new FileInfo(path);
            }
        }

        /// <summary>
        /// ファイルストリームオブジェクトを取得・設定します。
        /// </summary>
        private Stream Stream { get; set; }

        /// <summary>
        /// ファイル情報を取得・設定します。
        /// </summary>
        private FileInfo FileInfo { get; set; }
        #endregion

        #region シリアルストリーム処理
        /// <summary>
        /// 郵送タイプを取得・設定します。
        /// </summary>
        public StreamType Type { get; set; }

        /// <summary>
        /// シリアル通信オブジェクトを取得・設定します。
        /// </summary>
        public BaseSerialPort CommObject { get; set; }

        /// <summary>
        /// 読み込みデータを保持するバッファを取得・設定します。
        /// </summary>
        private List<int> ReadBuffer { get; set; }

        /// <summary>
        /// 読み込んだ内容が終端コードを含んでいるかどうかを取得・設定します。
        /// </summary>
        public bool EndCode { get; private set; }

        /// <summary>
        /// XonXoff句のつり攻めを行うかどうかを取得、設定します。
        /// </summary>
        public bool XonXoff { get; set; }

        /// <summary>
        /// シリアルストリーム読み込みインスタンスの初期化。
        /// </summary>
        /// <param name="commObject">シリアル通信オブジェクト。</param>
        private void InitializeSerial(BaseSerialPort commObject)
        {
            // A null port leaves CommObject null and attaches no handler, but the buffer and both
            // events are still created.
            if (commObject != null)
            {
                this.CommObject = commObject;
                // Apart from the Cancel setter, this handler is the only code that signals
                // m_readStringEvent; Close detaches it again.
                this.CommObject.DataReceived += this.DataStream_DataReceived;
            }

            this.ReadBuffer = new List<int>();
            this.ReadBuffer.Clear();

            // Both events start unsignaled. AutoResetEvent releases one waiter per Set and then
            // resets, so each arrival wakes at most one pending wait.
            this.m_readStringEvent = new AutoResetEvent(false);
            this.m_sendStringEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// シリアル入力があったときのイベントハンドラです。
        /// </summary>
        /// <param name="sender">送信元オブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        private void DataStream_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // シリアルイベント起動
            BaseSerialPort comm = sender as BaseSerialPort;
            if (comm != null)
            {
                if (this.XonXoff == true)
                {
                    // With XonXoff on, every arrival sends XOFF to pause the sender, and
                    // ReadLineForSerial sends XON again before it waits. Data therefore flows only
                    // while a read is pending.
                    SendXoff(comm);
                }

                // 返信待ち
                if (comm.BytesToRead > 0)
                {
                    // Close sets this field to null, so an event raised late must not call Set on
                    // it.
                    if (this.m_readStringEvent != null)
                    {
                        this.m_readStringEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Xoffキャラクタを送信します。
        /// </summary>
        /// <param name="port">シリアルポートオブジェクト。</param>
        private static void SendXoff(BaseSerialPort port)
        {
            SendXOnXOff(port, false);
        }

        /// <summary>
        /// 指定された長さのテキストを読み込みます。
        /// </summary>
        /// <returns>読み込んだテキスト。</returns>
        public string ReadLine()
        {
            // -1 is passed on to WaitOne, which treats it as an infinite wait. A serial read then
            // ends only on data, cancellation or a port error.
            return this.ReadLine(-1);
        }

        /// <summary>
        /// 指定された長さのテキストを読み込みます。
        /// </summary>
        /// <param name="timeout">読み込みタイムアウト（ms）</param>
        /// <returns>読み込んだテキスト。</returns>
        public string ReadLine(int timeout)
        {
            // Any Type other than Serial reads from the file stream.
            if (this.Type == StreamType.Serial)
            {
                return this.ReadLineForSerial(timeout);
            }
            else
            {
                return this.ReadLineForFile();
            }
        }

        /// <summary>
        /// シリアル入力データの改行文字を読み込んでStringに変換して返します。
        /// </summary>
        /// <param name="timeout">受信待ちのタイムアウト。</param>
        /// <returns>シリアル入力内容。</returns>
        private string ReadLineForSerial(int timeout)
        {
            // isBreak is cleared only just before a line is returned, so the loop ends only by a
            // return or an exception.
            bool isBreak = true;
            bool isAddCheck = false;

            // An InvalidOperationException from any port call in the loop becomes
            // ERR_SERIAL_IMPORTCOMMECTION. TimeoutException and DataExchangeException pass through
            // unchanged.
            try
            {
                do
                {
                    // The port is read only when nothing is buffered or when the last scan found
                    // no line end; otherwise a line already buffered is returned without touching
                    // the port. Example: one read brings "A\nB\n", the first call returns "A\n"
                    // and the second returns "B\n" straight from ReadBuffer.
                    if (this.ReadBuffer.Count == 0 || isAddCheck == true)
                    {
                        isAddCheck = false;

                        if (this.XonXoff == true)
                        {
                            SendXon(this.CommObject);
                        }

                        // 受信までの待ち
                        if ((this.CommObject.BytesToRead == 0) && (this.m_readStringEvent.WaitOne(timeout, false) == false))
                        {
                            throw new TimeoutException();
                        }

                        int length = this.CommObject.BytesToRead;
                        // At most MAX_LENGTH (128) bytes move per pass, and any extra bytes stay
                        // in the port for the next pass.
                        length = Math.Min(MAX_LENGTH, length);

                        // シリアル通信のバッファから読み込む
                        // 後で判定するためにローカルなバッファに移動させておく
                        while (length > 0)
                        {
                            length--;
                            int data = this.CommObject.ReadByte();
                            this.ReadBuffer.Add(data);
                        }
                    }

                    // The cancel flag is checked after every read pass, so a cancelled wait ends
                    // with ERR_USERABORT instead of looping.
                    if (this.m_cancel)
                    {
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_USERABORT);
                    }
                    else
                    {
                        // バッファ内を走査して終端検出
                        int count = 0;
                        bool hitEnd = false;
                        // Each pass rescans ReadBuffer from its start and counts bytes up to and
                        // including the first 0x0A.
                        foreach (int c in this.ReadBuffer)
                        {
                            count++;
                            // A 0x1A byte met before the line end sets EndCode.
                            if ((byte)c == (byte)0x1A)
                            {
                                this.EndCode = true;
                            }

                            // 改行検出？
                            if ((byte)c == (byte)0x0A)
                            {
                                hitEnd = true;
                                break;
                            }
                            else if (count > MAX_LENGTH)
                            {
                                // The length test runs after the 0x0A test. A line may therefore
                                // hold up to 129 bytes including its 0x0A, and a 129th byte that
                                // is not 0x0A raises ERR_FORMAT.
                                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                            }
                        }

                        // With no 0x0A yet, isAddCheck forces another port read on the next pass,
                        // and the partial line stays buffered.
                        if (hitEnd == true)
                        {
                            // 改行文字までの文字列を抜き出し、
                            // 戻りバッファにコピーする
                            byte[] buffer = new byte[count];
                            // count includes the 0x0A, so the returned string keeps its line end,
                            // and any 0x0D before it.
                            for (int i = 0; i < count; i++)
                            {
                                buffer[i] = (byte)this.ReadBuffer[i];
                            }

                            // The bytes are decoded before they are removed. Bytes after the 0x0A
                            // stay in ReadBuffer for the next call.
                            string data = this.ByteArrayToString(buffer, count);

                            // 読み取ったものはバッファから削除
                            this.ReadBuffer.RemoveRange(0, count);
                            isBreak = false;

                            return data;
                        }
                        else
                        {
                            // パケット分割できているけど、改行コードが来ていない場合
                            isAddCheck = true;
                        }
                    }
                }
                while (isBreak);
            }
            catch (InvalidOperationException)
            {
                // シリアルが切れているなら通信異常
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_SERIAL_IMPORTCOMMECTION);
            }

            return string.Empty;
        }

        /// <summary>
        /// Xonキャラクタを送信します。
        /// </summary>
        /// <param name="port">シリアルポートオブジェクト。</param>
        private static void SendXon(BaseSerialPort port)
        {
            SendXOnXOff(port, true);
        }

        /// <summary>
        /// Xon/Xoffキャラクタを送信します。
        /// </summary>
        /// <param name="port">シリアルポートオブジェクト。</param>
        /// <param name="isXOn">送信要求コードがXonの場合は真。Xoffの場合は偽。</param>
        private static void SendXOnXOff(BaseSerialPort port, bool isXOn)
        {
            // A null port sends nothing.
            if (port != null)
            {
                char[] writeValue = new char[1];
                // 0x11 and 0x13 are the standard XON and XOFF control characters, and exactly one
                // character is written.
                writeValue[0] = isXOn ? XON_CODE : XOFF_CODE;

                // A write timeout is ignored so that a stalled XON or XOFF does not end the
                // transfer; any other failure becomes ERR_SERIAL_IMPORTCOMMECTION.
                try
                {
                    port.Write(writeValue, 0, 1);
                }
                catch (TimeoutException)
                {
                    // Xoffしてほしいのに、シリアルの読み込みタイムアウトが
                    // 発生することがあり、Xoffできないで、例外スローが発生する
                    // この場合、Writeタイムアウトは発生するが、タイムアウトのうちだけれど
                    // 通信断線ではない
                }
                catch
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_SERIAL_IMPORTCOMMECTION);
                }
            }
        }

        /// <summary>
        /// ファイルの改行文字を読み込んでStringに変換して返します。
        /// </summary>
        /// <returns>ファイルの読み込み内容。</returns>
        private string ReadLineForFile()
        {
            if (this.Stream != null)
            {
                // Bytes are read one at a time into a fixed 128-byte buffer until a 0x0A or the
                // end of the file.
                byte[] buffer = new byte[MAX_LENGTH];
                int readValue = 0;
                int count = 0;

                // ファイルから書き込んだ内容を読み、改行コードが来るまで読み、文字列に返還して返す
                while ((readValue = this.Stream.ReadByte()) != -1)
                {
                    buffer[count++] = (byte)readValue;
                    // The size test runs before the 0x0A test. A file line may therefore hold at
                    // most 127 bytes including its 0x0A, and a 128th byte raises ERR_FORMAT even
                    // when it is the line end.
                    if (count >= MAX_LENGTH)
                    {
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                    }

                    if ((byte)readValue == 0x0A)
                    {
                        break;
                    }
                }

                // At end of file the bytes read so far come back without a line end. Once nothing
                // is left, count is 0 and an empty string is returned.
                return this.ByteArrayToString(buffer, count);
            }

            return string.Empty;
        }

        /// <summary>
        /// 指定された長さのテキストを書き込みます。
        /// </summary>
        /// <param name="value">文字列。</param>
        public void WriteLine(string value)
        {
            // Null or empty text writes nothing. Nothing is appended to value, so any line ending
            // must already be in it.
            if (!string.IsNullOrEmpty(value))
            {
                byte[] writeValue;
                int count = 0;

                if (this.Type != StreamType.Serial)
                {
                    if (this.Stream != null)
                    {
                        // ファイルなら
                        this.StringToByteArray(value, out writeValue, out count);
                        // count and writeValue.Length both equal the Shift_JIS byte count, so both
                        // branches write the whole encoded string.
                        this.Stream.Write(writeValue, 0, count);
                    }
                }
                else
                {
                    // シリアルなら
                    if (this.CommObject != null)
                    {
                        // The same check runs before a serial write, so text that fails
                        // CheckSHIFTJIS never reaches the port.
                        this.StringToByteArray(value, out writeValue, out count);
                        this.CommObject.Write(writeValue, 0, writeValue.Length);
                    }
                }
            }
        }
        #endregion

        #region 共通処理

        /// <summary>
        /// ファイルサイズを取得します。
        /// </summary>
        public long FileSize
        {
            get
            {
                // FileInfo is created once when the file is opened. Without a path it stays null
                // and the size is 0.
                if (this.FileInfo != null)
                {
                    return this.FileInfo.Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// ファイルストリームもしくはシリアルストリームを開放します。
        /// </summary>
        public void Close()
        {

            // The branch follows Type, so a file stream leaves the port fields alone and a serial
            // stream never touches the file.
            if (this.Type != StreamType.Serial)
            {
                if (this.Stream != null)
                {
                    this.Stream.Close();
                }
            }
            else
            {
                if (null != this.CommObject)
                {
                    // Detaching first stops DataReceived from signalling the events that are
                    // closed just below.
                    this.CommObject.DataReceived -= this.DataStream_DataReceived;

                    this.CommObject = null;
                }

                if (this.m_readStringEvent != null)
                {
                    this.m_readStringEvent.Close();
                    this.m_readStringEvent = null;
                }

                if (this.m_sendStringEvent != null)
                {
                    this.m_sendStringEvent.Close();
                    this.m_sendStringEvent = null;
                }

                // Any partial line still held in ReadBuffer is discarded.
                this.ReadBuffer.Clear();
            }
        }
        #endregion

        #region キャンセル処理
        /// <summary>
        /// 読み込みイベント用イベントオブジェクト
        /// </summary>
        private AutoResetEvent m_readStringEvent;

        /// <summary>
        /// 送信イベント用イベントオブジェクト
        /// </summary>
        private AutoResetEvent m_sendStringEvent;

        /// <summary>
        /// 中断フラグを取得・設定します。
        /// </summary>
        public bool Cancel
        {
            set
            {
                // ReadLineForSerial reads the flag after its next read pass. Setting both events
                // wakes a thread blocked in WaitOne so it reaches that check without waiting for
                // data or the timeout. After Close the events are null and only the flag is set.
                this.m_cancel = value;

                if (this.m_readStringEvent != null)
                {
                    this.m_readStringEvent.Set();
                }

                if (this.m_sendStringEvent != null)
                {
                    this.m_sendStringEvent.Set();
                }
            }
        }

        /// <summary>
        /// 中断管理用フラグ。
        /// </summary>
        private bool m_cancel = false;

        #endregion

        #region ヘルパメソッド
        /// <summary>
        /// 最大取得サイズ。
        /// </summary>
        private const int MAX_LENGTH = 128;

        /// <summary>
        /// 送信Xonコード
        /// </summary>
        private const char XON_CODE = (char)0x11;

        /// <summary>
        /// 送信Xoffコード
        /// </summary>
        private const char XOFF_CODE = (char)0x13;

        /// <summary>
        /// 文字列エンコードオブジェクト。
        /// </summary>
        private Encoding Encoding = System.Text.Encoding.GetEncoding("shift_jis");

        /// <summary>
        /// ByteArrayをStringに変換します。
        /// </summary>
        /// <param name="buffer">変換するバイト情報。</param>
        /// <param name="count">先頭から文字に変換する文字数。</param>
        /// <returns>変換された文字列。</returns>
        private string ByteArrayToString(byte[] buffer, int count)
        {
            try
            {
                // A decoding error of any kind becomes ERR_FORMAT, and a null Encoding yields an
                // empty string.
                if (this.Encoding != null)
                {
                    //エンコード
                    string unicodeStr = this.Encoding.GetString(buffer, 0, count);

                    return unicodeStr;
                }
            }
            catch
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }

            return string.Empty;
        }

        /// <summary>
        /// Stringをbyte[]に変換します。
        /// </summary>
        /// <param name="value">変換する文字列。</param>
        /// <param name="writeValue">書き込み対象のバッファ</param>
        /// <param name="count">書き込みバッファ内の文字数。</param>
        private void StringToByteArray(string value, out byte[] writeValue, out int count)
        {
            // The one-byte placeholder and the zero count are what callers get when Encoding is
            // null.
            writeValue = new byte[1];
            count = 0;

            if (this.Encoding != null)
            {
                // The bytes are produced before the check, but the throw below discards them, so
                // nothing is written for rejected text.
                writeValue = this.Encoding.GetBytes(value);

                // シフトJISの範囲内に収まっているかチェック
                //半角文字が一つでもあればfalse
                if (!CheckSHIFTJIS(value))
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.RXL_ERR_PointName);
                }

                count = this.Encoding.GetByteCount(value);
            }
        }

        /// <summary>
        /// 改行、キャリージリターンを除いたチェック対象文字列がSHIFTJISに対応しているかチェック
        /// </summary>
        /// <param name="checkString">チェック対象文字列</param>
        /// <returns>処理結果</returns>
        private static bool CheckSHIFTJIS(string checkString)
        {
            string checkItem = string.Empty;
            int returnIndex = checkString.IndexOf("\r\n");
            // Only the text before the first CR LF pair is checked; for example, "P1\r\n" checks
            // "P1". A string with a bare LF or no line end is checked whole.
            if (0 <= returnIndex && returnIndex < checkString.Length)
            {
                checkItem = checkString.Substring(0, returnIndex);
            }
            else
            {
                checkItem = checkString;
            }

            return App.InputDataEdit.CheckSHIFTJIS(checkItem);
        }
        #endregion

    }
}
