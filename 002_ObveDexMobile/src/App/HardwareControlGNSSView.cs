/*
 * Builds the GNSS hardware screens of the utility menu from one GNSSControl: a submenu whose
 * entries depend on the connected antenna ID, the platform and survey mode, a receiver-information
 * list, an antenna settings form that reads and writes MeasureSettingGNSSPrmIO, and two satellite
 * views. Both satellite views share SortSatelliteInfo, which orders satellites by constellation
 * and then by number. Each OnSatellitesUpdate call discards the previous contents and rebuilds
 * them. The menu and information views fill their items only in OnInitialzeView, so anything that
 * reads those items, such as SetEvent for the IMU toggle, depends on that call having happened
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 機器のGNSS情報を管理。
    /// </summary>
    public class HardwareControlGNSSView : BaseReferencePositionView
    {
        /// <summary>
        /// ベース設定の対象外のアンテナID
        /// </summary>
        private const int IntegratedAntennaId = 669;

        /// <summary>
        /// ベース設定の対象外のアンテナID
        /// </summary>
        private const int DualAntennaId = 763;

        /// <summary>
        /// Android 13以上でベース設定の対象外のアンテナID
        /// </summary>
        private const int GimAntennaId = 608;

        /// <summary>
        /// IMUのON/OFFボタン経由のイベント呼び出し（メニューのイベントではなくアイテムのイベント経由のため）
        /// </summary>
        public EventHandler IMUSelectChanged;
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// 機器情報.
            /// </summary>
            Infomation,
            /// <summary>
            /// Aliases share the numeric value of the member they name, so ReceiverInfo and
            /// Infomation are both 0 and compare equal in a switch or equality test.
            /// </summary>
            ReceiverInfo = Infomation,
            /// <summary>
            /// アンテナ.
            /// </summary>
            Antenna,
            /// <summary>
            /// 天空図.
            /// </summary>
            SkyPlot,
            /// <summary>
            /// GNSS測量設定（Rover）.
            /// </summary>
            GNSSRoverPrm,
            /// <summary>
            /// GNSS測量設定（Base）.
            /// </summary>
            GNSSBasePrm,
            /// <summary>
            /// TMMライセンス
            /// </summary>
            TMMLicense,
            /// <summary>
            /// MeasuringBasePrm through SurveyParameter add no new entries; each is another name
            /// for an existing member, e.g. RTKBaseReferencePosition equals Antenna, so a handler
            /// matching either name receives the same selection.
            /// </summary>
            MeasuringBasePrm = GNSSBasePrm,
            RTKBaseReferencePosition = Antenna,
            RTKRoverRadioSetting = SkyPlot,
            SurveyParameter = GNSSRoverPrm,
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gnssControl">gnss制御</param>
        /// <param name="isSurvey">測量モード時にTrueを指定</param>
        public HardwareControlGNSSView(GNSSControl gnssControl, bool isSurvey)
            : base()
        {
            // Stored before Initialize and OnInitialzeView because AddMenuItem reads this property
            // and IsSurvey to decide which entries exist.
            this.GNSSControl = gnssControl;
            this.IsSurvey = isSurvey;
            Initialize();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialize()
        {
            // A fresh list is created here; OnInitialzeView later fills this same instance in
            // place through AddMenuItem.
            base.ViewList = new List<BaseViewObject>();
            base.LayoutType = LayoutType.SubMenu;
            base.ViewTitle = Resources.MainMenu_Utility_HardSettGNSS;
        }

        /// <summary>
        /// GNSS.
        /// </summary>
        private GNSSControl GNSSControl { get; set; }

        /// <summary>
        /// IMU
        /// </summary>
        public ViewBool ViewIMU { get; private set; }

        /// <summary>
        /// 測量モード
        /// </summary>
        public bool IsSurvey { get;private set; }

        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            // The local refers to the same list object as ViewList, so clearing and adding inside
            // AddMenuItem changes what the view shows.
            List<BaseViewObject> list = base.ViewList;
            AddMenuItem(this.GNSSControl, ref list);
        }

        /// <summary>
        /// メニュー情報を追加.
        /// </summary>
        /// <param name="gnssControl">gnss制御</param>
        /// <param name="list">リストボックスへの追加情報</param>
        private void AddMenuItem(GNSSControl gnssControl, ref List<BaseViewObject> list)
        {
            // With no list nothing is built and ViewIMU keeps its previous value, so SetEvent gets
            // no new toggle to attach to.
            if (list == null)
            {
                return;
            }

            // リスト初期化
            list.Clear();
            // 機器情報
            ListTool.AddMenuItem<MenuItem>(DrawableType.icon_menu01, Resources.UtilityHardwareGNSS_InstrumentInfo, MenuItem.Infomation, ref list);
            // アンテナ情報
            ListTool.AddMenuItem<MenuItem>(DrawableType.icon_menu02, Resources.UtilityHardwareGNSS_AntennaInfo, MenuItem.Antenna, ref list);
            // 天空図
            ListTool.AddMenuItem<MenuItem>(DrawableType.icon_menu03, Resources.UtilityHardwareGNSS_SkyPlot, MenuItem.SkyPlot, ref list);
            // バッテリー
            string batteryLevel = string.Format("{0} {1}", Resources.UtilityHardwareSettingsItem_Battery, GetBatteryLevel(gnssControl));
            // The battery row is passed the integer 0 rather than a MenuItem member; its text is
            // the label, a space and GetBatteryLevel output, so with no controller or an unhandled
            // power type it ends in that single space.
            ListTool.AddMenuItem(DrawableType.StatusBar_Batt5, batteryLevel, 0, ref list);
            // GNSS測量設定（Rover）
            ListTool.AddMenuItem<MenuItem>(DrawableType.icon_GNSSSetting, Resources.CommunicationsGNSSSettingsRover, MenuItem.GNSSRoverPrm, ref list);
            // ベース設定の対象外のアンテナではない場合
            if ((this.GNSSControl != null) && (this.GNSSControl.InstInformation.AntennaID != IntegratedAntennaId) && (this.GNSSControl.InstInformation.AntennaID != DualAntennaId))
            {
                // Passes for every antenna except GimAntennaId on Android 13 or later;
                // GimAntennaId on an older OS still reaches the survey-mode check, while
                // IntegratedAntennaId and DualAntennaId were already excluded by the outer test.
                if ((this.GNSSControl.InstInformation.AntennaID != GimAntennaId) || (!Utility.IsAndroidOS13Over))
                {
                    // In survey mode the base settings entry is never offered, whatever the
                    // antenna.
                    if (this.IsSurvey == false)
                    {
                        // GNSS測量設定（base）
                        ListTool.AddMenuItem(DrawableType.icon_app02, Resources.CommunicationsGNSSSettingsBase, MenuItem.GNSSBasePrm, ref list);
                    }
                }
            }
            // IMU対応アンテナの場合、IMUのON/OFFボタンを表示する
            if ((this.GNSSControl != null) && AntennaVM.IsSupportedIMU(this.GNSSControl.InstInformation.AntennaID))
            {
                // Any non-zero inertial navigation mode counts as on; only mode 0 starts the
                // toggle off.
                bool isOn = (int)this.GNSSControl.GetInertialNavigationMode() != 0;
                // A new ViewBool replaces the previous one each time the menu is rebuilt, so a
                // handler attached by SetEvent to the old instance does not carry over; call
                // UnSetEvent before rebuilding and SetEvent after.
                this.ViewIMU = new ViewBool(isOn);
                this.ViewIMU.ViewControlSize = ViewControlSize.Large;
                this.ViewIMU.TextMain = Resources.UtilityHardwareGNSS_IMU;
                this.ViewIMU.BackColor = Color.LightGray;
                this.ViewIMU.Image = AppResources.GetImage(DrawableType.R12i_icon);
                this.ViewIMU.IsGoneIcon = true;
                list.Add(this.ViewIMU);
            }

            // TMMライセンス
            if ((this.GNSSControl != null) && this.GNSSControl.InstInformation.AntennaID == IntegratedAntennaId)
            {
                // The license entry appears only for IntegratedAntennaId, the same antenna that
                // never gets the base settings entry.
                ListTool.AddMenuItem<HardwareControlGNSSView.MenuItem>(DrawableType.Binder, Resources.UtilityTMMLicense_Title, MenuItem.TMMLicense, ref list);
            }
        }

        /// <summary>
        /// バッテリー。
        /// </summary>
        /// <param name="gnssControl">GNSS制御機</param>
        /// <returns>バッテリー情報（パーセント値、外部電源）</returns>
        private static string GetBatteryLevel(GNSSControl gnssControl)
        {
            // Stays empty when there is no controller or the power type is neither EXBATTERY nor
            // one of the values 0 and 1.
            string batteryLevel = string.Empty;
            if (gnssControl != null)
            {
                global::ObveDex.Mobile.Communications.TSControl.TBatteryInfo batt = gnssControl.GetBatteryInfo();
                switch (batt.Type)
                {
                    case global::ObveDex.Mobile.Communications.TSControl.CurrentUsed.EXBATTERY:
                        batteryLevel = "[外部電源]";
                        break;
                    default:
                        // Types 0 and 1 report a level: a BatteryLeft of exactly 1000 is shown
                        // with the same label as EXBATTERY, anything else as a bracketed percent,
                        // e.g. 85 becomes "[85%]".
                        if (((int)batt.Type >= 0) && ((int)batt.Type <= 1))
                        {
                            if (batt.BatteryLeft == 1000)
                            {
                                batteryLevel = "[外部電源]";
                            }
                            else
                            {
                                batteryLevel = string.Format("[{0}%]", batt.BatteryLeft);
                            }
                        }

                        break;
                }
            }

            return batteryLevel;
        }

        /// <summary>
        /// データの取得。
        /// </summary>
        public override void OnGetViewData()
        {

        }

        /// <summary>
        /// イベントのセット。
        /// </summary>
        public void SetEvent()
        {
            // ViewIMU exists only after OnInitialzeView built the menu for an IMU-capable antenna;
            // called earlier or for another antenna this attaches nothing.
            if (this.ViewIMU != null)
            {
                this.ViewIMU.SelectedChanged += this.OnIMUSelectedChanged;
            }
        }

        /// <summary>
        /// イベントのアンセット。
        /// </summary>
        public void UnSetEvent()
        {
            if (this.ViewIMU != null)
            {
                // Removes the handler SetEvent added; it acts on the current ViewIMU, so it must
                // run before the menu is rebuilt to detach from the instance that holds the
                // handler.
                this.ViewIMU.SelectedChanged -= this.OnIMUSelectedChanged;
            }
        }

        /// <summary>
        /// Relays a toggle change to IMUSelectChanged, passing the toggle's current Item as sender
        /// instead of the ViewBool, so subscribers receive the new on/off value directly.
        /// </summary>
        private void OnIMUSelectedChanged(object sender, EventArgs e)
        {
            if (this.ViewIMU != null)
            {
                // The null-conditional call means a change with no subscriber is ignored.
                this.IMUSelectChanged?.Invoke(this.ViewIMU.Item, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// 機器のGNSS情報を管理。
    /// </summary>
    public class HardwareControlInstrumentGNSSView : BaseReferencePositionView
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gnssControl">GNSS制御</param>
        public HardwareControlInstrumentGNSSView(GNSSControl gnssControl)
            : base()
        {
            // The controller must be set before OnInitialzeView; AddMenuItem reads every row from
            // its InstInformation.
            this.GNSSControl = gnssControl;
            Initialize();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialize()
        {
            base.ViewList = new List<BaseViewObject>();
            base.LayoutType = LayoutType.Setting;
            base.ViewTitle = Resources.UtilityHardwareGNSS_InstrumentInfo;
        }

        /// <summary>
        /// GNSS.
        /// </summary>
        private GNSSControl GNSSControl { get; set; }

        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            // Fills ViewList in place with the instrument rows.
            List<BaseViewObject> list = base.ViewList;
            AddMenuItem(this.GNSSControl, ref list);
        }

        /// <summary>
        /// 機器情報
        /// </summary>
        /// <param name="gnssControl">GNSS制御</param>
        /// <param name="list">リストボックスへの追加情報</param>
        private static void AddMenuItem(GNSSControl gnssControl, ref List<BaseViewObject> list)
        {
            // Returns before Clear, so with no controller any rows already in the list stay on
            // screen unchanged.
            if ((list == null) || (gnssControl == null))
            {
                return;
            }

            // リスト初期化
            list.Clear();

            // 機種
            AddList(Resources.SettingsInstrument_ModelName, gnssControl.InstInformation.Name, ref list);

            // シリアルNo
            AddList(Resources.SettingsInstrument_SerialNo, gnssControl.InstInformation.Serial, ref list);

            // バージョン
            AddList(Resources.SettingsInstrument_Firmware, gnssControl.InstInformation.Firmware, ref list);

            // 対応衛星
            string supportedSatellites = GetSupportedSatellitesStr(gnssControl.InstInformation.SupportedSatellites);
            // The same local is reused for the three capability strings; each is computed just
            // before its row is added.
            AddList(Resources.UtilityHardwareGNSS_InstrumentInfoAbelableSatellite, supportedSatellites, ref list);

            // 対応した設定（ローバー）
            supportedSatellites = GetCorrectionDataFormatStr(gnssControl.InstInformation.SupportedRoverCorrectionDataFormats);
            AddList(Resources.UtilityHardwareGNSS_InstrumentInfoAbelableRover, supportedSatellites, ref list);

            // 対応した設定（ベース）
            supportedSatellites = GetCorrectionDataFormatStr(gnssControl.InstInformation.SupportedBaseCorrectionDataFormats);
            // Rows appear in a fixed order: model, serial, firmware, satellites, rover formats,
            // base formats.
            AddList(Resources.UtilityHardwareGNSS_InstrumentInfoAbelableBase, supportedSatellites, ref list);
        }

        /// <summary>
        /// リストにテキストの追加。
        /// </summary>
        /// <param name="titleText">The title text.</param>
        /// <param name="text">The text.</param>
        /// <param name="list">The list.</param>
        /// <returns>true:追加成功</returns>
        private static bool AddList(string titleText, string text, ref List<BaseViewObject> list)
        {
            if (ListTool.AddList(titleText, text, ref list))
            {
                // Only the row just appended gets the 2:3 title-to-value weighting, and only when
                // ListTool.AddList reported success; otherwise an earlier row would be reweighted.
                list[list.Count - 1].TextMainWeight = 2;
                list[list.Count - 1].TextDataWeight = 3;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 衛星種別文字列。
        /// </summary>
        /// <param name="supportedSatellites">The supported satellites.</param>
        /// <returns>文字列</returns>
        private static string GetSupportedSatellitesStr(List<SatelliteMaskParameterType> supportedSatellites)
        {
            // A null list yields the fixed unsupported label; an empty list still yields "GPS,"
            // because GPS is always included.
            if (supportedSatellites != null)
            {
                // GPS is written first and not taken from the list; each recognized constellation
                // appends its name with a trailing comma, so Glonass then SBAS produces
                // "GPS,GLONASS,".
                string str = "GPS,";
                foreach (SatelliteMaskParameterType s in supportedSatellites)
                {
                    switch (s)
                    {
                        case SatelliteMaskParameterType.BeiDou:
                            str = str + "BEIDOU,";
                            break;
                        case SatelliteMaskParameterType.Galileo:
                            str = str + "GALILEO,";
                            break;
                        case SatelliteMaskParameterType.Glonass:
                            str = str + "GLONASS,";
                            break;
                        case SatelliteMaskParameterType.QZSS:
                            str = str + "QZSS,";
                            break;
                        // SBAS entries and any unlisted types add nothing to the text.
                        case SatelliteMaskParameterType.SBAS:
                            break;
                        default:
                            break;
                    }
                }

                return str;
            }

            return "未対応";
        }

        /// <summary>
        /// 補正フォーマット文字列。
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>文字列</returns>
        private static string GetCorrectionDataFormatStr(List<CorrectionDataFormat> list)
        {
            if (list != null)
            {
                // Each format's enum name is appended followed by a comma, so two formats give
                // "A,B," and an empty list gives an empty string, unlike null which gives the
                // unsupported label.
                string str = string.Empty;
                foreach (CorrectionDataFormat c in list)
                {
                    str = str + c.ToString() + ",";
                }

                return str;
            }

            return "未対応";
        }

        /// <summary>
        /// データの取得。
        /// </summary>
        public override void OnGetViewData()
        {

        }
    }

    /// <summary>
    /// アンテナ情報。
    /// </summary>
    public class HardwareControlAntennaGNSSView : BaseMeasureSettingGNSSView
    {   
        /// <summary>
        /// バブルリミット
        /// </summary>
        private bool _visibleBubbleLimit;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gnssControl">GNSS機器</param>
        /// <param name="visibleBubbleLimit">バブルリミット表示フラグ</param>
        public HardwareControlAntennaGNSSView(GNSSControl gnssControl, bool visibleBubbleLimit)
            : base(gnssControl)
        {
            // The base constructor also receives the controller; it is assigned here as well so
            // the IMU checks in this class and in DoWork can read it.
            this.GNSSControl = gnssControl;
            ViewTitle = Resources.UtilityHardwareGNSS_AntennaInfo;

            // 表示しない。
            this.ViewAverageCount.Visible = false;
            // Fields this screen does not edit are hidden; their stored values survive because
            // DoWork rewrites only the fields below.
            this.ViewRecordType.Visible = false;
            this.ViewMeasureMode.Visible = false;
            _visibleBubbleLimit = visibleBubbleLimit;
            if (gnssControl != null)
            {
                // The bubble limit is shown only when the connected antenna supports IMU and the
                // caller passed visibleBubbleLimit; either condition false hides it.
                this.ViewBubbleLimit.Visible = AntennaVM.IsSupportedIMU(gnssControl.InstInformation.AntennaID);
                if (this.ViewBubbleLimit.Visible & visibleBubbleLimit)
                {
                    // The stored bubble limit is loaded only when the field is shown, so a hidden
                    // field keeps its default Item.
                    MeasureSettingGNSSPrmIO measureSettingGNSSPrmIO = new MeasureSettingGNSSPrmIO();
                    measureSettingGNSSPrmIO.Read();
                    this.ViewBubbleLimit.Item = measureSettingGNSSPrmIO.BubbleLimit;
                }
                else
                {
                    this.ViewBubbleLimit.Visible = false;
                }
            }
            else
            {
                this.ViewBubbleLimit.Visible = false;
            }

            // The bubble sensitivity field is hidden for every antenna.
            this.ViewBubbleSence.Visible = false;
        }

        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            // Each initialization rereads the settings file, so values entered but not saved with
            // DoWork are replaced by the stored ones.
            MeasureSettingGNSSPrmIO measureSettingGNSSPrmIO = new MeasureSettingGNSSPrmIO();
            // The antenna type is built from the stored ID with this controller, and total height
            // is its AntennaOffset plus the stored height, e.g. offset 0.1 with height 1.5 gives
            // 1.6.
            measureSettingGNSSPrmIO.Read();

            // アンテナ高
            ViewAntennaHeight.Item = measureSettingGNSSPrmIO.AntennaHeight;

            // アンテナ型式
            ViewAntennaType.Item = new AntennaVM(measureSettingGNSSPrmIO.AntennaID, this.GNSSControl);

            // アンテナ総高
            ViewAntennaTotalHeight.Item = ViewAntennaType.Item.AntennaOffset + measureSettingGNSSPrmIO.AntennaHeight;
        }

        /// <summary>
        /// 入力された情報をファイルに保存する
        /// </summary>
        public void DoWork()
        {
            // Read first so the write keeps every stored field this screen does not edit, such as
            // the vertical mask the satellite list uses.
            MeasureSettingGNSSPrmIO measureSettingGNSSPrmIO = new MeasureSettingGNSSPrmIO();
            measureSettingGNSSPrmIO.Read();

            // アンテナ高
            measureSettingGNSSPrmIO.AntennaHeight = ViewAntennaHeight.Item;

            // アンテナ型式
            AntennaVM antennaVM = ViewAntennaType.Item;
            // ViewAntennaType.Item must be non-null here, as OnInitialzeView leaves it; its
            // AntennaId is the value stored.
            measureSettingGNSSPrmIO.AntennaID = antennaVM.AntennaId;

            // アンテナ総高
            measureSettingGNSSPrmIO.AntennaTotalHeight = ViewAntennaTotalHeight.Item;

            // バブルリミット
            if ((this.GNSSControl != null) && AntennaVM.IsSupportedIMU(this.GNSSControl.InstInformation.AntennaID) && _visibleBubbleLimit)
            {
                // Written under the same conditions that made the field visible in the
                // constructor, so a hidden field never overwrites the stored limit.
                measureSettingGNSSPrmIO.BubbleLimit = ViewBubbleLimit.Item;
            }
            
            // All edits reach the file in this one Write; nothing is saved while fields are being
            // changed.
            measureSettingGNSSPrmIO.Write();

            WriteStack();
        }
    }

    /// <summary>
    /// 機器のGNSS情報を管理。
    /// </summary>
    public abstract class BaseHardwareControlSkyPlotView : BaseReferencePositionView
    {
        /// <summary>
        /// 衛星情報の受け取り。
        /// </summary>
        /// <param name="satelliteInfo">衛星情報</param>
        public abstract void OnSatellitesUpdate(SatelliteInfo satelliteInfo);

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gnssControl">gnss制御</param>
        public BaseHardwareControlSkyPlotView(GNSSControl gnssControl)
            : base()
        {
            // Subclasses read this controller; the base only sets title and layout.
            this.GNSSControl = gnssControl;
            Initialize();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Initialize()
        {
            // ViewList starts empty; HardwareControlSkyPlotListView fills it on each update, while
            // HardwareControlSkyPlotMapView keeps its entries in SkyPlotDatas instead.
            base.ViewList = new List<BaseViewObject>();
            base.LayoutType = LayoutType.Setting;
            base.ViewTitle = Resources.UtilityHardwareGNSS_SkyPlot;
        }

        /// <summary>
        /// GNSS.
        /// </summary>
        protected GNSSControl GNSSControl { get; set; }

        /// <summary>
        /// データの取得。
        /// </summary>
        public override void OnGetViewData()
        {

        }
    }

    /// <summary>
    /// 機器のGNSS情報を管理。
    /// </summary>
    public class HardwareControlSkyPlotListView : BaseHardwareControlSkyPlotView
    {
        /// <summary>
        /// Minimum elevation in radians; stays 0 unless the stored vertical mask is non-zero, and 0
        /// lets every non-SBAS satellite at or above the horizon through.
        /// </summary>
        private double m_MinAngle;
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="gnssControl">gnss制御</param>
        public HardwareControlSkyPlotListView(GNSSControl gnssControl)
            : base(gnssControl)
        {
        }

        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
            MeasureSettingGNSSPrmIO measureSettingGNSSPrmIO = new MeasureSettingGNSSPrmIO();
            measureSettingGNSSPrmIO.Read();
            // Converted to radians because satellite Elevation is in radians, the same unit PosXy
            // converts from; e.g. a 15 degree mask becomes about 0.262.
            if(measureSettingGNSSPrmIO.LimitVerticalMask != 0)
            { // 0の場合は、変換しない
                m_MinAngle = Angle.DegreeToRadian(measureSettingGNSSPrmIO.LimitVerticalMask);
            }
        }

        /// <summary>
        /// 衛星情報の受け取り。
        /// </summary>
        /// <param name="satelliteInfo">衛星情報</param>
        public override void OnSatellitesUpdate(SatelliteInfo satelliteInfo)
        {
            // Exceptions while rebuilding are shown through MesBox.ShowUnexpected and not
            // rethrown, so the list may be left partly filled.
            try
            {
                // リストの取得
                List<BaseViewObject> list = base.ViewList;
                // Any missing input leaves the previous rows in place, because Clear runs only
                // after these checks.
                if (satelliteInfo != null && satelliteInfo.Sattelites != null && list != null)
                {
                    // リスト初期化
                    list.Clear();

                    // 衛星の種別でソート
                    List<ISatellite> sorted = SortSatelliteInfo(satelliteInfo, true);
                    // Satellites arrive ordered GPS, GLONASS, QZSS, Galileo, BeiDou, each by
                    // number; under a 15 degree (0.262) mask a satellite at 0.2 radians is
                    // dropped.
                    foreach (ISatellite satellite in sorted)
                    {
                        // SBAS衛星と、仰角がマスク角未満の衛星は対象外
                        if (satellite.SatelliteType != SatelliteType.Sbas && satellite.Elevation >= m_MinAngle)
                        {
                            AddList(satellite, ref list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // メッセージの表示
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 衛星情報の種別でリスト内をソートする
        /// </summary>
        /// <param name="satelliteInfo">衛星情報</param>
        /// <param name="isList">trueなら一覧用、falseならスカイプロット用</param>
        /// <returns>衛星情報リスト</returns>
        internal static List<ISatellite> SortSatelliteInfo(SatelliteInfo satelliteInfo, bool isList)
        {
            // Builds the result by constellation in a fixed order; types not in findType, such as
            // Sbas, never appear in the output.
            List<ISatellite> sorted = new List<ISatellite>();
            List<SatelliteType> findType = new List<SatelliteType>();

            // The list order runs GPS, GLONASS, QZSS, Galileo, BeiDou, and the sky plot uses
            // exactly the reverse.
            if (isList)
            {
                // 一覧用のソート
                findType.Add(SatelliteType.Gps);
                findType.Add(SatelliteType.Glonass);
                findType.Add(SatelliteType.Qzss);
                findType.Add(SatelliteType.Galileo);
                findType.Add(SatelliteType.Beidou);
            }
            else
            {
                // スカイプロット用のソート
                findType.Add(SatelliteType.Beidou);
                findType.Add(SatelliteType.Galileo);
                findType.Add(SatelliteType.Qzss);
                findType.Add(SatelliteType.Glonass);
                findType.Add(SatelliteType.Gps);
            }

            // 種別で検索、並び替えを行う
            foreach (SatelliteType st in findType)
            {
                List<ISatellite> sats = FindAllAndSort(satelliteInfo, st);
                // FindAllAndSort returns null only when satelliteInfo is null; a constellation
                // with no satellites adds an empty range.
                if (sats != null)
                {
                    sorted.AddRange(sats);
                }
            }

            return sorted;
        }

        /// <summary>
        /// 衛星情報の検索と並び替え
        /// </summary>
        /// <param name="satelliteInfo">衛星情報</param>
        /// <param name="satelliteType">衛星種別</param>
        /// <returns>衛星情報リスト、衛星情報が取得できない場合は、nullを返す。</returns>
        private static List<ISatellite> FindAllAndSort(SatelliteInfo satelliteInfo, SatelliteType satelliteType)
        {
            if (satelliteInfo != null)
            {
                // Sattelites must be non-null here; both callers check it before sorting.
                List<ISatellite> list = satelliteInfo.Sattelites.FindAll(input => input.SatelliteType == satelliteType);
                if (list != null)
                {
                    // Orders each constellation by ascending Number, e.g. 12, 3, 25 becomes 3, 12,
                    // 25; List.Sort is not stable, so entries with equal numbers may swap.
                    list.Sort((first, second) => first.Number - second.Number);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// リストにテキストの追加。
        /// </summary>
        /// <param name="info">衛星情報</param>
        /// <param name="list">リスト</param>
        /// <returns>true:追加成功</returns>
        private static bool AddList(ISatellite info, ref List<BaseViewObject> list)
        {
            if (ListTool.AddList(GetTextMain(info), GetTextData(info), ref list))
            {
                // The 3:5 weighting applies only to the row just added, and only when
                // ListTool.AddList succeeded.
                list[list.Count - 1].TextMainWeight = 3;
                list[list.Count - 1].TextDataWeight = 5;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 衛星番号の取得
        /// </summary>
        /// <param name="satellite">衛星情報</param>
        /// <returns>衛星番号</returns>
        public static string GetSatelliteNo(ISatellite satellite)
        {
            string resultStr = string.Empty;

            if (satellite == null)
            {
                return resultStr;
            }

            // Only QZSS numbers are remapped: 193 to 196 become 1 to 4, 199 becomes 7, and any
            // other QZSS number, such as 197, is shown unchanged.
            if (satellite.SatelliteType == SatelliteType.Qzss)
            {
                switch (satellite.Number)
                {
                    case 193: // Q193
                        resultStr = "1";
                        break;
                    case 194: // Q194
                        resultStr = "2";
                        break;
                    case 199: // Q199
                        resultStr = "7";
                        break;
                    case 195: // Q195
                        resultStr = "3";
                        break;
                    case 196: // Q196
                        resultStr = "4";
                        break;
                    default:
                        resultStr = satellite.Number.ToString();
                        break;
                }
            }
            else
            {
                // Other constellations show the receiver's number unchanged.
                resultStr = satellite.Number.ToString();
            }

            return resultStr;
        }

        /// <summary>
        /// 衛星種別 + 衛星番号の文字列
        /// </summary>
        /// <param name="sattelite">衛星情報</param>
        /// <returns>衛星番号</returns>
        private static string GetTextMain(ISatellite sattelite)
        {
            if (sattelite != null)
            {
                string satelliteNo = GetSatelliteNo(sattelite);
                // The type's enum name is followed by the display number, e.g. a QZSS satellite
                // numbered 194 gives "Qzss 2".
                return string.Format("{0} {1}", sattelite.SatelliteType, satelliteNo);
            }

            return string.Empty;
        }

        /// <summary>
        /// 衛星情報文字列。
        /// </summary>
        /// <param name="sattelite">衛星情報</param>
        /// <returns>衛星番号</returns>
        private static string GetTextData(ISatellite sattelite)
        {
            if (sattelite != null)
            {
                // The fixed header names L1, L2, L2C and L5 signal columns and a last column
                // marking whether the satellite is used; the values follow on a second line after
                // CRLF.
                string isUsing = sattelite.Used ? "使用" : " --";
                return string.Format("L1     L2     L2C    L5    測位\r\n{0}     {1}     {2}       {3}     {4}", ToStringSNR(sattelite.SNR1), ToStringSNR(sattelite.SNR2), ToStringSNR(sattelite.SNR2C), ToStringSNR(sattelite.SNR5), isUsing);
            }

            return string.Empty;
        }

        /// <summary>
        /// 電波強度文字列。
        /// </summary>
        /// <param name="snr">電波強度</param>
        /// <returns>電波強度文字列</returns>
        private static string ToStringSNR(double snr)
        {
            // SNR is truncated toward zero before formatting, so 45.6 shows "45", 7.9 shows "07",
            // and any value truncating to 0, such as 0.9, shows "--".
            int intSNR = (int)snr;

            if (intSNR == 0.0)
            {
                return "--";
            }

            return string.Format("{0:00}", intSNR);
        }

        /// <summary>
        /// 度表示。
        /// </summary>
        /// <param name="input">入力値</param>
        /// <returns>度表示</returns>
        private static string GetDeg(Angle input)
        {
            string degrees;
            string minutes = string.Empty;
            string seconds = string.Empty;
            string proportionalsecond = string.Empty;
            // Only the degrees part of the conversion is used; minutes, seconds and fractional
            // seconds are discarded.
            AppResources.ToStringDMSViewNoUnit(input, out degrees, out minutes, out seconds, out proportionalsecond);

            return string.Format("{0}°", degrees);
        }
    }

    /// <summary>
    /// 機器のGNSS情報を管理。
    /// </summary>
    public class HardwareControlSkyPlotMapView : BaseHardwareControlSkyPlotView
    {
        /// <summary>
        /// スカイプロットデータ
        /// </summary>
        public class SkyplotData
        {
            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="satellite">衛星情報</param>
            public SkyplotData(ISatellite satellite)
            {
                // Radius 0 makes GetPoint return (0,0) until the caller sets a positive radius and
                // an origin with SetOffset.
                SetOffset(0, 0, 0);

                this.Satellite = satellite;
                // A null satellite keeps Drawable null; so does any type without a case below,
                // such as Sbas.
                if (satellite == null)
                {
                    return;
                }

                switch (satellite.SatelliteType)
                {
                    case SatelliteType.Beidou:
                        this.Drawable = AppResources.GetImage(DrawableType.icon_skyplot5_Large);
                        break;
                    case SatelliteType.Galileo:
                        this.Drawable = AppResources.GetImage(DrawableType.icon_skyplot4_Large);
                        break;

                    case SatelliteType.Qzss:
                        this.Drawable = AppResources.GetImage(DrawableType.icon_skyplot3_Large);
                        break;
                    case SatelliteType.Glonass:
                        this.Drawable = AppResources.GetImage(DrawableType.icon_skyplot2_Large);
                        break;

                    case SatelliteType.Gps:
                        this.Drawable = AppResources.GetImage(DrawableType.icon_skyplot1_Large);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// 天空図の半径
            /// </summary>
            private int PlotRadius { get; set; }

            /// <summary>
            /// X/Y座標のオフセット
            /// </summary>
            private Point Offset { get; set; }

            /// <summary>
            /// オフセットを設定する。
            /// </summary>
            /// <param name="plotRadius">Skyplot画面の半径</param>
            /// <param name="offsetX">Skyplot画面のLeft値</param>
            /// <param name="offsetY">Skyplot画面のTop値</param>
            public void SetOffset(int plotRadius, int offsetX, int offsetY)
            {
                this.PlotRadius = plotRadius;
                this.Offset = new Point(offsetX, offsetY);
            }

            /// <summary>
            /// 衛星の位置を取得する。
            /// </summary>
            /// <returns>天空図上の座標</returns>
            public Point GetPoint()
            {
                // Position is computed from the satellite on each call, so it reflects the
                // satellite's current azimuth and elevation.
                if ((this.PlotRadius > 0) && (this.Satellite != null))
                {
                    double x;
                    double y;
                    PosXy(this.PlotRadius, this.Satellite.Azimuth, this.Satellite.Elevation, out x, out y);
                    // PosXy returns y positive toward north while screen y grows downward;
                    // negating puts north upward, e.g. y 66.7 becomes -66 after the int cast.
                    y = (-1) * y; // 位置を調整する。　y値は＋を上側にする。
                    // A satellite at the zenith lands exactly on Offset and one on the horizon
                    // lies PlotRadius from it, so Offset acts as the plot's centre; the int casts
                    // truncate toward zero.
                    return new Point((int)x + this.Offset.X, (int)y + this.Offset.Y);
                }
                else
                {
                    return new Point(0, 0);
                }
            }

            /// <summary>
            /// 座標への変換処理
            /// </summary>
            /// <param name="radius">Skyplot画面の半径</param>
            /// <param name="azimuth">衛星の軌道の方位角</param>
            /// <param name="elevation">衛星の軌道の水平仰角</param>
            /// <param name="x">天空図上の座標(X)</param>
            /// <param name="y">天空図上の座標(Y)</param>
            private static void PosXy(int radius, double azimuth, double elevation, out double x, out double y)
            {
                double R = radius;
                // Azimuth and elevation arrive in radians and are turned into degrees; subtracting
                // 90 from azimuth lets the cosine and sine below put azimuth 0 on the +y axis.
                double el = ((elevation * 180) / System.Math.PI); // ラジアンを度の値に変更
                double az = ((azimuth * 180) / System.Math.PI) - 90; // ラジアンを度の値に変更+ 北向きにする
                // Distance from centre falls linearly with elevation: with radius 100, 0 degrees
                // gives 100 (rim), 30 degrees about 66.7, 90 degrees 0 (centre).
                double r = R - (R * (el / 90.0)); // 天空図上の位置を確定（原点からセントラルまでカウント）

                // 天空図上の位置を確定
                x = r * (Math.Cos((-az * Math.PI) / 180)); // 天空図上の位置を確定
                // Tracing: azimuth 0 gives az -90, so x = r·cos 90° = 0 and y = r, straight up;
                // azimuth 90 degrees gives az 0, so x = r and y = 0, to the right.
                y = r * (Math.Sin((-az * Math.PI) / 180)); // 天空図上の位置を確定
            }

            /// <summary>
            /// 衛星絵図
            /// </summary>
            public System.Windows.Media.Imaging.BitmapFrame Drawable { get; set; }

            /// <summary>
            /// 衛星データ。
            /// </summary>
            public ISatellite Satellite { get; private set; }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="gnssControl">GNSS</param>
        public HardwareControlSkyPlotMapView(GNSSControl gnssControl)
            : base(gnssControl)
        {
            // Starts empty; entries appear only after the first OnSatellitesUpdate.
            this.SkyPlotDatas = new List<SkyplotData>();
        }

        /// <summary>
        /// 初期化。
        /// </summary>
        public override void OnInitialzeView()
        {
        }

        /// <summary>
        /// 衛星情報の受け取り。
        /// </summary>
        /// <param name="satelliteInfo">衛星情報</param>
        public override void OnSatellitesUpdate(SatelliteInfo satelliteInfo)
        {
            try
            {
                // Checks run before Clear, so missing data keeps the previous plot entries.
                if (satelliteInfo != null && satelliteInfo.Sattelites != null && this.SkyPlotDatas != null)
                {
                    // リスト初期化
                    this.SkyPlotDatas.Clear();

                    // 衛星の種別でソート
                    List<ISatellite> sorted = HardwareControlSkyPlotListView.SortSatelliteInfo(satelliteInfo, false);
                    // No elevation mask is applied here, unlike the list view; SBAS is still
                    // absent because the sort leaves it out, and entries run BeiDou first and GPS
                    // last.
                    foreach (ISatellite satellite in sorted)
                    {
                        // Each new SkyplotData starts with radius 0, so the caller must call
                        // SetOffset on the rebuilt entries before GetPoint yields real positions.
                        var skyplot = new SkyplotData(satellite);
                        this.SkyPlotDatas.Add(skyplot);
                    }
                }
            }
            catch (Exception ex)
            {
                // メッセージの表示
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 天空図の要素一覧
        /// </summary>
        public List<SkyplotData> SkyPlotDatas { get; private set; }
    }
}
