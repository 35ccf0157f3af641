/*
 * Provides the shared total-station measurement screen logic that concrete measurement views build
 * on. The constructor stores the controller and target settings, and Initialize prepares the
 * display items, the station and the temperature and pressure values. The measure button runs
 * OnButtonMsrClick, then OnMeasureStartDist (servo off, optional delay, laser pointer off), then
 * MeasureStartDist, which configures the instrument. Device events arrive in OnEdmDataReceived,
 * which fills TSRawData and TSRawDataMeasured through SetupTSRawData and SetupTSRawDataOther, then
 * redraws through CreateViewString and SetDataString. Stopping runs through
 * SetMeasureStoppedModule, SetMeasureStopped and SetMeasureStoppedMain to OnMeasureCompleted,
 * while SetServoModeModule restores servo and laser. Pre-measure tracking, turn-to requests and
 * the normal measurement share the flags IsPreMeasureing, MeasureOK and m_MsrAbortFlag, so the
 * order of these calls decides which results are kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Vision.Focus;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測定TS画面のベースクラス
    /// </summary>
    public abstract class BaseMeasureTSView : BaseMeasureView
    {
        #region フィールド
        /// <summary>
        /// Capacity of SoundMeasuredSem; the semaphore is created with both of its two slots free.
        /// </summary>
        private static readonly int _soundMeasuredMaxCnt = 2;
        /// <summary>
        /// Raised by SetDataString once for each display page, after that page's labels are filled,
        /// with this view as the sender and empty arguments.
        /// </summary>
        public EventHandler DispDataChanged;
        //TSで測定可能でない状態で測定開始した場合、測定をやめるフラグ
        private bool m_MsrAbortFlag;
        private SemaphoreSlim SoundMeasuredSem { get; set; } = new SemaphoreSlim(_soundMeasuredMaxCnt, _soundMeasuredMaxCnt);
        /// <summary>
        /// Records whether the green laser pointer was ON when SetLaserPointerStateAsync(false)
        /// ran, so the later call with true restores it only if it had been on; the restore path
        /// sets it back to false.
        /// </summary>
        private bool _LaserPointerBackup;
        /// <summary>
        /// Auto-focus settings, loaded in OnInitialzeView; TurnTo checks their StakeoutAF value
        /// before driving the focus to the target distance after a coordinate turn.
        /// </summary>
        private AutoFocusPrmIO AutoFocusPrm { get; set; } = new AutoFocusPrmIO();
        /// <summary>
        /// Servo state saved by SetServoMode(false) and written back by SetServoMode(true); it
        /// holds a meaningful value only after an OFF call has stored it.
        /// </summary>
        private bool _ServoMode;
        /// <summary>
        /// 測定器での平均回数で返ってきたかどうか
        /// </summary>
        private bool m_IsMsrDistEventTypeGetAveDist;
        /// <summary>
        /// Raised while a measure sound and its following delay are running, so SoundMeasureModule
        /// skips overlapping sounds when readings arrive in quick succession.
        /// </summary>
        private bool _SouundingFlag = false;
        #endregion

        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲットセッテイングデータ</param>
        public BaseMeasureTSView(DataCenter dataCenter, TSControl tsControl,
            TargetSetData targetSet) : base(dataCenter)
        {
            // Both values must be stored before Initialize runs, because Initialize reads
            // TargetSetData for the target-height and prism-constant display items.
            this.TSControl = tsControl;
            this.TargetSetData = targetSet;

            // Many later methods check TSControl for null, but Initialize itself does not use the
            // controller, so construction works without one.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {

            // The target-height display item takes its image and starting value from the total
            // target height in the settings; OnMsrSettingsChanged refreshes the value later.
            this.HeightTarget = new ViewDistance();
            this.HeightTarget.Image = AppResources.GetImage(DrawableType.Measure_HeightTarget);
            this.HeightTarget.Item = this.TargetSetData.HeightTargetTotal;

            // The prism-constant display item is built the same way from TargetSetData.PrismConst.
            this.PrismConst = new ViewDistance();
            this.PrismConst.Image = AppResources.GetImage(DrawableType.Measure_PrismPrm);
            this.PrismConst.Item = this.TargetSetData.PrismConst;

            // TSRawData is the working record that angle changes and distance events update;
            // TSRawDataMeasured receives the same distance data and is the record passed to
            // OnMeasureCompleted.
            this.TSRawData = new TSRawData();
            this.TSRawDataMeasured = new TSRawData();
            // Uses the data center's current station; a station that is not set up gets a dummy
            // instrument at the origin first.
            this.Station = InitalStationSetup(this.DataCenter);
            // The pre-measure flag starts raised, but IsPreMeasureing also needs TrackingMode to
            // be PreMeasure before it reads true.
            this.m_isPreMeasureing = true;
            // The angle-update preference that AngleUpdate writes is read back here, so the
            // setting persists across screens.
            BaseMeasurePrmIO baseMeasureIo = new BaseMeasurePrmIO();
            baseMeasureIo.Read();
            this.AngleUpdateEnabled = baseMeasureIo.AngleUpdateEnabled;
            Temperature temperature;
            Pressure pressure;
            // Temperature and pressure are read once here and are then stamped onto each raw
            // record by SetupTSRawDataAngle and SetupTSRawDataOther.
            BaseMeasure.ReadTempPressPrm(out temperature, out pressure);
            this.Temperature = temperature;
            this.Pressure = pressure;

        }

        /// <summary>
        /// インスタンス作ったときの、standポイントを0　0　0にする
        /// </summary>
        /// <returns></returns>
        private static Station InitalStationSetup(DataCenter dataCenter)
        {
            // Only a station whose setup is not done is changed: it gets the instrument coordinate
            // (0, 0, 0) and is marked as a dummy. A station that is set up is returned untouched.
            Station station = dataCenter.CurrentStation;
            if (!station.SetupDone)
            {
                station.SetInstrumentCoordinate(
                    new Coordinate(0.0, 0.0, 0.0));
                station.SetInstrumentDummy();
            }
            return station;
        }

        /// <summary>
        /// Held privately and assigned only in Initialize.
        /// </summary>
        private Temperature Temperature { get; set; }
        private Pressure Pressure { get; set; }
        
        #endregion

        #region プロパティ
        /// <summary>
        /// 既知点の高さを測定立てるプロパティ
        /// </summary>
        public ViewDistance HeightTarget { get; protected set; }

        /// <summary>
        /// Prism-constant display item, seeded from TargetSetData.PrismConst and updated by
        /// OnMsrSettingsChanged.
        /// </summary>
        public ViewDistance PrismConst { get; protected set; }

        /// <summary>
        /// TS
        /// </summary>
        public TSControl TSControl { get; set; }

        /// <summary>
        /// TS測定値＞水平距離。
        /// </summary>
        public TSRawData TSRawData { get; set; }

        /// <summary>
        /// TS測定値
        /// </summary>
        public TSRawData TSRawDataMeasured { get; set; }

        /// <summary>
        /// Local fallback for crosshair data, used in data-recorder mode, when there is no
        /// controller, or when the sensor has no slope distance.
        /// </summary>
        private TSRawData _TSRawDataCrosshair = new TSRawData();
        /// <summary>
        /// クロスヘア合わせたときのデータ
        /// </summary>
        public TSRawData TSRawDataCrosshair
        {
            get
            {
                // With no controller, or in data-recorder mode, the local copy is the only source.
                if (this.TSControl == null || TSControl.IsDataRecorderMode)
                {
                    return _TSRawDataCrosshair;
                }
                // Sensor data is preferred only while it carries a slope distance; otherwise the
                // last value stored locally is returned.
                if (this.TSControl.SensorData.TSRawDataCrosshair.SlopeDistance.HasValue)
                {
                    return this.TSControl.SensorData.TSRawDataCrosshair;
                }
                return _TSRawDataCrosshair;
            }
            set
            {
                // The local field keeps its own instance and takes the assigned data through Copy,
                // so later changes to the assigned object do not replace it.
                _TSRawDataCrosshair.Copy(value);
                // Outside data-recorder mode the sensor's crosshair record is emptied, so the
                // getter falls back to this local value until the sensor reports a new slope
                // distance.
                if (!TSControl.IsDataRecorderMode)
                {
                    this.TSControl.SensorData.TSRawDataCrosshair.Empty();
                }
            }
        }

        /// <summary>
        /// 測地情報（TS計測に必要な情報）
        /// </summary>
        public Station Station { get; set; }

        /// <summary>
        /// ターゲット構成データ
        /// </summary>
        public TargetSetData TargetSetData { get; set; }

        /// <summary>
        /// 角度描画更新が有効か
        /// </summary>
        public bool AngleUpdateEnabled { get; set; }

        /// <summary>
        /// 測定中かどうか
        /// </summary>
        public bool IsMeasuring { get; private set; }

        /// <summary>
        /// OptionMenu用のデータ一覧
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // The display-item entry always comes first; the other entries depend on
                // data-recorder mode.
                var result = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.MeasureMenuItem_DisplayItem, OptionMenuItem.DiplayItem, ref result);
                // In data-recorder mode the angle-update entry follows the controller's current
                // AngleUpdateEnabled: it offers stop when updating is on and start when it is off.
                if (TSControl.IsDataRecorderMode)
                {
                    if(TSControl != null)
                    {
                        if(TSControl.AngleUpdateEnabled)
                        {
                            SelectItemData.AddMenuItem(Resources.MeasureMenuItem_StopAngleUpdate, OptionMenuItem.AngleUpdate, ref result);
                        }
                        else
                        {
                            SelectItemData.AddMenuItem(Resources.MeasureMenuItem_StartAngleUpdate, OptionMenuItem.AngleUpdate, ref result);
                        }
                    }
                }
                else
                {
                    // Outside data-recorder mode the pre-measure entry appears only when
                    // CanPreMeasuring allows it, which needs a prism target, distance measuring
                    // off and pre-measure enabled.
                    if (CanPreMeasuring())
                    {
                        SelectItemData.AddMenuItem(Resources.MeasureMenuItem_StartPreMeasure, OptionMenuItem.PreMeasure, ref result);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// OptionMenuの項目
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// Hz0セット
            /// </summary>
            HA0Set,
            /// <summary>
            /// プレ測定
            /// </summary>
            PreMeasure,
            /// <summary>
            /// 設定
            /// </summary>
            Setting,
            /// <summary>
            /// MesSetting is another name for Setting, not a separate value.
            /// </summary>
            MesSetting = Setting,
            /// <summary>
            /// オフセット
            /// </summary>
            Offset,
            /// <summary>
            /// シリアル
            /// </summary>
            Serial,
            /// <summary>
            /// 画面項目設定
            /// </summary>
            DiplayItem,
            /// <summary>
            /// 角度描画更新
            /// </summary>
            AngleUpdate,
            /// <summary>
            /// 座標入力
            /// </summary>
            CoordinateNo,
            /// <summary>
            /// 方向指示
            /// </summary>
            TurnTo,
            /// <summary>
            /// None and Twist0 have no explicit initializer, so they take the values that follow
            /// TurnTo.
            /// </summary>
            None,
            Twist0,
            /// <summary>
            /// HeightSet and SurveySurfaceCommonSetting equal DiplayItem, and Reset and
            /// SurveySurfaceInitialSetting equal PreMeasure. Equal enum values compare equal and
            /// cannot appear as separate cases in one switch.
            /// </summary>
            HeightSet = DiplayItem,
            LocalStationSetup = Serial,
            Reset = PreMeasure,
            SetHermitAngle0 = HA0Set,
            SurveySurfaceCommonSetting = DiplayItem,
            SurveySurfaceInitialSetting = PreMeasure,
            RecordStation = Offset,
        }
        #endregion

        #region 抽象メソッド

        /// <summary>
        /// 2次元or3次元
        /// </summary>
        public abstract Dimention Dimention { get; }


        /// <summary>
        /// 画面データの作成
        /// </summary>
        /// <param name="tsRawData">TS座標</param>
        protected virtual void CreateViewString(TSRawData tsRawData)
        {
            //ズレ防止用
            Station station = new Station(this.DataCenter.CurrentStation);
            // GetTSRawAndStation fills these fresh objects, and subclasses can override it to
            // supply computed values instead of plain copies.
            TSRawData tsRaw = new TSRawData();
            this.GetTSRawAndStation(tsRawData, ref tsRaw, ref station);

            // Only the raw, distance, slope and coordinate page kinds receive data; pages of any
            // other kind keep their contents.
            foreach (var item in this.ListDspData)
            {
                switch (item.MeasurePageIndex)
                {
                    case MeasureDataTool.MeasurePageIndexType.PageRawData:
                    case MeasureDataTool.MeasurePageIndexType.PageDistance:
                    case MeasureDataTool.MeasurePageIndexType.PageSlope:
                    case MeasureDataTool.MeasurePageIndexType.PageCoordinate:
                        // Each page receives the snapshot raw data, the snapshot station and the
                        // snapshot's horizontal distance.
                        item.SetMsrData(tsRaw, station,
                            tsRaw.HorizontalDistance);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// TSRaw、Staionをセットする
        /// </summary>
        /// <param name="tsRawData">TS座標</param>
        /// <param name="outTSRaw">計算されたTSRaw</param>
        /// <param name="outStation">計算された測地情報</param>
        protected virtual void GetTSRawAndStation(TSRawData tsRawData, ref TSRawData outTSRaw, ref Station outStation)
        {
            // A null input or a null Station leaves the matching output as it was passed in; in
            // CreateViewString that is a new empty TSRawData or a copy of the current station.
            if (tsRawData != null)
            {
                outTSRaw.Copy(tsRawData);
            }
            if (this.Station != null)
            {
                outStation.Copy(this.Station);
            }
        }


        /// <summary>
        /// 測定時に鳴らす音
        /// </summary>
        protected virtual void SoundMeasure()
        {
            // No sound plays while IsPreMeasureing reads true.
            if(!this.IsPreMeasureing)
            {
                Sound.Play(Sound.CommonSound.Measure);
            }            
        }
        #endregion

        #region プレ測定
        /// <summary>
        /// プレ測定中？
        /// </summary>
        public bool IsPreMeasureing
        {
            get
            {
                // Reads true only when the stored flag is set and TrackingMode is PreMeasure. The
                // setter stores the flag alone, so setting true under another tracking mode still
                // reads false.
                return (m_isPreMeasureing && this.TrackingMode == TrackingType.PreMeasure);
            }
            set
            {
                m_isPreMeasureing = value;
            }
        }
        private bool m_isPreMeasureing;
        /// <summary>
        /// プレ測定停止中？
        /// </summary>
        public bool IsPreMeasureStopping { get; set; }  
        /// <summary>
        /// 測定結果が返ってきた？
        /// </summary>
        private bool IsNormalMeasureReceived { get; set; }
        /// <summary>
        /// プレ測定ボタンを有効にするか
        /// </summary>
        protected bool PreMeasureEnabled
        {
            get
            {
                // Same pattern as IsPreMeasureing: the stored value counts only while TrackingMode
                // is PreMeasure.
                return (this.TrackingMode == TrackingType.PreMeasure) && m_PreMeasureEnabled;
            }
            set
            {
                m_PreMeasureEnabled = value;
            }
        }
        /// <summary>
        /// Enabled by default, so only TrackingMode limits pre-measure until something sets this
        /// false.
        /// </summary>
        private bool m_PreMeasureEnabled = true;
        /// <summary>
        /// トラッキングボタンを有効にするがどうか
        /// </summary>
        protected bool TrackingEnabled
        {
            get
            {
                // The getter returns false whatever value was stored, so MeasureStartDist applies
                // the requested average count.
                return false;
            }
            set
            {
                m_TrackingEnabled = value;
            }
        }
        private bool m_TrackingEnabled = true;
        /// <summary>
        /// Decides whether pre-measure applies; IsPreMeasureing, PreMeasureEnabled and therefore
        /// CanPreMeasuring and GetTextColor all test it.
        /// </summary>
        public TrackingType TrackingMode { get; set; }
        #endregion        
        #region メソッド

        /// <summary>
        /// 画面の初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            try
            {
                // Base initialization runs first and the auto-focus settings are loaded after it.
                // Any exception is shown to the user instead of being thrown.
                base.OnInitialzeView();
                this.AutoFocusPrm.Read();
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
            }
        }

        /// <summary>
        /// データの状態初期化
        /// </summary>
        /// <param name="mode">データビューの更新をするのか</param>
        public override void ClearMsrData(bool mode)
        {
            // Resets MeasureOK and empties both raw records and every page's value and info lists.
            this.MeasureOK = false;
            this.TSRawData.Empty();
            this.TSRawDataMeasured.Empty();
            for (int xIndex = 0; xIndex < this.ListDspData.Count; xIndex++)
            {
                this.ListDspData[xIndex].ListMsrDataEmpty();
                this.ListDspData[xIndex].ListInfoEmpty();
            }
            // mode controls only whether the page labels are redrawn now; the icon and angle
            // refresh below run in both cases.
            if (mode)
            {
                this.SetDataString();
            }
            this.ChangeIconSD();
            // OnAngleChanged writes the instrument's current angles back into the emptied
            // TSRawData and redraws, so a cleared screen still shows live angles.
            this.OnAngleChanged();
        }

        /// <summary>
        /// 画面更新
        /// </summary>
        protected override void SetDataString()
        {
            // The text colour is chosen once for all pages: blue for pre-measure values that have
            // a distance, black otherwise.
            Color textColor = this.GetTextColor();
            for (int xPageIndex = 0; xPageIndex < this.ListDspData.Count; xPageIndex++)
            {
                // Each pass adds one page object while the data list is longer than the page list,
                // so the page list grows to match ListDspData before it is indexed.
                if (this.ListDspData.Count > this.MeasurePageList.Count)
                {
                    BaseMeasurePage list = new BaseMeasurePage();
                    this.MeasurePageList.Add(list);
                }
                SetLabelVisible(this.MeasurePageList[xPageIndex], 
                    this.ListDspData[xPageIndex]);
                // Only as many slots as ListMsrF1Data has are written. ListInfo and the page's
                // DataList are read at the same positions, so they need at least that many
                // entries.
                for (int xPos = 0; xPos < this.ListDspData[xPageIndex].ListMsrF1Data.Count; xPos++)
                {
                    this.MeasurePageList[xPageIndex].DataList[xPos].TextData =
                        this.ListDspData[xPageIndex].ListMsrF1Data[xPos];
                    this.MeasurePageList[xPageIndex].DataList[xPos].TextInfo =
                        this.ListDspData[xPageIndex].ListInfo[xPos];
                    this.MeasurePageList[xPageIndex].DataList[xPos].TextColor = textColor;
                }
                // The event fires inside the page loop, once per page, and not once per redraw.
                if (DispDataChanged != null)
                {
                    DispDataChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// データのタイトル作成
        /// </summary>
        protected override void OnInitMsrTitles()
        {
            // Titles are cleared and then registered in a fixed order; the None entry with an
            // empty title closes the list.
            MeasureTitleTool.ClearMsr();
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.HA, Resources.Items_HA);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.AZ, Resources.Items_AZ);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.HAAve, Resources.Items_Ave);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.VA, Resources.Items_VA);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.HL, Resources.Items_HL);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.HD, Resources.Items_HD);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.SD, Resources.Items_SD);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.VD, Resources.Items_VD);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.VP, Resources.Items_VP);
            MeasureTitleTool.AddMsr(MeasureDataTool.MeasureViewItemsType.None, string.Empty);
        }

        /// <summary>
        /// データのアイテム初期化
        /// </summary>
        internal override void OnInitViewItems()
        {
            // Pages are rebuilt from scratch. Up to four can be added, each only if its stored
            // settings mark it visible.
            this.ListDspData.Clear();
            MeasureDataTool mdt = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            // Settings indices 0, 1 and 2 map to the raw, distance and slope pages in that order.
            OnReadViewItems(0, BaseMeasureItemPrmIO.ModeType.Normal, ref mdt);
            if (mdt.Visible)
            {
                mdt.SetDefaultTitleString();
                mdt.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageRawData;
                mdt.PageTitle = Properties.Resources.MsrPageTitle_Raw;
                this.ListDspData.Add(mdt);
            }
            MeasureDataTool mdt2 = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            OnReadViewItems(1, BaseMeasureItemPrmIO.ModeType.Normal, ref mdt2);
            if (mdt2.Visible)
            {
                mdt2.SetDefaultTitleString();
                mdt2.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageDistance;
                mdt2.PageTitle = Properties.Resources.MsrPageTitle_Distance;
                this.ListDspData.Add(mdt2);
            }
            MeasureDataTool mdt3 = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            OnReadViewItems(2, BaseMeasureItemPrmIO.ModeType.Normal, ref mdt3);
            if (mdt3.Visible)
            {
                mdt3.SetDefaultTitleString();
                mdt3.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageSlope;
                mdt3.PageTitle = Properties.Resources.MsrPageTitle_Slope;
                this.ListDspData.Add(mdt3);
            }
            // The coordinate page exists only once the current station is set up, and its three
            // items are forced to X, Y and Z whatever the settings file holds.
            if (this.DataCenter.CurrentStation.SetupDone)
            {
                MeasureDataTool mdt4 = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
                OnReadViewItems(3, BaseMeasureItemPrmIO.ModeType.Normal, ref mdt4);
                if (mdt4.Visible)
                {
                    mdt4.MeasureViewItem[0] = MeasureDataTool.MeasureViewItemsType.X;
                    mdt4.MeasureViewItem[1] = MeasureDataTool.MeasureViewItemsType.Y;
                    mdt4.MeasureViewItem[2] = MeasureDataTool.MeasureViewItemsType.Z;
                    mdt4.SetDefaultTitleString();
                    mdt4.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageCoordinate;
                    mdt4.PageTitle = Properties.Resources.MsrPageTitle_Coord;
                    this.ListDspData.Add(mdt4);
                }
            }
        }

        /// <summary>
        /// 結果を表示するデータを設定ファイルから読み込む
        /// </summary>
        /// <param name="index">ページのインデックス</param>
        /// <param name="typeVisible">表示するか</param>
        /// <param name="output">データツール</param>
        protected override void OnReadViewItems(int index, BaseMeasureItemPrmIO.ModeType typeVisible,
            ref MeasureDataTool output)
        {
            // If no stored settings are found, the tool keeps its constructor defaults for items
            // and visibility.
            var prm = new MeasureItemPrmIO().ReadPrm(index, typeVisible);
            if (prm != null)
            {
                // Exactly the first three items are copied, so ListItem must hold at least three
                // entries.
                output.MeasureViewItem[0] = prm.ListItem[0];
                output.MeasureViewItem[1] = prm.ListItem[1];
                output.MeasureViewItem[2] = prm.ListItem[2];
                output.Visible = prm.Visible;
            }
        }

        /// <summary>
        /// Okボタンクリック
        /// </summary>
        /// <param name="sender">呼び出し元</param>
        /// <param name="e">イベントのパラメータ</param>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                //測定器での平均回数が0回のときは測定終了時にTSRawDataをセットする
                if (DebugPrmIO.CommWay == CommWay.Same)
                {
                    // When the instrument averages zero times, the running continuous measurement
                    // is finished here, before the OK values are stamped.
                    SetDataWhenAverage0();
                }

                // Without a finished measurement the records still get the current angles and
                // atmospheric data. In pre-measure the slope distance is cleared first, so a
                // tracking distance is not saved.
                if (!this.MeasureOK)
                {
                    if (this.IsPreMeasureing)
                    {
                        this.TSRawData.SetSlopeDistance(Distance.DataEmpty);
                        this.TSRawDataMeasured.SetSlopeDistance(Distance.DataEmpty);
                    }
                    SetupTSRawDataAngle(this.TSRawData);
                    SetupTSRawDataAngle(this.TSRawDataMeasured);
                }
                // Target height and point name are applied last on both records, so they match the
                // current settings whether or not a measurement finished.
                this.TSRawData.SetTargetHeight(this.TargetSetData.HeightTargetTotal);
                this.TSRawData.PointName = this.PointName.Item;
                this.TSRawDataMeasured.SetTargetHeight(this.TargetSetData.HeightTargetTotal);
                this.TSRawDataMeasured.PointName = this.PointName.Item;
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
                return;
            }
        }

        /// <summary>
        /// 測定器での平均回数が0のときのデータセット処理
        /// </summary>
        protected void SetDataWhenAverage0()
        {
            // Applies only while distance measuring is ON with average count 0 outside
            // pre-measure. For example, count 0 with measuring ON sets MeasureOK, captures the
            // last distance, updates the icon, stops measuring and runs the stop handling.
            if (this.TSControl != null && 
                (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON && 
                     this.TSControl.AverageCount == 0 && 
                     !IsPreMeasureing))
            {
                MeasureOK = true;
                SetupTSRawData();
                ChangeIconSD();
                TSControl.MeasureStopDist();
                // SetMeasureStopped then either runs completion handling, when a normal reading
                // was received, or ends pre-measure.
                SetMeasureStopped();
            }
        }

        /// <summary>
        /// 角度データのセットを行う
        /// </summary>
        private void SetupTSRawDataAngle(TSRawData tsRawData)
        {
            // Angles come from the instrument only when a controller exists; the temperature,
            // pressure, prism constant, PPM and UTC timestamp are set in any case.
            if (this.TSControl != null)
            {
                tsRawData.SetAngle(this.TSControl.MeasureAngleData.HA, this.TSControl.MeasureAngleData.VA);
            }
            tsRawData.SetTemperature(this.Temperature);
            tsRawData.SetPressure(this.Pressure);
            tsRawData.SetPrismConst(this.TargetSetData.PrismConst);
            BaseMeasure.SetPPM(this.TSControl, ref tsRawData);
            tsRawData.SetTimeStamp(DateTime.UtcNow);
        }

        /// <summary>
        /// 測定するボタンを押した時の処理
        /// </summary>
        /// <param name="sender">呼び出し元</param>
        /// <param name="e">イベントのパラメータ</param>
        public override bool OnButtonMsrClick(object sender, EventArgs e)
        {
            try
            {
                // false means nothing was started or stopped. true is returned after a stop, or
                // after a start outside data-recorder mode.
                if (this.TSControl == null)
                {
                    return false;
                }
                // Measuring is refused with a fail sound while auto-focus is running.
                if (this.TSControl.AutoFocusing == true)
                {
                    Sound.Play(Sound.CommonSound.Fail);
                    return false;
                }
                if (!CheckMeasureAndChangeTargetInfo())
                {
                    return false;
                }

                // Any running pre-measure is ended first, so the check below decides whether a
                // normal measurement is running.
                this.PreMeasureEnd();                
                // The button toggles. If distance measuring is already ON it is stopped and the
                // stop is flagged as an abort, so SetMeasureStoppedMain does not report
                // completion.
                if (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
                {

                    this.m_MsrAbortFlag = true;
                    TSControl.MeasureStopDist();
                    // With averaging active the partial values are cleared; with count 0 they are
                    // left on screen.
                    if (this.TSControl.AverageCount != 0)
                    {
                        this.ClearMsrData(true);
                    }
                }
                else
                {
                    // Starting clears the abort flag and the old values, then refuses to start if
                    // the tilt is over range.
                    this.m_MsrAbortFlag = false;
                    this.ClearMsrData(true);
                    if (!CheckTiltOver())
                    {
                        return false;
                    }
                    // OnMeasureStartDist is async void, so distance measuring begins after its
                    // awaits finish, which can be after this method has returned.
                    this.OnMeasureStartDist(this.TargetSetData, this.TargetSetData.AverageCount);
                    // In data-recorder mode the caller receives false even though the start was
                    // requested.
                    if (TSControl.IsDataRecorderMode)
                    {
                        return false;
                    }
                }
            }
            catch (NotSupportedException)
            {
                // A NotSupportedException raised by the instrument calls is reported as a
                // prism-constant error.
                MesBox.ShowError("ライカ専用 : プリズム定数変更できません");
                return false;
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
                return false;
            }
            return true;
        }

        private bool CheckTiltOver()
        {
            // Without sensor data the tilt check passes.
            if(TSControl.SensorData == null)
            {
                return true;
            }
            // Blocks only when the last tilt reading is over range and tilt correction is not OFF.
            if (TSControl.SensorData.LastTiltStat == TSControl.TiltCorrStatus.TILT_OVERRANGE &&
                TSControl.CorrectionTilt != TSControl.CorrectionTiltValue.OFF)
            {
                MesBox.ShowError(Resources.CommonMessage_NotStartMeasureByTiltOver);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 測距を開始する
        /// </summary>
        /// <param name="targetSetData">ターゲット構成データ</param>
        /// <param name="averageCount">測定器にセットする平均回数</param>
        protected bool MeasureStartDist(TargetSetData targetSetData, int averageCount)
        {
            if (this.TSControl == null)
            {
                return false;
            }
            TSControl.MsrMode msrMode;
            // Accurate maps to MSR_ACCURATE; coarse, Normal and any other value map to MSR_NORMAL.
            switch (targetSetData.Accuracy)
            {
                case MeasureAccuracy.Accurate:
                    msrMode = TSControl.MsrMode.MSR_ACCURATE;
                    break;
                case MeasureAccuracy.coarse:
                    msrMode = TSControl.MsrMode.MSR_NORMAL;
                    break;
                case MeasureAccuracy.Normal:
                    msrMode = TSControl.MsrMode.MSR_NORMAL;
                    break;
                default:
                    msrMode = TSControl.MsrMode.MSR_NORMAL;
                    break;
            }
            TSControl.MsrTarget msrTarget;
            // Direct reflection and high-reflective film use the DR target; every other target
            // type uses PR.
            var targetType = TargetSetTool.TargetTypeToMeasureTarget(targetSetData.TargetType);
            switch (targetType)
            {
                case MeasureTarget.DirectReflection:
                case MeasureTarget.HighReflectiveFilm:
                    msrTarget = TSControl.MsrTarget.TARGET_DR;
                    break;
                default:
                    msrTarget = TSControl.MsrTarget.TARGET_PR;
                    break;
            }
            // The prism type, ID and prism constant come from this view's TargetSetData, not from
            // the targetSetData argument, which supplies only accuracy and target type.
            SetPrismTypeAndID(this.TargetSetData, TSControl);
            var distPrismConst = this.TargetSetData.PrismConst;
            if (this.TSControl != null)
            {
                // The prism constant is written only when it differs from the instrument's value.
                if (this.TSControl.PrismConst != distPrismConst)
                {
                    this.TSControl.PrismConst = distPrismConst;
                }
            }
            // The tracking branch forces average count 0 and normal mode; the other branch applies
            // averageCount. Both set the target type and call MeasureStartDist with true.
            if (this.TrackingEnabled)
            {
                this.TSControl.AverageCount = 0;
                this.TSControl.TargetType = msrTarget;
                //追尾は測定精度を狭角で固定
                msrMode = TSControl.MsrMode.MSR_NORMAL;
                return TSControl.MeasureStartDist(msrMode, msrTarget, true);
            }
            else
            {
                this.TSControl.AverageCount = averageCount;
                this.TSControl.TargetType = msrTarget;
                return TSControl.MeasureStartDist(msrMode, msrTarget, true);
            }
        }

        /// <summary>
        /// PrismTypeとPrismIDを設定する
        /// </summary>
        private void SetPrismTypeAndID(TargetSetData data, TSControl tsControl)
        {
            if (tsControl == null)
            {
                return;
            }
            // Only T360LED, MT1000 and T360SL_LED targets change the instrument's prism type and
            // ID; every other target leaves them as they are.
            if (data.TargetType != TargetSetData.TargetTypeDefinition.T360LED &&
                data.TargetType != TargetSetData.TargetTypeDefinition.MT1000 &&
                data.TargetType != TargetSetData.TargetTypeDefinition.T360SL_LED)
            {
                return;
            }
            TSControl.TPrismType prismType = TSControl.TPrismType.IM_PRISM;
            int prismID = 0;
            var useTarget360Type = false;
            if(data.TargetType == TargetSetData.TargetTypeDefinition.T360LED)
            {
                prismID = data.PrismID;
                if (prismID == 0 && prismType == TSControl.TPrismType.IM_SPLIT)
                {
                    prismType = TSControl.TPrismType.IM_PRISM;
                }
            }
            if (data.TargetType == TargetSetData.TargetTypeDefinition.T360LED ||
                data.TargetType == TargetSetData.TargetTypeDefinition.MT1000 ||
                data.TargetType == TargetSetData.TargetTypeDefinition.T360SL_LED)
            {
                // A stored ID of 0 becomes 1. For example, MT1000 with PrismID 0 sends IM_PRISM,
                // ID 1 and useTarget360Type false.
                prismID = data.PrismID;
                if (prismID == 0)
                {
                    prismID = 1;
                }
            }
            // The two 360 LED types switch to IM_OSCAR with the 360 flag set; for example, T360LED
            // with PrismID 3 sends IM_OSCAR, 3 and true.
            if(data.TargetType == TargetSetData.TargetTypeDefinition.T360LED ||
                data.TargetType == TargetSetData.TargetTypeDefinition.T360SL_LED)
            {
                useTarget360Type = true;
                prismType = TSControl.TPrismType.IM_OSCAR;
            }
            tsControl.SetPrismTypeAndID(prismType, prismID, useTarget360Type);
        }

        /// <summary>
        /// 測距を開始する
        /// </summary>
        protected virtual async void OnMeasureStartDist(TargetSetData targetSetData, int averageCount)
        {
            // アップダウンを向かせない措置。
            SetServoMode(false);

            //第５世代にバージョンアップした時の対応。
            await TaskDelay_ForFOCUS35();

            // The laser pointer is switched off and awaited before measuring starts; if it was on,
            // SetServoModeModule turns it back on later.
            await SetLaserPointerStateAsync(false);
            // The bool result of MeasureStartDist is not used here.
            this.MeasureStartDist(targetSetData, averageCount);
        }

        /// <summary>
        /// 第５世代にバージョンアップした時の対応。
        /// 初代レーザーポインタが搭載されたのはこの世代。
        /// </summary>
        protected async Task TaskDelay_ForFOCUS35()
        {
            if (this.TSControl != null)
            {
                // Only the FOCUS30 driver gets a 300 ms wait before the laser and measuring steps.
                if (this.TSControl.InstInformation.Driver == SensorManagerTS.DriverType.FOCUS30)
                {
                    await Task.Delay(300);
                }
            }
        }

        /// <summary>
        /// レーザーポインター緑を点灯するかどうか
        /// </summary>
        /// <param name="mode">true..点灯, false..消灯</param>
        /// <returns></returns>
        protected async Task SetLaserPointerStateAsync(bool mode)
        {
            // The controller is read once into a local; a null controller or data-recorder mode
            // makes the call do nothing.
            var ts = TSControl;
            if (ts == null)
            {
                return;
            }
            if (TSControl.IsDataRecorderMode)
            {
                return;
            }
            // Off: record whether the green pointer is ON and, only if it is, switch it off by
            // passing null.
            if (mode == false)
            {
                //消灯。
                if (ts.InstInformation.LaserPointerGreen)
                {
                    this._LaserPointerBackup = ts.LaserPointerGreen == TSControl.HardwareSwitch.ON;
                    if (this._LaserPointerBackup == true)
                    {
                        //ここをawaitしないと、測定に入ったときに、レーザーポインタを消す前に測定が始まる。
                        await ts.SetLaserPointerGreenStateAsync(null);
                    }
                }
            }
            else
            {
                // On: the pointer is restored only if it was on when switched off, using the
                // stored operation and flash modes and the crosshair slope distance; the backup is
                // cleared either way.
                if (ts.InstInformation.LaserPointerGreen && this._LaserPointerBackup == true)
                {
                    var obj = new LaserPointerGreenPrmIO();
                    obj.Read();
                    var greenLaserPrm = new TSControl.GreenLaserPrm();
                    greenLaserPrm.GreenLaserPrmSXSeries.OperationMode = obj.OperationMode;
                    greenLaserPrm.GreenLaserPrmSXSeries.FlashMode = obj.FlashMode;
                    greenLaserPrm.GreenLaserPrmSSeries.Distance = (double)this.TSRawDataCrosshair.SlopeDistance;
                    greenLaserPrm.GreenLaserPrmSSeries.OperationMode = obj.GreenHighPowerLaserMode;
                    await ts.SetLaserPointerGreenStateAsync(greenLaserPrm);
                }
                this._LaserPointerBackup = false;
            }
        }

        /// <summary>
        /// サーボON/OFFをするかどうか
        /// </summary>
        /// <param name="mode">true..サーボON, false..サーボOFF</param>
        public void SetServoMode(bool mode)
        {
            // Acts only for Accurate targets that have IsMsrAccurateAutoLockChange set; otherwise
            // the servo state is left alone.
            var ts = this.TSControl;
            var tst = this.TargetSetData;
            if (ts == null || tst == null)
            {
                return;
            }
            // 口径モードが狭角の場合のみ
            if (tst.Accuracy != MeasureAccuracy.Accurate)
            {
                return;
            }
            if (tst.IsMsrAccurateAutoLockChange == false)
            {
                return;
            }
            // Off: prism-lock events are disabled first, then the current servo mode is saved
            // before the servo is turned off.
            if (mode == false)
            {
                // ロック解除と同時にイベント発火されるのでやめる為
                ts.SetEnablePrismLockedEvent(false, false, false);

                // サーボOFF
                _ServoMode = ts.ServoMode;
                ts.ServoMode = false;
            }
            else
            {
                // On: lock events are disabled again only when the saved mode was on, then the
                // saved mode is written back.
                if (_ServoMode)
                {
                    // ロックイベント発火をやめる。
                    ts.SetEnablePrismLockedEvent(false, false, false);
                }

                // サーボOFFの前の設定に戻す
                ts.ServoMode = _ServoMode;
            }
        }

        /// <summary>
        /// 測定機からの測距値の受信
        /// </summary>
        /// <param name="sender">Dist受信から呼び出されてくる</param>
        /// <param name="e">測定値</param>
        public virtual async void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            // Start events reset the flags, distance data updates the screen, averaged data marks
            // completion, and stop ends a pre-measure that is stopping.
            switch (e.EventType)
            {
                case MsrDistEventType.StartAccMsr:
                case MsrDistEventType.StartNormalMsr:
                case MsrDistEventType.StartTrackingMsr:
                    {
                        IsMeasuring = true;
                        MeasureOK = false;
                        // A tracking start marks pre-measure only when pre-measure is enabled; the
                        // controller's IsMeasureing then shows whether this is a normal,
                        // non-pre-measure run.
                        if (this.PreMeasureEnabled && e.EventType == MsrDistEventType.StartTrackingMsr)
                        {
                            this.IsPreMeasureing = true;
                        }
                        ChangeIconSD();
                        this.m_IsMsrDistEventTypeGetAveDist = false;
                        TSControl.IsMeasureing = (this.IsPreMeasureing == false);
                    }
                    break;
                case MsrDistEventType.GetDistData:
                    {
                        // Distance data is ignored when an ID prism is not locked;
                        // IsTargetIdLocked also stops measuring and warns when not in pre-measure.
                        if (!this.IsTargetIdLocked())
                        {
                            return;
                        }
                        // Order matters: the records are refreshed, subclasses notified and pages
                        // rebuilt and drawn before the crosshair value is taken from the same
                        // record.
                        this.SetupTSRawData();
                        OnMeasureDataReceived(this.TSRawData);
                        this.CreateViewString(this.TSRawData);
                        this.SetDataString();

                        this.IsNormalMeasureReceived = (this.IsPreMeasureing == false);
                        // Assigning through the property stores the reading locally and, outside
                        // data-recorder mode, empties the sensor's crosshair copy.
                        this.TSRawDataCrosshair = this.TSRawData;
                        if (TSControl != null)
                        {
                            // With average count 0 each reading can be accepted: the OK button is
                            // enabled and MeasureOK set, unless in pre-measure.
                            if (this.TSControl.AverageCount == 0 && this.IsPreMeasureing == false)
                            {
                                ButtonOK.Enabled = true;
                                MeasureOK = true;
                            }

                        }
                        // Plays the measure sound at most once per delay window.
                        await SoundMeasureModule();
                    }
                    break;
                case MsrDistEventType.GetAveDist:
                    {
                        // Averaged results set MeasureOK. When the ID lock holds, they also store
                        // the final values and record that the averaged result arrived, which
                        // SetMeasureStoppedMain requires.
                        MeasureOK = true;
                        if (!this.IsTargetIdLocked())
                        {
                            return;
                        }
                        this.SetupTSRawData();
                        ChangeIconSD();
                        this.m_IsMsrDistEventTypeGetAveDist = true;
                    }
                    break;
                case MsrDistEventType.StopMsr:
                    {
                        //プレ測定中である
                        if (this.IsPreMeasureStopping == true)
                        {
                            // Only a stop requested by PreMeasureEnd while measuring clears the
                            // pre-measure state and the controller's measuring flag here.
                            this.IsPreMeasureing = false;
                            this.MeasureOK = false;
                            TSControl.IsMeasureing = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// TSまたは設計値からTSRawデータ作成
        /// </summary>
        private void SetupTSRawData()
        {
            // Both records get the same angles and slope distance from the controller's last
            // distance data, plus the displayed target height; with no controller neither record
            // changes.
            if (this.TSControl != null)
            {
                var distData = this.TSControl.MeasureDistData;
                this.TSRawData.SetData(distData.HA, distData.VA, distData.SD, this.HeightTarget.Item);
                SetupTSRawDataOther(this.TSRawData);
                this.TSRawDataMeasured.SetData(distData.HA, distData.VA, distData.SD, this.HeightTarget.Item);
                SetupTSRawDataOther(this.TSRawDataMeasured);
            }
        }

        /// <summary>
        /// TSRawデータのその他項目セット
        /// </summary>
        /// <param name="tsRawData">TSからの生データ</param>
        protected void SetupTSRawDataOther(TSRawData tsRawData)
        {
            // Fills everything except angles and distance: temperature, pressure, prism constant,
            // PPM, UTC timestamp, accuracy, target type and point name.
            tsRawData.SetTemperature(this.Temperature);
            tsRawData.SetPressure(this.Pressure);
            tsRawData.SetPrismConst(this.TargetSetData.PrismConst);
            BaseMeasure.SetPPM(this.TSControl, ref tsRawData);
            tsRawData.SetTimeStamp(DateTime.UtcNow);
            tsRawData.SetAccuracy(this.TargetSetData.Accuracy);
            tsRawData.SetTargetType(TargetSetTool.TargetTypeToMeasureTarget(this.TargetSetData.TargetType));
            tsRawData.PointName = this.PointName.Item;
            // The station computes both horizontal distances from the filled record after the
            // fields above are set; both results are stored, the Ex one first.
            var distStation = this.Station.GetTargetHorizontalDistance(tsRawData);
            var distStationSlp = this.Station.GetTargetHorizontalDistanceEx(tsRawData);
            tsRawData.SetHorizontalDistance(distStationSlp, distStation);
        }

        /// <summary>
        /// プレ測定の停止
        /// </summary>
        private void SetMeasureStopped()
        {
            // A normal reading since the last stop leads to completion handling and the flag is
            // consumed; otherwise the stop is treated as the end of a pre-measure.
            if(this.IsNormalMeasureReceived)
            {
                this.IsNormalMeasureReceived = false;
                this.SetMeasureStoppedMain();
            }
            else
            {
                this.PreMeasureEnd();
            }            
        }
        
        /// <summary>
        /// 測定停止イベント
        /// </summary>
        private void SetMeasureStoppedMain()
        {
            //測定完了時・中止時の切り分け
            if (this.m_MsrAbortFlag == false)
            {
                //測定完了
                if (this.TSControl != null && this.TSControl.AverageCount != 0)
                {
                    // Completion is reported only for an averaged measurement that was not aborted
                    // and whose averaged result arrived; count-0 runs are finished in
                    // SetDataWhenAverage0 instead.
                    if (this.m_IsMsrDistEventTypeGetAveDist)
                    {
                        //データセット
                        OnMeasureCompleted(this.TSRawDataMeasured);
                    }
                }
            }
        }

        /// <summary>
        /// プリズタイプがMT1000の場合のターゲットロック状態のチェック
        /// </summary>
        /// <returns>true..ロック中, false..ロックしていない</returns>
        private bool IsTargetIdLocked()
        {

            // A reading is rejected only for a prism target whose instrument prism type is
            // IM_SIMPLE_ID_MEASURE, with a nonzero prism ID, while the ID is not locked. Every
            // other case passes and clears the abort flag.
            if (this.TSControl != null &&
                TargetSetTool.TargetTypeToMeasureTarget(
                    this.TargetSetData.TargetType) == MeasureTarget.Prism &&
                this.TSControl.PrismType == TSControl.TPrismType.IM_SIMPLE_ID_MEASURE&&
                (this.TargetSetData.PrismID != 0) &&
                !this.TSControl.IsTargetIdLocked)
            {
                // The abort flag is set so that completion is skipped. Outside pre-measure, the
                // measurement is also stopped and cleared and a warning is shown.
                this.m_MsrAbortFlag = true;
                if (!this.IsPreMeasureing)
                {
                    TSControl.MeasureStopDist();
                    this.ClearMsrData(true);
                    MesBox.ShowWarning(Resources.CommonMessage_StopMeasureByIDerror);
                }
                return false;
            }
            else
            {
                this.m_MsrAbortFlag = false;
                return true;
            }
        }

        /// <summary>
        /// 測定したときに音をならす
        /// </summary>
        private async Task SoundMeasureModule(int delay= 200)
        {
            // Skips while a sound is in progress or during pre-measure. The flag is raised before
            // the background task starts, so a second call in the meantime sees it.
            if (!this.IsPreMeasureing && !_SouundingFlag)
            {
                //定のタイミングで音がなるように特殊な処理
                _SouundingFlag = true;                
                // The sound and its delay run on a thread-pool task, and the flag is cleared only
                // after the delay. For example, with the default 200 ms, two readings 100 ms apart
                // produce one sound.
                await Task.Run(async () => {
                    SoundMeasure();
                    await Task.Delay(delay);
                    _SouundingFlag = false;
                });
            }            
        }
        
        /// <summary>
        /// 測定器経由での角度値が入った
        /// </summary>
        public virtual void OnAngleChanged()
        {
            try
            {
                // Only the angles are refreshed from the instrument; the distance already in
                // TSRawData is kept for the redraw.
                if (TSControl != null)
                {
                    this.TSRawData.SetAngle(this.TSControl.MeasureAngleData.HA, this.TSControl.MeasureAngleData.VA);
                }
                this.CreateViewString(this.TSRawData);
                this.SetDataString();
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
                return;
            }
        }

        /// <summary>
        /// TSからのデータ取得要求
        /// </summary>
        protected virtual void OnMeasureDataReceived(TSRawData tsRawData)
        {

        }

        /// <summary>
        /// TSからの測定完了
        /// </summary>
        protected virtual void OnMeasureCompleted(TSRawData tsRawData)
        {

        }

        /// <summary>
        /// 手動測定の完了
        /// </summary>
        public virtual void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                // A manual entry goes through the same completion fields as instrument data, on
                // both records.
                this.TSRawData.Copy(tsRawData);
                SetupTSRawDataOther(this.TSRawData);
                this.TSRawDataMeasured.Copy(tsRawData);
                SetupTSRawDataOther(this.TSRawDataMeasured);
                // Only a manual value with a slope distance counts as a measurement and notifies
                // subclasses; an angle-only entry is just displayed.
                if (tsRawData.SlopeDistance != Distance.DataEmpty)
                {
                    this.MeasureOK = true;
                    OnMeasureDataReceived(this.TSRawData);
                }
                this.CreateViewString(this.TSRawData);
                this.SetDataString();
                this.ChangeIconSD();
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
                return;
            }
        }

        /// <summary>
        /// 置き換え測定の仮想TUを作る
        /// </summary>
        /// <returns></returns>
        public virtual TSRawData CalcRawDataForDebug()
        {
            // Builds a synthetic raw record from the station, the debug target coordinate and the
            // displayed target height.
            return CalcRawDataForDebugMain(this.Station, this.TargetCoodForDebug,
                this.HeightTarget.Item);
        }

        /// <summary>
        /// Returns an empty record unless a station exists and both the instrument and target
        /// coordinates have 2D values; CalcTSRawData receives false as its last argument.
        /// </summary>
        private static TSRawData CalcRawDataForDebugMain(Station station,
            Coordinate debugCoord, Distance heightTarget)
        {
            if (station != null)
            {
                if (station.InstrumentCoordinate.IsExist2D() && debugCoord.IsExist2D())
                {
                    return TSRawData.CalcTSRawData(
                        station.InstrumentCoordinate,
                        station.InstrumnetHeightData.HeightTrue, debugCoord,
                        heightTarget, false);
                }
            }
            TSRawData tsr = new TSRawData();
            tsr.Empty();
            return tsr;
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// 測定設定が変更されたとき
        /// </summary>
        /// <param name="data">セットされたターゲット構成データ</param>
        public virtual void OnMsrSettingsChanged(TargetSetData data)
        {
            try
            {
                // The display items are updated from the new settings before the stored settings
                // copy them; in data-recorder mode the settings are then pushed to the instrument.
                this.HeightTarget.Item = data.HeightTargetTotal;
                this.PrismConst.Item = data.PrismConst;
                this.TargetSetData.Copy(data);
                if (TSControl.IsDataRecorderMode)
                {
                    this.SetSynchronize(true);
                }
            }
            catch (Exception exc)
            {
                MesBox.ShowUnexpected(exc);
                return;
            }
        }
        
        /// <summary>
        /// 測定値设定（ＤＲ／ＰＲ）を同期実施する。
        /// </summary>
        /// <returns>同期成功したらtrue,失敗ならfasle</returns>
        internal bool SetSynchronize(bool mode)
        {
            // Writes the average count, prism constant and target type to the controller, then
            // asks it to synchronize. The result is the controller's answer, or false with no
            // controller.
            if (this.TSControl == null)
            {
                return false;
            }
            TargetSetData tsd = this.TargetSetData;
            TSControl.AverageCount = tsd.AverageCount;
            TSControl.PrismConst = tsd.PrismConst;
            TSControl.TargetType = TargetSetTool.TargetTypeToMsrTarget(tsd.TargetType);
            // The callback below returns true, so every synchronization question is accepted.
            TSControl.DoYouSetValuesInTS = SynchronizeQuestion;
            return this.TSControl.SynchronizeSettings(false, mode);
        }

        private bool SynchronizeQuestion(Communications.TSControlDR.DoYouSetData data)
        {
           
            return true;//同期する
        }
        #endregion

        #region 方向指示
        /// <summary>
        /// 方向指示する座標
        /// <remarks>自動回転しは、座標が入ったら、Trueになる、AC120が乱数で座標が入るので。
        /// 外部から方向指示するときは、
        /// 座標を入れずに、TurnToAngleを動かす。
        /// </remarks>
        /// </summary>
        private Coordinate m_TurnToCoord;
        /// <summary>
        /// Setting a coordinate selects coordinate mode and requests a turn; TurnToAngle selects
        /// angle mode instead.
        /// </summary>
        public Coordinate TurnToCoord
        {
            get
            {
                return this.m_TurnToCoord;
            }
            set
            {
                this.m_TurnToCoord = value;
                this.m_TurnToCoordFlag = true;
                this.TurnToFlag = true;
            }
        }
        /// <summary>
        /// True when the last request was a coordinate and false after TurnToAngle; TurnTo and
        /// TurnToMain use it to choose the turn call and the focus step.
        /// </summary>
        private bool m_TurnToCoordFlag = false;

        /// <summary>
        /// 機械点に角度指定して回転する
        /// </summary>
        /// <param name="ha">横方向</param>
        /// <param name="va">鉛直方向</param>
        public void TurnToAngle(Angle ha, Angle va)
        {
            // The angles are stored and the coordinate flag cleared, so TurnToMain turns by these
            // angles.
            this.m_TurnToAngleHA = ha;
            this.m_TurnToAngleVA = va;
            this.m_TurnToCoordFlag = false;
            this.TurnToFlag = true;
        }
        private Angle m_TurnToAngleHA;
        private Angle m_TurnToAngleVA;

        /// <summary>
        /// 方向指示するよ
        /// </summary>
        private bool TurnToFlag { get; set; }

        /// <summary>
        /// コントロールの値受信用。 
        /// 本クラスでの計算とは一切関係がない。
        /// </summary>
        public EventHandler OnTrunToFinsh;

        /// <summary>
        /// 方向指示
        /// </summary>
        /// <param name="isForce">角度変化がない場合と、AutoLockがONの場合に実施するかどうか</param>
        private void TurnTo(bool isForce)
        {
            // Nothing happens unless the controller is connected, and then only if a turn was
            // requested or isForce is set.
            if (this.TSControl != null && this.TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                // The request flag is cleared before turning, so a failed turn is not retried on
                // the next call unless forced or requested again.
                if (this.TurnToFlag | isForce)
                {
                    bool ret = false;
                    this.TurnToFlag = false;
                    if (TSControl.IsDataRecorderMode)
                    {
                        // In data-recorder mode turning needs IsTurnToStakeout. Angle updates are
                        // paused during the turn and set back to their earlier state afterwards.
                        if (TSControl.IsTurnToStakeout)
                        {
                            bool bk = TSControl.AngleUpdateEnabled;
                            TSControl.AngleUpdateEnabled = false;

                            ret = this.TurnToMain(isForce);

                            TSControl.AngleUpdateEnabled = bk;

                        }
                    }
                    else
                    {
                        // Otherwise turning needs a motor-driven instrument.
                        if (this.TSControl.InstInformation.MotorDrive)
                        {
                            ret = this.TurnToMain(isForce);
                        }
                    }

                    //フォーカスギャップの探索                    
                    if (
                            ret
                            && m_TurnToCoordFlag
                            && AppPackageTool.CheckPackage(AppPackage.AutoFocus)
                            && TSControl.AutoFocusEnable
                            && AutoFocusPrm.StakeoutAF == true
                        )
                    {
                        // After a successful coordinate turn, with the auto-focus package, focus
                        // enabled and stakeout AF on, the focus is set to the slope distance from
                        // the instrument to the target coordinate.
                        TSControl.FocusPositionControl = (double) this.Station.InstrumentCoordinate.CalcSlopeDistance(this.TurnToCoord);
                    }
                }
            }
        }
        private bool TurnToMain(bool isForce)
        {
            if (
                    this.TSControl != null 
                    && this.TSControl.ConnectionState == TSControl.TConnectionState.Connected
                    && this.Station != null
                )
            {
                // Turning is skipped while the instrument is locked on a prism, unless isForce is
                // set.
                if (!this.TSControl.IsLockedOnPrismTarget() | isForce)
                {
                    bool ret = false;

                    // Stationをコピーする。
                    if (TSControl.Station == null)
                    {
                        // The controller gets its own Station built from this view's station on
                        // first use, and Copy updates it after that.
                        TSControl.Station = new Station(this.Station);
                    }
                    else
                    {
                        TSControl.Station.Copy(this.Station);
                    }

                    //ターゲット構成データを読みに行く
                    if (this.m_TurnToCoordFlag)
                    {
                        // Coordinate turns use the target height from the currently saved target
                        // settings, not this view's TargetSetData, together with the data center's
                        // current station.
                        TargetSetData tsd = TargetSetReg.ReadCurrent();
                        ret = TSControl.TurnTo(
                            this.DataCenter.CurrentStation,
                            TurnToCoord, tsd.HeightTargetTotal, true);
                    }
                    else
                    {
                        ret = TSControl.TurnTo(
                            this.m_TurnToAngleHA, this.m_TurnToAngleVA, true);
                    }
                    // A failed turn shows a warning and returns false, which also skips the focus
                    // step in TurnTo.
                    if (!ret)
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_FailedRotate);
                        return false;
                    }

                    return true;
                }
                return false;
            }
            return false;
            
        }

        /// <summary>
        /// 方向入力ラップ
        /// </summary>
        /// <param name="isForce">角度変化がおおくても実施するかどうか</param>
        public void StakeoutTrunTo(bool isForce)
        {
            // Exceptions from turning are discarded, and the finish event fires in every case with
            // a null sender.
            try
            {
                this.TurnTo(isForce);
            }
            catch
            {
            }
            finally
            {
                OnTrunToFinsh?.Invoke(null,new EventArgs());
            }
        }

        #endregion

        #region プレ測定

        public void PreMeasureEnd(bool mode = true)
        {
            if (this.TSControl == null)
            {
                return;
            }

            // Acts only during pre-measure. While distance measuring runs, it requests a stop and
            // marks the stop as pending, and the StopMsr event clears IsPreMeasureing; when
            // measuring is already off, the state is cleared at once.
            if (this.IsPreMeasureing)
            {
                if (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
                {
                    //OnDistDataRecievedが発火途上なので、済んでから、プレ測定を終了してください。
                    this.IsPreMeasureStopping = true;
                    TSControl.MeasureStopDist();
                    // mode decides whether the display is cleared at once.
                    if (mode)
                    {
                        this.ClearMsrData(true);
                    }
                }
                else
                {
                    this.IsPreMeasureing = false;
                    this.MeasureOK = false;
                }
            }
        }
        /// <summary>
        /// 測距の停止を待ってプレ測定を終了する
        /// </summary>
        public async Task PreMeasureSyncEnd()
        {
            if (this.TSControl == null)
            {
                return;
            }
            if (this.IsPreMeasureing)
            {
                if (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
                {
                    // Unlike PreMeasureEnd, this waits for the stop to finish and then clears the
                    // pre-measure state directly.
                    await TSControl.MeasureStopSyncDist();
                    this.ClearMsrData(true);
                }                
                this.IsPreMeasureing = false;
                this.MeasureOK = false;
            }
        }
        /// <summary>
        /// プレ測定の段取りを作る
        /// </summary>
        public void PreMeasureSetup()
        {
            if (this.TSControl == null)
            {
                return;
            }
            // Only when pre-measure is enabled. With measuring off, a prism target starts tracking
            // pre-measure and any other target clears the flag; with measuring on, a
            // direct-reflection target ends pre-measure.
            if (this.PreMeasureEnabled)
            {
                if (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.OFF)
                {
                    if (TargetSetTool.TargetTypeToMeasureTarget(
                        this.TargetSetData.TargetType) == MeasureTarget.Prism)
                    {
                        this.PreMsrSetupMain();
                    }
                    else
                    {
                        this.IsPreMeasureing = false;
                    }
                }
                else
                {
                    if (TargetSetTool.TargetTypeToMeasureTarget(this.TargetSetData.TargetType) == MeasureTarget.DirectReflection)
                    {                        
                        this.PreMeasureEnd();
                    }
                }
            }
        }
        private void PreMsrSetupMain()
        {
            // Pre-measure always uses the PR target and the current prism constant and starts
            // distance tracking with false; if the start fails the flag is dropped again.
            if (this.TSControl != null && this.TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                this.ClearMsrData(true);
                TSControl.MsrTarget tgt = TSControl.MsrTarget.TARGET_PR;
                this.TSControl.TargetType = tgt;
                this.IsPreMeasureing = true; //プレ測定専用のフラグ設置
                Distance distPrismConst = this.TargetSetData.PrismConst;
                if (this.TSControl != null)
                {
                    if (this.TSControl.PrismConst != distPrismConst)
                    {
                        this.TSControl.PrismConst = distPrismConst;
                    }
                }
                if (!TSControl.MeasureStartDistTrack(false))
                {
                    this.IsPreMeasureing = false;
                }
            }
        }
        #endregion

        #region 角度描画更新
        /// <summary>
        /// 自動角度検知
        /// </summary>
        public void AngleUpdate()
        {
            if (this.TSControl != null && this.TSControl.ConnectionState == TSControl.TConnectionState.Connected)
            {
                // Toggles the instrument's angle updating only when connected, then stores the
                // resulting state.
                this.TSControl.AngleUpdateEnabled = !this.TSControl.AngleUpdateEnabled;
            }

            var io = new BaseMeasurePrmIO();
            io.Read();
            // The chained assignment copies the controller's state to both the view property and
            // the stored settings before writing them.
            io.AngleUpdateEnabled = this.AngleUpdateEnabled = this.TSControl.AngleUpdateEnabled;
            io.Write();            
        }
        #endregion
        
        /// <summary>
        /// 次元に応じてターゲット高の表示を切り替える
        /// </summary>
        /// <param name="dimention"></param>
        /// <param name="tsRawData"></param>
        /// <returns></returns>
        protected bool UpdateMeasureData(Dimention dimention, TSRawData tsRawData)
        {
            if (tsRawData != null)
            {
                // The target height is shown only for 3D. A null record returns false and leaves
                // visibility unchanged.
                this.HeightTarget.Visible = (dimention == Dimention.Dimention_3D);
                return true;
            }
            return false;
        }

        /// <summary>
        /// デバッグ時の角度チェック
        /// </summary>
        /// <returns>true..OK, false..NG</returns>
        public bool CheckAngleDataWhenDebug()
        {
            // For any communication way other than Same, both angles must already be present in
            // TSRawData.
            if(this.DebugPrmIO.CommWay != CommWay.Same)
            {
                if (TSRawData.HorizontalAngle == Angle.DataEmpty ||
                    TSRawData.VerticalAngle == Angle.DataEmpty)
                {
                    MesBox.ShowError(Resources.CommonMessage_InputAngleData);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 測定ボタンの画像を取得
        /// </summary>
        /// <param name="targetType">プリズル種類</param>
        /// <param name="isMesuring">測定中かどうか</param>
        /// <returns>ビットマップ</returns>
        public BitmapFrame GetMsrButtonDrawable(TargetSetData.TargetTypeDefinition targetType,bool isMesuring)
        {
            BitmapFrame result = null;
            // While measuring the button shows cancel. Otherwise non-prism targets get the
            // non-prism image and all other targets the prism image.
            if (isMesuring)
            {
               result = AppResources.GetImage(DrawableType.Cancel);
            }
            else
            {
                switch (targetType)
                {
                    case TargetSetData.TargetTypeDefinition.DirectReflection:
                    case TargetSetData.TargetTypeDefinition.HighReflectiveFilm:
                        result=AppResources.GetImage(DrawableType.Measure_BtnNonPrism);
                        break;
                    default:
                        result=AppResources.GetImage(DrawableType.Measure_BtnPrism);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 回転制限
        /// </summary>
        public bool IsRotateLimits
        {
            get
            {
                if (this.TSControl == null)
                {
                    return false;
                }
                // Compares the previous working record with the current crosshair data; both need
                // horizontal and vertical angles, otherwise the result is false.
                var oldTsData = TSRawData;
                var latestTsData = TSRawDataCrosshair;
                if(IsTSRawDataInstance(oldTsData) && IsTSRawDataInstance(latestTsData))
                {
                    // The limit of 1800 is in seconds; both the horizontal and the vertical
                    // difference must stay within it.
                    if(!IsWithinLimitsMain(
                        oldTsData.HorizontalAngle,
                        latestTsData.HorizontalAngle,
                        (Angle)1800))
                    {
                        return false;
                    }
                    if(!IsWithinLimitsMain(
                        oldTsData.VerticalAngle,
                        latestTsData.VerticalAngle,
                        (Angle)1800))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 角度データがあるか
        /// </summary>
        /// <param name="tsRawData">ＴＳから受け取ったしーべら</param>
        /// <returns>true..データがある, false..データがない</returns>
        private static bool IsTSRawDataInstance(TSRawData tsRawData)
        {
            if(tsRawData != null)
            {
                if(tsRawData.HorizontalAngle.HasValue)
                {
                    if(tsRawData.VerticalAngle.HasValue)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 回転制限チェック
        /// </summary>
        /// <param name="angleOrg">旧データ</param>
        /// <param name="angleNow">最新データ</param>
        /// <param name="limit">回転制限角度[秒]</param>
        /// <returns>bool..回転制限内ならtrue</returns>
        private static bool IsWithinLimitsMain(Angle angleOrg, Angle angleNow, Angle limit)
        {
            // The difference is brought into the -π to π range, and the limit is converted from
            // seconds to radians: 1800 / 3600 / 180 × π ≈ 0.00873 rad, or half a degree. The
            // absolute difference may equal the limit.
            var diff = Normalization(angleNow - angleOrg);
            var checkLimit = ((limit / (Angle)3600 / (Angle)180) * (Angle)Math.PI);
            return Math.Abs((double)diff) <= (double)checkLimit;
        }

        /// <summary>
        /// -180°～180°正規化処理
        /// </summary>
        /// <param name="input">正規化する角度</param>
        /// <returns>正規化した結果</returns>
        private static Angle Normalization(Angle input)
        {
            // Results from Angle.Normalization between 0 and π are kept, and anything else has 2π
            // subtracted; for example, 1.5π becomes -0.5π.
            Angle result = Angle.Normalization(input);
            if (0 <= (double)result && (double)result <= Math.PI)
            {
                return result;
            }
            else
            {
                return result - (Angle)(Math.PI * 2);
            }
        }

        /// <summary>
        /// 測定停止
        /// </summary>
        public void StopMeasure()
        {
            // Pre-measure is ended first; a normal measurement that is still running is then
            // stopped and the saved servo mode restored.
            this.PreMeasureEnd();
            if (TSControl?.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
            {
                TSControl.MeasureStopDist();
                SetServoMode(true);
            }
        }

        /// <summary>
        /// 測定停止する
        /// </summary>
        /// <returns>true..停止する, false..停止しない</returns>
        public bool StopMeasureModule()
        {
            // Only a normal, non-pre-measure measurement is stopped; returns true when a stop was
            // issued.
            if (this.IsMeasureing && !this.IsPreMeasureing)
            {
                this.StopMeasure();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 測定機が測定しているか（ＴＳＲａｗ経由を使わないので、厳密には測定中ではないが。）
        /// </summary>
        public bool IsMeasureing
        {
            get
            {
                // Pre-measure counts as measuring even when distance measuring is off.
                if (this.TSControl == null)
                {
                    return false;
                }

                if (this.IsPreMeasureing)
                {
                    return true;
                }
                else
                {
                    if (this.TSControl?.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// RiSeriesでフォーカスモードがFarの場合は測定を開始しない。
        /// </summary>
        /// <returns>true..処理成功, false..処理失敗</returns>
        public bool CheckMeasureAndChangeTargetInfo()
        {
            // Only the RiSeries vision instrument in Far focus mode blocks measuring, with a
            // warning; every other mode or instrument passes.
            if (ProjectSally.Ssi.VisionManager.InstrumentType == ProjectSally.Ssi.VisionManager.Instrument_Type.RiSeries)
            {
                switch (ProjectSally.Ssi.VisionManager.CurrentFocusMode)
                {
                    case FocusMode.Normal:
                        return true;
                    case FocusMode.Close:
                        return true;
                    case FocusMode.Far:
                        MesBox.ShowWarning(Resources.CommonMessage_NotStartMeasureByCurrentFocusMode);
                        return false;
                    case FocusMode.OneShotAF:
                        return true;
                }
            }
           
            return true;
        }

        /// <summary>
        /// サーボモードの設定する
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SetServoModeModule()
        {
            // Skipped while a pre-measure stop is pending. Otherwise it clears IsMeasuring,
            // restores the servo and waits for the laser pointer restore before returning true.
            if (!this.IsPreMeasureStopping)
            {
                IsMeasuring = false;

                //上下視準を向かせないがためのおまじない。
                SetServoMode(true);

                await SetLaserPointerStateAsync(true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 測定の変数設定。
        /// </summary>
        public void SetMeasureStoppedModule()
        {
            // Stop handling runs before the controller's measuring flag is cleared.
            this.SetMeasureStopped();
            this.TSControl.IsMeasureing = false;
        }

        /// <summary>
        /// テキストの色取得
        /// </summary>
        /// <returns></returns>
        protected Color GetTextColor()
        {
            // Blue only when pre-measure is enabled and active and the working record has a slope
            // distance.
            if (this.PreMeasureEnabled && this.IsPreMeasureing &&
                        (this.TSRawData.SlopeDistance != Distance.DataEmpty))
            {
                return Color.DeepSkyBlue;
            }
            return Color.Black;
        }

        /// <summary>
        /// プレ測定できますか？
        /// </summary>
        /// <returns>true..できる, false..できない</returns>
        protected bool CanPreMeasuring()
        {
            // All four conditions must hold. The null check comes first, so the later controller
            // accesses are reached only when a controller exists.
            return TSControl != null && PreMeasureEnabled &&
                (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.OFF) &&
                (TargetSetTool.TargetTypeToMeasureTarget(this.TargetSetData.TargetType) == MeasureTarget.Prism);
        }
    }
}
