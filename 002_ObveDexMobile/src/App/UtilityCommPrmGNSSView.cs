/*
 * Builds the GNSS connection-settings screen from three selectors: instrument type, connection
 * method and Bluetooth target. It stores their values through small registry reader and writer
 * classes. The constructor creates the selectors in that order. OnInitialzeView then records GNSS
 * as the connected style, fills the selectors from the stored instrument type, and loads the
 * stored connection method and that type's Bluetooth address and name. CheckInputData validates
 * the selection. GetLastConnectedDeviceInfo reads the same stored method to describe the last
 * connection as text. The option menu depends on TSControl's connection state.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using System.Windows.Forms;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 接続確認設定View.
    /// </summary>
    public class UtilityCommPrmGNSSView : BaseView
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UtilityCommPrmGNSSView(TSControl tsControl)
        {
            // ビューの初期化
            Initialize();
            // TSControl is assigned after Initialize, so nothing in Initialize can use it;
            // OptionMenuDatas reads it later to test the connection.
            TSControl = tsControl;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialize()
        {
            // リストの作成
            ViewList = new List<BaseViewObject>();

            // タイトルの作成
            ViewTitle = Properties.Resources.Communications_Title;

            // レイアウトタイプ
            LayoutType = LayoutType.Normal;

            // The selectors are added to ViewList in this order: instrument type, connection
            // method, Bluetooth target.
            ViewType = new View_type();
            ViewType.TextMain = Properties.Resources.UtilityChangeInstrument_InstrumnetStyle;
            ViewList.Add(ViewType);

            ViewRadioType = new View_RadioType();
            ViewRadioType.TextMain = Properties.Resources.UtilityCommPrm_RadioType;
            // The handler is attached here, so it runs whenever the user picks another connection
            // method.
            ViewRadioType.SelectedChanged += new System.EventHandler(RadioType_SelectedChanged);
            ViewList.Add(ViewRadioType);

            ViewBluetoothID = new UtilityCommPrmTSMoterView.View_BluetoothID();
            ViewBluetoothID.TextMain = Properties.Resources.UtilityCommPrm_RadioTarget;
            ViewBluetoothID.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // The stack path is built once, at construction, from the instrument type stored at
            // that moment: GNSSReceiver\Bluetooth followed by that type's name. A later change of
            // type is not reflected in it.
            ViewBluetoothID.StackPath = GetStackPath(@"GNSSReceiver\Bluetooth");
            ViewList.Add(ViewBluetoothID);
        }

        /// <summary>
        /// Radioタイプの変更.
        /// </summary>
        private void RadioType_SelectedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// TSControl.
        /// </summary>
        TSControl TSControl { get; set; }

        /// <summary>
        /// 打つ方のパスの取得.
        /// </summary>
        private string GetStackPath(string inputPath)
        {
            // Reads the stored instrument parameters. The enum member's ToString name becomes the
            // last path segment, so renaming a member changes the path.
            var input = new UtilityCommSubMenuGNSSView.InstrumentPrmIO();
            input.Read();
            string path = string.Format(@"{0}\{1}", inputPath, input.ConnectInstrumnetStyle.ToString());
            return StackTool.GetStackPath(null, path);
        }

        /// <summary>
        /// 接続方法.
        /// </summary>
        public View_RadioType ViewRadioType { get; private set; }
        /// <summary>
        /// 器械種別.
        /// </summary>
        public View_type ViewType { get; private set; }
        /// <summary>
        /// BluetoothID.
        /// </summary>
        public UtilityCommPrmTSMoterView.View_BluetoothID ViewBluetoothID { get; private set; }

        /// <summary>
        /// 表示する前のイベント.
        /// </summary>
        public override void OnInitialzeView()
        {
            // 装置の設定読み込み
            ConnectInstrumnetStylePrmIO view1 = new ConnectInstrumnetStylePrmIO();
            // Records GNSS as the connected instrument style and writes it back before anything
            // else is read, so code that reads ConnectInstrumnetStylePrmIO sees GNSS once this
            // view opens.
            view1.Read();
            view1.ConnectInstrumnetStyle = ConnectInstrumnetStyle.GNSS;
            view1.Write();

            UtilityCommSubMenuGNSSView.InstrumentPrmIO prm = new UtilityCommSubMenuGNSSView.InstrumentPrmIO();
            prm.Read();
            // Both selectors are rebuilt from the stored instrument type. Each AddStackList clears
            // its list first, so repeated calls do not pile up entries.
            ViewType.AddStackList(prm.ConnectInstrumnetStyle);
            ViewRadioType.AddStackList(prm.ConnectInstrumnetStyle);

            // 機種別の通信方法の設定の読込み.
            var ctp = new ConnectionTypePrmIO();
            ctp.Read();

            // Replaces the method that AddStackList just selected with the stored connection
            // method. The stored value is set as is, even when it is not among the list entries.
            ViewRadioType.Item = ctp.RadioType;

            // 機種別のBluetoothIDの設定の読込み.
            var bp = new BluetoothIDPrmIO();
            // The address and name are read from the key of the current instrument type, so each
            // type keeps its own Bluetooth target.
            bp.Read(prm.ConnectInstrumnetStyle);
            ViewBluetoothID.AddStackList(bp.Address, bp.Name);
        }

        /// <summary>
        /// Bluetooth機器の設定.
        /// </summary>
        public void SetBluletoothItem()
        {
            // 機種別のBluetoothIDの設定の読込み.
            var prm = new BluetoothDevicePrmIO();
            // Fills the Bluetooth target from BluetoothDevicePrmIO's TS address and name, not from
            // the per-type GNSS key that OnInitialzeView reads.
            prm.Read();
            ViewBluetoothID.AddStackList(prm.BTAddressTS, prm.BTNameTS);
        }

        /// <summary>
        /// 全てのデータが入力されているかのチェック.
        /// </summary>
        public bool CheckInputData()
        {
            // 通信種別：Bluetooth
            var z = ViewRadioType.Item;
            // Only the two Bluetooth connection methods need a valid Bluetooth target; every other
            // method passes without a check.
            if (z == View_RadioType.RadioType.BluetoothID || z == View_RadioType.RadioType.BluetoothRadio)
            {
                // Bluetooth選択時、BluetoothIDの指定がこの場合は無効とする
                if (!ViewBluetoothID.IsOK)
                {
                    // Shows the warning and returns false so the caller can stop; no value is
                    // changed.
                    MesBox.ShowWarning(Properties.Resources.CommunicationsMessage_Bluetooth);
                    return false;
                }
            }

            // 成功した場合はTrue.
            return true;
        }

        /// <summary>
        /// TMM認証ログインが必要かどうかを取得.
        /// </summary>
        public bool IsNeedTMMLogin()
        {
            // DA2の場合はTMM認証ログインが必要
            return (ViewType.Item == UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.DA2);
        }

        /// <summary>
        /// 前回接続した内容を文字列にして取得する.
        /// </summary>
        public static string GetLastConnectedDeviceInfo()
        {
            // 通信方法種別の設定の読込み.
            var ctp = new UtilityCommPrmGNSSView.ConnectionTypePrmIO();
            // Reads the stored connection method, with the same device-dependent default as
            // ConnectionTypePrmIO.Read.
            ctp.Read();

            // Produces the radio-type label, a colon and the method text; a stored value outside
            // the enum gives an empty method text.
            var bef = string.Format("{0}:{1}", Properties.Resources.UtilityCommPrm_RadioType, UtilityCommPrmGNSSView.View_RadioType.ToString(ctp.RadioType));

            // 内蔵Radioの場合
            if (ctp.RadioType == View_RadioType.RadioType.Radio)
            {
                // Only for the internal radio are the channel and ID from BTInfoPrmIO appended
                // after " / ", each as label:value, with a space between the two pairs.
                var btp = new BTInfoPrmIO();
                btp.Read();
                return string.Format("{0} / {1}:{2} {3}:{4}", bef, Properties.Resources.CommunicationsRadioPrm_Channel,
                     btp.RadioChannel, Properties.Resources.CommunicationsRadioPrm_ID, btp.RadioAddress);
            }
            // 内蔵Radio以外
            else
            {
                return bef;
            }
        }

        /// <summary>
        /// オプションメニューのリストを取得.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // TSが接続されてた場合
                if (UtilityCommSubMenuGNSSView.CheckConnected(TSControl))
                {
                    List<SelectItemData> ret = new List<SelectItemData>();
                    SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref ret);
                    return ret;
                }
                else
                {
                    // データ無し
                    return null;
                }
            }
        }

        /// <summary>
        /// ポップアップメニューのリストを取得.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // Each read builds a new list that holds only the Search item.
                List<SelectItemData> ret = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.Communications_Search, PopupMenuItem.Search, ref ret);
                return ret;
            }
        }

        /// <summary>
        /// Radio接続方法.
        /// </summary>
        public class View_RadioType : ViewObject
        {
            /// <summary>
            /// 接続方法.
            /// </summary>
            public enum RadioType
            {
                /// <summary>内蔵</summary>
                Radio = 0,
                /// <summary>外部Bluetooth対応Radio使用</summary>
                BluetoothRadio = 1,
                /// <summary>Bluetooth</summary>
                BluetoothID = 2,
                /// <summary>USB</summary>
                USB = 3,
                /// <summary>オンボード.</summary>
                Onbord = 4,
            }

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public View_RadioType()
                : base()
            {
                // Shown as a select control whose choices come from StackList.
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// 選択中の接続方法.
            /// </summary>
            public RadioType Item
            {
                get
                {
                    // Casts the selected item's data back to RadioType; this holds only while each
                    // entry was created with a RadioType value.
                    return (RadioType)SelectItemData.Data;
                }
                set
                {
                    // Stores the enum value together with its display text, which the instance
                    // ToString later returns.
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// 接続方法の設定リストを作成.
            /// </summary>
            public void AddStackList(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // Each of the five listed instrument types offers only the Bluetooth method and
                // selects it. Any other type leaves the list empty and Item unchanged.
                StackList.Clear();
                switch (type)
                {
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.SPSeries:
                        StackList.Add(new SelectItemData(RadioType.BluetoothID, ToString(RadioType.BluetoothID)));
                        Item = RadioType.BluetoothID;
                        break;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R12i:
                        StackList.Add(new SelectItemData(RadioType.BluetoothID, ToString(RadioType.BluetoothID)));
                        Item = RadioType.BluetoothID;
                        break;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R4s:
                        StackList.Add(new SelectItemData(RadioType.BluetoothID, ToString(RadioType.BluetoothID)));
                        Item = RadioType.BluetoothID;
                        break;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.DA2:
                        StackList.Add(new SelectItemData(RadioType.BluetoothID, ToString(RadioType.BluetoothID)));
                        Item = RadioType.BluetoothID;
                        break;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.RSeries:
                        StackList.Add(new SelectItemData(RadioType.BluetoothID, ToString(RadioType.BluetoothID)));
                        Item = RadioType.BluetoothID;
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 文字列に変換.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換.
            /// </summary>
            public static string ToString(RadioType protocol)
            {
                // Maps each method to its resource text; a value outside the enum, such as one
                // read from the registry, gives an empty string.
                switch (protocol)
                {
                    case RadioType.Radio:
                        return Properties.Resources.CommunicationsDevice_InternalRadio;
                    case RadioType.BluetoothRadio:
                        return Properties.Resources.CommunicationsDevice_ExternalRadio;
                    case RadioType.BluetoothID:
                        return Properties.Resources.CommunicationsDevice_Bluetooth;
                    case RadioType.USB:
                        return Properties.Resources.CommunicationsDevice_USB;
                    case RadioType.Onbord:
                        return Properties.Resources.CommunicationsDevice_Onbord;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// 測定器種別.
        /// </summary>
        public class View_type : ViewObject
        {
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public View_type()
                : base()
            {
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// 選択中の器械種別.
            /// </summary>
            public UtilityCommSubMenuGNSSView.ConnectionInstrumnetType Item
            {
                get
                {
                    // Casts the selected item's data back to the instrument type; AddStackList
                    // below creates the entry with that enum.
                    return (UtilityCommSubMenuGNSSView.ConnectionInstrumnetType)SelectItemData.Data;
                }
                set
                {
                    SetData(value, ToString(value));
                }
            }

            /// <summary>
            /// 器械種別の設定リストを作成.
            /// </summary>
            public void AddStackList(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // The list always holds exactly the given type, which is also selected, so the
                // user sees the type but has no alternative.
                StackList.Clear();
                StackList.Add(new SelectItemData(type, ToString(type)));
                Item = type;
            }

            /// <summary>
            /// 文字列に変換.
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換.
            /// </summary>
            private static string ToString(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // Returns resource text for each known instrument type and an empty string for
                // unlisted values.
                switch (type)
                {
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.SPSeries:
                        return Properties.Resources.CommunicationsBrand_SpectraSPSeries;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R12i:
                        return Properties.Resources.CommunicationsBrand_BrimetoR12i;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R4s:
                        return Properties.Resources.CommunicationsBrand_BrimetoR4s;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.DA2:
                        return Properties.Resources.CommunicationsBrand_BrimetoDA2;
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.RSeries:
                        return Properties.Resources.CommunicationsBrand_BrimetoRSeries;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// 接続機器情報（測位機器）
        /// </summary>
        public class BluetoothIDPrmIO
        {
            /// <summary>
            /// Keys for each instrument type are built beneath this path.
            /// </summary>
            private const string keyName = "Settings\\Communication\\BluetoothGNSS";
            private const string AddresReg = "Address";
            private const string NameReg = "Names";
            #region プロパティ

            /// <summary>
            /// Bluetoothアドレス.
            /// </summary>
            public string Address { get; set; }
            /// <summary>
            /// Bluetooth名.
            /// </summary>
            public string Name { get; set; }

            #endregion プロパティ

            /// <summary>
            /// 読込み.
            /// </summary>
            public void Read(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // レジストリ格納の場所を指定.
                string addKeyName = GetAddKeyName(type);

                // Read and Write both use GetAddKeyName, so the values round-trip under the same
                // key; an empty string is passed as the default for each.
                Address = RegistryMgr.GetValue(addKeyName, BluetoothIDPrmIO.AddresReg, string.Empty);
                Name = RegistryMgr.GetValue(addKeyName, BluetoothIDPrmIO.NameReg, string.Empty);
            }

            /// <summary>
            /// レジストリの格納場所を作成
            /// </summary>
            private string GetAddKeyName(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // For an enum member named X the key is Settings\Communication\BluetoothGNSS\X-1,
                // so the key depends on the member's name.
                return BluetoothIDPrmIO.keyName + @"\" + type.ToString() + "-1";
            }

            /// <summary>
            /// レジストリの格納場所を作成
            /// </summary>
            private string GetAddKeyNameMain(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType connectionInstrumnetType)
            {
                // Returns a fixed name for three instrument types and an empty string for the
                // rest; one of the three maps to a name other than its own member name.
                switch (connectionInstrumnetType)
                {
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.SPSeries:
                        return "SPSeries";
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R12i:
                        return "RSeries";
                    case UtilityCommSubMenuGNSSView.ConnectionInstrumnetType.R4s:
                        return "R4s";
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// 書出し.
            /// </summary>
            public void Write(UtilityCommSubMenuGNSSView.ConnectionInstrumnetType type)
            {
                // レジストリ格納の場所を指定.
                string addKeyName = GetAddKeyName(type);

                // Overwrites both values under the current type's key; the keys of other types are
                // left as they are.
                RegistryMgr.SetValue(addKeyName, BluetoothIDPrmIO.AddresReg, this.Address);
                RegistryMgr.SetValue(addKeyName, BluetoothIDPrmIO.NameReg, this.Name);
            }
        }

        /// <summary>
        /// 接続方法.
        /// </summary>
        public class ConnectionTypePrmIO
        {
            private const string keyName = @"Settings\Communication\CommunicationTypeGNSS";
            private const string RadioTypeReg = "RadioType";
            #region プロパティ

            /// <summary>
            /// 接続方法.
            /// </summary>
            public View_RadioType.RadioType RadioType { get; set; }

            #endregion プロパティ
            /// <summary>
            /// 読込み.
            /// </summary>
            public void Read()
            {
                // Sets the default passed for when nothing is stored: USB on an onboard device,
                // Bluetooth otherwise.
                var defParam = Utility.IsOnbordDevice ? View_RadioType.RadioType.USB : View_RadioType.RadioType.BluetoothID;
                RadioType = RegistryMgr.GetValue(ConnectionTypePrmIO.keyName, ConnectionTypePrmIO.RadioTypeReg, defParam);
            }

            /// <summary>
            /// 書出し.
            /// </summary>
            public void Write()
            {
                // Writes under one shared key, so the connection method is not kept per instrument
                // type, unlike the Bluetooth target.
                RegistryMgr.SetValue(ConnectionTypePrmIO.keyName, ConnectionTypePrmIO.RadioTypeReg, RadioType);
            }
        }

#pragma warning disable 1591

        /// <summary>
        /// The values are passed as item data by PopupMenu and OptionMenuDatas.
        /// </summary>
        public enum PopupMenuItem
        {
            Search,
        }

        public enum OptionMenuItem
        {
            Disconnect,
        }
#pragma warning restore 1591
    }
}
