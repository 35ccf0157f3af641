/*
 * Builds the settings screen for how a GNSS rover gets its correction data, as a list of row
 * views. Which rows are visible depends on the chosen source type: VRS network (company, port,
 * mount point, user ID, password), RTK through an external radio (RTK format, serial port, baud
 * rate, parity), or long-range RTK over Bluetooth (RTK format, Bluetooth device). The constructor
 * creates every row once. OnInitialzeView loads the stored settings, narrows the stored source
 * type to what the connected antenna and OS allow, and fills the rows. Changing the source type
 * toggles row visibility, and changing the company reloads that company's port and format choices.
 * DoWork validates the active source's entries and saves them, while WriteCurrentGNSSRoverType
 * persists only the source type.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    #region HardwareGNSSRoverPrmView

    /// <summary>
    /// ハードウェア通信設定の GNSS 通信設定 ローバー 設定
    /// </summary>
    public class HardwareGNSSRoverPrmView : BaseView
    {
        #region メンバ変数

        /// <summary>
        /// コントロールの変更が発生した時
        /// </summary>
        public Action OnGNSSRoverTypeChanged;
        #endregion
        #region プロパティ

        /// <summary>
        /// Holds the control passed to the constructor; OnInitialzeView reads its
        /// InstInformation.AntennaID to decide which source types are allowed, and a null value is
        /// tolerated by every check that reads it.
        /// </summary>
        public GNSSControl GNSSControl { get; set; }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// Initialize runs before the GNSSControl property is assigned, so the rover type row
        /// receives the control through its constructor argument rather than through the property.
        /// </summary>
        public HardwareGNSSRoverPrmView(GNSSControl gnssControl)
        {
            Initialize(gnssControl);
            GNSSControl = gnssControl;
        }
        #endregion

        #region 初期化

        /// <summary>
        /// Creates every row for all three source types up front and adds them to ViewList in
        /// display order; nothing here hides rows, so visibility is set only by
        /// viewGNSSRover_SelectedChenged.
        /// </summary>
        void Initialize(GNSSControl gnssControl)
        {
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CommunicationsGNSSSettingsRover;
            LayoutType = LayoutType.Normal;

            // GNSS通信:通信先
            this.ViewGNSSRoverType = new View_GNSSRoverType(gnssControl);
            this.ViewGNSSRoverType.TextMain = Resources.CommunicationsGNSSReferenceType;
            this.ViewGNSSRoverType.SelectedChanged = viewGNSSRover_SelectedChenged;
            this.ViewGNSSRoverType.TextMainWeight = 1;
            this.ViewGNSSRoverType.TextDataWeight = 2;
            ViewList.Add(this.ViewGNSSRoverType);

            // 配信会社
            this.ViewCompany = new View_GNSSPrmCompany();
            this.ViewCompany.TextMain = Resources.CommunicationsGNSSCompany;
            this.ViewCompany.SelectedChanged = viewPrmCompany_SelectedChanged;
            this.ViewCompany.TextMainWeight = 1;
            this.ViewCompany.TextDataWeight = 2;
            ViewList.Add(this.ViewCompany);
            // ポート番号
            this.ViewPortType = new View_GNSSPrmPort();
            this.ViewPortType.TextMain = Resources.CommunicationsGNSSPrm_Port;
            this.ViewPortType.TextMainWeight = 1;
            this.ViewPortType.TextDataWeight = 2;
            ViewList.Add(this.ViewPortType);
            // MountPoint
            this.ViewDataFormat = new View_GNSSPrmType();
            this.ViewDataFormat.TextMain = Resources.CommunicationsGNSSPrm_Type;
            this.ViewDataFormat.TextMainWeight = 1;
            this.ViewDataFormat.TextDataWeight = 2;
            ViewList.Add(this.ViewDataFormat);
            // ユーザID
            this.ViewUserID = new ViewString();
            this.ViewUserID.TextMain = Resources.CommonDetail_UserID;
            this.ViewUserID.TextMainWeight = 1;
            this.ViewUserID.TextDataWeight = 2;
            ViewList.Add(this.ViewUserID);
            // パスワード
            this.ViewPassword = new ViewStringPassword();
            this.ViewPassword.TextMain = Resources.CommonDetail_Password;
            this.ViewPassword.TextMainWeight = 1;
            this.ViewPassword.TextDataWeight = 2;
            ViewList.Add(this.ViewPassword);

            // The RTK format row is shared by both RTK source types, so it stays visible for
            // RTKRover and RTKLongRangeRover alike.
            this.ViewRtkFormat = new ViewRtkFormat();
            this.ViewRtkFormat.TextMainWeight = 1;
            this.ViewRtkFormat.TextDataWeight = 2;
            ViewList.Add(ViewRtkFormat);
            // The serial rows below are shown only for RTKRover; DoWork copies the port, baud rate
            // and parity from them into the stored RS232C settings.
            this.ViewSerialPort = new ViewSerialPort();
            this.ViewSerialPort.TextMainWeight = 1;
            this.ViewSerialPort.TextDataWeight = 2;
            ViewList.Add(ViewSerialPort);

            this.ViewSerialBaudRate = new ViewSerialBaudRate();
            this.ViewSerialBaudRate.TextMainWeight = 1;
            this.ViewSerialBaudRate.TextDataWeight = 2;
            ViewList.Add(this.ViewSerialBaudRate);
            this.ViewSerialParity = new ViewSerialParity();
            this.ViewSerialParity.TextMainWeight = 1;
            this.ViewSerialParity.TextDataWeight = 2;
            ViewList.Add(this.ViewSerialParity);

            // The Bluetooth device row reuses the nested view type of UtilityCommPrmTSMoterView
            // and is shown only for RTKLongRangeRover.
            this.ViewBluetoothID = new UtilityCommPrmTSMoterView.View_BluetoothID();
            this.ViewBluetoothID.TextMain = Resources.UtilityCommPrm_RoverReceiver;
            this.ViewBluetoothID.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // 過去に入力したRTK無線機のリストがある
            this.ViewBluetoothID.StackPath = StackTool.GetStackPath(null, "GNSSBase\\Bluetooth");
            this.ViewBluetoothID.SelectFirstStackList();
            ViewList.Add(this.ViewBluetoothID);
        }
        #endregion

        #region イベント

        /// <summary>
        /// GNSS 通信：通信先 の変更
        /// </summary>
        void viewGNSSRover_SelectedChenged(object sender, EventArgs e)
        {
            // Any failure while toggling rows is caught and reported through
            // MesBox.ShowUnexpected, so the exception does not escape the selection handler.
            try
            {
                switch (this.ViewGNSSRoverType.Item)
                {
                    // The default case shares this VRS layout, so every type other than RTKRover
                    // and RTKLongRangeRover, RTKBase included, shows the five VRS rows and hides
                    // the serial and Bluetooth rows.
                    case GNSSSurveySettings.Type.VRSRover:
                    case GNSSSurveySettings.Type.RTKBase:
                    default:
                        this.ViewCompany.Visible = true;
                        this.ViewPortType.Visible = true;
                        this.ViewDataFormat.Visible = true;
                        this.ViewUserID.Visible = true;
                        this.ViewPassword.Visible = true;
                        this.ViewRtkFormat.Visible = false;
                        this.ViewSerialPort.Visible = false;
                        this.ViewSerialBaudRate.Visible = false;
                        this.ViewSerialBaudRate.Visible = false;
                        this.ViewSerialParity.Visible = false;
                        ViewBluetoothID.Visible = false;
                        break;
                    // The external radio layout hides the VRS rows and the Bluetooth row, and
                    // shows the RTK format row together with the serial port, baud rate and parity
                    // rows.
                    case GNSSSurveySettings.Type.RTKRover:
                        this.ViewCompany.Visible = false;
                        this.ViewPortType.Visible = false;
                        this.ViewDataFormat.Visible = false;
                        this.ViewUserID.Visible = false;
                        this.ViewPassword.Visible = false;
                        this.ViewRtkFormat.Visible = true;
                        this.ViewSerialPort.Visible = true;
                        this.ViewSerialBaudRate.Visible = true;
                        this.ViewSerialBaudRate.Visible = true;
                        this.ViewSerialParity.Visible = true;
                        ViewBluetoothID.Visible = false;
                        break;
                    // The Bluetooth layout shows only the RTK format row and the Bluetooth device
                    // row; the serial rows stay hidden because this source does not use them.
                    case GNSSSurveySettings.Type.RTKLongRangeRover:
                        this.ViewCompany.Visible = false;
                        this.ViewPortType.Visible = false;
                        this.ViewDataFormat.Visible = false;
                        this.ViewUserID.Visible = false;
                        this.ViewPassword.Visible = false;
                        this.ViewRtkFormat.Visible = true;
                        this.ViewSerialPort.Visible = false;
                        this.ViewSerialBaudRate.Visible = false;
                        this.ViewSerialBaudRate.Visible = false;
                        this.ViewSerialParity.Visible = false;
                        ViewBluetoothID.Visible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// GNSS 通信：会社 の変更
        /// </summary>
        void viewPrmCompany_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Errors from loading the company's stored VRS settings are reported through
                // MesBox.ShowUnexpected instead of being thrown.
                SetViewVRS(this.ViewCompany.Item);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// 配信会社に応じて 画面表示を設定する
        /// </summary>
        void SetViewVRS(CorrectionDataSourceVRSDefine.Company compay)
        {
            // Loads the stored VRS settings for the given company. Each AddStack clears its list
            // and rebuilds it for that company before the stored value is assigned, so the list
            // holds that company's choices when the value is selected. The stored server port is a
            // number and is turned back into a Port value by GetPortType; DoWork converts it the
            // other way with GetPort.
            GNSSSurveySettings setting = GNSSSurveySettings.GetSettingsVRSRover(compay);
            GNSSSurveySettings.CorrectionDataSourceVRS vrs = setting.VrsRover;
            this.ViewPortType.AddStack(compay);
            this.ViewPortType.Item = CorrectionDataSourceVRSDefine.GetPortType(vrs.ServerPort);
            this.ViewDataFormat.AddStack(compay);
            this.ViewDataFormat.Item = vrs.DataFormat;
            this.ViewUserID.Item = vrs.UserID;
            this.ViewPassword.Item = vrs.Password;
        }

        /// <summary>
        /// プロパティの値から画面表示を行う RTKの場合
        /// </summary>
        void SetViewRTK(CorrectionDataSourceRtkRoverPrmIO prm)
        {
            // Fills the RTK format from the RTK rover settings built from prm. It then reads the
            // current serial settings, adds the stored port to the port list and selects it.
            // OnInitialzeView calls this for every source type, so the RTK rows hold values even
            // while they are hidden.
            GNSSSurveySettings setting = GNSSSurveySettings.GetCurrentSettingsRTKRover(prm);
            this.ViewRtkFormat.Item = setting.RTKRover.RtkFormat;
            GNSSSurveySettings.RS232C rs = GNSSSurveySettings.GetCurrentSerialPrm();
            this.ViewSerialPort.AddStack(rs.Port);
            this.ViewSerialPort.Port = rs.Port;
            this.ViewSerialBaudRate.Item = rs.BaudRate;
            this.ViewSerialParity.Item = rs.Parity;
        }
        #endregion
        #region Propeerty

        /// <summary>
        /// Each row view is assigned once in Initialize, and the private setters keep callers from
        /// replacing it.
        /// </summary>
        public View_GNSSRoverType ViewGNSSRoverType { get; private set; }
        public View_GNSSPrmCompany ViewCompany { get; private set; }
        public View_GNSSPrmPort ViewPortType { get; private set; }
        public View_GNSSPrmType ViewDataFormat { get; private set; }
        public ViewString ViewUserID { get; private set; }
        public ViewStringPassword ViewPassword { get; private set; }

        public ViewRtkFormat ViewRtkFormat { get; private set; }
        public ViewSerialPort ViewSerialPort { get; private set; }
        public ViewSerialBaudRate ViewSerialBaudRate { get; private set; }
        public ViewSerialDataBits ViewSerialDataBits { get; private set; }
        public ViewSerialParity ViewSerialParity { get; private set; }
        public ViewSerialStopBits ViewSerialStopBits { get; private set; }
        public UtilityCommPrmTSMoterView.View_BluetoothID ViewBluetoothID { get; private set; }
        #endregion

        #region 表示処理

        /// <summary>
        /// 画面の初期表示
        /// </summary>
        public override void OnInitialzeView()
        {
            // 現在の配信会社に応じて、データ形式を設定する。
            GNSSSurveySettings setting = GNSSSurveySettings.GetCurrentSettingsVRSRover();
            // The company row is set first, and then SetViewVRS fills the port, mount point and
            // account rows from the stored settings of that same company.
            this.ViewCompany.Item = setting.VrsRover.Company;
            SetViewVRS(setting.VrsRover.Company);

            // 現在の設定を読み込んで、TS側の情報に合わせて読み込んだ情報上書きし 情報を取得する。
            CorrectionDataSourceRtkRoverPrmIO io = new CorrectionDataSourceRtkRoverPrmIO();
            // Reads the stored source type and RTK parameters; the branches below may change the
            // type in memory before it is shown.
            io.Read();
            // When a control is present and its antenna is not the Vega ID, the source type is
            // narrowed here. When the control is null or the antenna is the Vega ID, only the
            // Android 13 check in the else-if applies.
            if (GNSSControl != null && GNSSControl.InstInformation.AntennaID != (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SPECTRA_Vega_FKA)
            {
                // These two antenna IDs are offered only VRSRover by View_GNSSRoverType, so any
                // other stored type is replaced with VRSRover.
                if (GNSSControl.InstInformation.AntennaID == (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SPECTRAGEOSpectraPrecision_iBU10_II || GNSSControl.InstInformation.AntennaID == (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SP85Q_1)
                {
                    //iBU10_II と SP85Q_1 は VRSのみ
                    if (io.CorrectionDataSourceType != GNSSSurveySettings.Type.VRSRover)
                    {
                        io.CorrectionDataSourceType = GNSSSurveySettings.Type.VRSRover;
                    }
                }
                else if (io.CorrectionDataSourceType == GNSSSurveySettings.Type.RTKLongRangeRover)
                {
                    io.CorrectionDataSourceType = GNSSSurveySettings.Type.VRSRover;
                }
            }
            else if (Utility.IsAndroidOS13Over)
            {
                // ヴェガの時にOSが13の時はVRSRoverしか取得出来ないので、強制的に変更する。
                if(io.CorrectionDataSourceType != GNSSSurveySettings.Type.VRSRover)
                {
                    io.CorrectionDataSourceType = GNSSSurveySettings.Type.VRSRover;
                }
            }
            // The narrowed type is applied only to the row; io is not written back here, so the
            // stored type changes only when WriteCurrentGNSSRoverType runs.
            this.ViewGNSSRoverType.Item = io.CorrectionDataSourceType;
            // Passes the same io, including any narrowed type, to fill the RTK and serial rows.
            this.SetViewRTK(io);
        }

        /// <summary>
        /// 設定保存時に行う処理
        /// </summary>
        public bool DoWork()
        {
            // A new settings object is filled only with the fields of the selected source type.
            // The method returns true once those fields are saved, and false after a warning or
            // when the type matches none of the three branches.
            GNSSSurveySettings setting = new GNSSSurveySettings();
            setting.CorrectionDataSourceType = this.ViewGNSSRoverType.Item;

            if (this.ViewGNSSRoverType.Item == GNSSSurveySettings.Type.VRSRover)
            {
                // VRSローバ
                GNSSSurveySettings.CorrectionDataSourceVRS vrs = setting.VrsRover;
                vrs.ServerPort = CorrectionDataSourceVRSDefine.GetPort(this.ViewPortType.Item);
                vrs.DataFormat = this.ViewDataFormat.Item;
                vrs.UserID = this.ViewUserID.Item;
                vrs.Password = this.ViewPassword.Item;

                // Both the user ID and the password must be non-empty; if either is null or empty,
                // a warning is shown and nothing is saved.
                if (string.IsNullOrEmpty(vrs.UserID) || string.IsNullOrEmpty(vrs.Password))
                {
                    MesBox.ShowWarning(Resources.CommonMessage_InputData);
                    return false;
                }
                // The VRS settings are stored under the company currently selected in ViewCompany.
                GNSSSurveySettings.SetCurrentSettingsVRSRover(ViewCompany.Item, setting);
                return true;
            }
            else if (this.ViewGNSSRoverType.Item == GNSSSurveySettings.Type.RTKRover)
            {
                // RTKローバ (外部無線機)
                setting.RTKRover.RtkFormat = this.ViewRtkFormat.Item;
                GNSSSurveySettings.SetCurrentSettingsRTKRover(setting);

                // シリアルポート設定
                GNSSSurveySettings.RS232C rs = GNSSSurveySettings.GetCurrentSerialPrm();
                rs.Port = this.ViewSerialPort.Port;
                rs.BaudRate = this.ViewSerialBaudRate.Item;
                rs.Parity = this.ViewSerialParity.Item;
                GNSSSurveySettings.SetCurrentSerialPrm(rs);
                return true;
            }
            else if (this.ViewGNSSRoverType.Item == GNSSSurveySettings.Type.RTKLongRangeRover)
            {
                // RTKローバ (TS内蔵Bluetooth)
                setting.RTKRover.RtkFormat = this.ViewRtkFormat.Item;
                // The address and name are copied before validation, but nothing is persisted
                // unless IsOK passes.
                setting.Bluetooth.Address = this.ViewBluetoothID.Address;
                setting.Bluetooth.Name = this.ViewBluetoothID.Name;
                if(ViewBluetoothID.IsOK == false)
                {
                    MesBox.ShowWarning(Resources.CommunicationsMessage_Bluetooth);
                    return false;
                }

                // WriteStack runs only after IsOK passes, so a device entry that was rejected is
                // not written to the row's stored list.
                ViewBluetoothID.WriteStack();

                GNSSSurveySettings.SetCurrentSettingsRTKLongRangeRover(setting);
                return true;
            }

            // Reached for types outside the three branches, such as RTKBase; it returns false
            // without a message and saves nothing.
            return false;
        }

        /// <summary>
        /// 現在の通信先を保存する
        /// </summary>
        public void WriteCurrentGNSSRoverType()
        {
            // Reads the stored parameters first and changes only the source type before writing,
            // so the other stored fields keep their values.
            CorrectionDataSourceRtkRoverPrmIO io = new CorrectionDataSourceRtkRoverPrmIO();
            io.Read();
            io.CorrectionDataSourceType = this.ViewGNSSRoverType.Item;
            io.Write();
        }

        /// <summary>
        /// Bluetooth情報を追加する(ユーザ表示用)
        /// </summary>
        public void SetBluletoothItem()
        {
            // Reads the stored Bluetooth device parameters so that the TS unit's own address and
            // name can be added as a choice in the Bluetooth row.
            BluetoothDevicePrmIO io = new BluetoothDevicePrmIO();
            io.Read();

            //TS本体のBluetooth情報をリストに追加
            this.ViewBluetoothID.AddStackList(io.BTAddressTS, io.BTNameTS);
        }
        #endregion

        #region ポップアップメニューの選択肢

        /// <summary>
        /// SelectBluetoothGNSS shares the value of Search, so code that matches either name
        /// receives the same menu item.
        /// </summary>
        public enum PopupMenuItem
        {
            Search,
            SelectBluetoothGNSS = Search,

        }
        /// <summary>
        /// Builds a new list on each read, holding one Search entry labelled with
        /// Communications_Search.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();

                SelectItemData.AddMenuItem<PopupMenuItem>(Resources.Communications_Search, PopupMenuItem.Search, ref list);

                return list;
            }
        }
        #endregion

        #region 項目説明

        #region ViewGNSSRoverType
        /// <summary>
        /// GNSS ローバ通信の通信先
        /// VRS　RTK　LongRange
        /// </summary>
        public class View_GNSSRoverType : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_GNSSRoverType(GNSSControl gnssControl)
            {
                // VRSRover is always the first choice. RTKRover is added only when a control is
                // present, its antenna is not one of the two VRS-only IDs, and it is not the Vega
                // ID running on Android 13 or later.
                this.StackList.Add(new SelectItemData(GNSSSurveySettings.Type.VRSRover, ToString(GNSSSurveySettings.Type.VRSRover)));
                if (gnssControl != null && gnssControl.InstInformation.AntennaID != (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SPECTRAGEOSpectraPrecision_iBU10_II && gnssControl.InstInformation.AntennaID !=(int)ObveDex.Mobile.InstInfo.Tool._Antenna.SP85Q_1)
                {
                    if(!(gnssControl.InstInformation.AntennaID == (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SPECTRA_Vega_FKA && Utility.IsAndroidOS13Over))
                    {
                        this.StackList.Add(new SelectItemData(GNSSSurveySettings.Type.RTKRover, ToString(GNSSSurveySettings.Type.RTKRover)));
                    }
                }

                // The long-range choice is offered only for the Vega ID below Android 13. Traced:
                // Vega on Android 12 lists VRS, RTK and long range; Vega on Android 13 lists VRS
                // only; a null control lists VRS only.
                if(gnssControl != null && gnssControl.InstInformation.AntennaID == (int)ObveDex.Mobile.InstInfo.Tool._Antenna.SPECTRA_Vega_FKA && Utility.IsAndroidOS13Over == false)
                {
                    //ヴェガでOS13の時は長距離は使用出来ない
                    this.StackList.Add(new SelectItemData(GNSSSurveySettings.Type.RTKLongRangeRover, ToString(GNSSSurveySettings.Type.RTKLongRangeRover)));
                }
                this.TextMain = Resources.CommunicationsGNSSReferenceType;
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// リストのアイテム
            /// </summary>
            public GNSSSurveySettings.Type Item
            {
                // The getter casts the data of the current selection, so it relies on an item
                // having been selected. The setter pairs the value with its display text from
                // ToString.
                get { return (GNSSSurveySettings.Type)this.SelectItemData.Data; }
                set { this.SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return ToString(this.Item);
            }

            /// <summary>
            /// GNSS ローカル通信の通信先を文字列に変換する
            /// </summary>
            private static string ToString(GNSSSurveySettings.Type type)
            {
                // Any type without its own case, VRSRover and RTKBase included, falls through to
                // the VRS label.
                switch (type)
                {
                    case GNSSSurveySettings.Type.RTKRover:
                        return Resources.CommunicationsGNSSRTKComType_ExternalRadio;
                    case GNSSSurveySettings.Type.RTKLongRangeRover:
                        return Resources.CommunicationsGNSSRTKComType_InternalBluetooth;
                    default:
                        break;
                }
                return Resources.CommunicationsGNSSRTKComType_VRS;
            }
        }
        #endregion

        #region ViewGNSSPrmCompany
        /// <summary>
        /// GNSS 通信の配信会社
        /// </summary>
        public class View_GNSSPrmCompany : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_GNSSPrmCompany()
            {
                // The three companies are listed in a fixed order, each paired with its display
                // text.
                this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Company.TerasatJapan, ToString(CorrectionDataSourceVRSDefine.Company.TerasatJapan)));
                this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Company.Jenoba, ToString(CorrectionDataSourceVRSDefine.Company.Jenoba)));
                this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Company.NipponGPSDataService, ToString(CorrectionDataSourceVRSDefine.Company.NipponGPSDataService)));
                this.ViewControlType = ViewControlType.Select;
            }

            /// <summary>
            /// リストのアイテム
            /// </summary>
            public CorrectionDataSourceVRSDefine.Company Item
            {
                // The getter casts the selected data back to a Company value, and the setter
                // stores the value with its display name.
                get { return (CorrectionDataSourceVRSDefine.Company)this.SelectItemData.Data; }
                set { this.SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return ToString(this.Item);
            }

            static string ToString(CorrectionDataSourceVRSDefine.Company pointType)
            {
                switch (pointType)
                {
                    case CorrectionDataSourceVRSDefine.Company.TerasatJapan:
                        return Resources.CommunicationsGNSSCompany_TerasatJapan;
                    case CorrectionDataSourceVRSDefine.Company.Jenoba:
                        return Resources.CommunicationsGNSSCompany_Jenoba;
                    case CorrectionDataSourceVRSDefine.Company.NipponGPSDataService:
                        return Resources.CommunicationsGNSSCompany_NipponGPSDataService;
                    default:
                        break;
                }
                // A company value without a case yields an empty display string.
                return string.Empty;
            }
        }
        #endregion

        #region ViewGNSSPrmPort
        /// <summary>
        /// VRS配信会社のポート番号
        /// </summary>
        public class View_GNSSPrmPort : ViewObject
        {
            public View_GNSSPrmPort()
            {
                // Initialize replaces this label with the port label after construction, and the
                // list stays empty until AddStack fills it.
                TextMain = Resources.JobManagerPointPrefix_Type;
                ViewControlType = ViewControlType.Select;
            }

            public CorrectionDataSourceVRSDefine.Port Item
            {
                // The getter casts the selected data to a Port value, and the setter shows that
                // value as its port number through ToString.
                get { return (CorrectionDataSourceVRSDefine.Port)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return ToString(this.Item);
            }

            /// <summary>
            /// ポート番号を文字列に変換する
            /// </summary>
            static string ToString(CorrectionDataSourceVRSDefine.Port portType)
            {
                // The text shown for a choice is the numeric port returned by GetPort, so the row
                // displays the number itself.
                int port = CorrectionDataSourceVRSDefine.GetPort(portType);
                return port.ToString();
            }

            public void AddStack(CorrectionDataSourceVRSDefine.Company company)
            {
                // Clearing first means each call replaces the previous company's ports rather than
                // adding to them. The first company gets three ports, the second two and the third
                // three, and an unlisted company leaves the list empty.
                StackList.Clear();

                switch (company)
                {
                    case CorrectionDataSourceVRSDefine.Company.TerasatJapan:
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port5001, ToString(CorrectionDataSourceVRSDefine.Port.Port5001)));
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port5002, ToString(CorrectionDataSourceVRSDefine.Port.Port5002)));
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port5003, ToString(CorrectionDataSourceVRSDefine.Port.Port5003)));
                        break;
                    case CorrectionDataSourceVRSDefine.Company.Jenoba:
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port2101, ToString(CorrectionDataSourceVRSDefine.Port.Port2101)));
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port80, ToString(CorrectionDataSourceVRSDefine.Port.Port80)));
                        break;
                    case CorrectionDataSourceVRSDefine.Company.NipponGPSDataService:
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port2101, ToString(CorrectionDataSourceVRSDefine.Port.Port2101)));
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port80, ToString(CorrectionDataSourceVRSDefine.Port.Port80)));
                        this.StackList.Add(new SelectItemData(CorrectionDataSourceVRSDefine.Port.Port443, ToString(CorrectionDataSourceVRSDefine.Port.Port443)));
                        break;
                    default:
                        break;
                }

            }
        }
        #endregion

        #region ViewGNSSPrmType
        /// <summary>
        /// VRS配信会社の種別
        /// </summary>
        public class View_GNSSPrmType : ViewObject
        {
            public View_GNSSPrmType()
            {
                // Initialize replaces this label with the mount point label after construction.
                TextMain = Resources.JobManagerPointPrefix_Type;
                ViewControlType = ViewControlType.Select;
            }

            public CorrectionDataSourceVRSDefine.Type Item
            {
                // The getter casts the selected data to a format Type, and the setter shows the
                // mount point string for it.
                get { return (CorrectionDataSourceVRSDefine.Type)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return ToString(this.Item);
            }

            /// <summary>
            /// 配信会社の種別を文字列に変換する
            /// </summary>
            static string ToString(CorrectionDataSourceVRSDefine.Type type)
            {
                // The text shown for each format is its mount point string from GetMountPoint.
                return CorrectionDataSourceVRSDefine.GetMountPoint(type);
            }

            public void AddStack(CorrectionDataSourceVRSDefine.Company company)
            {
                // The list is cleared and rebuilt for the given company: sixteen formats for the
                // first company, eleven for the second and twenty-two for the third, and none for
                // an unlisted company.
                StackList.Clear();

                switch (company)
                {
                    case CorrectionDataSourceVRSDefine.Company.TerasatJapan:
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMRx));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMRx_GAL));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR_Plus));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR_VRS_RTCM3));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR_VRS_RTCM32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR_VRS_RTCM32_GAL));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMR_VRS_RTCM32_MSM5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMRx));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_Plus));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMRx_GAL));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_RTK_RTCM3));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_RTK_RTCM32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_RTK_RTCM32_MSM5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_GAL));
                        break;
                    case CorrectionDataSourceVRSDefine.Company.Jenoba:
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR32E));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR32L));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR30G));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR30));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JVR23));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JRR32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JRR32E));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JRR32L));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JRR30G));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.JRR30));
                        break;
                    case CorrectionDataSourceVRSDefine.Company.NipponGPSDataService:
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_CMR_X));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GRE_CMR_X));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_CMR_P));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_CMR_PLUS));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_CMR));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32_MSM5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32_MSM7));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GRE_RTCM32_M5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM3));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_RTCM30));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_RTCM23));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GREJ_RTCM32_M5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GRJ_RTCM32_M5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_VRS_GRJ_RTCM32_M7));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM32));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM32_MSM5));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM3));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_RRS_RTCM30));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_RRS_RTCM23));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_JGD2011_VRS_CMR_X));
                        this.StackList.Add(GetSelectItemData(CorrectionDataSourceVRSDefine.Type.NS_JGD2011_VRS_RTCM));
                        break;
                    default:
                        break;
                }

            }

            /// <summary>
            /// Pairs a format value with its mount point text so that each list entry shows the
            /// string the server expects.
            /// </summary>
            private static SelectItemData GetSelectItemData(CorrectionDataSourceVRSDefine.Type type)
            {
                return new SelectItemData(type, ToString(type));
            }
        }
        #endregion

        /// <summary>
        /// 画面上のオプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// GNSSSerialPrm shares the value of Serial, so code that matches either name handles
            /// the same option.
            /// </summary>
            Serial,
            GNSSSerialPrm = Serial,
        }
        #endregion
    }
    #endregion
}
