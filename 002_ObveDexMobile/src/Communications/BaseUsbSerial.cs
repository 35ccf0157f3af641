/*
 * Sends bytes over either a serial port or a TCP server socket, choosing by TCPIP_Port: a positive
 * port makes Open start a dual-mode listener and a background loop that accepts one client at a
 * time, while zero or below passes Open, Close, IsOpen and writes to BaseSerialPort. The loop,
 * PushMessage and Close share _listener, _client, _tcpStream and _stopCommand. PushMessage writes
 * to whatever stream the loop last accepted and drops it on a write error, so the loop accepts a
 * new client. Close stops the listener and raises the stop flag.
 */
using ObveDex.Mobile.Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// USBデータ通信機能を実装したクラス
    /// </summary>
    public class BaseUsbSerial : BaseSerialPort
    {
        /// <summary>
        /// TCPIP通信用
        /// </summary>
        private TcpListener _listener = null;

        /// <summary>
        /// TCPIP通信用
        /// </summary>
        private TcpClient _client = null;

        /// <summary>
        /// TCPIP通信用
        /// </summary>
        private NetworkStream _tcpStream = null;

        /// <summary>
        /// 受信スレッド
        /// </summary>
        private Thread _serverRecvTh = null;

        /// <summary>
        /// Set false by Open and true by Close; the accept loop checks it every 100 ms and, once it
        /// leaves, releases the stream, client and listener.
        /// </summary>
        private bool _stopCommand = false;

        /// <summary>
        /// OZI PushMessageメソッド
        /// </summary>
        /// <param name="message"></param>
        public void PushMessage(byte[] message)
        {
            // Empty messages are dropped before either transport is touched.
            if (message.Length == 0)
            {
                return;
            }
            if (IsTCPIP)
            {
                try
                {
                    // Until a client is accepted the stream is null and the message is discarded
                    // without error.
                    if ((_tcpStream != null) && _tcpStream.CanWrite)
                    {
                        _tcpStream.Write(message, 0, message.Length);
                    }
                }
                catch
                {
                    // Clearing _client here is what lets the accept loop pick up the next incoming
                    // connection.
                    if (_tcpStream != null)
                    {
                        _tcpStream.Close();
                        _tcpStream = null;
                    }

                    if (_client != null)
                    {
                        _client.Close();
                        _client = null;
                    }
                }
            }
            else
            {
                try
                {
                    this.Write(message, 0, message.Length);
                }
                catch
                {
                    ;
                }
            }
        }

        /// <summary>
        /// 再接続メソッド
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ReConnect()
        {
            await Task.Delay(0);
            return true;
        }

        /// <summary>
        /// OZI ポート番号プロパティ
        /// </summary>
        public int TCPIP_Port { get; set; }

        /// <summary>
        /// OZI 物理的に通信可能か
        /// </summary>
        public new bool IsOpen
        {
            // Declared with new, so it only replaces BaseSerialPort.IsOpen when the caller holds a
            // BaseUsbSerial reference; the same holds for Open and Close.
            get
            {
                if (this.IsTCPIP)
                {
                    // In TCP mode a running listener with no client yet counts as open; a client
                    // that has dropped reports Connected as false.
                    if(_client != null)
                    {
                        return _client.Connected;
                    }
                    else if(_listener != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return base.IsOpen;
            }
        }

        /// <summary>
        /// OZI TCPIP通信か
        /// </summary>
        private bool IsTCPIP
        {
            get
            {
                return (this.TCPIP_Port > 0);
            }
        }

        /// <summary>
        /// OZI 通信開始メソッド
        /// </summary>
        /// <exception cref="Exception"></exception>
        public new void Open()
        {
            if (this.IsTCPIP)
            {
                try
                {
                    this._stopCommand = false;

                    //IPv6対応
                    this._listener = new TcpListener(IPAddress.IPv6Any, this.TCPIP_Port);
                    // Turning off IPv6Only makes the IPv6Any socket dual-mode, so IPv4 clients are
                    // accepted as well.
                    this._listener.Server.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
                    this._listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                    this._listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 255);
                    this._listener.Start();

                    // The listener is started before the loop runs because AcceptTcpClient needs a
                    // started listener.
                    this._serverRecvTh = new Thread(ServerRecvThread);
                    this._serverRecvTh.Start();
                }
                catch (Exception ex)
                {
                    //例外処理
                    MesBox.ShowError(ex.Message);

                    //失敗した場合はTCPをクローズ
                    this._listener = null;

                    // The error is shown to the user and then rethrown; with _listener cleared,
                    // IsOpen reports false in TCP mode.
                    throw ex;
                }
            }
            else
            {
                base.Open();
            }
        }

        /// <summary>
        /// OZI 受信スレッド
        /// </summary>
        private async void ServerRecvThread()
        {
            // After the first await the loop continues on a thread-pool thread rather than on
            // _serverRecvTh.
            while (!this._stopCommand)
            {
                await Task.Delay(100);
                try
                {
                    //[ACCEPT]クライアント受信待機
                    if (_client == null)
                    {
                        // Blocks until a client connects; Close stopping the listener makes this
                        // throw, which breaks the loop and runs the cleanup below.
                        _client = _listener.AcceptTcpClient();
                        _tcpStream = _client.GetStream();

                        // These 30-second timeouts bound how long a Write in PushMessage can block
                        // on a stalled client.
                        _tcpStream.ReadTimeout = 30000;
                        _tcpStream.WriteTimeout = 30000;
                    }
                }
                catch (Exception)
                {
                    break;
                }
            }

            //停止コマンド発令された
            if (_tcpStream != null)
            {
                _tcpStream.Close();
                _tcpStream = null;
            }

            if (_client != null)
            {
                _client.Close();
                _client = null;
            }

            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
        }

        /// <summary>
        /// OZI 通信を閉じるメソッド
        /// </summary>
        public new void Close()
        {
            // Both modes close the serial port. In TCP mode, stopping the listener unblocks a
            // pending accept before the stop flag is set.
            base.Close();

            if (_listener != null)
            {
                _listener.Stop();
            }

            this._stopCommand = true;
        }

        /// <summary>
        /// OZI 接続時に呼ばれるイベントハンドラー
        /// </summary>
        public event ConnectionEventHandler ConnectionChanged;
    }
}
