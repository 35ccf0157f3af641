/*
 * Runs the settings page that picks how the app talks to a motorized total station: the instrument
 * model, the link type, the serial port and the radio channel and address. OnInitialzeView first
 * stores TSMotor as the connection style. It then builds the model and link lists from the stored
 * instrument type, and fills the port lists from the device info that SerialPortTool reports. It
 * selects the stored values, falling back when they are not offered. RadioType_SelectedChanged
 * shows or hides the port, channel and address rows to suit the chosen link. CheckInputData and
 * then DoWork validate the rows and write the protocol, link type, port, channel and address back
 * through the PrmIO helper classes.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Drawing;
using System;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Page object that owns every row of the page and the TSControl it was built with. It reads
    /// stored values in OnInitialzeView and writes them in DoWork.
    /// </summary>
    public class UtilityCommPrmTSMoterView : BaseReferencePositionView
    {
        /// <summary>
        /// Selection row for the link type. Each stack entry holds a RadioType as its data and the
        /// display text from ToString(RadioType) as its text.
        /// </summary>
        public class View_RadioType : ViewObject
        {
            /// <summary>
            /// AddStackList offers only Radio, BluetoothRadio, BluetoothSerial and USB; the other
            /// members can still come from stored settings or other callers.
            /// </summary>
            public enum RadioType
            {
                Radio,
                BluetoothRadio,
                BluetoothSerial,
                BluetoothID,
                USB,
                Onbord,
                ESeries,
            }

            #region Constructor

            public View_RadioType()
            {
                ViewControlType = ViewControlType.Select;
            }

            #endregion Constructor

            #region Properties

            /// <summary>
            /// The getter casts the selected entry's data back to RadioType. The setter passes the
            /// value together with its display text, so the two cannot drift apart.
            /// </summary>
            public RadioType Item
            {
                get { return (RadioType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            #endregion

            /// <summary>
            /// Rebuilds the link choices for an instrument model and preselects the model's first
            /// choice. Any model without a case leaves the list empty and the selection untouched.
            /// </summary>
            public void AddStackList(UtilityCommSubMenuTSView.ConnectionInstrumnetType type, bool isBuiltinRadio)
            {
                // Clearing first lets the method run again for another model without keeping
                // entries from the earlier call.
                StackList.Clear();

                switch (type)
                {
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus35:
                    StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
                    StackList.Add(new SelectItemData(RadioType.BluetoothRadio, ToString(RadioType.BluetoothRadio)));
                    // The internal radio is offered only when the caller reports a built-in radio;
                    // OnInitialzeView always passes true.
                    if (isBuiltinRadio) StackList.Add(new SelectItemData(RadioType.Radio, ToString(RadioType.Radio)));
                    StackList.Add(new SelectItemData(RadioType.USB, ToString(RadioType.USB)));
                    Item = RadioType.BluetoothSerial;
                    break;

                // These four models get the same list and default as Focus35: Bluetooth serial,
                // external radio, optional internal radio, then USB.
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus50:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoS:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRTS:
                    StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
                    StackList.Add(new SelectItemData(RadioType.BluetoothRadio, ToString(RadioType.BluetoothRadio)));
                    if (isBuiltinRadio) StackList.Add(new SelectItemData(RadioType.Radio, ToString(RadioType.Radio)));
                    StackList.Add(new SelectItemData(RadioType.USB, ToString(RadioType.USB)));
                    Item = RadioType.BluetoothSerial;
                    break;
                // The Ri Bluetooth model offers a single choice, so the page cannot pick anything
                // but Bluetooth serial for it.
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
                    Item = RadioType.BluetoothSerial;
                    break;
                // This model has no Bluetooth serial entry, so its list starts with the external
                // radio and that entry becomes the default.
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS_NoBluetooth:
                    StackList.Add(new SelectItemData(RadioType.BluetoothRadio, ToString(RadioType.BluetoothRadio)));
                    if (isBuiltinRadio) StackList.Add(new SelectItemData(RadioType.Radio, ToString(RadioType.Radio)));
                    StackList.Add(new SelectItemData(RadioType.USB, ToString(RadioType.USB)));
                    Item = RadioType.BluetoothRadio;
                   break;
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Maps a link type to its resource text. BluetoothSerial and BluetoothID share the
            /// same Bluetooth label.
            /// </summary>
            public static string ToString(RadioType protocol)
            {
                switch (protocol)
                {
                    case RadioType.Radio :          return Resources.CommunicationsDevice_InternalRadio;
                    case RadioType.BluetoothRadio : return Resources.CommunicationsDevice_ExternalRadio;
                    case RadioType.BluetoothSerial: return Resources.CommunicationsDevice_Bluetooth;
                    case RadioType.BluetoothID    : return Resources.CommunicationsDevice_Bluetooth;
                    case RadioType.USB            : return Resources.CommunicationsDevice_USB;
                    case RadioType.Onbord         : return Resources.CommunicationsDevice_Onbord;
                }
                // ESeries has no case, so it gets an empty string here.
                return string.Empty;
            }
        }

        /// <summary>
        /// Selection row for remembered Bluetooth devices. Each entry keeps the address as its data
        /// and the device name as its text.
        /// </summary>
        public class View_BluetoothID : ViewObject
        {
            #region Constructor

            public View_BluetoothID()
            {
                ViewControlType = ViewControlType.Select;
            }

            #endregion Constructor

            #region Properties

            public string Address
            {
                get { return SelectItemData.Data as string; }
            }

            public string Name
            {
                get { return SelectItemData.Text; }
            }

            /// <summary>
            /// True only when both the selected address and the selected name are non-empty.
            /// WriteStack uses it to avoid storing a half-filled device.
            /// </summary>
            public bool IsOK
            {
                get
                {
                    var address = SelectItemData.Data as string;
                    var name = SelectItemData.Text;

                    return !string.IsNullOrEmpty(address) && !string.IsNullOrEmpty(name);
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Adds a device and selects it. If an entry with the same address and name already
            /// exists, that entry is selected and no duplicate is added.
            /// </summary>
            public void AddStackList(string address, string name)
            {
                var newItem = new SelectItemData(address, name);
                // Both the address and the name must match. The same address under a new name
                // therefore counts as a new entry.
                var oldItem = StackList.Find(input => input.Data as string == address && input.Text == name);
                if (oldItem == null)
                {
                    // New devices go to the front, so index 0 is the newest entry and is selected
                    // at once.
                    StackList.Insert(0, newItem);
                    SelectItemData = Util.Find(StackList, 0);
                }
                else
                {
                    SelectItemData = oldItem;
                }
            }

            /// <summary>
            /// Stores the selection as one string so OnGetStackItem can split it apart again later.
            /// </summary>
            public override void WriteStack()
            {
                if (IsOK)
                {
                    // For example, address "A1" and name "Dev" are stored as "A1+Dev".
                    var str = string.Format("{0}+{1}", Address, Name);
                    StackTool.AddStack(str);
                    StackTool.WriteStack();
                }
            }

            /// <summary>
            /// Turns one stored "address+name" string back into an entry. The split is made at the
            /// first '+'.
            /// </summary>
            public override SelectItemData OnGetStackItem(string item)
            {
                var index = item.IndexOf("+");
                // The separator must sit at index 2 or later. For "AB+C" the index is 2, so the
                // string is split; a string with no '+' gives -1 and falls through.
                if (index - 1 > 0)
                {
                    var address = item.Substring(0, index);
                    index = index + 1;
                    // Everything after the first '+' becomes the name. "AB+C+D" gives address "AB"
                    // and name "C+D".
                    var name = item.Substring(index, item.Length - index);


                    // An entry that IsPaired rejects gives null instead of an item.
                    if (!IsPaired(address, name))
                        return null;

                    return new SelectItemData(address, name);
                }

                // Strings without a usable separator come back as an entry with an empty address
                // and an empty name, which IsOK reports as not OK.
                return new SelectItemData(string.Empty, string.Empty);
            }

            private static bool IsPaired(string address, string name)
            {
                return false;
            }

            #endregion Methods
        }

        /// <summary>
        /// Selection row for the instrument model. It shows only the model that is already stored
        /// and does not offer a choice between models.
        /// </summary>
        public class View_type : ViewObject
        {
            #region Constructor

            public View_type()
            {
                ViewControlType = ViewControlType.Select;
            }

            #endregion Constructor

            #region Properties

            public UtilityCommSubMenuTSView.ConnectionInstrumnetType Item
            {
                get { return (UtilityCommSubMenuTSView.ConnectionInstrumnetType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            private bool IsBluetooth { get; set; }

            #endregion

            /// <summary>
            /// Replaces the list with the single given model and selects it, so Item always equals
            /// the model passed in.
            /// </summary>
            public void AddStackList(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                StackList.Clear();

                StackList.Add(new SelectItemData(type, ToString(type)));

                Item = type;
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Maps a model to its brand text. Mock and any other model without a case give an
            /// empty string.
            /// </summary>
            private static string ToString(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                switch (type)
                {
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus35: return Resources.CommunicationsBrand_Focus35;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus50: return Resources.CommunicationsBrand_Focus50;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoS: return Resources.CommunicationsBrand_SSeries;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRTS: return Resources.CommunicationsBrand_RTSSeries;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS: return Resources.CommunicationsBrand_SPS_X30;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS_NoBluetooth: return Resources.CommunicationsBrand_SPS_X20;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    {
                        // For the Ri Bluetooth model, the Bluetooth label is added in parentheses
                        // after the Ri series brand text.
                        var bt = string.Format(" ({0})", Resources.CommunicationsDevice_Bluetooth);
                        return Resources.CommunicationsBrand_RiSeries + bt;
                    } 
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reads and writes a Bluetooth address and name under a separate registry subkey for each
        /// instrument model.
        /// </summary>
        public class BluetoothIDPrmIO
        {
            #region Constant

            private const string keyName = @"Settings\Communication\Bluetooth";
            private const string AddresReg = "Address";
            private const string NameReg = "Names";

            #endregion Constant

            #region Properties

            public string Address { get; set; }

            public string Name { get; set; }

            #endregion

            /// <summary>
            /// When a value is missing, the address and the name read back as empty strings.
            /// </summary>
            public void Read(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                var key = GetAddKeyName(type);

                Address = RegistryMgr.GetValue<string>(key, AddresReg, string.Empty);
                Name = RegistryMgr.GetValue<string>(key, NameReg, string.Empty);
            }

            /// <summary>
            /// Builds the key path as the base key, a backslash, and then the model's subkey name.
            /// </summary>
            private string GetAddKeyName(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                return string.Format(@"{0}\{1}", keyName, GetAddKeyNameMain(type));
            }

            /// <summary>
            /// Picks the subkey name from the model's brand text.
            /// </summary>
            private string GetAddKeyNameMain(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                var value = string.Empty;

                switch (type)
                {
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus35:
                        value = Resources.CommunicationsBrand_Focus35;
                        break;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus50:
                        value = Resources.CommunicationsBrand_Focus50;
                        break;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS:
                    // Both SPS variants use the one subkey "SPS", so they share one stored device.
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS_NoBluetooth:
                        value = "SPS";
                        break;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoS:
                        value = Resources.CommunicationsBrand_SSeries;
                        break;
                    case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRTS:
                        value = Resources.CommunicationsBrand_RTSSeries;
                        break;
                }

                // Spaces are removed, so a brand text such as "A B" becomes the subkey "AB". A
                // model with no case, such as the Ri model, gives an empty name, and the path then
                // ends with the backslash.
                return value.Replace(" ", string.Empty);
            }

            /// <summary>
            /// Writes to the same per-model key that Read uses, so the model passed in must match
            /// the one used when reading.
            /// </summary>
            public void Write(UtilityCommSubMenuTSView.ConnectionInstrumnetType type)
            {
                var key = GetAddKeyName(type);

                RegistryMgr.SetValue(key, AddresReg, Address);
                RegistryMgr.SetValue(key, NameReg, Name);
            }
        }

        /// <summary>
        /// Keeps one USB vendor and product ID pair under a single key that does not depend on the
        /// model.
        /// </summary>
        public class UsbIDPrmIO
        {
            #region Constant

            private const string keyName = @"Settings\Communication\UsbDevice";
            private const string VendorIDReg = "VendorID";
            private const string ProductIdReg = "ProductId";

            #endregion Constant

            #region Properties

            public int VendorID { get; set; }

            public int ProductId { get; set; }

            #endregion

            /// <summary>
            /// A missing value reads back as 0.
            /// </summary>
            public void Read()
            {
                VendorID = RegistryMgr.GetValue(keyName, VendorIDReg, 0);
                ProductId = RegistryMgr.GetValue(keyName, ProductIdReg, 0);
            }

            public void Write()
            {
                RegistryMgr.SetValue(keyName, VendorIDReg, VendorID);
                RegistryMgr.SetValue(keyName, ProductIdReg, ProductId);
            }
        }

        /// <summary>메뉴 항목.(컨텍스트 메뉴)</summary>
        public enum OptionMenuItem
        {
            Disconnect,
        }

        /// <summary>팝업 메뉴 항목.</summary>
        public enum PopupMenuItem
        {
            Search,
        }

        /// <summary>
        /// Stores the chosen link type. GetLastConnectedDeviceInfo reads it when it describes the
        /// last connection.
        /// </summary>
        public class ConnectionTypePrmIO
        {
            #region Constant

            private const string keyName = @"Settings\Communication\CommunicationType";
            private const string RadioTypeReg = "RadioType";
            #endregion Constant

            #region Properties

            public View_RadioType.RadioType RadioType { get; set; }

            #endregion

            /// <summary>
            /// When nothing has been stored yet, the link type defaults to BluetoothSerial.
            /// </summary>
            public void Read()
            {
                View_RadioType.RadioType dialog = View_RadioType.RadioType.BluetoothSerial;
                RadioType = RegistryMgr.GetValue(keyName, RadioTypeReg, dialog);
            }

            public void Write()
            {
                RegistryMgr.SetValue(keyName, RadioTypeReg, RadioType);
            }
        }

        #region Properties

        /// <summary>
        /// Ports of the internal kind, filled in OnInitialzeView.
        /// InternalSerialPort_SelectItemDataChanged looks up the device name of the chosen port
        /// here.
        /// </summary>
        private List<SerialPortTool.SerialPortData> InternalSerialPortInfoList
        {
            get;
            set;
        }

        /// <summary>
        /// Bluetooth ports, filled in OnInitialzeView. The external port handler looks up the
        /// Bluetooth device name of the chosen port here.
        /// </summary>
        private List<SerialPortTool.SerialPortData> ExternalSerialPortInfoList
        {
            get;
            set;
        }

        public View_RadioType ViewRadioType
        {
            get;
            private set;
        }

        private TSControl TSControl { get; set; }

        public View_type ViewType
        {
            get;
            private set;
        }

       
        public ViewInt ViewInternalSerialPort
        {
            get;
            private set;
        }

        public ViewDetail ViewInternalSerialPortHelpMessage
        {
            get;
            private set;
        }

        public ViewInt ViewExternalSerialPort
        {
            get;
            private set;
        }

        public ViewDetail ViewExternalSerialPortHelpMessage
        {
            get;
            private set;
        }

        public ViewInt ViewChannel
        {
            get;
            private set;
        }

        public ViewInt ViewID
        {
            get;
            private set;
        }
        private bool IsBluetooth { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds every row before the control is stored. No stored values are loaded until
        /// OnInitialzeView runs.
        /// </summary>
        public UtilityCommPrmTSMoterView(TSControl tsControl)
        {
            Initialize();
            TSControl = tsControl;
        }

        #endregion

        /// <summary>
        /// Creates each row once and adds it to ViewList in a fixed order. Row visibility is
        /// decided later by RadioType_SelectedChanged.
        /// </summary>
        private void Initialize()
        {
            // ビューオブジェクトの初期化.
            ViewList = new List<BaseViewObject>();

            // タイトル.
            ViewTitle = Resources.Communications_Title;

            // レイアウトの種類.
            LayoutType = LayoutType.Normal;

            // 外部機器の種類.
            ViewType = new View_type();
            ViewType.TextMain = Resources.UtilityChangeInstrument_InstrumnetStyle;
            ViewList.Add(ViewType);

            ViewRadioType = new View_RadioType();
            ViewRadioType.TextMain = Resources.UtilityCommPrm_RadioType;
            // Changing the link type shows or hides the port, channel and address rows.
            ViewRadioType.SelectedChanged += RadioType_SelectedChanged;
            ViewList.Add(ViewRadioType);

            // シリアルポート.
            ViewInternalSerialPort = new ViewInt();
            ViewInternalSerialPort.TextMain = Resources.CommunicationsSerial_Port;
            ViewInternalSerialPort.ViewControlType = ViewControlType.Select;
            // Picking a port fills the grey help row below it with that port's device name.
            ViewInternalSerialPort.SelectedChanged += InternalSerialPort_SelectItemDataChanged;
            ViewList.Add(ViewInternalSerialPort);

            //シリアルポートデバイス名
            ViewInternalSerialPortHelpMessage = new ViewDetail();
            // The help row starts empty and gets text only after a port that appears in the port
            // list is chosen.
            ViewInternalSerialPortHelpMessage.TextMain = string.Empty;
            ViewInternalSerialPortHelpMessage.ViewControlSize = ViewControlSize.Small;
            ViewInternalSerialPortHelpMessage.BackColor = Color.LightGray;
            ViewList.Add(ViewInternalSerialPortHelpMessage);

            ViewExternalSerialPort = new ViewInt();
            ViewExternalSerialPort.TextMain = Resources.CommunicationsSerial_Port;
            ViewExternalSerialPort.ViewControlType = ViewControlType.Select;
            ViewExternalSerialPort.SelectedChanged += ExternalSerialPort_SelectItemDataChanged;
            ViewList.Add(ViewExternalSerialPort);

            ViewExternalSerialPortHelpMessage = new ViewDetail();
            ViewExternalSerialPortHelpMessage.TextMain = string.Empty;
            ViewExternalSerialPortHelpMessage.ViewControlSize = ViewControlSize.Small;
            ViewExternalSerialPortHelpMessage.BackColor = Color.LightGray;
            ViewList.Add(ViewExternalSerialPortHelpMessage);

            // ラジオの通信チャンネル
            ViewChannel = new ViewInt(1, 30, 1);
            ViewChannel.TextMain = Resources.CommunicationsRadioPrm_Channel;
            ViewChannel.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The channel and address rows have their own stack paths, so WriteStack keeps the
            // values that were used before.
            ViewChannel.StackPath = StackTool.GetStackPath(null, @"TSMoter\RadioChannel");
            ViewList.Add(ViewChannel);

            // ラジオのアドレス
            ViewID = new ViewInt(1, 255, 1);
            ViewID.TextMain = Resources.CommunicationsRadioPrm_ID;
            ViewID.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewID.StackPath = StackTool.GetStackPath(null, @"TSMoter\RadioID");
            ViewList.Add(ViewID);
        }

        /// <summary>
        /// Shows the device name of the chosen internal port. Any exception is caught here and
        /// reported in a message box.
        /// </summary>
        private void InternalSerialPort_SelectItemDataChanged(object sender, EventArgs e)
        {
            try
            {
                // When the chosen port number is not in the list, the help text keeps its earlier
                // value.
                var internalSerialPortData = InternalSerialPortInfoList.Find(input => input.PortNo == ViewInternalSerialPort.Item);
                if (internalSerialPortData != null)
                {
                    ViewInternalSerialPortHelpMessage.TextData = internalSerialPortData.DeviceName;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ExternalSerialPort_SelectItemDataChanged(object sender, EventArgs e)
        {
            try
            {
                var externalSerialPortData = ExternalSerialPortInfoList.Find(input => input.PortNo == ViewExternalSerialPort.Item);
                if (externalSerialPortData != null)
                {
                    // The external row shows the Bluetooth device name rather than the plain
                    // device name that the internal row uses.
                    ViewExternalSerialPortHelpMessage.TextData = externalSerialPortData.BluetoothDeviceName;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Maps the link type to three visibility flags. Each port row is shown or hidden together
        /// with its help row, and the channel row together with the address row.
        /// </summary>
        private void RadioType_SelectedChanged(object sender, EventArgs e)
        {

            var internalSerialPortListVisible = false;
            var bluetoothSerialPortListVisible = false;
            var channelAndIDIsVisible = false;


            switch (ViewRadioType.Item)
            {
                case View_RadioType.RadioType.BluetoothRadio:
                    internalSerialPortListVisible = false;
                    bluetoothSerialPortListVisible = true;
                    channelAndIDIsVisible = true;
                    break;
                case View_RadioType.RadioType.Radio:
                // Radio, and any type without its own case such as ESeries, shows the internal
                // port list together with the channel and address.
                default:
                    internalSerialPortListVisible = true;
                    bluetoothSerialPortListVisible = false;
                    channelAndIDIsVisible = true;
                    break;
                case View_RadioType.RadioType.BluetoothSerial:
                case View_RadioType.RadioType.BluetoothID:
                    internalSerialPortListVisible = false;
                    bluetoothSerialPortListVisible = true;
                    channelAndIDIsVisible = false;
                    break;
                case View_RadioType.RadioType.USB:
                case View_RadioType.RadioType.Onbord:
                    internalSerialPortListVisible = false;
                    bluetoothSerialPortListVisible = false;
                    channelAndIDIsVisible = false;
                    break;
            }


            // 内部
            ViewInternalSerialPort.Visible = internalSerialPortListVisible;
            ViewInternalSerialPortHelpMessage.Visible = internalSerialPortListVisible;

            // 外部

            ViewExternalSerialPort.Visible = bluetoothSerialPortListVisible;
            ViewExternalSerialPortHelpMessage.Visible = bluetoothSerialPortListVisible;

            //波長、アドレス
            ViewChannel.Visible = channelAndIDIsVisible;
            ViewID.Visible = channelAndIDIsVisible;
            

        }


        #region Methods

        /// <summary>
        /// Saves the page. The steps run in order: protocol, then link type, then port, channel and
        /// address, then the stack values. CheckInputData should run first, since this method
        /// stores whatever port the rows hold.
        /// </summary>
        public void DoWork()
        {
            // Protocol.
            var ins = new InstrumentPrmIO();
            ins.Read();

            BTInfoPrmIO obj;

            // Focus35 uses the plain Brimeto protocol, the Ri model uses its own protocol, and all
            // other models share the S-series protocol. A stored simulated instrument (BrimetoMock)
            // counts as the Mock model, which has no case, so it stays stored: it connects over
            // each of these links.
            switch (ins.Protocol == TSControl.TSProtocolType.BrimetoMock ? UtilityCommSubMenuTSView.ConnectionInstrumnetType.Mock : ViewType.Item)
            {
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus35:
                    ins.Protocol = TSControl.TSProtocolType.Brimeto;
                    break;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.Focus50:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoS:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSPS_NoBluetooth:
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRTS:
                    ins.Protocol = TSControl.TSProtocolType.BrimetoSSeries;
                    break;
                case UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    ins.Protocol = TSControl.TSProtocolType.BrimetoRiSeries;
                    break;
            }

            // The protocol is written even when no case matched, which keeps the stored Mock
            // protocol unchanged.
            ins.Write();

            // The link type is read first and then only that field is replaced, so nothing else in
            // the stored record is touched.
            var fileIO = new ConnectionTypePrmIO();
            fileIO.Read();
            fileIO.RadioType = ViewRadioType.Item;
            fileIO.Write();

            // Reading first keeps the stored port when the chosen link type sets no port here, as
            // with USB, Onbord or BluetoothID.
            obj = new BTInfoPrmIO();
            obj.Read();

            // 保存
            switch (ViewRadioType.Item)
            {
                // Each link type takes the port from the row it shows, matching the checks in
                // CheckInputData.
                case View_RadioType.RadioType.Radio:
                    obj.SerialPort = ViewInternalSerialPort.Item;
                    break;
                case View_RadioType.RadioType.BluetoothRadio:
                case View_RadioType.RadioType.BluetoothSerial:
                    obj.SerialPort = ViewExternalSerialPort.Item;
                    break;
            }

            // The channel and address are stored for every link type, even when their rows are
            // hidden.
            obj.RadioChannel = ViewChannel.Item;
            obj.RadioAddress = ViewID.Item;

            obj.Write();


            WriteStack();
        }

        /// <summary>
        /// Saves the current channel and address to their stacks, then reads both stacks back so
        /// the rows show the updated lists.
        /// </summary>
        private void WriteStack()
        {
            ViewChannel.WriteStack();
            ViewID.WriteStack();
            ViewChannel.ReadStack();
            ViewID.ReadStack();

           
        }

        /// <summary>
        /// Loads the page. The lists must be built before the stored values are applied, because
        /// GetRadioType and SetSerialPortDefaultValue check for a stored value in the lists.
        /// </summary>
        public override void OnInitialzeView()
        {

            // 現在の設定から、計測器プロトコルが TSMotor になるように変更する。
            ConnectInstrumnetStylePrmIO connectInstrumnetStylePrmIO = new ConnectInstrumnetStylePrmIO();
            connectInstrumnetStylePrmIO.Read();
            // The connection style is stored as TSMotor before the instrument settings are read,
            // so everything read after this point belongs to the TSMotor style.
            connectInstrumnetStylePrmIO.ConnectInstrumnetStyle = ConnectInstrumnetStyle.TSMotor;
            connectInstrumnetStylePrmIO.Write();

            // Protocol.
            var ins = new UtilityCommSubMenuTSView.InstrumentPrmIO();
            ins.Read();

            ViewType.AddStackList(ins.ConnectInstrumnetStyle);
            // The model list holds only the stored model. The link list is built for that model
            // with the internal radio allowed, and it preselects the model's default link.
            ViewRadioType.AddStackList(ins.ConnectInstrumnetStyle, true);

            // 内部機器.ゲット.
            InternalSerialPortInfoList = SerialPortTool.GetDeviceInfo();
            List<string> additionalBluetoothIDFilter = new List<string> { "EMPOWER Site Radio" }; // 追加で表示除外デバイス文字指定
            // The internal list is the general port list after filtering, with extra names added
            // to the filter to hide more devices.
            InternalSerialPortInfoList = SerialPortTool.Filter(InternalSerialPortInfoList, additionalBluetoothIDFilter);

            // 外部機器.
            ExternalSerialPortInfoList = SerialPortTool.GetDeviceInfo();
            // The external list comes from a second fresh device query that keeps only Bluetooth
            // devices.
            ExternalSerialPortInfoList = SerialPortTool.FilterBluetoothDevice(ExternalSerialPortInfoList);

            var radio = new ConnectionTypePrmIO();
            radio.Read();
            // The stored link type wins only when the current model offers it. Otherwise the
            // default chosen by AddStackList stays selected.
            ViewRadioType.Item = GetRadioType(ViewRadioType, radio.RadioType);

           

            var btPrm = new BTInfoPrmIO();
            btPrm.Read();
            

            // Each port row lists only the port numbers. The device names stay in the info lists,
            // where the selection handlers find them.
            foreach (var info in InternalSerialPortInfoList)
            {
                ViewInternalSerialPort.StackList.Add(new SelectItemData(info.PortNo));
            }

            foreach (var info in ExternalSerialPortInfoList)
            {
                ViewExternalSerialPort.StackList.Add(new SelectItemData(info.PortNo));
            }

            // One stored port number serves as the default for both lists, and each list falls
            // back on its own when that port is not in it.
            SetSerialPortDefaultValue(ViewExternalSerialPort, btPrm.SerialPort);
            SetSerialPortDefaultValue(ViewInternalSerialPort, btPrm.SerialPort);

            // ラジオ.
            ViewChannel.Item = btPrm.RadioChannel;
            ViewID.Item = btPrm.RadioAddress;
        }


        /// <summary>
        /// Returns the stored type when any entry in the list carries it, and otherwise the row's
        /// current selection. For example, a stored Radio with the Ri Bluetooth model, whose only
        /// entry is BluetoothSerial, gives BluetoothSerial.
        /// </summary>
        private static View_RadioType.RadioType GetRadioType(View_RadioType viewRadioType, View_RadioType.RadioType radioType)
        {
            if (viewRadioType.StackList != null)
            {
                foreach ( var data in viewRadioType.StackList)
                {
                    if ((View_RadioType.RadioType)data.Data == radioType)
                    {
                        return radioType;
                    }
                }
            }

            return viewRadioType.Item;
        }

        public override void OnGetViewData()
        {
        }

        #endregion Methods
        /// <summary>
        /// Selects the stored port when the list has it, and otherwise selects the first entry. For
        /// example, a stored port 5 with a list of {3, 4} gives 3.
        /// </summary>
        internal static void SetSerialPortDefaultValue(ViewInt viewInt, int defaultValue)
        {
            if (viewInt.StackList.Find(input => (int)input.Data == defaultValue) != null)
            {
                viewInt.Item = defaultValue;
            }
            else
            {
                viewInt.SelectFirstStackList();
            }
        }

        public void SetIsBluetooth(bool isBluetooth)
        {
            IsBluetooth = isBluetooth;
        }

        ///入力値が適正かを確認
        public bool CheckInputData()
        {
            
            // Only the link types that use a port are checked, and port numbers below 1 are
            // refused with a warning. Every other link type passes.
            switch (ViewRadioType.Item)
            {
                case View_RadioType.RadioType.Radio:
                    if (ViewInternalSerialPort.Item < 1)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;
                case View_RadioType.RadioType.BluetoothRadio:
                case View_RadioType.RadioType.BluetoothSerial:
                    if (ViewExternalSerialPort.Item < 1)
                    {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;
            }

            return true;
        }

        //最後に接続したデバイスを読み込む
        public static string GetLastConnectedDeviceInfo(bool isBluetooth)
        {

            
            // Describes the last stored connection from the settings alone, without touching any
            // live connection.
            var ios = new ConnectionTypePrmIO();
            ios.Read();

            // The text has the form "label:type". The type part is empty for a link type that has
            // no display text.
            var radioType = string.Format("{0}:{1}", Resources.UtilityCommPrm_RadioType, View_RadioType.ToString(ios.RadioType));

            switch (ios.RadioType)
            {
                case View_RadioType.RadioType.Radio:
                    {
                        var io = new BTInfoPrmIO();
                        io.Read();

                        // For the internal radio, the channel and address are appended. This gives
                        // something like "RadioType:InternalRadio / Channel:5 ID:12" built from
                        // the resource labels.
                        return string.Format("{0} / {1}:{2} {3}:{4}",
                            radioType,
                            Resources.CommunicationsRadioPrm_Channel, io.RadioChannel,
                            Resources.CommunicationsRadioPrm_ID, io.RadioAddress);
                    }
            }

            return radioType;
        }

        /// <summary>
        /// Saves only the link type and leaves the port, channel and address untouched.
        /// </summary>
        public void WriteRadioType()
        {
            var ios = new ConnectionTypePrmIO();
            ios.Read();
            ios.RadioType = ViewRadioType.Item;
            ios.Write();
        }

        /// <summary>
        /// A null control counts as unsupported. In both that case and the unsupported model case,
        /// an error message is shown and false is returned.
        /// </summary>
        public static bool CheckConnectedTSModel(TSControl tsControl)
        {
            if (tsControl != null && tsControl.IsConnectableModelNumber())
            {
                return true;
            }

            MesBox.ShowError(Resources.CommunicationsMessage_MoSupportModell);
            return false;
        }

        /// <summary>
        /// Sends a chosen stack entry to whichever row is currently selected. Selections that are
        /// neither the channel nor the address are ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewChannel)
            {
                await ViewChannel.SetStackItem(item);
                return;
            }

            if (SelItem == ViewID)
            {
                await ViewID.SetStackItem(item);
                return;
            }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Disconnect is offered only while the control reports a connection. Otherwise the
                // menu is null, not an empty list.
                if (UtilityCommSubMenuTSView.CheckConnected(TSControl))
                {
                    var list = new List<SelectItemData>();
                    SelectItemData.AddMenuItem(Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref list);
                    return list;
                }

                return null;
            }
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // Builds a new list on each access, holding only the Search item.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.Communications_Search, PopupMenuItem.Search, ref list);
                return list;
            }
        }
    }
}
