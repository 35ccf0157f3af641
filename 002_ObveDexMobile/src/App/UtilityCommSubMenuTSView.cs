/*
 * Builds a communications sub-menu in which a selector of instrument connection types, limited by
 * package checks, controls which pair of connection and settings entries is visible.
 * InstrumentPrmIO persists the chosen type: OnInitialzeView reads it into the selector and DoWork
 * writes the current selection back. SetEvent applies visibility once, then follows selection
 * changes until UnSetEvent detaches. For the Ri series, CheckWiFiPassword asks the user which
 * password to use and keeps it in WiFiPassword, and SetWifiPassword sends it through TSControl and
 * polls the shared _isDoing flag for up to ten seconds. OptionMenuDatas builds the option menu
 * from connection state and radio settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// The view keeps two lists: ViewListTop holds only the type selector and ViewList holds the
    /// menu entries. Every entry is built once in Initialize and is afterwards only shown or
    /// hidden, never recreated.
    /// </summary>
    public class UtilityCommSubMenuTSView : BaseView
    {
        #region 表示定義

        #region 機器接続方式　クラス
        /// <summary>
        /// 機器接続方式　クラス
        /// </summary>
        public class View_ConnectInstrumnetStyle : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_ConnectInstrumnetStyle()
            {
                // The label and control type make this a single-choice selector whose choices are
                // the StackList items added below.
                TextMain = Resources.UtilityChangeInstrument_InstrumnetStyle;
                ViewControlType = ViewControlType.Select;

                // Starting from an empty list means the only choices are those added by the
                // package checks that follow; if no check passes, the list stays empty.
                StackList.Clear();

                // The order of these checks fixes the order of the choices. That order matters
                // when OnInitialzeView finds no match for the stored type and falls back to the
                // first item; for example, with only the SPS and Ri packages present the list is
                // SPS, SPS without Bluetooth, Ri WiFi, Ri Bluetooth, so SPS becomes the fallback.
                if(AppPackageTool.CheckPackage(AppPackage.Dev_TS_Focus))
                {
                    // One package can contribute two choices; the Focus package adds both Focus35
                    // and Focus50.
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.Focus35));
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.Focus50));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_SPS))
                {
                    // SPS and SPS without Bluetooth are separate choices because the selection
                    // handler shows a different entry pair for each.
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoSPS));
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoSPS_NoBluetooth));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_S))
                {
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoS));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_SX))
                {
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoSX));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_Ri))
                {
                    // Ri over WiFi and Ri over Bluetooth likewise become separate choices that map
                    // to separate entry pairs.
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoRi));
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoRi_Bluetooth));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_RTS))
                {
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.BrimetoRTS));
                }
                if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_Bellerio))
                {
                    // No check adds Mock, so Mock can only become the selection if it is assigned
                    // directly through Item.
                    StackList.Add(GetSelectItemData(ConnectionInstrumnetType.Bellerio));
                }
            }
            /// <summary>
            /// SelectItemData取得
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            private static SelectItemData GetSelectItemData(ConnectionInstrumnetType type)
            {
                // The enum value goes into Data, which the Item getter and OnInitialzeView later
                // read back. The label comes from the same ToString overload that the Item setter
                // uses, so the list text and the selected text agree.
                return new SelectItemData(type, ToString(type));
            }
            /// <summary>
            /// 選択項目
            /// </summary>
            public ConnectionInstrumnetType Item
            {
                get
                {
                    // Casts the data of the current selection back to the enum; this relies on
                    // every choice having been built by GetSelectItemData with an enum value in
                    // Data.
                    return (ConnectionInstrumnetType)SelectItemData.Data;
                }
                set
                {
                    // Stores the value together with its label, so setting Item also updates the
                    // displayed text.
                    SetData(value, ToString(value));
                }
            }
            /// <summary>
            /// 文字列化用
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Uses the same label mapping as the list, so an unmapped value such as Mock
                // yields an empty string.
                return ToString(Item);
            }
            /// <summary>
            /// 文字列化
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            private static string ToString(ConnectionInstrumnetType type)
            {
                // Maps each offered type to its resource label; the two SPS variants use different
                // model-name resources instead of a Bluetooth suffix.
                switch (type)
                {
                    case ConnectionInstrumnetType.BrimetoSPS:
                        return Resources.CommunicationsBrand_SPS_X30;
                    case ConnectionInstrumnetType.BrimetoSPS_NoBluetooth:
                        return Resources.CommunicationsBrand_SPS_X20;
                    case ConnectionInstrumnetType.Focus35:
                        return Resources.CommunicationsBrand_Focus35;
                    case ConnectionInstrumnetType.Focus50:
                        return Resources.CommunicationsBrand_Focus50;
                    case ConnectionInstrumnetType.BrimetoS:
                        return Resources.CommunicationsBrand_SSeries;
                    case ConnectionInstrumnetType.BrimetoRTS:
                        return Resources.CommunicationsBrand_RTSSeries;
                    case ConnectionInstrumnetType.BrimetoSX:
                        return Resources.CommunicationsBrand_SX10;
                    case ConnectionInstrumnetType.BrimetoRi:
                        // The Ri label is the Ri series name, a space and the WiFi device name in
                        // parentheses. For example, if those resources read "Ri" and "WiFi", the
                        // label is "Ri (WiFi)".
                        string s = string.Format(" ({0})", Resources.CommunicationsDevice_WiFi);
                        return Resources.CommunicationsBrand_RiSeries + s;
                    case ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                        // Same pattern with the Bluetooth device name, so both Ri choices share
                        // the series name and differ only in the suffix.
                        string s2 = string.Format(" ({0})", Resources.CommunicationsDevice_Bluetooth);
                        return Resources.CommunicationsBrand_RiSeries + s2;
                    case ConnectionInstrumnetType.Bellerio:
                        return Resources.CommunicationsBrand_Bellerio;
                    default:
                        // Mock and any undefined value get an empty label.
                        return string.Empty;
                }
            }

            /// <summary>
            /// アプリケーション区分　※機種構成の判定用
            /// </summary>
            public enum ApplicationType
            {
                #region アイテム定義



                /// <summary>
                /// LanriDor-Pro
                /// </summary>
                MelteRex,

                /// <summary>
                /// LanriDor-Min
                /// </summary>
                LanriDor_Min,

                /// <summary>
                /// SiteMeasure
                /// </summary>
                SiteMeasure,
                /// <summary>
                /// LanriDor-S
                /// </summary>
                LanriDor_S,
                #endregion
            }
        }
        #endregion

        #endregion
        #region データIO
        /// <summary>
        /// 機器情報データデータIO
        /// </summary>
        public class InstrumentPrmIO
        {
            /// <summary>
            /// レジストリキー名
            /// </summary>
            private const string keyName = @"Settings\CommunicationType";
            /// <summary>
            /// レジストリ名（機器設定）
            /// </summary>
            private const string InstrumentTypeReg = "InstrumentType";
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public InstrumentPrmIO()
            {

            }

            /// <summary>
            /// 選択中のTS
            /// </summary>
            public ConnectionInstrumnetType ConnectInstrumnetStyle { get; set; }


            /// <summary>
            /// アプリケーション区分　※機種構成の判定用
            /// </summary>
            public static View_ConnectInstrumnetStyle.ApplicationType ApplicationType
            {
                // Fixed to SiteMeasure, so every Read and Write uses the SiteMeasure value path,
                // and the other enum members are never chosen here.
                get
                {
                    return View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure;
                }
            }

            /// <summary>
            /// データを読み込む（from Registry）
            /// </summary>
            public void Read()
            {
                // 機器接続種類
                var s = GetRegType(InstrumentTypeReg, ApplicationType);
                // The registry value sits under a per-application subkey, for example
                // InstrumentType\SiteMeasure. The application default is used when it is absent,
                // which is BrimetoSPS here because ApplicationType is always SiteMeasure.
                ConnectInstrumnetStyle = RegistryMgr.GetValue(keyName, s, GetDefaultType(ApplicationType));
            }

            private string GetRegType(string reg, View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {
                // Joins the value name and the application segment with a backslash; for example,
                // InstrumentType and SiteMeasure become InstrumentType\SiteMeasure.
                return $@"{reg}\{GetRegTypeMain(applicationType)}";
            }

            private string GetRegTypeMain(View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {
                // Each defined application type maps to a segment spelled like its enum member.
                switch (applicationType)
                {
                    case View_ConnectInstrumnetStyle.ApplicationType.MelteRex: return "MelteRex";
                    case View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure: return "SiteMeasure";
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_S: return "LanriDor_S";
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_Min: return "LanriDor_Min";
                }
                // Reached only for an undefined enum value. It falls back to the MelteRex
                // subkey, matching the Focus35 default below.
                return "MelteRex";
            }

            /// <summary>
            /// デフォルトの値を返却する
            /// </summary>
            /// <param name="applicationType"></param>
            /// <returns></returns>
            private ConnectionInstrumnetType GetDefaultType(View_ConnectInstrumnetStyle.ApplicationType applicationType)
            {

                // Each application type has its own default instrument type, which Read uses when
                // no value is stored: MelteRex gives Focus35, SiteMeasure gives BrimetoSPS,
                // LanriDor_S gives BrimetoS and LanriDor_Min gives Bellerio.
                switch (applicationType)
                {
                    case View_ConnectInstrumnetStyle.ApplicationType.MelteRex: return ConnectionInstrumnetType.Focus35;
                    case View_ConnectInstrumnetStyle.ApplicationType.SiteMeasure: return ConnectionInstrumnetType.BrimetoSPS;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_S: return ConnectionInstrumnetType.BrimetoS;
                    case View_ConnectInstrumnetStyle.ApplicationType.LanriDor_Min: return ConnectionInstrumnetType.Bellerio;
                }
                return ConnectionInstrumnetType.Focus35;
            }

            /// <summary>
            /// データを書き込む（to Registry）
            /// </summary>
            public void Write()
            {
                // Builds the same key and value path as Read, so a value written here is what the
                // next Read returns.
                var s = GetRegType(InstrumentTypeReg, ApplicationType);
                // Only the selected instrument type is written; nothing else in this class writes
                // to the registry.
                RegistryMgr.SetValue(keyName, s, ConnectInstrumnetStyle);
            }
        }


        
        #endregion
        #region ビューファイル/TSControl

        /// <summary>
        /// 選択メニュー種類　※機種構成の判定用
        /// </summary>
        public enum MenuItem
        {
            #region アイテム定義

            /// <summary>
            /// TSMotorTS-COM1接続設定
            /// </summary>
            TSMotorSettings,

            /// <summary>
            /// TSMotorCOM1接続
            /// </summary>
            TSMotorConnection,

            /// <summary>
            /// TSMotorTS-BluetoothRequest to send接続設定
            /// </summary>
            TSMotorNoBTSettings,

            /// <summary>
            /// TSMotorRequest to send接続
            /// </summary>
            TSMotorNoBTConnection,

            /// <summary>
            /// Scan-WiFi接続設定
            /// </summary>
            ScanSettings,

            /// <summary>
            /// Scan-WiFi＿接続
            /// </summary>
            ScanConnection,

            /// <summary>
            /// TSMotorTS-COM1接続設定
            /// </summary>
            TSManualSettings,

            /// <summary>
            /// TSMotorCOM1接続
            /// </summary>
            TSManualConnection,
            /// <summary>
            /// RiWiFi/LAN/TS接続設定
            /// </summary>
            RiSettings,
            /// <summary>
            /// RiWiFi/LAN/TS接続
            /// </summary>
            RiConnection,
            /// <summary>
            /// RiBluetooth接続
            /// </summary>
            RiConnection_Bluetooth,
            /// <summary>
            /// Ri-Bluetooth接続設定
            /// </summary>
            RiSettings_Bluetooth,

            #endregion

        }
        /// <summary>
        /// TS機器接続方式
        /// </summary>
        public enum ConnectionInstrumnetType
        {
            #region アイテム定義
            /// <summary>
            /// Focus35
            /// </summary>
            Focus35,
            /// <summary>
            /// Focus50
            /// </summary>
            Focus50,
            /// <summary>
            /// S
            /// </summary>
            BrimetoS,
            /// <summary>
            /// SPS
            /// </summary>
            BrimetoSPS,
            /// <summary>
            /// SPS-TS機器通信種別非対応品
            /// </summary>
            BrimetoSPS_NoBluetooth,
            /// <summary>
            /// RTS
            /// </summary>
            BrimetoRTS,
            /// <summary>
            /// Bellerio
            /// </summary>
            Bellerio,
            /// <summary>
            /// Mock
            /// </summary>
            Mock,
            /// <summary>
            /// DatPilot_X　SX10
            /// </summary>
            BrimetoSX,
            /// <summary>
            /// DatPilot_Ri WiFi
            /// </summary>
            BrimetoRi,
            /// <summary>
            /// DatPilot_Ri Bluetooth
            /// </summary>
            BrimetoRi_Bluetooth

            #endregion
        }

        /// <summary>
        /// Optionメニューアイテム
        /// </summary>
        public enum OptionMenuItem
        {
            #region アイテム定義

            /// <summary>
            /// モック保存
            /// </summary>
            Mock,
            /// <summary>
            /// 切断
            /// </summary>
            Disconnect,
            /// <summary>
            /// WiFi設定
            /// </summary>
            WiFi,

            /// <summary>
            /// WiFi Password設定
            /// </summary>
            WiFiPassword,
            /// <summary>
            /// WiFiPassWordリセット
            /// </summary>
            WiFiPasswordReset,

            #endregion

        }

        /// <summary>
        /// SetWifiPassword sets this before its request, and the request's callback clears it.
        /// WaitConnectionManagerSearchFinished polls it to decide when to stop waiting.
        /// </summary>
        private bool _isDoing = false;
        /// <summary>
        /// Holds the password chosen in CheckWiFiPassword for SetWifiPassword to send. It starts
        /// empty and keeps its last value whenever CheckWiFiPassword returns false.
        /// </summary>
        private string WiFiPassword { get; set; } = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tsControl"></param>
        public UtilityCommSubMenuTSView(TSControl tsControl)
        {
            // 初期化
            Initialize();
            // Initialize only names the nested TSControl.TSProtocolType and never reads this
            // instance, so the controller can be assigned afterwards. The connection checks and
            // the password methods do depend on it.
            TSControl = tsControl;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // Both lists are created fresh here, so the view starts with no entries from any
            // earlier state.
            ViewListTop = new List<BaseViewObject>();
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.SubMenu;
            ViewTitle = Resources.CommunicationsSubMenu_Title;



            // One connection icon and one settings icon are shared by all the entries below.
            var bfConnection = AppResources.GetImage(DrawableType.TS);
            var bfSetting = AppResources.GetImage(DrawableType.MainMenu_InitialSettings);

            //--------------------------------
            // 機器接続方式 
            //--------------------------------
            ViewConnectInstrumnetStyle = new View_ConnectInstrumnetStyle();
            // The selector is the only item in the top list; InstrumentStyle_SelectedChanged reads
            // its Item to toggle the entries in ViewList.
            ViewListTop.Add(ViewConnectInstrumnetStyle);

            //--------------------------------
            // TS機器種類選択 
            //--------------------------------
            // TS-接続画面（TSMotor / 画像は暫定）
            ViewTSMotorConnection = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect,
                UtilityCommPrmTSMoterView.GetLastConnectedDeviceInfo(true),
                MenuItem.TSMotorConnection);
            // Each connection entry's text carries the last connected device, if any, after the
            // main label. GetViewDetail drops the parentheses when that text is empty.
            ViewList.Add(ViewTSMotorConnection);
            // TS-設定画面（TSMotor / 画像は暫定）
            ViewTSMotorSettings = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.TSMotorSettings);
            // Settings entries pass no sub text, so their label is just the title resource.
            ViewList.Add(ViewTSMotorSettings);
            // TS-接続画面（Request to send / 画像は暫定）
            ViewTSMotorNoBTConnection = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect,
                UtilityCommPrmTSMoterView.GetLastConnectedDeviceInfo(false),
                MenuItem.TSMotorNoBTConnection);
            ViewList.Add(ViewTSMotorNoBTConnection);
            // TS-設定画面（Request to send / 画像は暫定）
            ViewTSMotorNoBTSettings = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.TSMotorNoBTSettings);
            ViewList.Add(ViewTSMotorNoBTSettings);
            // TS-接続画面（DatPilotX / 画像は暫定）
            string txt = UtilityCommPrmScanView.GetLastConnectedDeviceInfo(TSControl.TSProtocolType.DalroRio);
            // Unlike the TSMotor entries, this connection entry is always created but is added to
            // ViewList only when a last connected device exists for the DalroRio protocol. Its
            // property is non-null either way.
            ViewScanConnection = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect, txt, MenuItem.ScanConnection);
            // 最後につなげた情報が未設定であれば接続画面は非表示
            if (!string.IsNullOrEmpty(txt))
                ViewList.Add(ViewScanConnection);
            // TS-設定画面（DatPilotX / 画像は暫定）
            ViewScanSettings = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.ScanSettings);
            ViewList.Add(ViewScanSettings);
            // TS_Ri-接続画面（DatPilotX / 画像は暫定）
            string txt2 = UtilityCommPrmScanView.GetLastConnectedDeviceInfo(TSControl.TSProtocolType.BrimetoRiSeries);
            // The same rule applies to the Ri WiFi connection entry, using the BrimetoRiSeries
            // history.
            ViewScanConnectionRi = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect, txt2, MenuItem.RiConnection);
            // 最後につなげた情報が未設定であれば接続画面は非表示
            if (!string.IsNullOrEmpty(txt2))
                ViewList.Add(ViewScanConnectionRi);
            // TS_Ri-設定画面（DatPilotX / 画像は暫定）
            ViewScanSettingsRi = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.RiSettings);
            ViewList.Add(ViewScanSettingsRi);
            // TS_Ri-接続画面（DatPilotX / 画像は暫定）
            string txt3 = UtilityCommPrmTSMoterView.GetLastConnectedDeviceInfo(true);
            // The Ri Bluetooth connection entry takes its history text from
            // UtilityCommPrmTSMoterView with true, the same source as the first TSMotor connection
            // entry. It is listed only when that text is non-empty.
            ViewScanConnectionRi_Bluetooth = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect, txt3, MenuItem.RiConnection_Bluetooth);
            // 最後につなげた情報が未設定であれば接続画面は非表示
            if (!string.IsNullOrEmpty(txt3))
                ViewList.Add(ViewScanConnectionRi_Bluetooth);
            // TS_Ri-設定画面（DatPilotX / 画像は暫定）
            ViewScanSettingsRi_Bluetooth = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.RiSettings_Bluetooth);
            // The Ri Bluetooth settings entry is always listed; IsRadioTypeBluetooh later reads
            // its Visible flag.
            ViewList.Add(ViewScanSettingsRi_Bluetooth);
            //------------------------
            // ★一時対応★
            //------------------------
            //ViewTS-接続用暫定（手動接続）
            ViewTSManualConnection = GetViewDetail(bfConnection, Resources.Communications_PreBTSelect, UtilityCommPrmTSManualView.GetLastConnectedDeviceInfo(), MenuItem.TSManualConnection);
            // The manual connection entry is always listed, with the manual view's last connected
            // device as sub text.
            ViewList.Add(ViewTSManualConnection);
            // TS-設定画面（Request to send / 画像は暫定）
            ViewTSManualSettings = GetViewDetail(bfSetting, Resources.Communications_Title, string.Empty, MenuItem.TSManualSettings);
            ViewList.Add(ViewTSManualSettings);
        }

        /// <summary>
        /// 表情報取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="icon"></param>
        /// <param name="textMain"></param>
        /// <param name="textSub"></param>
        /// <param name="menuItem"></param>
        /// <returns></returns>
        private static ViewDetail GetViewDetail<T>(BitmapFrame icon, string textMain, string textSub, T menuItem)
        {
            // Starts from the main text and appends the sub text only when it has content. For
            // example, this gives "Title      (Device)", with six spaces before the parenthesis.
            var s = textMain;
            if (!string.IsNullOrEmpty(textSub))
            {
                s = string.Format("{0}      ({1})", textMain, textSub);
            }
            var vd = new ViewDetail(icon, s);
            vd.ViewControlType = ViewControlType.Menu;
            // The menu value is stored in Data so the entry can be identified from its data; every
            // call in this class passes a MenuItem value.
            vd.SelectItemData.Data = menuItem;
            return vd;
        }
        /// <summary>
        /// 機器情報選択画面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstrumentStyle_SelectedChanged(object sender, System.EventArgs e)
        {
            
            // Every case sets all twelve entries, so the result depends only on the selected type
            // and not on what was visible before. Mock has no case and leaves visibility
            // unchanged.
            switch (ViewConnectInstrumnetStyle.Item)
            {
                // Focus35, Focus50, S, SPS and RTS share the TSMotor pair and hide everything
                // else.
                case ConnectionInstrumnetType.Focus35:
                case ConnectionInstrumnetType.Focus50:
                case ConnectionInstrumnetType.BrimetoS:
                case ConnectionInstrumnetType.BrimetoSPS:
                case ConnectionInstrumnetType.BrimetoRTS:
                    ViewTSMotorConnection.Visible = true;
                    ViewTSMotorSettings.Visible = true;
                    ViewTSMotorNoBTConnection.Visible = false;
                    ViewTSMotorNoBTSettings.Visible = false;
                    // Setting Visible on a connection entry that was never added to ViewList does
                    // not add it to the list.
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = false;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = false;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = false;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = false;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = false;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = false;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = false;
                    ViewTSManualSettings.Visible = false;
                    break;

                // SPS without Bluetooth swaps to the NoBT pair; this is the only case that shows
                // that pair.
                case ConnectionInstrumnetType.BrimetoSPS_NoBluetooth:
                    ViewTSMotorConnection.Visible = false;
                    ViewTSMotorSettings.Visible = false;
                    ViewTSMotorNoBTConnection.Visible = true;
                    ViewTSMotorNoBTSettings.Visible = true;
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = false;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = false;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = false;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = false;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = false;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = false;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = false;
                    ViewTSManualSettings.Visible = false;
                    break;

                // SX shows the Scan pair, which is built from the DalroRio history in Initialize.
                case ConnectionInstrumnetType.BrimetoSX:
                    ViewTSMotorConnection.Visible = false;
                    ViewTSMotorSettings.Visible = false;
                    ViewTSMotorNoBTConnection.Visible = false;
                    ViewTSMotorNoBTSettings.Visible = false;
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = true;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = true;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = false;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = false;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = false;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = false;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = false;
                    ViewTSManualSettings.Visible = false;
                    break;

                // Ri over WiFi shows only the Ri pair.
                case ConnectionInstrumnetType.BrimetoRi:
                    ViewTSMotorConnection.Visible = false;
                    ViewTSMotorSettings.Visible = false;
                    ViewTSMotorNoBTConnection.Visible = false;
                    ViewTSMotorNoBTSettings.Visible = false;
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = false;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = false;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = true;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = true;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = false;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = false;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = false;
                    ViewTSManualSettings.Visible = false;
                    break;

                // Ri over Bluetooth shows the Ri Bluetooth pair, which also makes
                // IsRadioTypeBluetooh return true while this type is selected.
                case ConnectionInstrumnetType.BrimetoRi_Bluetooth:
                    ViewTSMotorConnection.Visible = false;
                    ViewTSMotorSettings.Visible = false;
                    ViewTSMotorNoBTConnection.Visible = false;
                    ViewTSMotorNoBTSettings.Visible = false;
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = false;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = false;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = false;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = false;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = true;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = true;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = false;
                    ViewTSManualSettings.Visible = false;
                    break;
                // Bellerio shows the manual connection and settings pair.
                case ConnectionInstrumnetType.Bellerio:
                    ViewTSMotorConnection.Visible = false;
                    ViewTSMotorSettings.Visible = false;
                    ViewTSMotorNoBTConnection.Visible = false;
                    ViewTSMotorNoBTSettings.Visible = false;
                    if (ViewScanConnection != null)
                        ViewScanConnection.Visible = false;
                    if (ViewScanSettings != null)
                        ViewScanSettings.Visible = false;
                    // TS_Ri
                    if (ViewScanConnectionRi != null)
                        ViewScanConnectionRi.Visible = false;
                    if (ViewScanSettingsRi != null)
                        ViewScanSettingsRi.Visible = false;
                    if (ViewScanConnectionRi_Bluetooth != null)
                        ViewScanConnectionRi_Bluetooth.Visible = false;
                    if (ViewScanSettingsRi_Bluetooth != null)
                        ViewScanSettingsRi_Bluetooth.Visible = false;
                    // ★一時対応★
                    ViewTSManualConnection.Visible = true;
                    ViewTSManualSettings.Visible = true;
                    break;
            }
            
        }

        #region プロパティ

        /// <summary>
        /// TSコントロールコントローラー
        /// </summary>
        private TSControl TSControl { get; set; }
        /// <summary>
        /// 機器接続方式
        /// </summary>
        public View_ConnectInstrumnetStyle ViewConnectInstrumnetStyle { get; private set; }
        /// <summary>
        /// T#-接続画面（COM1接続）
        /// </summary>
        public ViewDetail ViewTSMotorConnection { get; private set; }
        /// <summary>
        /// S#-設定画面
        /// </summary>
        public ViewDetail ViewTSMotorSettings { get; private set; }

        /// <summary>
        /// T#-接続画面（Bluetooth以外接続）
        /// </summary>
        public ViewDetail ViewTSMotorNoBTConnection { get; private set; }
        /// <summary>
        /// S#-設定画面
        /// </summary>
        public ViewDetail ViewTSMotorNoBTSettings { get; private set; }

        /// <summary>
        /// Scan-接続画面（WiFi）
        /// </summary>
        public ViewDetail ViewScanConnection { get; private set; }
        /// <summary>
        /// Scan-設定画面
        /// </summary>
        public ViewDetail ViewScanSettings { get; private set; }


        /// <summary>
        /// Scan_Ri-接続画面（WiFi）
        /// </summary>
        public ViewDetail ViewScanConnectionRi { get; private set; }
        /// <summary>
        /// Scan_Ri-設定画面
        /// </summary>
        public ViewDetail ViewScanSettingsRi { get; private set; }
        /// <summary>
        /// Ri-Bluetooth
        /// </summary>
        public ViewDetail ViewScanConnectionRi_Bluetooth { get; private set; }
        /// <summary>
        /// Ri-Bluetooth設定
        /// </summary>
        public ViewDetail ViewScanSettingsRi_Bluetooth { get; private set; }
        /// <summary>
        /// T#-接続画面（手動接続）
        /// </summary>
        public ViewDetail ViewTSManualConnection { get; private set; }
        /// <summary>
        /// S#-設定画面
        /// </summary>
        public ViewDetail ViewTSManualSettings { get; private set; }
        #endregion

        #endregion

        #region アクション

        #endregion

        #region コントロールセット

        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // Loads the stored type, or the application default when no type is stored.
            var io = new InstrumentPrmIO();
            io.Read();

            // The stored type is applied only if it is among the choices offered by the installed
            // packages. For example, a stored BrimetoRi with no Ri package finds no match, so the
            // first choice is selected instead.
            foreach (var item in ViewConnectInstrumnetStyle.StackList)
            {
                if ((ConnectionInstrumnetType)item.Data == io.ConnectInstrumnetStyle)
                {
                    // Setting Item also sets the label; returning here skips the fallback below.
                    ViewConnectInstrumnetStyle.Item = io.ConnectInstrumnetStyle;
                    return;
                }
            }

            //不一致の場合は先頭の項目にする　※デバグ用特殊対応
            ViewConnectInstrumnetStyle.SelectFirstStackList();
        }

        /// <summary>
        /// 通信接続設定
        /// </summary>
        public void DoWork()
        {
            // The value read here is overwritten right after, so what gets saved is always the
            // current selection.
            var io = new InstrumentPrmIO();
            io.Read();

            //データの更新
            io.ConnectInstrumnetStyle = ViewConnectInstrumnetStyle.Item;

            // Saves to the same path that OnInitialzeView reads, so the selection is restored on
            // the next load.
            io.Write();
        }
        #endregion

        #region 共通利用

        /// <summary>
        /// 接続判定
        /// </summary>
        /// <param name="tsControl">TSコントローラー</param>
        /// <returns></returns>
        internal static bool CheckConnected(TSControl tsControl)
        {
            // A missing controller counts as not connected, which lets callers pass TSControl
            // without checking it first.
            if (tsControl == null)
                return false;
            // Only the Connected state counts; any other state returns false.
            return  tsControl.ConnectionState == TSControl.TConnectionState.Connected;
        }
        /// <summary>
        /// 機器接続方式の判定
        /// </summary>
        public bool CheckConnectedTSModel()
        {
            // Always returns true, whatever the connection or selection.
            return true;
        }

        #endregion

        #region イベント

        /// <summary>
        /// イベントのセット
        /// </summary>
        public void SetEvent()
        {
            // Calls the handler once directly so the entries match the current selection before
            // any change event fires. Visibility reflects whatever Item holds at this moment.
            InstrumentStyle_SelectedChanged(this, System.EventArgs.Empty);
            // Each call adds one more subscription, so calling this twice without UnSetEvent makes
            // the handler run twice per change.
            ViewConnectInstrumnetStyle.SelectedChanged += InstrumentStyle_SelectedChanged;
        }

        /// <summary>
        /// イベント解除
        /// </summary>
        public void UnSetEvent()
        {
            // Removes one subscription, so each SetEvent needs its own UnSetEvent.
            ViewConnectInstrumnetStyle.SelectedChanged -= InstrumentStyle_SelectedChanged;
        }

        /// <summary>
        /// TS-Ri パスワード確認
        /// Check password
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckWiFiPassword()
        {
            // Without a connection no password can be read, so the check fails early and
            // WiFiPassword is left unchanged.
            if (!CheckConnected(TSControl))
            {
                return false;
            }
            // The device's current password is compared against this protocol default for the Ri
            // series.
            string ret = UtilityCommPrmScanView.RadioConnectPrmIO.GetDefaultPasswordValue(TSControl.TSProtocolType.BrimetoRiSeries);
            // GetWiFiPassword fills this through the ref parameter.
            string passWord = string.Empty;
            // デフォルトパスワードの取得
            if (!TSControl.GetWiFiPassword(ref passWord) || string.IsNullOrEmpty(passWord))
            {
                // A failed read or an empty password ends the check with false.
                return false;
            }
            // When the device password differs from the protocol default, the default is offered.
            // When it already equals the default, declining the "OK" prompt offers the alternative
            // Brimeto default instead. WiFiPassword is only set when true is returned.
            if (passWord != ret)
            {
                // Accepting makes the protocol default the password to send; declining falls
                // through to false.
                if (await MesBox.ShowQuestionAsync(Resources.CommunicationsWiFiMessage_PasswordToDefault))
                {
                    WiFiPassword = ret;
                    return true;
                }
            }
            else
            {
                // Confirming the current password ends with false, since there is nothing to
                // change.
                if (!await MesBox.ShowQuestionAsync(Resources.CommunicationsWiFiMessage_PasswordOK))
                {
                    // This second question is asked only after the user declines the first one,
                    // and it offers the alternative default.
                    if (await MesBox.ShowQuestionAsync(Resources.CommunicationsWiFiMessage_PasswordToFieldLink))
                    {
                        WiFiPassword = UtilityCommPrmScanView.RadioConnectPrmIO.GetDefaultPasswordValueRiBrimeto();
                        return true;
                    }
                }
            }
            // Every path that ends here leaves WiFiPassword as it was.
            return false;
        }

        /// <summary>
        /// TS-Ri パスワード設定
        /// Set Password to BRIMETO TS
        /// </summary>
        /// <returns></returns>
        public async Task SetWifiPassword()
        {
            // Without a connection nothing is sent, and the method returns immediately.
            if (!CheckConnected(TSControl))
            {
                return;
            }
            // The flag is raised before the request so the wait below cannot end before the
            // callback has had a chance to clear it.
            _isDoing = true;
            // WiFi PassWord switch this! :)
            TSControl.SetWifiPassword(WiFiPassword, (Action<bool>)((ret) =>
             {
                 // The callback's success argument is ignored; any completion just ends the wait.
                 this._isDoing = false;
             }));
            // Returns when the callback clears the flag or after about ten seconds, whichever
            // comes first. A timeout is not reported to the caller and leaves the flag set.
            await WaitConnectionManagerSearchFinished(10 * 1000);
        }

        /// <summary>
        /// 接続マネージャー検索終了待ち
        /// </summary>
        /// <param name="timeout">検索終了しない場合のタイムアウト時間(ミリ秒)（デフォルト10秒）</param>
        /// <returns></returns>
        private async Task WaitConnectionManagerSearchFinished(int timeout = 10 * 1000)
        {
            // Polls in steps of 100 ms.
            int unit = 100;
            // The number of polls is the timeout divided by the step, truncated. For example,
            // 10000 gives 100 polls (about 10 seconds), 250 gives 2, and any value under 100 gives
            // 0, so there is no wait at all.
            int count = timeout / unit;
            for (int i = 0; i < count; i++)
            {
                // The flag is checked before each delay, so a flag that is already cleared ends
                // the wait at once.
                if (!_isDoing)
                    break;
                // The delay matches unit; changing one without the other makes the real timeout
                // differ from the requested one.
                await Task.Delay(100);
            }
        }

        #endregion

        /// <summary>
        /// 再起動メッセージ
        /// </summary>
        public async void ShotDownMessage()
        {
            // The warning is shown before the disconnect starts.
            MesBox.ShowWarning(Resources.CommunicationsWiFiMessage_PowerOff);
            // Because the method is async void, it returns to its caller at this await, and the
            // caller cannot await the disconnect or observe its exceptions.
            await TSControl.DisconnectAsync();
        }

        /// <summary>
        /// Optionメニュー
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built on every read of the property, so it reflects the current
                // connection and selection each time.
                var list = new List<SelectItemData>();
                // With a connection, the menu always offers Disconnect, plus at most one
                // radio-dependent entry.
                if (CheckConnected(TSControl))
                {
                    SelectItemData.AddMenuItem(Resources.MainMenu_MenuItemDisconnect, OptionMenuItem.Disconnect, ref list);
                    // At most one of these two calls can be true, because IsRadioTypeWiFi reads
                    // settings only when its argument is the selected type.
                    if (IsRadioTypeWiFi(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSX) ||
                        IsRadioTypeWiFi(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi))
                    {
                        // WiFi settings appear only when the selected SX or Ri type is configured
                        // for the WiFi radio type.
                        SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_Settings, OptionMenuItem.WiFi, ref list);
                    }

                    // Ri over Bluetooth adds a password reset entry instead, shown under the WiFi
                    // settings label.
                    if (IsRadioTypeBluetooh(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi_Bluetooth))
                    {
                        SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_Settings, OptionMenuItem.WiFiPasswordReset, ref list);
                    }

                    // Returning here keeps the not-connected entry below from appearing alongside
                    // Disconnect.
                    return list;
                }

                // Without a connection, the only possible entry is the WiFi password entry, under
                // the same SX or Ri WiFi condition.
                if (IsRadioTypeWiFi(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoSX) ||
                    IsRadioTypeWiFi(UtilityCommSubMenuTSView.ConnectionInstrumnetType.BrimetoRi))
                {
                    SelectItemData.AddMenuItem(Resources.CommunicationsWiFi_Password, OptionMenuItem.WiFiPassword, ref list);
                }

                // The list is empty when there is no connection and the selection is not SX or Ri
                // on WiFi.
                return list;
            }
        }

        /// <summary>
        /// 号端末接続が無線(WiFi.BlueTooth)設定かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsRadioTypeWiFi(UtilityCommSubMenuTSView.ConnectionInstrumnetType connectionInstrumnetType)
        {
            // 指定TSを
            TSControl.TSProtocolType tsProtocolType = TSControl.TSProtocolType.BrimetoRiSeries;
            // SX reads the DalroRio radio settings; every other type, including Ri, reads the
            // BrimetoRiSeries settings.
            if(connectionInstrumnetType == ConnectionInstrumnetType.BrimetoSX)
            {
                tsProtocolType = TSControl.TSProtocolType.DalroRio;
            }


                // 選択中のTSと接続形態状態の方式を確認

                if (ViewConnectInstrumnetStyle.Item == connectionInstrumnetType)
            {
                // Settings are read only when the argument is the currently selected type. For
                // example, with Ri selected, a call for SX returns false without reading anything.
                var sp = new UtilityCommPrmScanView.RadioConnectPrmIO(tsProtocolType);
                // Each call creates a new reader and reads again, so every build of the option
                // menu uses freshly read settings.
                sp.Read();

                // Only the WiFi radio type counts; any other radio type returns false.
                return sp.RadioType == UtilityCommPrmScanView.View_RadioType.RadioType.WiFi;
            }
            return false;
        }

        /// <summary>
        /// 号端末接続が無線(WiFi.BlueTooth)設定かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsRadioTypeBluetooh(UtilityCommSubMenuTSView.ConnectionInstrumnetType connectionInstrumnetType)
        {
            // 選択中のTSと接続形態状態の方式を確認

            if (ViewConnectInstrumnetStyle.Item == connectionInstrumnetType)
            {
                // Uses the visibility of the Ri Bluetooth settings entry instead of stored radio
                // settings. The selection handler shows that entry for Ri over Bluetooth and hides
                // it for the other handled types.
                return ViewScanSettingsRi_Bluetooth.Visible;
            }
            // Any other selection returns false.
            return false;
        }

        /// <summary>
        /// Bluetooth接続時のメッセージ
        /// </summary>
        public static string Message_ConnectDeviceBluetooth => Resources.CommunicationsMessage_ConnectDeviceBluetooth;

        /// <summary>
        /// ChannelID接続時のメッセージ
        /// </summary>
        public static string Message_ConnectDeviceChannelID => Resources.CommunicationsMessage_ConnectDeviceChannelID;


        /// <summary>
        /// 接続履歴が存在しない
        /// </summary>
        public static string Message_NoConnectionHistory => Resources.CommunicationsMessage_NoConnectionHistory;

        /// <summary>
        /// GNSS機器に接続していない場合
        /// </summary>
        public static string Message_ConnectDeviceGNSS => Resources.CommunicationsMessage_ConnectDeviceGNSS;

    }
}
