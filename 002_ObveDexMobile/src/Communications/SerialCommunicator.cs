/*
 * Wraps one serial port for the communicator interface. Connect opens the port named from Port and
 * starts a background thread that polls for incoming bytes and passes each batch to
 * MessageReceived. Disconnect raises the stop flag, waits for that thread, then closes the port.
 * PushMessage writes outgoing bytes to the same port. Port and the line settings should be set
 * before Connect, because the port is opened with whatever values it holds at that moment. Errors
 * are logged to the console and turned into false results or a Disconnected state rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Brimeto.Ssi.Connection;
using Brimeto.Sil;

namespace ObveDex.Mobile.Communications
{
    public class SerialCommunicator : ISerialCommunicator
    {
        #region Private Fields
        /// <summary>
        /// Each instance owns its own port.
        /// </summary>
        private SerialPort _serialPort = null;
        /// <summary>
        /// Stop flag shared by Disconnect and the read thread; the loop checks it once per pass.
        /// </summary>
        bool _stopthread;
        Thread _readThread;

        /// <summary>
        /// Backing field for ConnectionState; write it through the property so subscribers are
        /// notified.
        /// </summary>
        ConnectionState _connectionState;
        #endregion

        #region Constructor
        public SerialCommunicator()
        {
            _serialPort = new SerialPort();
        }
        #endregion

        #region Public Methods
        public bool Connect()
        {
            try
            {
                // The name is built from the number, so Port = 3 opens "COM3".
                _serialPort.PortName = "COM" + Port.ToString();
                _serialPort.Open();

                // Cleared before the thread starts, so a reconnect after Disconnect does not leave
                // the new loop at once.
                _stopthread = false;
                _readThread = new Thread(ReadThread);
                _readThread.Start();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("SerialCommunicator Exception:{0}", e.Message);
                // A failed open, such as a missing or busy port, is reported only by this false
                // result and the console message.
                return false;
            }

        }

        public bool CancelConnect()
        {
            try
            {
                Disconnect();
            }
            catch (Exception e)
            {
                Console.WriteLine("SerialCommunicator CancelConnect() " + e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false when the port is already closed or when joining or closing fails.
        /// </summary>
        public bool Disconnect()
        {
            Console.WriteLine("SerialCommunicator disconnect()");

            bool result = false;
            if (_serialPort.IsOpen)
            {
                // The flag is raised before Join, so the read loop ends after its current pass.
                // The port is closed only after that, so the thread is no longer reading from it.
                _stopthread = true;
                try
                {
                    _readThread.Join();
                    _readThread = null;
                    _serialPort.Close();
                    result = true;
                }
                catch (Exception e)
                {
                    Console.WriteLine("SerialCommunicator Exception:{0}", e.Message);
                }

            }
            return result;
        }

        public void PushMessage(byte[] message)
        {
            try
            {
                // The exception is caught just below and only logged, so callers get no error when
                // writing to a closed port.
                if (!_serialPort.IsOpen)
                    throw new SystemException("invalid device");

                _serialPort.Write(message, 0, message.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine("SerialCommunicator Exception: " + e.Message);
            }
        }

        /// <summary>
        /// These are plain delegate properties, not events, so assigning one replaces any handler
        /// already set.
        /// </summary>
        public System.EventHandler<MessageReceivedArgs> MessageReceived { get; set; }
        public event System.EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public System.EventHandler<EventReceivedArgs> EventReceived { get; set; }

        #endregion

        #region Public Properties
        public ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
            private set
            {
                // Each assignment raises ConnectionStateChanged, even when the new value equals
                // the old one.
                _connectionState = value;

                if (ConnectionStateChanged != null)
                    ConnectionStateChanged(this, new ConnectionStateChangedEventArgs(null, value));
            }
        }
        public int Port { get; set; }
        #endregion

        #region ISerialCommunicator Members
        //Dictionary for Conversion of parameters
        Dictionary<char, Parity> ParityDictionary =
            new Dictionary<char, Parity>(){{'N', Parity.None},
                                       {'O', Parity.Odd},
                                       {'E', Parity.Even},
                                       {'M', Parity.Mark},
                                       {'S', Parity.Space}};

        public void SetSerialParameter(int baudrate, int databit, int stopbit, char parity)
        {
            _serialPort.BaudRate = baudrate;
            Parity pr;
            // The lookup is case-sensitive, so 'n' or any unknown letter falls back to
            // Parity.None.
            if (ParityDictionary.TryGetValue(parity, out pr))
            {
                _serialPort.Parity = pr;
            }
            else
            {
                _serialPort.Parity = Parity.None;
            }
            _serialPort.DataBits = databit;
            // The integer is cast straight to the enum: 1 gives StopBits.One and 2 gives
            // StopBits.Two.
            _serialPort.StopBits = (StopBits)stopbit;
        }
        public void SetBreak(bool on)
        {
            _serialPort.BreakState = on;
        }

        public void SetDTR(bool on)
        {
            _serialPort.DtrEnable = on;
        }

        public void SetRTS(bool on)
        {
            _serialPort.RtsEnable = on;
        }
        #endregion

        private void ReadThread()
        {
            while (!_stopthread)
            {
                try
                {
                    // The loop polls the count of buffered bytes and reads exactly that many. When
                    // nothing is waiting, the array is empty and no handler is called.
                    int byte_Read = _serialPort.BytesToRead;

                    byte[] read_byte = new byte[byte_Read];

                    _serialPort.Read(read_byte, 0, byte_Read);
                    if (byte_Read > 0)
                    {
                        if (MessageReceived != null)
                        {
                            // A handler exception is caught here, so a failing subscriber does not
                            // end the read loop.
                            try
                            {
                                MessageReceived(this, new MessageReceivedArgs(read_byte, byte_Read));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("SerialCommunicator Exception: " + e.Message);
                            }
                        }
                    }
                    else if (byte_Read < 0)
                    {
                        if (!_stopthread)
                            ConnectionState = ConnectionState.Disconnected;
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Any read error ends the loop. Disconnected is reported only when Disconnect
                    // did not ask for the stop.
                    if (!_stopthread)
                        ConnectionState = ConnectionState.Disconnected;
                    Console.WriteLine("SerialCommunicator Exception: " + e.Message);
                    break;
                }
            }
        }
    }
}
