/*
 * Builds the settings screen for a manually configured TS connection and moves its values between
 * the screen and the stored radio and instrument settings. OnInitialize creates the protocol,
 * model, radio type, timeout and hidden EDM type views in display order. OnInitialzeView marks the
 * connect style as TSManual and fills the views from RadioConnectPrmIO and InstrumentPrmIO. DoWork
 * writes the views back through the same two classes. Two handlers keep views in step: picking a
 * model sets the hidden EDM type, and picking a radio type switches between the serial and
 * Bluetooth port views.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class UtilityCommPrmTSManualView : BaseCommPrmView
    {
        /// <summary>
        /// Keeps the TSControl so OptionMenuDatas can ask whether it is connected.
        /// </summary>
        public UtilityCommPrmTSManualView(TSControl tsControl)
        {
            TSControl = tsControl;
        }

        #region スタック用ビュー
        #region プロトコル
        /// <summary>
        /// Select view with a single protocol entry. Item reads the data of the current
        /// SelectItemData, and its setter stores a value together with the label from
        /// ToString(type), so the text and data stay paired.
        /// </summary>
        public class View_Protocol : ViewObject
        {
            public View_Protocol()
            {
                Initialize();
            }

            private void Initialize()
            {
                ViewControlType = ViewControlType.Select;

                StackList.Add(GetSelectItemData(TSControl.TSProtocolType.BellerioDR));
            }

            private static SelectItemData GetSelectItemData(TSControl.TSProtocolType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public TSControl.TSProtocolType Item {
                get {
                    return (TSControl.TSProtocolType)SelectItemData.Data;
                }
                set {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Any protocol other than the one listed gets an empty label.
            /// </summary>
            public static string ToString(TSControl.TSProtocolType protocol)
            {
                switch (protocol) {
                    case TSControl.TSProtocolType.BellerioDR:
                        return Resources.CommunicationsBrand_Bellerio;
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion

        #region ニコン機
        /// <summary>
        /// Model list whose entries are added in enum order, so the screen shows them in the order
        /// the enum declares them.
        /// </summary>
        public class View_BellerioTS : ViewObject
        {
            public enum BellerioTSType
            {
                TRINITY, NivoZ, NivoF, Nivo2, Nivo5, NST
            }

            public View_BellerioTS()
            {
                Initialize();
            }

            private void Initialize()
            {
                ViewControlType = ViewControlType.Select;

                StackList.Add(GetSelectItemData(BellerioTSType.TRINITY));
                StackList.Add(GetSelectItemData(BellerioTSType.NivoZ));
                StackList.Add(GetSelectItemData(BellerioTSType.NivoF));
                StackList.Add(GetSelectItemData(BellerioTSType.Nivo2));
                StackList.Add(GetSelectItemData(BellerioTSType.Nivo5));
                StackList.Add(GetSelectItemData(BellerioTSType.NST));
            }

            private static SelectItemData GetSelectItemData(BellerioTSType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public BellerioTSType Item {
                get {
                    return (BellerioTSType)SelectItemData.Data;
                }
                set {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Unlisted values fall back to the first model's label, the same fallback the two
            /// converters at the end of the outer class use.
            /// </summary>
            public static string ToString(BellerioTSType tsType)
            {
                switch (tsType) {
                    case BellerioTSType.TRINITY:
                        return Resources.CommunicationsBrand_Bellerio_TRINITY;
                    case BellerioTSType.NivoZ:
                        return Resources.CommunicationsBrand_Bellerio_NivoZ;
                    case BellerioTSType.NivoF:
                        return Resources.CommunicationsBrand_Bellerio_NivoF;
                    case BellerioTSType.Nivo2:
                        return Resources.CommunicationsBrand_Bellerio_Nivo2;
                    case BellerioTSType.Nivo5:
                        return Resources.CommunicationsBrand_Bellerio_Nivo5;
                    case BellerioTSType.NST:
                        return Resources.CommunicationsBrand_Bellerio_NST;

                    default:
                        return Resources.CommunicationsBrand_Bellerio_TRINITY;
                }
            }

        }
        #endregion

        #region EDM種別（測距計）
        /// <summary>
        /// Select view that the user never sees (Visible is set to false in OnInitialize); its
        /// value is driven by BellerioTS_SelectedChange.
        /// </summary>
        public class View_EDMType : ViewObject
        {
            public View_EDMType()
            {
                Initialize();
            }

            private void Initialize()
            {
                ViewControlType = ViewControlType.Select;

                StackList.Add(GetSelectItemData(TSControl.EDMType.NPL));
                StackList.Add(GetSelectItemData(TSControl.EDMType.Venus));
                StackList.Add(GetSelectItemData(TSControl.EDMType.Other));
            }

            private static SelectItemData GetSelectItemData(TSControl.EDMType type)
            {
                return new SelectItemData(type, ToString(type));
            }

            public TSControl.EDMType Item {
                get {
                    return (TSControl.EDMType)SelectItemData.Data;
                }
                set {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// Labels are shared. DRPlus shows the Other text, and the default case is stacked with
            /// NPL, so any unlisted value shows the NPL text. DRPlus is not in the list built by
            /// Initialize, so it can only arrive through Item's setter.
            /// </summary>
            private static string ToString(TSControl.EDMType type)
            {
                switch (type) {
                    case TSControl.EDMType.Other:
                    case TSControl.EDMType.DRPlus:
                        return Resources.CommunicationsEDMType_Other;
                    case TSControl.EDMType.NPL:
                    default:
                        return Resources.CommunicationsEDMType_1;
                    case TSControl.EDMType.Venus:
                        return Resources.CommunicationsEDMType_2;
                }
            }

        }
        #endregion

        #region ラジオ型（無線機）
        /// <summary>
        /// Chooses how the radio link is made; its value decides which port views are visible and
        /// which port DoWork stores.
        /// </summary>
        public class View_RadioType : ViewObject
        {
            public enum RadioType
            {
                BluetoothSerial, Serial
            }

            public View_RadioType()
            {
                StackList.Add(new SelectItemData(RadioType.BluetoothSerial, ToString(RadioType.BluetoothSerial)));
                StackList.Add(new SelectItemData(RadioType.Serial, ToString(RadioType.Serial)));

                // Starts on Bluetooth, the same default RadioConnectPrmIO uses. This happens
                // before OnInitialize attaches RadioType_SelectedChanged.
                Item = RadioType.BluetoothSerial;

                ViewControlType = ViewControlType.Select;
            }

            public RadioType Item {
                get {
                    return (RadioType)SelectItemData.Data;
                }
                set {
                    SetData(value, ToString(value));
                }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            public static string ToString(RadioType protocol)
            {
                switch (protocol) {
                    case RadioType.BluetoothSerial:
                        return Resources.CommunicationsDevice_Bluetooth;
                    case RadioType.Serial:
                        return Resources.CommunicationsDevice_SerialComm;
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion
        #endregion

        #region パブリック メソッド・プロパティ
        private InstrumentPrmIO InstPrmIO { get; set; }
        private TSControl TSControl { get; set; }

        /// <summary>
        /// Builds ViewList in display order. The order of the Add calls is the order of the rows.
        /// </summary>
        protected override void OnInitialize()
        {
            ViewList = new List<BaseViewObject>();

            ViewTitle = Resources.Communications_Title;

            LayoutType = LayoutType.Setting;

            ViewProtocol = new View_Protocol();
            ViewProtocol.TextMain = Resources.UtilityChangeInstrument_InstrumnetStyle;
            ViewList.Add(ViewProtocol);

            ViewBellerioTS = new View_BellerioTS();
            ViewBellerioTS.TextMain = Resources.CommunicationsBrand_Series;
            // Attached before any value is loaded, so OnInitialzeView's later assignment of the
            // model can drive the hidden EDM type through this handler.
            ViewBellerioTS.SelectedChanged += BellerioTS_SelectedChange;
            ViewList.Add(ViewBellerioTS);

            ViewRadioType = new View_RadioType();
            ViewRadioType.TextMain = Resources.CommunicationsDevice_BluetoothRadio;
            ViewRadioType.SelectedChanged += RadioType_SelectedChanged;
            ViewList.Add(ViewRadioType);


            // Called after the radio type view is added and before the timeout view. Any views the
            // base method appends to ViewList therefore fall between those two rows.
            base.OnInitialize();

            ViewTimeOut = new ViewInt(5, 60, 2);
            ViewTimeOut.TextMain = Resources.CommunicationsTimeout_Title;
            ViewTimeOut.UnitString = Resources.CommunicationsTimeout_UnitString;

            ViewTimeOut.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // This stack path keys the timeout's stored stack; WriteStack and ReadStack use it.
            ViewTimeOut.StackPath = StackTool.GetStackPath(null, "TSManual\\Timeout");
            ViewList.Add(ViewTimeOut);

            ViewEDMType = new View_EDMType();
            ViewEDMType.TextMain = Resources.CommunicationsEDMType_Title;
            // The EDM type is hidden; it is set only through the model choice in
            // BellerioTS_SelectedChange.
            ViewEDMType.Visible = false;
            ViewList.Add(ViewEDMType);
        }

        /// <summary>
        /// Maps the chosen model to the hidden EDM type. One model case gives Venus, and every
        /// other model gives NPL, so Other and DRPlus are never chosen here.
        /// </summary>
        private void BellerioTS_SelectedChange(object sender, EventArgs e)
        {
            if (sender == null) {
                return;
            }

            try {
                switch ((sender as View_BellerioTS).Item) {
                    case View_BellerioTS.BellerioTSType.Nivo2:
                        ViewEDMType.Item = TSControl.EDMType.Venus;
                        break;
                    default:
                        ViewEDMType.Item = TSControl.EDMType.NPL;
                        break;
                }
            } catch (Exception e2) {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void RadioType_SelectedChanged(object sender, EventArgs e)
        {
            if (sender == null) {
                return;
            }

            try {
                // A single flag drives both groups, so exactly one of the serial port group and
                // the Bluetooth port group is visible at a time.
                bool isSerial = (sender as View_RadioType).Item == View_RadioType.RadioType.Serial;
                ViewSerialBaudRate.Visible = isSerial;
                ViewSerialDataBits.Visible = isSerial;
                ViewSerialParity.Visible = isSerial;
                ViewSerialStopBits.Visible = isSerial;
                ViewSerialPort.Visible = isSerial;
                ViewSerialPortHelpMessage.Visible = isSerial;

                ViewBluetoothPort.Visible = !isSerial;
                ViewBluetoothPortHelpMessage.Visible = !isSerial;
            } catch (Exception e2) {
                MesBox.ShowUnexpected(e2);
            }
        }

        public View_RadioType ViewRadioType { get; private set; }
        public View_Protocol ViewProtocol { get; private set; }
        public View_BellerioTS ViewBellerioTS { get; private set; }
        public ViewInt ViewTimeOut { get; private set; }
        public View_EDMType ViewEDMType { get; private set; }

        /// <summary>
        /// Saves the screen into stored settings in two blocks, radio then instrument, and then
        /// refreshes the timeout stack.
        /// </summary>
        public void DoWork()
        {
            #region 無線機
            RadioConnectPrmIO radioConnPrmIO = new RadioConnectPrmIO();
            // Read first so that any fields this method does not assign keep the values loaded
            // from storage when Write runs.
            radioConnPrmIO.Read();
            radioConnPrmIO.RadioType = ViewRadioType.Item;
            //ブルートゥースの場合は、ポートをBluetoothのToだけで扱う（要件）
            radioConnPrmIO.SerialPort = ViewRadioType.Item == View_RadioType.RadioType.Serial ? ViewSerialPort.Item : ViewBluetoothPort.Item;
            // The serial line settings are written whatever the radio type, so they keep whatever
            // the hidden serial views hold when Bluetooth is chosen.
            radioConnPrmIO.BaudRate = ViewSerialBaudRate.Item;
            radioConnPrmIO.DataBits = ViewSerialDataBits.Item;
            radioConnPrmIO.Parity = ViewSerialParity.Item;
            radioConnPrmIO.StopBits = ViewSerialStopBits.Item;
            radioConnPrmIO.Write();
            #endregion

            #region 機械設定
            InstrumentPrmIO instPrmIO = new InstrumentPrmIO();
            instPrmIO.Read();

            instPrmIO.Protocol = this.ViewProtocol.Item;
            // The view holds the timeout 1000 times smaller than the stored value; for example, 5
            // in the view is written as 5000. OnInitialzeView divides by 1000 on the way back.
            instPrmIO.Timeout = ViewTimeOut.Item * 1000;
            instPrmIO.TypeEDM = ViewEDMType.Item;

            // Despite its name, this converter turns the view's model value into the stored
            // InstrumentPrmIO.TSType.
            instPrmIO.TypeTS = ConvertTSTypeToBellerioTSType(ViewBellerioTS.Item);
            instPrmIO.Write();
            #endregion
            // Runs after both Write calls, so the timeout stack is written only once the settings
            // have been saved.
            WriteStack();
        }

        /// <summary>
        /// Writes the timeout view's stack and then reads it back into the view, so the view shows
        /// what was just stored.
        /// </summary>
        private void WriteStack()
        {
            ViewTimeOut.WriteStack();//スタック

            //画面更新
            ViewTimeOut.ReadStack();//スタック
        }
        /// <summary>
        /// Loads the screen. It first records TSManual as the connect style, then sets the
        /// protocol, the radio type and port views, and finally the model and timeout from the
        /// stored instrument settings.
        /// </summary>
        public override void OnInitialzeView()
        {
            #region 接続器具：GPSの設定
            ConnectInstrumnetStylePrmIO ciIO = new ConnectInstrumnetStylePrmIO();
            ciIO.Read();
            ciIO.ConnectInstrumnetStyle = ConnectInstrumnetStyle.TSManual;
            ciIO.Write();
            #endregion

            // The protocol is fixed here rather than loaded, because the protocol view offers only
            // this one entry.
            ViewProtocol.Item = TSControl.TSProtocolType.BellerioDR;

            #region 無線機
            RadioConnectPrmIO radioConnIO = new RadioConnectPrmIO();
            radioConnIO.Read();
            this.ViewRadioType.Item = radioConnIO.RadioType;
            // Passes the already-read radio settings on, so the port and serial views are filled
            // from the same Read.
            InitialzeView(radioConnIO);

            #endregion

            InstrumentPrmIO instPrmIO = new InstrumentPrmIO();
            instPrmIO.Read();

            ViewBellerioTS.Item = ConvertBellerioTSTypeToTSType(instPrmIO.TypeTS);
            // Reverses DoWork's scaling; for example, a stored 5000 shows as 5.
            ViewTimeOut.Item = instPrmIO.Timeout / 1000;
        }

        /// <summary>
        /// Maps each model one to one. Any value not listed falls back to the first model.
        /// </summary>
        private static InstrumentPrmIO.TSType ConvertTSTypeToBellerioTSType(View_BellerioTS.BellerioTSType typeTS)
        {
            switch (typeTS) {
                case View_BellerioTS.BellerioTSType.TRINITY:
                    return InstrumentPrmIO.TSType.TRINITY;
                case View_BellerioTS.BellerioTSType.Nivo2:
                    return InstrumentPrmIO.TSType.Nivo2;
                case View_BellerioTS.BellerioTSType.Nivo5:
                    return InstrumentPrmIO.TSType.Nivo5;
                case View_BellerioTS.BellerioTSType.NivoF:
                    return InstrumentPrmIO.TSType.NivoF;
                case View_BellerioTS.BellerioTSType.NivoZ:
                    return InstrumentPrmIO.TSType.NivoZ;
                case View_BellerioTS.BellerioTSType.NST:
                    return InstrumentPrmIO.TSType.NST;
                default:
                    return InstrumentPrmIO.TSType.TRINITY;
            }

        }
        /// <summary>
        /// The inverse of the converter above, with the same fallback to the first model for
        /// unlisted values.
        /// </summary>
        private static View_BellerioTS.BellerioTSType ConvertBellerioTSTypeToTSType(InstrumentPrmIO.TSType typeTS)
        {
            switch (typeTS) {
                case InstrumentPrmIO.TSType.TRINITY:
                    return View_BellerioTS.BellerioTSType.TRINITY;
                case InstrumentPrmIO.TSType.Nivo2:
                    return View_BellerioTS.BellerioTSType.Nivo2;
                case InstrumentPrmIO.TSType.Nivo5:
                    return View_BellerioTS.BellerioTSType.Nivo5;
                case InstrumentPrmIO.TSType.NivoF:
                    return View_BellerioTS.BellerioTSType.NivoF;
                case InstrumentPrmIO.TSType.NivoZ:
                    return View_BellerioTS.BellerioTSType.NivoZ;
                case InstrumentPrmIO.TSType.NST:
                    return View_BellerioTS.BellerioTSType.NST;
                default:
                    return View_BellerioTS.BellerioTSType.TRINITY;
            }
        }

        /// <summary>
        /// Rejects a port number below 1 for whichever port view the radio type uses. Radio type
        /// values not listed in the switch pass unchecked.
        /// </summary>
        public bool CheckInputData()
        {
            switch (ViewRadioType.Item) {
                case View_RadioType.RadioType.BluetoothSerial:
                    if (ViewBluetoothPort.Item < 1) {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;
                case View_RadioType.RadioType.Serial:
                    if (ViewSerialPort.Item < 1) {
                        MesBox.ShowWarning(Resources.CommunicationsMessage_CommPort);
                        return false;
                    }
                    break;
                    
            }


            return true;
        }

        /// <summary>
        /// Reads both stored setting groups without any screen. For example, a radio label, the
        /// Bluetooth text, a device label and a model label give "radio:Bluetooth device:model".
        /// </summary>
        public static string GetLastConnectedDeviceInfo()
        {
            RadioConnectPrmIO radioConnIO = new RadioConnectPrmIO();
            radioConnIO.Read();

            InstrumentPrmIO instPrmIO = new InstrumentPrmIO();
            instPrmIO.Read();

            View_BellerioTS.BellerioTSType bellerioTS = ConvertBellerioTSTypeToTSType(instPrmIO.TypeTS);

            string infoStr = string.Format("{0}:{1} {2}:{3}", Resources.UtilityCommPrm_RadioType, View_RadioType.ToString(radioConnIO.RadioType), Resources.Communications_Device, View_BellerioTS.ToString(bellerioTS));

            return infoStr;
        }
        #endregion

        /// <summary>
        /// Only the timeout view uses the stacked values, so a selection on any other row is
        /// ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if(SelItem == ViewTimeOut) {
                await ViewTimeOut.SetStackItem(item);
            }
        }

        #region 装備品の接続
        /// <summary>
        /// Offers a single Disconnect entry while TSControl reports a connection. Otherwise it
        /// returns null rather than an empty list.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas {
            get {
                if (UtilityCommSubMenuTSView.CheckConnected(TSControl)) {
                    List<SelectItemData> datas = new List<SelectItemData>();
                    SelectItemData.AddMenuItem(Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref datas);
                    return datas;
                }

                return null;
            }
        }
        public enum OptionMenuItem
        {
            Disconnect,
            /// <summary>
            /// An alias with the same value as Disconnect, so either name compares equal.
            /// </summary>
            DisConnect = Disconnect,
        }
        #endregion
        #region 無線機
        /// <summary>
        /// Stores the radio type next to the settings handled by BaseRadioConnectPrmIO, under the
        /// key passed to the base constructor.
        /// </summary>
        public class RadioConnectPrmIO : BaseRadioConnectPrmIO
        {
            private const string RadioTypeSec = "RadioType";
            public RadioConnectPrmIO()
                : base("Settings\\RadioConnectionManual")
            {

            }

            public View_RadioType.RadioType RadioType { get; set; }

            private class DefalutValue
            {
                public static readonly View_RadioType.RadioType RadioType = View_RadioType.RadioType.BluetoothSerial;

            }

            /// <summary>
            /// The radio type is read before base.Read, and Write also stores it before base.Write.
            /// A missing value falls back to Bluetooth.
            /// </summary>
            public override void Read()
            {
                RadioType = RegistryMgr.GetValue(KeyName,
                    RadioTypeSec, DefalutValue.RadioType);

                base.Read();
            }

            public override void Write()
            {
                RegistryMgr.SetValue(KeyName, RadioTypeSec,
                    this.RadioType, DefalutValue.RadioType);

                base.Write();
            }

        }
        #endregion
    }
}
