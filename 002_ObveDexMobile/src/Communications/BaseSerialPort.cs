using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// シリアル通信の基本クラス
    /// </summary>
    public class BaseSerialPort : SerialPort
    {
        /// <summary>
        /// 書き込みタイムアウト時の再送回数
        /// </summary>
        public const int WriteRetryCount = 3;

        /// <summary>
        /// 再送前の待ち時間(ms)
        /// </summary>
        public const int WriteRetryInterval = 100;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseSerialPort()
            : base()
        {
            this.WriteRetry = true;
        }

        /// <summary>
        /// 書き込みがタイムアウトしたときに再送するか
        /// </summary>
        [DefaultValue(true)]
        public bool WriteRetry { get; set; }

        /// <summary>
        /// 文字列を送信します。
        /// </summary>
        /// <param name="text">送信する文字列</param>
        /// <returns>true:送信した false:送信できなかった</returns>
        public bool WriteEx(string text)
        {
            // A closed port or an I/O failure gives false instead of an exception. A write that
            // times out is sent again up to WriteRetryCount more times when WriteRetry is on; with
            // it off (as while probing for an instrument) the first timeout fails.
            if (string.IsNullOrEmpty(text) || !this.IsOpen)
            {
                return false;
            }

            int retry = this.WriteRetry ? WriteRetryCount : 0;
            while (true)
            {
                try
                {
                    this.Write(text);
                    return true;
                }
                catch (TimeoutException)
                {
                    if (retry <= 0)
                    {
                        return false;
                    }
                    retry--;
                    Thread.Sleep(WriteRetryInterval);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
