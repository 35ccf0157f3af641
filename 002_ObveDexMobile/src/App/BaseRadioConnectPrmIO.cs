/*
 * Stores serial radio link settings (port, baud rate, data bits, parity, stop bits) as named
 * entries under a registry key that the derived class passes to the constructor. Read fills each
 * property from RegistryMgr and falls back to the DefalutValue entry when nothing is stored; Write
 * sends each property back along with the same default. Both methods are virtual, so a derived
 * class can add its own entries, and all entries share KeyName as the key path.
 */
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Base Radio connection class
    /// </summary>
    public abstract class BaseRadioConnectPrmIO
    {
        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="keyRoot">Key root</param>
        public BaseRadioConnectPrmIO(string keyRoot)
        {
            // KeyName has a private setter and is assigned only here, so every Read and Write on
            // an instance targets this key root.
            KeyName = keyRoot;
        }
        #endregion 

        #region Public Methods(Properties)

        /// <summary>
        /// Key Name
        /// </summary>
        protected string KeyName { get; private set; }

        /// <summary>
        /// Serial port number
        /// </summary>
        public int SerialPort { get; set; }
        
        /// <summary>
        /// Baud Rate
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// Data bit
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// Parity
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// Stop Bit Name
        /// </summary>
        public int StopBits { get; set; }
        #endregion 
        
        #region Public Methods

        /// <summary>
        /// Read
        /// </summary>
        public virtual void Read()
        {
            // Until Read runs, these properties keep type defaults such as 0, because the
            // constructor assigns none of them.
            this.SerialPort = RegistryMgr.GetValue<int>(KeyName, SerialPortSec, DefalutValue.SerialPort);
            this.BaudRate = RegistryMgr.GetValue<int>(KeyName, BaudRateSec, DefalutValue.BaudRate);
            this.DataBits = RegistryMgr.GetValue<int>(KeyName, DataBitsSec, DefalutValue.DataBits);
            this.Parity = RegistryMgr.GetValue<Parity>(KeyName, ParitySec, DefalutValue.Parity);
            this.StopBits = RegistryMgr.GetValue<int>(KeyName, StopBitsSec, DefalutValue.StopBits);
        }

        /// <summary>
        /// Write
        /// </summary>
        public virtual void Write()
        {
            RegistryMgr.SetValue(KeyName, SerialPortSec, this.SerialPort, DefalutValue.SerialPort);
            RegistryMgr.SetValue(KeyName, BaudRateSec, this.BaudRate, DefalutValue.BaudRate);
            RegistryMgr.SetValue(KeyName, DataBitsSec, this.DataBits, DefalutValue.DataBits);
            RegistryMgr.SetValue(KeyName, ParitySec, this.Parity, DefalutValue.Parity);
            RegistryMgr.SetValue(KeyName, StopBitsSec, this.StopBits, DefalutValue.StopBits);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// Fallback values are port 1, 38400 baud, 8 data bits, no parity and 1 stop bit. Read
        /// returns them for missing entries, and Write passes them alongside the current values.
        /// </summary>
        private class DefalutValue
        {
            public static readonly int SerialPort = 1;
            public static readonly int BaudRate = 38400;
            public static readonly int DataBits = 8;
            public static readonly Parity Parity = Parity.None;
            public static readonly int StopBits = 1;
        }
        #endregion

        #region Private Member Variables
        #region Constants
        private const string RadioTypeSec = "RadioType";
        private const string SerialPortSec = "SerialPort";
        private const string BaudRateSec = "BaudRate";
        private const string DataBitsSec = "DataBits";
        /// <summary>
        /// The stored entry name is "Party". Read and Write both use this constant, so changing its
        /// text would leave values saved under the old name unread.
        /// </summary>
        private const string ParitySec = "Party";
        private const string StopBitsSec = "StopBits";
        #endregion
        #endregion
    }
}
