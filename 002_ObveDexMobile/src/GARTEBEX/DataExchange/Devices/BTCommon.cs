/*
 * Runs a line-based file-sync protocol with a peer over one serial port, keeping all of its state
 * in static fields shared by every caller. Outgoing requests (GetDirectory, GetFiles, asynchronous
 * SendFile) write a command line and then poll _IsEnd. The DataReceived handler sets _IsEnd when
 * Analyze parses the peer's closing reply, and also fills _Filelist for listings. ReceiveFile and
 * synchronous sends detach or bypass that path and read replies inline in WaitResponse. An
 * incoming SendFile announcement turns on _IsDownload, and DownloadFile then gathers
 * length-prefixed blocks into a temp file, acknowledging each block, and copies the result under
 * PathRootLocal. _ReceiveEvent reports parsed commands, per-block progress (PSH) and completion
 * (ACK).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObveDex.Mobile.Communications;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange.Devices
{
    /// <summary>
    /// Every member is static, so all callers share one port reference, one listing, one pending
    /// download and one set of protocol flags.
    /// </summary>
    public class BTCommon
    {
        #region Event

        /// <summary>
        /// Raised with the parsed type for each command Analyze recognises, with PSH after each
        /// block sent or acknowledged, and with ACK when a listing reply, a download or a send
        /// finishes.
        /// </summary>
        public static event ReceiveEventHandler _ReceiveEvent;

        #endregion Event

        #region Var
        /// <summary>
        /// Polling interval in milliseconds, used both for Task.Delay and for Thread.Sleep in the
        /// wait loops.
        /// </summary>
        private static readonly int _WaitTimeSpan = 50;
        /// <summary>
        /// Wire block size: SendFileMain sends a 4-byte count header plus up to 2044 payload bytes
        /// per block.
        /// </summary>
        private static readonly int _BufferSize = 2048;
        /// <summary>
        /// Line terminator that WriteLine appends and ReadLine stops on; PortOpen also assigns it
        /// as the port's NewLine.
        /// </summary>
        private static readonly string _NewLine = "\n";


        /// <summary>
        /// Last listing parsed from SendInfo/EOF replies in Analyze; GetDirectory and GetFiles
        /// return this same list object to their callers.
        /// </summary>
        private static List<SyncFileInfo> _Filelist { get; set; }
        /// <summary>
        /// Analyze sets this when a reply closes an exchange, and WaitResponseAsync sets it on
        /// timeout and resets it before each request. While it is true, Analyze rejects incoming
        /// SendFile announcements.
        /// </summary>
        private static bool _IsEnd { get; set; }
        /// <summary>
        /// Metadata of the file currently being received; DownloadFile returns false at once if it
        /// is null.
        /// </summary>
        private static SyncFileInfo _ReceiveFile { get; set; }
        /// <summary>
        /// Decides what the DataReceived handler does: false parses commands via Analyze, true
        /// feeds raw bytes to DownloadFile.
        /// </summary>
        private static bool _IsDownload { get; set; }
        /// <summary>
        /// Guards the updates to the shared flags and file state that are made from both the
        /// handler and the request methods.
        /// </summary>
        private static object _Lock = new object();
        /// <summary>
        /// Port held by SetInstance/GetInstance/DeleteInstance; the protocol methods instead take
        /// the port as a parameter.
        /// </summary>
        private static BaseSerialPort _SerialPort = null;
        /// <summary>
        /// Local sync root: SendFile strips it from a full path to build the path sent to the peer,
        /// and DownloadFile only writes files that resolve beneath it.
        /// </summary>
        private static string PathRootLocal = "C:\\Brimeto Synchronizer Data\\PC";

        #endregion Var

        #region Member function

        public delegate void ReceiveEventHandler(object sender, ReceiveEventArgs e);


        /// <summary>
        /// Set Instance
        /// </summary>
        /// <param name="port">Set port</param>
        public static void SetInstance(BaseSerialPort port)
        {
            // Drops any previous reference before adopting the new port. The shared protocol state
            // is then reset, so the new port starts with no pending listing, download or
            // completion.
            DeleteInstance();

            _SerialPort = port;
            _IsEnd = false;
            _IsDownload = false;
            _ReceiveFile = null;
            _Filelist = null;
            _SerialPort.DataReceived += serialPort_DataReceived;
        }
        /// <summary>
        ///     Gets Instance
        /// </summary>
        /// <returns>Instance</returns>
        public static BaseSerialPort GetInstance()
        {
            // Lazily creates an unconfigured port; PortOpen is still needed to set its parameters,
            // open it and attach the handler.
            if (_SerialPort == null)
            {
                _SerialPort = new BaseSerialPort();
            }

            return _SerialPort;
        }
        /// <summary>
        /// Delete Instance
        /// </summary>
        public static void DeleteInstance()
        {
            // Only clears the reference; call DeleteEvent first if the handler should also be
            // removed from that port.
            if (_SerialPort != null)
            {
                _SerialPort = null;
            }
        }

        /// <summary>
        /// Delete Event
        /// </summary>
        public static void DeleteEvent()
        {
            if (_SerialPort != null)
            {
                _SerialPort.DataReceived -= serialPort_DataReceived;
            }
        }

        /// <summary>
        /// Obtains PortNames
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPortNames()
        {
            List<string> List = new List<string>();
            return List;
        }

        /// <summary>
        /// Dose port opened
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="portNo">port no</param>
        /// <returns>success or failure</returns>
        public static async Task<bool> PortOpen(BaseSerialPort serialPort, string portNo)
        {
            // Fixed line settings: 38400 baud, 8 data bits, no parity, one stop bit, DTR and RTS
            // raised. Only a write timeout (500 ms) is set here.
            if (serialPort != null)
            {
                serialPort.PortName = portNo;
                serialPort.BaudRate = 38400;
                serialPort.DataBits = 8;
                serialPort.Parity = Parity.None;
                serialPort.StopBits = StopBits.One;
                serialPort.DtrEnable = true;
                serialPort.RtsEnable = true;
                serialPort.NewLine = _NewLine;
                serialPort.ReadBufferSize = 4096;
                serialPort.WriteBufferSize = 2048;
                serialPort.WriteTimeout = 500;

                try
                {
                    serialPort.Open();
                }
                catch (Exception)
                {
                    // An open failure returns false before any state is reset or the handler is
                    // attached.
                    return false;
                }

                // Stale input is dropped before the handler is attached, so the first DataReceived
                // event sees only bytes that arrive after opening.
                serialPort.DiscardInBuffer();

                _IsEnd = false;
                _IsDownload = false;
                _ReceiveFile = null;
                _Filelist = null;
                serialPort.DataReceived += serialPort_DataReceived;

                // 少し待たないと切断や接続できなくなる時（初回以後）があるので養生しておく
                await Task.Delay(1); // 1Ms

                return true;
            }
            
            return false;
        }
        /// <summary>
        /// Dose port closed
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        public static void PortClose(BaseSerialPort serialPort)
        {

            if (serialPort != null)
            {
                try
                {
                    // The handler is detached before closing so it cannot run against a closed
                    // port. Any exception from Close is swallowed, so the caller gets no result.
                    serialPort.DataReceived -= serialPort_DataReceived;
                    serialPort.Close();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Write one line
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="mes">write mes</param>
        /// <returns>success or failure</returns>
        public static bool WriteLine(BaseSerialPort serialPort, string mes)
        {
            // A null port or an empty message writes nothing and returns false.
            if (serialPort == null || string.IsNullOrEmpty(mes))
            {
                return false;
            }

            mes += _NewLine;
            try
            {
                // Text goes out as Shift_JIS, the same encoding ReadLine decodes with. Any
                // encoding or write exception turns into a false result.
                var bytes = Encoding.GetEncoding("shift_jis").GetBytes(mes);
                serialPort.Write(bytes, 0, bytes.Length);

                // Each successful write is followed by a 10 ms pause, which blocks the calling
                // thread.
                Thread.Sleep(10);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ReadLine
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <returns>Tlm answer</returns>
        public static string ReadLine(BaseSerialPort serialPort)
        {
            if (serialPort == null)
            {
                return string.Empty;
            }

            try
            {
                // The terminator is compared as a byte value, and the newline byte is added before
                // the check, so the returned string keeps its trailing newline.
                char receiveChar = _NewLine[0];
                var byteStack = new List<byte>();
                int data;

                // Reads one byte at a time until the newline or a -1, sleeping 10 ms after each
                // non-terminator byte. For example, a 100-byte line costs about 99 sleeps, roughly
                // one second.
                while ((data = serialPort.ReadByte()) != -1)
                {
                    byteStack.Add((byte)data);
                    if (data == receiveChar)
                    {
                        break;
                    }

                    Thread.Sleep(10);
                }

                // An empty read, and any exception such as a read timeout, yields an empty string
                // rather than null.
                if (byteStack.Count == 0)
                {
                    return string.Empty;
                }

                var res = Encoding.GetEncoding("shift_jis").GetString(byteStack.ToArray(), 0, byteStack.Count);

                return res;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Read Byte
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <returns>Tlm answer</returns>
        private static byte[] ReadByte(BaseSerialPort serialPort)
        {
            if (serialPort == null)
            {
                return null;
            }

            try
            {
                int data;
                var byteStack = new List<byte>();
                // Snapshots the pending count and reads exactly that many bytes, so the result is
                // whatever had arrived at call time. Null means nothing was pending, and
                // DownloadFile treats that as "no data yet".
                int length = serialPort.BytesToRead;
                if (length == 0)
                {
                    return null; 
                }
                while ((data = serialPort.ReadByte()) != -1)
                {
                    byteStack.Add((byte)data);
                    if (byteStack.Count == length)
                    {
                        break;
                    }
                }


                return byteStack.ToArray(); 
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get Directory
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="path">Path</param>
        /// <param name="timeout">Timeout</param>
        /// <returns>SyncFileInfo List</returns>
        public static List<SyncFileInfo> GetDirectory(BaseSerialPort serialPort, string path, int timeout)
        {
            // Sends the directory request, then blocks until the handler's Analyze marks the
            // exchange finished. It returns null on an invalid argument, an exception or a
            // timeout.
            if (serialPort == null || string.IsNullOrEmpty(path))
            {
                return null;
            }

            try
            {
                var commamd = new BTCommand();
                string message = commamd.GetDirectory(path);
                // On success this returns whatever _Filelist holds. Analyze replaces that list
                // only for SendInfo or EOF replies; an ACK or NAK reply ends the wait without
                // touching it.
                if (WaitResponseAsync(serialPort, message, timeout) == true)
                {
                    return _Filelist;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Get Files
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="path">Path</param>
        /// <param name="timeout">Timeout</param>
        /// <returns>SyncFileInfo List</returns>
        public static List<SyncFileInfo> GetFiles(BaseSerialPort serialPort, string path, int timeout)
        {
            if (serialPort == null || string.IsNullOrEmpty(path))
            {
                return null;
            }

            try
            {
                var commamd = new BTCommand();
                // Same flow as GetDirectory, with the GetFiles command.
                string message = commamd.GetFiles(path);
                if (WaitResponseAsync(serialPort, message, timeout) == true)
                {
                    return _Filelist;
                }
            }
            catch (Exception)
            {
            }
            return null;

        }

        /// <summary>
        /// Send File
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="info">Info</param>
        /// <param name="timeout">Timeout</param>
        /// <param name="isSync">Sync</param>
        /// <returns>SyncFileInfo List</returns>
        public static async Task<bool> SendFile(BaseSerialPort serialPort, SyncFileInfo info, int timeout, bool isSync)
        {
            if (serialPort == null || info == null)
            {
                return false;
            }

            try
            {
                // The remote path is the full path minus the local root. For example, the root
                // followed by \sub\x.dat is sent as \sub\x.dat. A full path shorter than the root
                // makes Substring throw, which returns false.
                var commamd = new BTCommand(info.FullPath.Substring(PathRootLocal.Length), info.ModifiedOnLocal, info.Size);
                string message = commamd.SendFile();
                // isSync true reads the peer's reply directly through WaitResponse, which Analyze
                // uses when answering a RecvFile inside the handler. False waits for the handler
                // to set _IsEnd.
                if (isSync == true)
                {
                    if (await WaitResponse(serialPort, message, timeout, false) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (WaitResponseAsync(serialPort, message, timeout) == false)
                    {
                        return false;
                    }
                }
                // File content is streamed only after the header command has been answered.
                if (await SendFileMain(serialPort, info.FullPath, isSync) == false)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Receive File
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="path">path</param>
        /// <param name="timeout">Timeout</param>
        /// <returns>success or failure</returns>
        public static async Task<bool> ReceiveFile(BaseSerialPort serialPort, string path, int timeout)
        {
            if (serialPort == null || string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                // The handler is detached first so that WaitResponse alone consumes the peer's
                // replies. With isSendEnable true, a SendFile reply is ACKed and downloaded
                // inline.
                var commamd = new BTCommand(path);
                string message = commamd.RecvFile();
                serialPort.DataReceived -= serialPort_DataReceived;
                if (await WaitResponse(serialPort, message, timeout, true) == false)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The handler is attached again and download mode is cleared whether the transfer
                // succeeded, failed or threw.
                serialPort.DataReceived += serialPort_DataReceived;
                lock (_Lock)
                {
                    _IsDownload = false;
                }
            }
            return true;
        }

        /// <summary>
        /// WaitResponseAsync
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="mes">mes</param>
        /// <param name="timeout">timeout</param>
        /// <returns>success or failure</returns>
        private static bool WaitResponseAsync(BaseSerialPort serialPort, string mes, int timeout)
        {
            if (serialPort == null)
            {
                return false;
            }

            try
            {
                // _IsEnd is reset before sending so an earlier completion cannot end this wait
                // immediately. Buffered input is dropped so stale replies are not parsed as the
                // answer.
                _IsEnd = false;
                serialPort.DiscardInBuffer();

                if (string.IsNullOrEmpty(mes) == false)
                {
                    WriteLine(serialPort, mes);
                }

                // The timeout is in seconds: 60 becomes 60 s, checked every 50 ms, about 1200
                // checks. The loop sleeps the calling thread and depends on the DataReceived
                // handler to set _IsEnd.
                var timeSpan = new TimeSpan(0, 0, timeout);
                var startTime = DateTime.Now;
                while (_IsEnd == false)
                {
                    Thread.Sleep(_WaitTimeSpan);

                    if (DateTime.Now - startTime > timeSpan)
                    {
                        lock (_Lock)
                        {
                            _IsEnd = true;
                            // On timeout the shared list is replaced with an empty one, so a caller
                            // cannot mistake a partial or older listing for this one.
                            if (_Filelist != null)
                            {
                                _Filelist = new List<SyncFileInfo>();
                            }
                        }

                        // A timeout returns false, and _IsEnd is left true.
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// WaitResponse
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="mes">mes</param>
        /// <param name="isSendEnable">send flug</param>
        /// <param name="timeout">timeout</param>
        /// <returns>success or failure</returns>
        private static async Task<bool> WaitResponse(BaseSerialPort serialPort, string mes, int timeout, bool isSendEnable)
        {
            if (serialPort == null)
            {
                return false;
            }

            try
            {
                // Unlike WaitResponseAsync, this parses replies itself from the port rather than
                // through the handler and _IsEnd.
                serialPort.DiscardInBuffer();

                if (string.IsNullOrEmpty(mes) == false)
                {
                    WriteLine(serialPort, mes);
                }

                var timeSpan = new TimeSpan(0, 0, timeout);
                var startTime = DateTime.Now;
                var isEnd = false;
                var res = true;

                while (isEnd == false)
                {
                    // With nothing buffered, it waits 50 ms asynchronously. The timeout counts
                    // from the start of the call and is not extended when lines arrive.
                    if (serialPort.BytesToRead == 0)
                    {
                        await Task.Delay(_WaitTimeSpan);

                        if (DateTime.Now - startTime > timeSpan)
                        {
                            return false;
                        }
                        continue;
                    }

                    // One line is parsed per pass; a NON result (an unrecognised or empty line)
                    // just loops again.
                    mes = ReadLine(serialPort);
                    var analyze = new BTCommand();
                    SyncFileInfo recvFile = null;
                    var revstr = new List<string>();
                    var ret = analyze.AnalyzeCommand(mes, ref revstr, ref recvFile);

                    if (ret != BTCommand.Type.NON)
                    {
                        switch (ret)
                        {
                            // NAK ends the wait with false, while ACK and EOF end it with true.
                            case BTCommand.Type.NAK:
                                res = false;
                                isEnd = true;
                                continue;
                            case BTCommand.Type.ACK:
                                isEnd = true;
                                continue;
                            // When enabled, the peer's file announcement is recorded, ACKed and
                            // downloaded inline, and the download result becomes the return value.
                            // When not enabled, the announcement is ignored after a pause.
                            case BTCommand.Type.SendFile:
                                if (isSendEnable == true)
                                {
                                    lock (_Lock)
                                    {
                                        _ReceiveFile = SetFileInfo(mes, ret);
                                    }

                                    mes = new BTCommand().ACK();
                                    WriteLine(serialPort, mes);
                                    // Clears leftover input from the announcement before
                                    // DownloadFile starts reading raw blocks.
                                    serialPort.DiscardInBuffer();
                                    return await DownloadFile(serialPort);
                                }
                                else
                                {
                                    Thread.Sleep(_WaitTimeSpan);
                                }
                                continue;
                            case BTCommand.Type.EOF:
                                isEnd = true;
                                continue;
                            // Any other recognised type pauses and keeps waiting.
                            default:
                                Thread.Sleep(_WaitTimeSpan);
                                break;
                        }
                    }
                }

                return res;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Analyze
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <returns>success or failure</returns>
        public static async Task<bool> Analyze(BaseSerialPort serialPort)
        {
            // Runs from the handler when not downloading. It reads lines, which blocks, until a
            // command closes the message, collecting SendInfo lines along the way. It raises
            // _ReceiveEvent for each recognised command, then acts on the last type seen.
            if (serialPort == null)
            {
                return false;
            }

            bool isEnd = false;

            var type = BTCommand.Type.NON;
            var revstr = new List<string>();
            SyncFileInfo file = null;

            while (isEnd == false)
            {
                var mes = ReadLine(serialPort);
                var analyze = new BTCommand();
                var strs = new List<string>();
                // A NON result, including an empty line from a failed read, makes Analyze return
                // false, and the handler then discards pending input.
                var ret = analyze.AnalyzeCommand(mes, ref strs, ref file);

                if (ret != BTCommand.Type.NON)
                {
                    if (_ReceiveEvent != null)
                    {
                        _ReceiveEvent(serialPort, new ReceiveEventArgs(ret));
                    }

                    switch (ret)
                    {
                        case BTCommand.Type.GetDirectory:
                        case BTCommand.Type.GetFiles:
                            // The peer asked for a listing: the reply lines prepared by
                            // AnalyzeCommand are written back one per line, and then an ACK event
                            // is raised.
                            foreach (var str in strs)
                            {
                                WriteLine(serialPort, str);
                            }

                            isEnd = true;

                            if (_ReceiveEvent != null)
                            {
                                _ReceiveEvent(serialPort, new ReceiveEventArgs(BTCommand.Type.ACK));
                            }
                            break;
                        case BTCommand.Type.SendFile:
                            // _IsEnd stays true after a finished or timed-out WaitResponseAsync
                            // until the next one resets it, so an announcement arriving in that
                            // state is rejected.
                            if (_IsEnd == true)
                            {
                                return false;
                            }
                            type = ret;
                            revstr.Add(mes);
                            isEnd = true;
                            break;
                        // SendInfo lines accumulate without ending the loop. The closing EOF ends
                        // it, but the EOF line itself is not added to revstr.
                        case BTCommand.Type.SendInfo:
                            type = ret;
                            revstr.Add(mes);
                            break;
                        case BTCommand.Type.RecvFile:
                        case BTCommand.Type.EOF:
                        case BTCommand.Type.ACK:
                        case BTCommand.Type.NAK:
                            type = ret;
                            isEnd = true;
                            break;
                        default:
                            isEnd = true;
                            break;
                    }
                }
                else
                {
                    return false;
                }
            }

            switch (type)
            {
                case BTCommand.Type.SendFile:
                    // Exactly one announcement line is expected. It is ACKed, and download mode is
                    // switched on so the following DataReceived events go to DownloadFile.
                    if (revstr.Count == 1)
                    {
                        string mes = revstr[0];
                        _ReceiveFile = SetFileInfo(mes, type);
                        mes = new BTCommand().ACK();
                        WriteLine(serialPort, mes);
                        serialPort.DiscardInBuffer();
                        lock (_Lock)
                        {
                            _IsDownload = true;
                        }
                    }
                    else
                    {
                        lock (_Lock)
                        {
                            _ReceiveFile = null;
                            _IsDownload = false;
                        }
                    }
                    break;
                case BTCommand.Type.RecvFile:
                    // file is the local file AnalyzeCommand resolved for the peer's request. It is
                    // sent synchronously with a 60 s timeout, and a missing file is answered with
                    // NAK.
                    if (file != null)
                    {
                        await SendFile(serialPort, file, 60, true);
                    }
                    else
                    {
                        string mes = new BTCommand().NAK("File not Exist");
                        WriteLine(serialPort, mes);
                    }
                    break;
                case BTCommand.Type.SendInfo:
                case BTCommand.Type.EOF:
                    lock (_Lock)
                    {
                        if (_Filelist == null)
                        {
                            _Filelist = new List<SyncFileInfo>();
                        }
                        // The listing is rebuilt from the collected lines and replaces the shared
                        // list. Setting _IsEnd then releases a waiting GetDirectory or GetFiles.
                        _Filelist = SetFileInfo(revstr);
                        _IsEnd = true;
                    }
                    break;
                case BTCommand.Type.ACK:
                case BTCommand.Type.NAK:
                    lock (_Lock)
                    {
                        // A peer ACK or NAK ends a pending WaitResponseAsync, which reports true
                        // for either.
                        _IsEnd = true;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// A fixed file name in the executing assembly's directory, so every download uses the same
        /// temp file. The Uri fragment is appended back because a '#' in the path is parsed into
        /// Fragment.
        /// </summary>
        private static string _tempDownloadFile
        {
            get
            {
                var codeBase = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
                return Path.Combine(Path.GetDirectoryName(codeBase.LocalPath + Uri.UnescapeDataString(codeBase.Fragment)), "_tempFile.yyy");
            }
        }

        /// <summary>
        /// DownloadFile
        /// </summary>
        /// <param name="port">serialPort</param>
        /// <returns>success or failure</returns>
        public static async Task<bool> DownloadFile(BaseSerialPort port)
        {
            // Each block starts with a 4-byte count in the machine's byte order via BitConverter.
            // When no data is pending and the block's payload bytes reach that count, an ACK goes
            // out. Reception ends once total payload reaches _ReceiveFile.Size and nothing is
            // pending, or after 60 s idle. Example with SendFileMain as sender and Size 5000:
            // headers all say 2044. Blocks of 2044 and 2044 are each ACKed, then the last 912
            // bring the total to 5000, and the loop ends.
            bool res = true;

            if (port == null
                || _ReceiveFile == null)
            {
                return false;
            }

            try
            {
                int totalLength = 0;
                var timeSpan = new TimeSpan(0, 0, 60);
                var startTime = DateTime.Now;
                bool isCountCheck = false;
                int totalCount = 0;
                int currentsize = 0;
                int datasize = 0;

                using (var writer = new FileStream(_tempDownloadFile, FileMode.Create))
                {
                    byte[] buffer = new byte[_BufferSize];

                    while (true)
                    {
                        buffer = ReadByte(port);
                        // Null means nothing is pending. That is where completion, block
                        // acknowledgement and the idle timeout are checked.
                        if (buffer == null)
                        {
                            if (totalLength >= _ReceiveFile.Size)
                            {
                                break;
                            }
                            // A full block has been counted: acknowledge it, clear the counters
                            // for the next header, and report progress with PSH.
                            if (isCountCheck == true && currentsize >= totalCount)
                            {
                                string mes = new BTCommand().ACK();
                                WriteLine(port, mes);
                                isCountCheck = false;
                                totalCount = 0;
                                currentsize = 0;

                                if (_ReceiveEvent != null)
                                {
                                    _ReceiveEvent(port, new ReceiveEventArgs(BTCommand.Type.PSH));
                                }
                            }
                            if (DateTime.Now - startTime > timeSpan)
                            {
                                res = false;
                                break;
                            }
                            continue;
                        }
                        if (isCountCheck == false)
                        {
                            // A first chunk shorter than the header waits until at least 4 bytes
                            // in total are available, then appends the rest. An idle timeout here
                            // returns false.
                            if (buffer.Length < 4)
                            {
                                var addBuffer = new byte[_BufferSize - buffer.Length];
                                while (buffer.Length + port.BytesToRead < 4)
                                {
                                    await Task.Delay(_WaitTimeSpan);
                                    if (DateTime.Now - startTime > timeSpan)
                                    {
                                        return false;
                                    }
                                }

                                addBuffer = ReadByte(port);
                                int oldLength = buffer.Length;

                                Array.Resize(ref buffer, oldLength + addBuffer.Length);
                                Array.Copy(addBuffer, 0, buffer, oldLength, addBuffer.Length);
                            }

                            // The first 4 bytes of a block's first chunk are the block's payload
                            // count.
                            byte[] bs = new byte[4];
                            Array.Copy(buffer, 0, bs, 0, 4);
                            totalCount = BitConverter.ToInt32(bs, 0);

                            datasize = 4;
                        }
                        else
                        {
                            datasize = 0;
                        }
                        // The header is skipped only in a block's first chunk; later chunks of the
                        // same block are written whole.
                        writer.Write(buffer, datasize, buffer.Length - datasize);
                        // Each received chunk restarts the 60 s idle timer.
                        startTime = DateTime.Now;

                        isCountCheck = true;
                        currentsize += buffer.Length - datasize;

                        totalLength += (buffer.Length - datasize);
                    }
                }

                // 同期時刻目標をセット
                var lm = _ReceiveFile.ModifiedOnRemote;
                // The remote modification time is applied to the temp file through
                // NativeMethods.SetFileTimes before it is copied into place.
                if (lm != null)
                {
                    var dtm = lm.Value;

                    NativeMethods.SetFileTimes(_tempDownloadFile, dtm, dtm);
                }

                // TEMP を「本体」にハメ込む
                //
                string pathDir = Path.Combine(PathRootLocal, Path.GetDirectoryName(_ReceiveFile.RelativePath));
                string pathSyncFile = Path.Combine(pathDir, _ReceiveFile.FileName);

                // A target that resolves outside the local root, for example through ".."
                // segments, throws. The catch then reports failure with a NAK.
                if (IsUnderLocalRoot(pathSyncFile) == false)
                {
                    throw new IOException("Invalid file path");
                }

                if (Directory.Exists(pathDir) == false)
                {
                    Directory.CreateDirectory(pathDir);
                }
                // The destination directory is created on demand, and an existing file is
                // overwritten.
                File.Copy(_tempDownloadFile, pathSyncFile, true);
            }
            catch (Exception)
            {
                res = false;
            }
            finally
            {
                // Always answers the peer: ACK while res is still true, NAK after an idle timeout
                // in the main loop or a caught exception. It then deletes the temp file and leaves
                // download mode so the handler goes back to Analyze. The ACK event is raised
                // either way.
                string res2 = res ? new BTCommand().ACK() : new BTCommand().NAK("DownloadFile Faile");
                WriteLine(port, res2);
                File.Delete(_tempDownloadFile);
                lock (_Lock)
                {
                    _ReceiveFile = null;
                    _IsDownload = false;
                }

                if (_ReceiveEvent != null)
                {
                    _ReceiveEvent(port, new ReceiveEventArgs(BTCommand.Type.ACK));
                }
            }

            return res;
        }

        private static bool IsUnderLocalRoot(string path)
        {
            // A separator is appended to the root so that a sibling folder sharing its name
            // prefix, such as PCX beside PC, does not pass. The comparison ignores case.
            string root = Path.GetFullPath(PathRootLocal).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// SetFileInfo
        /// </summary>
        /// <param name="list">SyncFileInfo list</param>
        /// <returns>SyncFileInfo list</returns>
        public static List<SyncFileInfo> SetFileInfo(List<string> list)
        {
            // Delegates to BTCommand to turn the collected SendInfo lines into file entries.
            var analyze = new BTCommand();

            return analyze.SetFileInfo(list);
        }

        /// <summary>
        /// SetFileInfo
        /// </summary>
        /// <param name="mes">mes</param>
        /// <param name="type">type</param>
        /// <returns>SyncFileInfo</returns>
        public static SyncFileInfo SetFileInfo(string mes, BTCommand.Type type)
        {
            // Delegates to BTCommand to parse a single announcement line into one file entry.
            var analyze = new BTCommand();

            return analyze.SetFileInfo(mes, type);
        }

        /// <summary>
        /// SendFileMain
        /// </summary>
        /// <param name="serialPort">serialPort</param>
        /// <param name="path">path</param>
        /// <param name="isSync">Sync</param>
        /// <returns>success or failure</returns>
        public static async Task<bool> SendFileMain(BaseSerialPort serialPort, string path, bool isSync)
        {
            // Reads the file in pieces of up to 2044 bytes and writes each with a 4-byte header
            // that always holds 2044, even for a shorter last piece. It waits up to 60 s for the
            // peer's reply after every block and raises PSH. A 5000-byte file goes out as writes
            // of 2048, 2048 and 916 bytes.
            if (path == null || string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                if (File.Exists(path) == false)
                {
                    return false;
                }

                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    byte[] sizeBytes = BitConverter.GetBytes(_BufferSize - 4);
                    byte[] bs = new byte[_BufferSize - sizeBytes.Length];
                    while (true)
                    {
                        var buffer = new byte[sizeBytes.Length + bs.Length];
                        // A zero-length read means the whole file has been sent.
                        int length = fs.Read(bs, 0, bs.Length); if (length == 0)
                        {
                            break;
                        }

                        Array.Copy(sizeBytes, buffer, sizeBytes.Length);
                        Array.Copy(bs, 0, buffer, sizeBytes.Length, length);
                        serialPort.Write(buffer, 0, sizeBytes.Length + length);
                        // The null message sends nothing and only waits: WaitResponse gives false
                        // on NAK or timeout, and WaitResponseAsync relies on the handler's
                        // Analyze.
                        if (isSync == true)
                        {
                            if (await WaitResponse(serialPort, null, 60, false) == false)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (WaitResponseAsync(serialPort, null, 60) == false)
                            {
                                return false;
                            }

                        }

                        if (_ReceiveEvent != null)
                        {
                            _ReceiveEvent(serialPort, new ReceiveEventArgs(BTCommand.Type.PSH));
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit, so the ACK event is raised after both successful and failed
                // sends.
                if (_ReceiveEvent != null)
                {
                    _ReceiveEvent(serialPort, new ReceiveEventArgs(BTCommand.Type.ACK));
                }
            }
            return false;
        }

        /// <summary>
        /// EventHandler(Event_DataReceived)
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">SerialDataReceivedEventArgs</param>
        private static async void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // An async void handler: all exceptions are swallowed, because none could reach a
            // caller.
            try
            {
                var serialPort = sender as BaseSerialPort;

                if (serialPort == null)
                {
                    return;
                }

                bool flag = false;

                // Dispatches on the shared mode flag, either parsing commands or continuing a
                // download in progress. A false result discards whatever input is still pending.
                if (_IsDownload == false)
                {
                    flag = await Analyze(serialPort);
                }
                else
                {
                    flag = await DownloadFile(serialPort);
                }

                if (flag == false)
                {
                    serialPort.DiscardInBuffer();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Member function
    }

    /// <summary>
    /// Carries the protocol command type that BTCommon reports through _ReceiveEvent.
    /// </summary>
    public class ReceiveEventArgs : EventArgs
    {
        public ReceiveEventArgs(BTCommand.Type type)
        {
            Type = type;
        }

        public BTCommand.Type Type { get; private set; }
    }
}
