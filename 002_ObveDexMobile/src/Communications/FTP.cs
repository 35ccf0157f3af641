/*
 * Uploads files to an FTP server over a passive-mode data connection, while commands and replies
 * use one control connection. Connect must succeed first: it opens the control socket, reads the
 * greeting, logs in and sets the transfer type, and any failure closes everything again through
 * Disconnect. ChangeDirectory and SendFile then send commands through SendCommand, which writes
 * one line and blocks in ReadResponse for the reply, so commands and replies stay strictly in turn
 * on the one shared stream and reader. Failures come back as false instead of exceptions, and each
 * reply also updates LastResponse and raises ResponseReceived.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// FTPクライアント(パッシブモードでのファイル送信)
    /// </summary>
    public class FTP
    {
        #region メンバ変数
        /// <summary>
        /// Control connection; null whenever no session is open, which IsConnected and Disconnect
        /// rely on.
        /// </summary>
        private TcpClient _control;
        /// <summary>
        /// The reader wraps _stream, so replies are read from the same stream that commands are
        /// written to; Connect creates both and Disconnect clears them together.
        /// </summary>
        private StreamReader _reader;
        private NetworkStream _stream;
        #endregion

        #region イベント
        /// <summary>
        /// コマンドを送信した
        /// </summary>
        public event FTPCommandHandler CommandSent;
        /// <summary>
        /// サーバーに接続(ログイン)した
        /// </summary>
        public event FTPConnectedHandler Connected;
        /// <summary>
        /// 応答を受信した
        /// </summary>
        public event FTPResponseHandler ResponseReceived;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="host">サーバー名またはアドレス</param>
        public FTP(string host)
        {
            // Defaults: the standard FTP control port, a 30-second timeout used for connecting,
            // sending and receiving, and binary transfers.
            this.Host = host;
            this.Port = 21;
            this.ConnectionTimeout = 30000;
            this.TransferType = FTPTransferType.Binary;
        }
        #endregion

        #region プロパティ
        public string Host { get; private set; }
        public int Port { get; set; }
        /// <summary>
        /// 接続・送受信のタイムアウト(ms)
        /// </summary>
        public int ConnectionTimeout { get; set; }
        public FTPTransferType TransferType { get; set; }
        /// <summary>
        /// 接続中か
        /// </summary>
        public bool IsConnected
        {
            // False once Disconnect has cleared the client; otherwise it follows the socket's own
            // connected flag.
            get { return _control != null && _control.Connected; }
        }
        /// <summary>
        /// 最後に受信した応答
        /// </summary>
        public FTPResponse LastResponse { get; private set; }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// サーバーに接続してログインします。
        /// </summary>
        /// <returns>true:ログインした false:接続またはログインに失敗した</returns>
        public bool Connect(string user, string password)
        {
            // Closes any earlier session first, so calling Connect again leaves only one
            // connection.
            Disconnect();
            try
            {
                _control = new TcpClient();
                // Wait returns false if the connect has not finished within ConnectionTimeout; a
                // connect that fails throws from Wait and ends in the catch below.
                if (!_control.ConnectAsync(this.Host, this.Port).Wait(this.ConnectionTimeout) || !_control.Connected)
                {
                    Disconnect();
                    return false;
                }
                // With these timeouts, a server that stops answering ends a read or write with an
                // exception instead of blocking forever.
                _control.ReceiveTimeout = this.ConnectionTimeout;
                _control.SendTimeout = this.ConnectionTimeout;
                _stream = _control.GetStream();
                _reader = new StreamReader(_stream, Encoding.UTF8);

                // 220 greeting, then USER (331 asks for the password, 230 needs none) and PASS.
                if (ReadResponse().ID != 220)
                {
                    Disconnect();
                    return false;
                }
                int id = SendCommand("USER " + user).ID;
                if (id == 331)
                {
                    id = SendCommand("PASS " + password).ID;
                }
                // 202 is accepted alongside 230 as logged in; any other code, including a rejected
                // password, disconnects.
                if (id != 230 && id != 202)
                {
                    Disconnect();
                    return false;
                }
                if (SendCommand(this.TransferType == FTPTransferType.Binary ? "TYPE I" : "TYPE A").ID != 200)
                {
                    Disconnect();
                    return false;
                }
                // Raised only after login and TYPE have both succeeded.
                Connected?.Invoke(this);
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as the IOException that ReadResponse throws when the server
                // closes the connection, leaves the object disconnected.
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// 作業ディレクトリを変更します。
        /// </summary>
        public bool ChangeDirectory(string directory)
        {
            try
            {
                // 250 is the only reply accepted; when not connected, no command is sent.
                return IsConnected && SendCommand("CWD " + directory).ID == 250;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// ストリームの内容を、pathのファイル名で作業ディレクトリに送信します。
        /// </summary>
        /// <param name="source">送信する内容</param>
        /// <param name="path">ファイルパス(ファイル名部分をサーバー上の名前にする)</param>
        /// <returns>true:送信完了 false:失敗</returns>
        public bool SendFile(Stream source, string path)
        {
            // The source is read from its current position to its end; it is not closed here, so
            // the caller keeps ownership.
            if (!IsConnected || source == null || string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                // PASV is negotiated and the data socket connected before STOR is sent, so the
                // connection is already open when the server starts to receive.
                using (var data = OpenDataConnection())
                {
                    if (data == null)
                    {
                        return false;
                    }
                    // 125 or 150: the server is ready on the data connection.
                    int id = SendCommand("STOR " + Path.GetFileName(path)).ID;
                    if (id != 125 && id != 150)
                    {
                        // When STOR is refused, the using block still closes the data socket.
                        return false;
                    }
                    using (var dataStream = data.GetStream())
                    {
                        // A stalled write throws once the data socket's SendTimeout runs out, and
                        // the catch below turns that into false.
                        source.CopyTo(dataStream);
                    }
                }
                // Closing the data connection ends the file; the server confirms with 226 or 250.
                int result = ReadResponse().ID;
                // Any other code, such as a 4xx or 5xx error reply, gives false.
                return result == 226 || result == 250;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 切断します。
        /// </summary>
        public void Disconnect()
        {
            // With no client it only clears the fields, so it can be called repeatedly.
            if (_control != null)
            {
                try
                {
                    if (_control.Connected)
                    {
                        // QUIT's reply is read like any other; errors are ignored here so that the
                        // sockets are still closed.
                        SendCommand("QUIT");
                    }
                }
                catch (Exception)
                {
                }
                _reader?.Dispose();
                _stream?.Dispose();
                _control.Close();
            }
            _reader = null;
            _stream = null;
            _control = null;
        }
        #endregion

        #region 内部メソッド
        /// <summary>
        /// パッシブモードのデータ接続を開く
        /// </summary>
        private TcpClient OpenDataConnection()
        {
            // 227 Entering Passive Mode (h1,h2,h3,h4,p1,p2): port = p1 * 256 + p2.
            var response = SendCommand("PASV");
            // Any reply other than 227 means no passive port, and SendFile gives up.
            if (response.ID != 227)
            {
                return null;
            }
            // The six numbers are taken from anywhere in the reply text, so the wording and
            // parentheses around them may vary.
            var m = Regex.Match(response.Text, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
            if (!m.Success)
            {
                return null;
            }
            string host = string.Format("{0}.{1}.{2}.{3}", m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
            // Example: if the last two numbers are 19 and 137, the port is 19 * 256 + 137 = 5001.
            int port = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
            var data = new TcpClient();
            if (!data.ConnectAsync(host, port).Wait(this.ConnectionTimeout) || !data.Connected)
            {
                // The client is closed here because the caller receives null and has nothing to
                // dispose.
                data.Close();
                return null;
            }
            // Only SendTimeout is set, since this connection is only written to.
            data.SendTimeout = this.ConnectionTimeout;
            return data;
        }

        /// <summary>
        /// コマンドを送信して応答を受け取る
        /// </summary>
        private FTPResponse SendCommand(string command)
        {
            // Each command line ends in CRLF and is sent as UTF-8; CommandSent receives the
            // command without the line end.
            byte[] bytes = Encoding.UTF8.GetBytes(command + "\r\n");
            _stream.Write(bytes, 0, bytes.Length);
            CommandSent?.Invoke(this, command);
            // The reply is read at once, so each command is paired with exactly one reply.
            return ReadResponse();
        }

        /// <summary>
        /// 応答を読む(複数行応答は "nnn-" から "nnn " の行まで)
        /// </summary>
        private FTPResponse ReadResponse()
        {
            string line = _reader.ReadLine();
            // A closed connection (null) or a line too short to hold a code throws, and each
            // public method turns that into false.
            if (line == null || line.Length < 3)
            {
                throw new IOException("FTP connection closed.");
            }
            string code = line.Substring(0, 3);
            var text = new StringBuilder(line.Length > 4 ? line.Substring(4) : string.Empty);
            // Example: the lines '230-Welcome', 'second line' and '230 Done' give ID 230 and Text
            // 'Welcome\nsecond line\nDone'; a single '200 OK' gives Text 'OK'.
            if (line.Length > 3 && line[3] == '-')
            {
                // If the stream ends before the closing 'nnn ' line, the lines read so far are
                // kept as the reply.
                while ((line = _reader.ReadLine()) != null)
                {
                    if (line.StartsWith(code + " "))
                    {
                        text.Append("\n").Append(line.Substring(4));
                        break;
                    }
                    text.Append("\n").Append(line);
                }
            }
            var response = new FTPResponse();
            int id;
            // A non-numeric code becomes ID 0, which no caller accepts.
            response.ID = int.TryParse(code, out id) ? id : 0;
            response.Text = text.ToString();
            this.LastResponse = response;
            ResponseReceived?.Invoke(this, response);
            return response;
        }
        #endregion
    }
}
