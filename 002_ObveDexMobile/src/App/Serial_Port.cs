/*
 * Defines the selection items for serial line settings: port, baud rate, data bits, parity and
 * stop bits. Each class stores value and display-text pairs as SelectItemData in StackList. Item
 * reads the current value by casting SelectItemData.Data and stores a new one through SetData
 * together with its text. The port item is a non-editable edit field rather than a list. AddStack
 * replaces its list with a single entry for a port number, and Port converts between that number
 * and ComPort.
 */
using Brimeto.Ssi.Interfaces;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class ViewSerialPort : ViewObject
    {
        /// <summary>
        /// Enum values equal the port numbers; the external serial port is 44.
        /// </summary>
        public enum ComPort { Com1 = 1, Com2 = 2, Com3 = 3, ComExtSerial = 44 }

        public ViewSerialPort()
        {
            TextMain = Resources.CommunicationsSerial_Port;
            Editable = false;
            ViewControlSize = ViewControlSize.Normal;
            ViewControlType = ViewControlType.Edit;
        }

        public ComPort Item
        {
            get => (ComPort)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        /// <summary>
        /// Only 1, 2, 3 and 44 round-trip: setting 5 stores Com1, so Port then reads 1.
        /// </summary>
        public int Port
        {
            get => Convert(Item);
            set => Item = Revert(value);
        }

        /// <summary>
        /// Undefined enum values map to 1, the same fallback Revert uses.
        /// </summary>
        private static int Convert(ComPort comPort)
        {
            switch (comPort)
            {
                case ComPort.Com1: return 1;
                case ComPort.Com2: return 2;
                case ComPort.Com3: return 3;
                case ComPort.ComExtSerial: return 44;
                default: return 1;
            }
        }

        private static ComPort Revert(int port)
        {
            switch (port)
            {
                case 1: return ComPort.Com1;
                case 2: return ComPort.Com2;
                case 3: return ComPort.Com3;
                case 44: return ComPort.ComExtSerial;
                default: return ComPort.Com1;
            }
        }

        public override string ToString() => ToString(Item);

        /// <summary>
        /// Ports 1 to 3 show as the port-name text, a colon and the number, while 44 shows its own
        /// name. The final return covers undefined values: (ComPort)7 shows as port 1 because
        /// Convert falls back to 1.
        /// </summary>
        private static string ToString(ComPort port)
        {
            switch (port)
            {
                case ComPort.Com1:
                case ComPort.Com2:
                case ComPort.Com3:
                    return $"{Resources.CommunicationsSerial_PortName}:{Convert(port)}";
                case ComPort.ComExtSerial:
                    return Resources.CommunicationsSerial_PortExtraName;
            }
            return $"{Resources.CommunicationsSerial_PortName}:{Convert(port)}";
        }

        /// <summary>
        /// Clears any earlier entry so the list holds exactly this port, then selects it. An
        /// unknown number becomes Com1.
        /// </summary>
        public void AddStack(int port)
        {
            StackList.Clear();
            StackList.Add(GetSelectItemData(Revert(port)));

            SelectFirstStackList();
        }

        private static SelectItemData GetSelectItemData(ComPort port) => new SelectItemData(port, ToString(port));
    }

    public class ViewSerialBaudRate : ViewObject
    {
        public ViewSerialBaudRate()
        {
            // Rates in ascending order from 4800 to 115200, each shown as the plain number.
            StackList.Add(GetSelectItemData(4800));
            StackList.Add(GetSelectItemData(9600));
            StackList.Add(GetSelectItemData(19200));
            StackList.Add(GetSelectItemData(38400));
            StackList.Add(GetSelectItemData(57600));
            StackList.Add(GetSelectItemData(115200));

            TextMain = Resources.CommunicationsSerial_Baudrate;
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// The setter is not limited to the six listed rates; its text is the plain number.
        /// </summary>
        public int Item
        {
            get => (int)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        public override string ToString() => ToString(Item);

        private static string ToString(int baudrate) => $"{baudrate}";

        private static SelectItemData GetSelectItemData(int baudrate) => new SelectItemData(baudrate, ToString(baudrate));
    }

    public class ViewSerialDataBits : ViewObject
    {
        public ViewSerialDataBits()
        {
            // Only 7 and 8 data bits are offered.
            StackList.Add(GetSelectItemData(7));
            StackList.Add(GetSelectItemData(8));

            TextMain = Resources.CommunicationsSerial_DataBits;
            ViewControlType = ViewControlType.Select;
        }

        public int Item
        {
            get => (int)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        public override string ToString() => ToString(Item);

        private static string ToString(int input) => $"{input}";

        private static SelectItemData GetSelectItemData(int input) => new SelectItemData(input, ToString(input));
    }

    public class ViewSerialParity : ViewObject
    {
        public ViewSerialParity()
        {
            // The order added here is the order in which the options are listed.
            StackList.Add(GetSelectItemData(Parity.None));
            StackList.Add(GetSelectItemData(Parity.Odd));
            StackList.Add(GetSelectItemData(Parity.Even));

            TextMain = Resources.CommunicationsSerial_Parity;
            ViewControlType = ViewControlType.Select;
        }

        public Parity Item
        {
            get => (Parity)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        public override string ToString() => ToString(Item);

        /// <summary>
        /// Any value other than Even or Odd is shown with the None text.
        /// </summary>
        private static string ToString(Parity input)
        {
            switch (input)
            {
                case Parity.Even:
                    return Resources.CommunicationsSerial_ParityEven;
                case Parity.Odd:
                    return Resources.CommunicationsSerial_ParityOdd;
                default:
                    return Resources.CommunicationsSerial_ParityNone;
            }
        }

        private static SelectItemData GetSelectItemData(Parity input) => new SelectItemData(input, ToString(input));
    }

    public class ViewSerialStopBits : ViewObject
    {
        public ViewSerialStopBits()
        {
            // Stop bits as whole numbers, 1 or 2.
            StackList.Add(GetSelectItemData(1));
            StackList.Add(GetSelectItemData(2));

            TextMain = Resources.CommunicationsSerial_Stopbits;
            ViewControlType = ViewControlType.Select;
        }

        public int Item
        {
            get => (int)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        public override string ToString() => ToString(Item);

        private static string ToString(int input) => $"{input}";

        private static SelectItemData GetSelectItemData(int input) => new SelectItemData(input, ToString(input));
    }
}
