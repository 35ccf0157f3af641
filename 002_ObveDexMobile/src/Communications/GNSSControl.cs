/*
 * Wraps a GNSS receiver's sensor-data object for the UI. The constructor attaches private handlers
 * to each sensor event it lists. Each handler forwards its event through BeginInvoke to this
 * class's public event of the same name. The battery, position and satellite handlers first
 * refresh the data this control keeps locally. Commands for connecting, surveying, positioning,
 * streaming, calibration and IMU mode go the other way, and most of them return false, null or a
 * default value when there is no GNSS sensor data. Calibration step counts come from fixed
 * ConstApiGNSS lists, while the IMU and antenna calls pass the underlying Sensor to ConstApiGNSS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;
using System.Threading.Tasks;
using static ObveDex.Mobile.Communications.TSControl;

namespace ObveDex.Mobile.Communications
{
    #region GNSS 拡張クラス
    /// <summary>
    ///  GNSS 拡張クラス
    /// </summary>
    public class GNSSControl : BaseControl
    {
        /// <summary>
        /// GNSS端末の種類
        /// </summary>
        public enum GNSSType
        {
            SP80,   // SP80
            R12i,   // R12i
            DA2,    // DA2
            Mock,   // モック
            RSeries, //Rシリーズ
        }

        /// <summary>
        /// 水準器の状態
        /// </summary>
        public enum BubbleState
        {
            Ok,
            NeedsCalibration,
            CalibrationExpired,
            Unknown,
        }

        /// <summary>
        /// キャリブレーションの状態
        /// </summary>
        public enum CalibrationState
        {
            /// <summary>
            /// Reported through CalibrationEventArgs.State, together with an integer Progress, by
            /// the four calibration state events that take CalibrationEventArgs.
            /// </summary>
            Idle,
            Prepare,
            WaitForConfirm,
            Canceled,
            Running,
            Complete,
        }

        /// <summary>
        /// IMUの制御状態
        /// </summary>
        public enum InertialNavigationMode
        {
            /// <summary>
            /// Only Off and SurveyPole have SDK counterparts here: GetInertialNavigationMode maps
            /// SDK Off and RTKTilt back to them, and SetInertialNavigationMode accepts only these
            /// two.
            /// </summary>
            Off,
            SurveyPole,
            OffRoadVehicle,
            Extrapolate,
        }

        /// <summary>
        /// 装置情報
        /// </summary>
        public struct TInstInformation
        {
            /// <summary>
            /// Because this is a struct, the InstInformation property hands out a copy, so
            /// assigning its fields does not change the sensor's value; the three lists inside are
            /// still shared references.
            /// </summary>
            public bool Bluetooth;
            public bool WiFi;
            public string Name;
            public string Serial;
            public string Firmware;
            public int ID;
            public int AntennaID;
            public List<Brimeto.Ssi.Interfaces.Gnss.Satellites.SatelliteMaskParameterType> SupportedSatellites;
            public List<Brimeto.Ssi.Interfaces.Gnss.Rtk.CorrectionDataFormat> SupportedRoverCorrectionDataFormats;
            public List<Brimeto.Ssi.Interfaces.Gnss.Rtk.CorrectionDataFormat> SupportedBaseCorrectionDataFormats;
        }

        /// <summary>
        /// 水準器の傾斜情報
        /// </summary>
        public struct TiltData
        {
            public ObveDex.Mobile.Common.Angle X;
            public ObveDex.Mobile.Common.Angle Y;
        }

        #region コンストラクタ

        /// <summary>
        /// SensorData is read here before anything in this constructor assigns it, so the handlers
        /// are attached only if BaseSensorData already holds a SensorDataGNSS at this point;
        /// otherwise none of the sensor events are forwarded.
        /// </summary>
        public GNSSControl(GNSSType id)
        {
            if (this.SensorData != null)
            {
                //登録されているイベントは解除します．
                this.SensorData.ClearEventHandler();

                //イベントハンドラの登録
                SensorData.ConnectionChanged += new ConnectionEventHandler(sensorDataField_ConnectionChanged);                   //接続状態が変化したイベント
                this.SensorData.BatteryChanged += new EventHandler(sensorDataField_BatteryChanged);          //バッテリー状態変化
                this.SensorData.BatteryLevelWaning +=new BatteryLevelWaningEventHandler(sensorDataField_BatteryLevelWaning);    //バッテリー残量低下
                this.SensorData.PositionChanged += new EventHandler(sensorDataField_PositionChanged);          //測位完了
                this.SensorData.SatellitesUpdate += new EventHandler(sensorDataField_SatellitesUpdate);
                this.SensorData.StreamingStateChanged += new EventHandler(sensorDataField_StreamingStateChanged);
                this.SensorData.SurveyStateChanged += new EventHandler(sensorDataField_SurveyStateChanged);   //サーベイ状態変化
                this.SensorData.ReferenceStationUpdated += new EventHandler(sensorDataField_ReferenceStationUpdated);  //基地局入力問い合わせ
                this.SensorData.TiltValuesChanged += new EventHandler(sensorDataField_TiltValuesChanged);
                this.SensorData.BubbleStateChanged += new EventHandler(sensorDataField_BubbleStateChanged);
                this.SensorData.TiltSensorCalibrationStateChanged += new EventHandler<CalibrationEventArgs>(sensorDataField_TiltSensorCalibrationStateChanged);
                this.SensorData.MechanicalMisalignmentCalibrationStateChanged += new EventHandler<CalibrationEventArgs>(sensorDataField_MechanicalMisalignmentCalibrationStateChanged);
                this.SensorData.MechanicalMisalignmentCalibrationResetStateChanged += new EventHandler<CalibrationEventArgs>(sensorDataField_MechanicalMisalignmentCalibrationResetStateChanged);
                this.SensorData.BiasCalibrationStateChanged += new EventHandler<CalibrationEventArgs>(sensorDataField_BiasCalibrationStateChanged);
                this.SensorData.ImuStateChanged += new EventHandler<ImuStateChangedEventArgs>(sensorDataField_ImuStateChanged);
                this.SensorData.ImuDataChanged += new EventHandler<ImuDataChangedEventArgs>(sensorDataField_ImuDataChanged);
            }

            // These two objects are created once and never replaced afterwards; the position and
            // satellite handlers only refill them, so a reference kept by a subscriber stays
            // current.
            this.GNSSRawData = new ObveDex.Mobile.Common.GNSSRawData();
            this.SatelliteInfo = new SatelliteInfo();
        }
        #endregion

        #region イベント定義
        #region マルチキャストデリゲート
        /// <summary>接続状態が変化ときに発生するデリゲート。</summary>
        [System.ComponentModel.Category("Connection"), System.ComponentModel.Description("接続状況が変化ときに発生するイベントです。")]
        public new event ConnectionEventHandler ConnectionChanged;
        /// <summary>バッテリー状態が変化したときに発生するデリゲート。</summary>
        [System.ComponentModel.Category("Hardware switches"), System.ComponentModel.Description("バッテリー状態が変化したときに発生するイベントです。")]
        public new event EventHandler BatteryChanged;
        /// <summary>バッテリー残量が低下または復帰したときに発生するデリゲート。</summary>
        [System.ComponentModel.Category("Hardware switches"), System.ComponentModel.Description("バッテリー残量が低下または復帰したときに発生するイベントです。")]
        public new event BatteryLevelWaningEventHandler BatteryLevelWaning;
        /// <summary>測位完了したときに発生するデリゲート。</summary>
        public event System.EventHandler PositionChanged;
        /// <summary>
        /// Each of these is raised by the matching sensorDataField_ handler, with this control as
        /// sender, except SatellitesUpdate, which passes the SatelliteInfo object as sender.
        /// </summary>
        public event System.EventHandler SatellitesUpdate;
        public event System.EventHandler StreamingStateChanged;
        public event System.EventHandler SurveyStateChanged;
        public event System.EventHandler ReferenceStationUpdated;
        public event System.EventHandler TiltValuesChanged;
        public event System.EventHandler BubbleStateChanged;
        public event System.EventHandler<CalibrationEventArgs> TiltSensorCalibrationStateChanged;
        public event System.EventHandler<CalibrationEventArgs> MechanicalMisalignmentCalibrationStateChanged;
        public event System.EventHandler<CalibrationEventArgs> MechanicalMisalignmentCalibrationResetStateChanged;
        public event System.EventHandler<CalibrationEventArgs> BiasCalibrationStateChanged;
        /// <summary>
        /// IMU の内部状態が変化した場合に発生するイベント
        /// </summary>
        public event System.EventHandler<ImuStateChangedEventArgs> ImuStateChanged;
        /// <summary>
        /// IMU から出力された傾斜情報が変化した場合に発生するイベント
        /// </summary>
        public event System.EventHandler<ImuDataChangedEventArgs> ImuDataChanged;
        #endregion

        #region イベント
        /// <summary>接続状態が変化ときに発生する。</summary>
        /// <param name="sender">Sensor又はFlexSensor</param>
        /// <param name="e">TSControl.ConnectionEventArgs、TSControl.CnnOptCode</param>
        private void sensorDataField_ConnectionChanged(object sender, ConnectionEventArgs e)
        {
            try
            {
                // This is the class's own event, which hides the BaseControl one through new;
                // handlers attached through a BaseControl reference are not invoked from here.
                if (this.ConnectionChanged != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.ConnectionChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception thrown while handing the event to BeginInvoke goes to
                // MesBox.ShowUnexpected instead of propagating back into the sensor-data object
                // that raised the event; every handler below does the same.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>バッテリーの状態が変化したときに発生する。</summary>
        /// <param name="sender">Sensor又はFlexSensor</param>
        /// <param name="e">TSControl.BatteryEventArgs</param>
        private void sensorDataField_BatteryChanged(object sender, EventArgs e)
        {
            try
            {
                // Refreshes the stored battery snapshot from SensorData before subscribers are
                // notified, so the snapshot matches the change that triggered this event.
                GetBatteryData();
                if (this.BatteryChanged != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.BatteryChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // バッテリー情報取得関数
        public TSControl.TBatteryInfo GetBatteryInfo()
        {
            // Reads the three battery values straight from SensorData on each call, with no null
            // check, so SensorData must be present. For example, IsExtBattely true gives Type
            // ExtBattery, with both levels copied as they are.
            TSControl.TBatteryInfo tBattery = new TBatteryInfo();
            tBattery.Type = this.SensorData.IsExtBattely ? CurrentUsed.ExtBattery : CurrentUsed.IntBattery;
            tBattery.BatteryLeft = this.SensorData.IntBattelyLevel;
            tBattery.BatteryEx = this.SensorData.ExtBattelyLevel;
            return tBattery;
        }
        #region バッテリー状態取得
        private TSControl.TBatteryInfo m_TBatteryInfo;//store battery info

        /// <summary>
        /// バッテリー情報取得
        /// </summary>
        private void GetBatteryData()
        {
            //store battery info

            this.m_TBatteryInfo.Type = (SensorData.IsExtBattely) ? CurrentUsed.ExtBattery : CurrentUsed.IntBattery;
            this.m_TBatteryInfo.BatteryLeft = SensorData.IntBattelyLevel;//levels from 0 to 3
            this.m_TBatteryInfo.BatteryEx = SensorData.ExtBattelyLevel;//levels from 0 to 3
        }
        #endregion

        /// <summary>
        /// バッテリー残量低下のしきい値
        /// </summary>
        public int BatteryLowThreshold
        {
            // バッテリー残量警告用
            set { this.SensorData.BatteryLowThreshold = value; }
            // Both accessors pass straight through to SensorData and nothing is kept in this
            // control, so SensorData must be present to read or set the threshold.
            get { return this.SensorData.BatteryLowThreshold; }
        }

        /// <summary>
        /// バッテリー残量なしのしきい値
        /// </summary>
        public int BatteryEmptyThreshold
        {
            // バッテリー残量警告用
            set { this.SensorData.BatteryEmptyThreshold = value; }
            // Same pass-through as BatteryLowThreshold; the value lives only in SensorData.
            get { return this.SensorData.BatteryEmptyThreshold; }
        }

        /// <summary>バッテリー残量低下または復帰のイベントを受取る。</summary>
        /// <param name="sender">Sensor</param>
        /// <param name="e">TSControl.BatteryWaningEventArgs</param>
        private void sensorDataField_BatteryLevelWaning(object sender, BatteryWaningEventArgs e)
        {
            try
            {
                // The BatteryWaningEventArgs received from the sensor is forwarded as the same
                // object, so subscribers see the sensor's condition type unchanged.
                if (this.BatteryLevelWaning != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.BatteryLevelWaning, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                // Refills this control's GNSSRawData from the sensor's through Copy before raising
                // PositionChanged, so subscribers read the new fix from this.GNSSRawData.
                this.GNSSRawData.Copy(this.SensorData.GNSSRawData);

                if (this.PositionChanged != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.PositionChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_SatellitesUpdate(object sender, EventArgs e)
        {
            try
            {
                // SatelliteInfo.Copy gives the local Sattelites a new list that holds the same
                // ISatellite objects, or empties it when the sensor has no SatelliteInfo, before
                // subscribers are told.
                this.SatelliteInfo.Copy(input: this.SensorData.SatelliteInfo);

                if (this.SatellitesUpdate != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.SatellitesUpdate, this.SatelliteInfo, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_StreamingStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.StreamingStateChanged != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.StreamingStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_SurveyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.SurveyStateChanged != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.SurveyStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_ReferenceStationUpdated(object sender, EventArgs e)
        {
            try
            {
                if (this.ReferenceStationUpdated != null)
                {
                    // UI スレッド向け。
                    this.BeginInvoke(this.ReferenceStationUpdated, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_TiltValuesChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.TiltValuesChanged != null)
                {
                    // Only a notification is forwarded; the new values are read through
                    // LastTiltData, which goes to SensorData on each access.
                    this.BeginInvoke(this.TiltValuesChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_BubbleStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.BubbleStateChanged != null)
                {
                    // Subscribers read the new state through LastTiltStat, which is read from
                    // SensorData on each access.
                    this.BeginInvoke(this.BubbleStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_TiltSensorCalibrationStateChanged(object sender, CalibrationEventArgs e)
        {
            try
            {
                if (this.TiltSensorCalibrationStateChanged != null)
                {
                    // The CalibrationEventArgs from the sensor, with its State and Progress, is
                    // passed on as the same object; the other three calibration handlers follow
                    // this pattern.
                    this.BeginInvoke(this.TiltSensorCalibrationStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_MechanicalMisalignmentCalibrationStateChanged(object sender, CalibrationEventArgs e)
        {
            try
            {
                if (this.MechanicalMisalignmentCalibrationStateChanged != null)
                {
                    this.BeginInvoke(this.MechanicalMisalignmentCalibrationStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_MechanicalMisalignmentCalibrationResetStateChanged(object sender, CalibrationEventArgs e)
        {
            try
            {
                if (this.MechanicalMisalignmentCalibrationResetStateChanged != null)
                {
                    this.BeginInvoke(this.MechanicalMisalignmentCalibrationResetStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_BiasCalibrationStateChanged(object sender, CalibrationEventArgs e)
        {
            try
            {
                if (this.BiasCalibrationStateChanged != null)
                {
                    this.BeginInvoke(this.BiasCalibrationStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_ImuStateChanged(object sender, ImuStateChangedEventArgs e)
        {
            try
            {
                if (this.ImuStateChanged != null)
                {
                    // The MotionSensorState travels inside the event args, so there is no local
                    // copy to refresh before forwarding.
                    this.BeginInvoke(this.ImuStateChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void sensorDataField_ImuDataChanged(object sender, ImuDataChangedEventArgs e)
        {
            try
            {
                if (this.ImuDataChanged != null)
                {
                    // The ImuData inside the args is passed through as received; this control
                    // keeps no copy of it.
                    this.BeginInvoke(this.ImuDataChanged, this, e);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        #endregion

        #region プロパティ
        /// <summary>
        /// センサーデータの戻り値を提供する
        /// </summary>
        protected SensorDataGNSS SensorData
        {
            // The as cast yields null when BaseSensorData is unset or holds another sensor-data
            // type, which is the case the null checks below guard against.
            get { return this.BaseSensorData as SensorDataGNSS; }
            private set { this.BaseSensorData = value; }
        }

        /// <summary>
        /// 装置情報を取得します．
        /// </summary>
        public TInstInformation InstInformation
        {
            // Unlike most commands, this property and ConnectionState, ConnectionType,
            // ConnectError, LastTiltData and LastTiltStat read SensorData without a null check, so
            // they need it to be present.
            get { return this.SensorData.InstInformation; }
        }

        /// <summary>
        /// 機器と通信可能かを取得します．
        /// </summary>
        public ObveDex.Mobile.Communications.TSControl.TConnectionState ConnectionState
        {
            get { return this.SensorData.ConnectionState; }
        }

        /// <summary>
        /// 接続種別を取得します．
        /// </summary>
        public ObveDex.Mobile.Communications.TSControl.TConnectionType ConnectionType
        {
            get { return this.SensorData.ConnectionType; }
        }

        public int ConnectError
        {
            get { return this.SensorData.ConnectError; }
        }

        public ObveDex.Mobile.Common.GNSSRawData GNSSRawData { get; private set; }

        /// <summary>
        /// The SatelliteInfo object is the same for the life of this control, but its Sattelites
        /// list is replaced on each update. Keep the SatelliteInfo, not the list, to see new data.
        /// </summary>
        public SatelliteInfo SatelliteInfo { get; private set; }

        /// <summary>センサーから読みだした水準儀情報</summary>
        public TiltData LastTiltData { get => this.SensorData.LastTiltData; }

        public BubbleState LastTiltStat { get => this.SensorData.LastTiltStat; }
        #endregion

        #region メソッド定義
        /// <summary>
        /// KeepRunning and Normal both become the SDK's Continuous mode in ToSsiDisconnectMode;
        /// only ShutDown, RestartCommunication and Restart get their own SDK modes.
        /// </summary>
        public enum DisconnectMode
        {
            KeepRunning,
            Restart,
            ShutDown,
            RestartCommunication,
            Normal,
        }

        public async Task<bool> AutoConnect(TSControl.TInitializeOrionInfo orionInfo)
        {
            // The property is read once into a local, so the null check and the call use the same
            // object. Most commands below repeat this pattern and report a missing sensor as
            // false.
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return await sensor.AutoConnect(orionInfo);
        }

        /// <summary>
        /// With no argument, KeepRunning is used, which ToSsiDisconnectMode turns into
        /// Brimeto.Ssi.DisconnectMode.Continuous.
        /// </summary>
        public bool Disconnect(DisconnectMode mode = DisconnectMode.KeepRunning)
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.Disconnect(ToSsiDisconnectMode(mode));
        }

        /// <summary>
        /// The SDK's own disconnect mode for each mode of this class.
        /// </summary>
        private static Brimeto.Ssi.DisconnectMode ToSsiDisconnectMode(DisconnectMode mode)
        {
            // For example, Restart maps to the SDK's Normal mode, while this class's own Normal
            // falls to the default branch and becomes Continuous.
            switch (mode)
            {
                case DisconnectMode.ShutDown:
                    return Brimeto.Ssi.DisconnectMode.StopIfInstrumentSupportsIt;
                case DisconnectMode.RestartCommunication:
                    return Brimeto.Ssi.DisconnectMode.PreserveConnectionSettings;
                case DisconnectMode.Restart:
                    return Brimeto.Ssi.DisconnectMode.Normal;
                default:
                    return Brimeto.Ssi.DisconnectMode.Continuous;
            }
        }

        public async Task<bool> Reconnect()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return await sensor.Reconnect();
        }

        public string MeasureErrorMessage
        {
            get
            {

                var sensor = this.SensorData;
                if (sensor != null)
                {
                    return sensor.MeasureErrorMessage;
                }

                // Without a sensor this returns an empty string, not null.
                return string.Empty;
            }
        }

        /// <summary>
        /// ベースはawait版。ローバーはコレ一択
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public bool BeginStartSurveyRover(GNSSSurveySettings param, Action callBack)
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            // With no sensor, false is returned and callBack is never invoked, so callers should
            // not rely on the callback alone to learn the outcome.
            return sensor.BeginStartSurvey(param, callBack);
        }

        /// <summary>
        /// ベースはawait版。ローバーはBeginStartSurveyRoverを使用して
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<bool> StartSurveyBase(GNSSSurveySettings param)
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return await sensor.StartSurvey(param);
        }

        public bool EndSurvey()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.EndSurvey();
        }

        public bool StartPositioningRoving()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartPositioningRoving();
        }

        public bool StartPositioningStatic()
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartPositioningStatic();
        }

        public Brimeto.Ssi.Interfaces.Gnss.PositionRate GetPositionRate()
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                // Without a sensor this gives default(PositionRate), which a caller cannot tell
                // apart from a sensor that reports that same value.
                return default(Brimeto.Ssi.Interfaces.Gnss.PositionRate);
            }
            return sensor.GetPositionRate();
        }

        public bool StopPositioning()
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StopPositioning();
        }

        public void BeginStopPositioning()
        {
            var sensor = SensorData;
            // With no sensor nothing happens, and because the method returns void the caller is
            // not told; the next method behaves the same way.
            if (sensor != null)
            {
                sensor.BeginStopPositioning();
            }
        }

        public void BeginStopPositioingAndStartPositioing()
        {
            var sensor = SensorData;
            if (sensor != null)
            {
                sensor.BeginStopPositioingAndStartPositioning();
            }
        }

        public bool SetSatelliteMask(GNSSSatelliteMask param)
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.SetSatelliteMask(param);
        }

        public bool StartSatelliteStreaming()
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartSatelliteStreaming();
        }

        /// <summary>
        /// Like BeginStopPositioning, a missing sensor is ignored without any result.
        /// </summary>
        public void StopSatelliteStreaming()
        {
            var sensor = SensorData;
            if (sensor != null)
            {
                sensor.StopSatelliteStreaming();
            }
        }

        public bool Reset()
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            // The bool comes from the sensor's BeginRset; with no sensor the reset is not
            // attempted and false is returned.
            return sensor.BeginRset();
        }
        public bool SetStreamingTiltValues(bool mode)
        {
            var sensor = SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.SetStreamingTiltValues(mode);
        }

        public CalibrationAgeInformation GetCalibrationAgeLimit()
        {
            var sensor = this.SensorData;
            if (sensor != null)
            {
                // Returns null with no sensor, so callers must check before reading
                // LastCalibration or CalibrationAgeLimit.
                return sensor.GetCalibrationAgeLimit();
            }

            return null;
        }

        public bool SetCalibrationAgeLimit(int calibrationAgeLimit)
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.SetCalibrationAgeLimit(calibrationAgeLimit);
        }

        /// <summary>
        /// Taken from a fixed ConstApiGNSS list without consulting SensorData, so it can be read
        /// even when there is no sensor.
        /// </summary>
        public int TiltSensorCalibrationStepCount => ConstApiGNSS.TiltSensorCalibrationSteps.Count;

        /// <summary>
        /// Start, Confirm and Cancel only forward to the sensor. Progress comes back through
        /// TiltSensorCalibrationStateChanged, whose CalibrationEventArgs carries State and
        /// Progress.
        /// </summary>
        public bool StartTiltSensorCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartTiltSensorCalibration();
        }

        public bool ConfirmTiltSensorCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.ConfirmTiltSensorCalibration();
        }

        public bool CancelTiltSensorCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.CancelTiltSensorCalibration();
        }

        public int MechanicalMisalignmentCalibrationStepCount => ConstApiGNSS.MechanicalMisalignmentCalibrationSteps.Count;

        /// <summary>
        /// Progress for this calibration comes back through
        /// MechanicalMisalignmentCalibrationStateChanged; the reset and bias groups below report
        /// through their own matching events.
        /// </summary>
        public bool StartMechanicalMisalignmentCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartMechanicalMisalignmentCalibration();
        }

        public bool ConfirmMechanicalMisalignmentCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.ConfirmMechanicalMisalignmentCalibration();
        }

        public bool CancelMechanicalMisalignmentCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.CancelMechanicalMisalignmentCalibration();
        }

        public int MechanicalMisalignmentCalibrationResetStepCount => ConstApiGNSS.MechanicalMisalignmentCalibrationResetSteps.Count;

        public bool StartMechanicalMisalignmentCalibrationReset()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartMechanicalMisalignmentCalibrationReset();
        }

        public bool ConfirmMechanicalMisalignmentCalibrationReset()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.ConfirmMechanicalMisalignmentCalibrationReset();
        }

        public bool CancelMechanicalMisalignmentCalibrationReset()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.CancelMechanicalMisalignmentCalibrationReset();
        }

        public int BiasCalibrationStepCount => ConstApiGNSS.BiasCalibrationSteps.Count;

        public bool StartBiasCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.StartBiasCalibration();
        }

        public bool ConfirmBiasCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.ConfirmBiasCalibration();
        }

        public bool CancelBiasCalibration()
        {
            var sensor = this.SensorData;
            if (sensor == null)
            {
                return false;
            }
            return sensor.CancelBiasCalibration();
        }

        public EventHandler OnCalibrationFailed
        {
            get
            {
                // The handler is kept on BaseConstApi, not in this control, so setting it here
                // replaces the one seen by any other code that reads
                // BaseConstApi.OnCalibrationFailed.
                return BaseConstApi.OnCalibrationFailed;
            }
            set
            {
                BaseConstApi.OnCalibrationFailed = value;
            }
        }

        /// <summary>
        /// IMUの制御状態を取得する．
        /// </summary>
        /// <returns></returns>
        public InertialNavigationMode GetInertialNavigationMode()
        {
            if (this.SensorData != null)
            {
                // Asks ConstApiGNSS for the mode of the underlying Sensor, not the SensorData
                // wrapper; only SDK Off and RTKTilt are translated to this class's modes.
                switch (ConstApiGNSS.GetInertialNavigationMode(this.SensorData.Sensor))
                {
                    case Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.Off:
                        return InertialNavigationMode.Off;
                    case Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.RTKTilt:
                        return InertialNavigationMode.SurveyPole;
                }
            }
            // With no sensor, or an SDK mode with no name here, this returns -1, a value outside the
            // enum; callers comparing against the named members get no match.
            return (InertialNavigationMode)(-1);
        }

        /// <summary>
        /// IMUの制御状態を設定する．
        /// </summary>
        /// <param name="newState">新しい動作状態</param>
        /// <returns>成功した場合に true</returns>
        public async Task<bool> SetInertialNavigationMode(InertialNavigationMode newState)
        {
            if (this.SensorData != null)
            {
                // The SDK has no mode for a vehicle, so OffRoadVehicle cannot be set.
                switch (newState)
                {
                    case InertialNavigationMode.Off:
                        return await ConstApiGNSS.SetInertialNavigationMode(this.SensorData.Sensor, Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.Off);
                    case InertialNavigationMode.SurveyPole:
                        return await ConstApiGNSS.SetInertialNavigationMode(this.SensorData.Sensor, Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.RTKTilt);
                }
            }
            // Reached with no sensor, and also for OffRoadVehicle and Extrapolate, neither of
            // which is sent to the sensor.
            return false;
        }

        /// <summary>
        /// Antenna Phase-Center Height から Aantenna-Horizontal Distance を算出するために使われる値をセンサーにセットする．
        /// </summary>
        public bool SetAntennaHeight(double val)
        {
            if (this.SensorData != null)
            {
                // The height goes to the underlying Sensor through ConstApiGNSS; with no sensor,
                // false is returned and nothing is sent.
                return ConstApiGNSS.SetAntennaHeight(this.SensorData.Sensor, val);
            }
            return false;
        }

        public async Task<bool> SetStreamingImuData(bool mode)
        {
            if (this.SensorData != null)
            {
                // Turns IMU streaming on or off on the underlying Sensor through ConstApiGNSS;
                // with no sensor the task completes with false.
                return await ConstApiGNSS.SetStreamingImuData(this.SensorData.Sensor, mode);
            }
            return false;
        }

        public static string IMUAnglesFormat(double val)
        {
            // The formatting follows the current units set in the Brimeto SSI component settings,
            // not a fixed unit.
            return Brimeto.Ssi.Components.Core.Formats.Units.Angles.Format(val);
        }
        #endregion
    }
    #endregion

}
