/*
 * Wraps a GNSS receiver's Ssi interfaces in static helpers. They connect and disconnect, start and
 * end RTK surveys, start and stop positioning and streaming, set satellite masks, run calibrations
 * and copy observations into GNSSRawData. Most public methods build a CommandItem holding the
 * sensor, an input and a worker delegate, then return what SetCommand or GetCommand reports.
 * Begin-style workers give the receiver a completion callback, which builds a second CommandItem
 * carrying the IAsyncResult to the matching End call, always through the shared Sensor property.
 * Three async methods reset _isEnd and _result under _syncObject, queue a worker and poll _isEnd
 * every 50 ms.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble;
using Brimeto.Ssi.Interfaces.Gnss.InertialNavigation;
using Brimeto.Ssi.Interfaces.Gnss.Positioning;
using Brimeto.Ssi.Interfaces.Gnss.RtkInitialization;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;
using Brimeto.Ssi.Interfaces.Gnss.SensorProperties;
using Brimeto.Ssi.Interfaces.SensorProperties;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// GNSSアクセス用ユーティリティクラス
    /// </summary>
    public class ConstApiGNSS : BaseConstApi
    {
        #region 補正値計算のキャリブレーションプロパティ（計測NAVI固有）

        /// <summary>
        /// 傾斜センサキャリブレーションコンテナ
        /// </summary>
        public static CalibrationContainer TiltSensorCalibrationContainer { get; set; }

        /// <summary>
        /// 傾斜センサキャリブレーションの手順
        /// </summary>
        public static ObservableCollection<ICalibrationStep> TiltSensorCalibrationSteps { get; set; } = new ObservableCollection<ICalibrationStep>();

        /// <summary>
        /// 取り付け誤差キャリブレーションコンテナ
        /// </summary>
        public static CalibrationContainer MechanicalMisalignmentCalibrationContainer { get; set; }

        /// <summary>
        /// 取り付け誤差キャリブレーションの手順
        /// </summary>
        public static ObservableCollection<ICalibrationStep> MechanicalMisalignmentCalibrationSteps { get; set; } = new ObservableCollection<ICalibrationStep>();

        /// <summary>
        /// 取り付け誤差リセットキャリブレーションコンテナ
        /// </summary>
        public static CalibrationContainer MechanicalMisalignmentCalibrationResetContainer { get; set; }

        /// <summary>
        /// 取り付け誤差リセットキャリブレーションの手順
        /// </summary>
        public static ObservableCollection<ICalibrationStep> MechanicalMisalignmentCalibrationResetSteps { get; set; } = new ObservableCollection<ICalibrationStep>();

        /// <summary>
        /// バイアスキャリブレーションコンテナ
        /// </summary>
        public static CalibrationContainer BiasCalibrationContainer { get; set; }

        /// <summary>
        /// バイアスキャリブレーションの手順
        /// </summary>
        public static ObservableCollection<ICalibrationStep> BiasCalibrationSteps { get; set; } = new ObservableCollection<ICalibrationStep>();
        #endregion

        #region 接続系
        /// <summary>
        /// 測量初期設定画面からの接続
        /// </summary>
        /// <param name="sensor">センサインスタンス</param>
        /// <param name="orionInfo">接続状態引き渡し用構造体</param>
        /// <returns></returns>
        public static async Task<ConnectError> AutoConnect(ISensor sensor, TSControl.TInitializeOrionInfo orionInfo)
        {
            // Every exception lands in one of the catch clauses below and then falls through to
            // the Fail return. C# picks the first clause whose type matches, so only a
            // ConnectionException that none of the narrower clauses above it caught reaches the
            // low-battery message. Reordering these clauses changes which exceptions show that
            // message.
            try
            {
                // Reset so that the value returned after the wait comes from this attempt's
                // completion callback, which writes None, Fail or BatteryLow into the same shared
                // field.
                m_Error = ConnectError.None;
                // When no connection settings come back, the connect is skipped and the method
                // ends with the Fail return at the bottom.
                ConnectionSettings setting = GetConnectionSettings(sensor, orionInfo);
                if (setting != null)
                {
                    IAsyncResult res;
                    // 接続開始
                    res = sensor.BeginConnect(setting, OnConnectionCompleted);
                    // 非同期処理
                    while (res.IsCompleted == false)
                    {
                        // Polls the IAsyncResult every 200 ms with Task.Delay, so the awaiting
                        // caller's thread is free between checks. The result is read only after
                        // IsCompleted turns true, by which time OnConnectionCompleted has run
                        // EndConnect and stored its outcome in m_Error.
                        await Task.Delay(200);
                    }
                    // Returns the code stored by OnConnectionCompleted: None on success,
                    // BatteryLow for the one recognised power message, Fail for any other failure.
                    return m_Error;
                }
            }
            catch (DriverException dex)
            {
            }
            catch (Brimeto.Ssi.OperationCanceledException ocex)
            {
            }
            catch (OperationTimeoutException otex)
            {
            }
            catch (AlreadyConnectedException acex)
            {
            }
            catch (AuthorizationException aex)
            {
            }
            catch (ConnectionException cex)
            {
                // Shows the low-battery message for the remaining ConnectionException cases; the
                // method still returns Fail afterwards.
                MesBox.ShowError(Resources.CommunicationsMessage_BattteryLowGNSS);
            }
            catch (Exception e)
            {
            }
            // Reached after any caught exception and when no connection settings were produced.
            return ConnectError.Fail;
        }
        /// <summary>
        /// 接続設定情報取得
        /// </summary>
        /// <param name="sensor">センサインスタンス</param>
        /// <param name="orionInfo">接続状態引き渡し用構造体</param>
        /// <returns></returns>
        static ConnectionSettings GetConnectionSettings(ISensor sensor, TSControl.TInitializeOrionInfo orionInfo)
        {
            return null;
        }
        /// <summary>
        /// 接続完了時処理
        /// </summary>
        /// <param name="ar"></param>
        static void OnConnectionCompleted(IAsyncResult ar)
        {
            try
            {
                // EndConnect raises the failure of the connect that AutoConnect started. It is
                // called on the shared Sensor rather than on a parameter, so Sensor has to refer
                // to the same object that began the connection.
                Sensor.EndConnect(ar);
                m_Error = ConnectError.None;
            }
            catch (Exception ex)
            {
                // Any failure starts as Fail. Only an exact, case-sensitive match of the whole
                // exception message against the fixed text below upgrades it to BatteryLow, so a
                // message differing by a single character stays Fail.
                m_Error = ConnectError.Fail;
                if (ex != null)
                {
                    if (string.IsNullOrEmpty(ex.Message) == false)
                    {
                        if (ex.Message == "Could not connect-EN_NO_POWER: Connection process stops, not enough power (2026)")
                        {
                            m_Error = ConnectError.BatteryLow;
                        }
                    }
                }
                // After a failure the sensor is driven back toward Disconnected. A connected or
                // disconnecting sensor is disconnected, a pending connect is cancelled, and an
                // already disconnected one is left alone. Any other state throws
                // ArgumentOutOfRangeException out of this completion callback, after m_Error has
                // already been set.
                switch (Sensor.ConnectionState)
                {
                    case ConnectionState.Connected:
                        Sensor.Disconnect();
                        break;
                    case ConnectionState.Connecting:
                        Sensor.CancelConnect();
                        break;
                    case ConnectionState.Disconnecting:
                        Sensor.Disconnect();
                        break;
                    case ConnectionState.Disconnected:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// 切断処理
        /// </summary>
        /// <param name="mode">Continuous ケーブルがアクティブの場合、そのケーブルのみ接続を解除できます。次にケーブルが接続された場合は、すぐに自動的に再接続されます。
        /// Redundant 全モードで解除できます。次のケーブルが接続された場合は、SDK アプリケーションがさらに接続することはできません。
        /// Permanent 全モードで解除できます。次のケーブルが接続された場合は、接続を解除したのと同じデバイスに自動的に再接続されます。</param>
        /// <returns></returns>
        public static bool Disconnect(ISensor sensor, DisconnectMode mode = DisconnectMode.Continuous)
        {
            // Goes through GetCommand rather than SetCommand, so the bool produced by
            // DisconnectInThread comes back to the caller, with false given as the fallback.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, mode, DisconnectInThread);
            return command.GetCommand<bool>(false);
        }
        /// <summary>
        /// 切断処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool DisconnectInThread(CommandItem data)
        {
            // Only a Connected sensor is disconnected and reported as true. A null item, a null
            // sensor or any other state, including Connecting, returns false without touching the
            // sensor. The mode read here is the one stored by Disconnect, Continuous by default.
            if (data != null)
            {
                if (data.Sensor != null)
                {
                    if (data.Sensor.ConnectionState == ConnectionState.Connected)
                    {
                        DisconnectMode mode = data.GetInput<DisconnectMode>();
                        data.Sensor.Disconnect(mode);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region コンポジションオブザベーション系

        /// <summary>
        /// 観測情報を観測用データ構造体に出力する
        /// </summary>
        /// <param name="observationContainer"></param>
        /// <param name="gnssRawData"></param>
        public static void UpdateObservationInfo(IObservationContainer observationContainer, ref GNSSRawData gnssRawData)
        {
            // Each observation type is fetched separately from the container, and missing ones get
            // a placeholder. Precision, RMS and coordinates get DataEmpty, the satellite count and
            // correction age get 0, solution type and RTK status get -1 casts, the timestamp gets
            // the current UTC time and VCV gets zeros. IMU alignment, velocity, motion state, tilt
            // and tilt precision are written only when present, so absent ones keep what
            // gnssRawData already held. A null container or null data leaves everything unchanged.
            if (observationContainer != null && gnssRawData != null)
            {
                IPrecisionObservation precisionObservation = observationContainer.
                    GetObservation<IPrecisionObservation>(ObservationType.Precision);
                //水平・垂直精度
                if (precisionObservation != null)
                {
                    // Horizontal and vertical precision are always set as a pair; if the precision
                    // observation is missing, both halves become DataEmpty together.
                    gnssRawData.SetPrecision(precisionObservation.HorizontalPrecision, precisionObservation.VerticalPrecision);
                }
                else
                {
                    gnssRawData.SetPrecision(Distance.DataEmpty, Distance.DataEmpty);
                }

                // PDOP prefers the plain dilution-of-precision observation and only then tries the
                // extended one. With neither present, Distance.DataEmpty is stored as the PDOP.
                IDilutionOfPrecisionObservation dilutionOfPrecision = observationContainer.
                    GetObservation<IDilutionOfPrecisionObservation>(ObservationType.DilutionOfPrecision);
                //PDOP
                if (dilutionOfPrecision != null)
                {
                    gnssRawData.SetPDOP(dilutionOfPrecision.PDOP);
                }
                else
                {
                    IExtendedDilutionOfPrecisionObservation extendedDilutionOfPrecision = observationContainer.
                        GetObservation<IExtendedDilutionOfPrecisionObservation>(ObservationType.ExtendedDilutionOfPrecision);
                    gnssRawData.SetPDOP(extendedDilutionOfPrecision != null
                        ? extendedDilutionOfPrecision.PDOP : Distance.DataEmpty);
                }
                //RMS
                IRmsObservation rmsObservation = observationContainer.
                    GetObservation<IRmsObservation>(ObservationType.Rms);
                // RMS takes the observation value as given, or DataEmpty when the container has no
                // RMS observation.
                gnssRawData.SetRMS(rmsObservation != null ? rmsObservation.Rms : Distance.DataEmpty);
                //Coordinate
                ICoordinateObservation coordinateObservation = observationContainer.
                    GetObservation<ICoordinateObservation>(ObservationType.Coordinate);
                if (coordinateObservation != null)
                {
                    // Latitude, longitude and height are passed to SetCoordinate in that order.
                    // The ground coordinate below uses the same order and the same three-part
                    // DataEmpty placeholder.
                    gnssRawData.SetCoordinate(coordinateObservation.Coordinates.Latitude,
                        coordinateObservation.Coordinates.Longitude, coordinateObservation.Coordinates.Height);
                }
                else
                {
                    gnssRawData.SetCoordinate(Angle.DataEmpty, Angle.DataEmpty, Distance.DataEmpty);
                }
                //GroundCoordinate
                IGroundCoordinateObservation groundCoordinateObservation = observationContainer.
                    GetObservation<IGroundCoordinateObservation>(ObservationType.GroundCoordinate);
                if (groundCoordinateObservation != null)
                {
                    gnssRawData.SetGroundCoordinate(groundCoordinateObservation.Coordinates.Latitude,
                        groundCoordinateObservation.Coordinates.Longitude, groundCoordinateObservation.Coordinates.Height);
                }
                else
                {
                    gnssRawData.SetGroundCoordinate(Angle.DataEmpty, Angle.DataEmpty, Distance.DataEmpty);
                }

                //ISatellitesObservation
                ISatellitesObservation satellitesObservation = observationContainer.
                    GetObservation<ISatellitesObservation>(ObservationType.Satellites);
                // A missing satellites observation stores a count of 0, which reads the same as a
                // receiver that reports tracking no satellites.
                gnssRawData.SetNumberOfSatellites(satellitesObservation != null
                    ? satellitesObservation.NumberOfSatellites : 0);
                //SolutionType
                ISolutionTypeObservation solutionTypeObservation = observationContainer.
                    GetObservation<ISolutionTypeObservation>(ObservationType.SolutionType);
                // -1 cast to SolutionType marks a missing observation. Code reading the solution
                // type has to accept that value, which need not match any named member.
                gnssRawData.SetSolutionType(solutionTypeObservation != null
                    ? solutionTypeObservation.SolutionType : (SolutionType)(-1));
                //RTKErrorStatus
                IRtkStatusObservation rtkStatusObservation = observationContainer.
                    GetObservation<IRtkStatusObservation>(ObservationType.RtkStatus);
                // The RTK error status uses the same -1 cast as its missing-observation marker.
                gnssRawData.SetRTKErrorStatus(rtkStatusObservation != null
                    ? rtkStatusObservation.RTKErrorStatus : (RTKErrorStatus)(-1));
                //Age
                ICorrectionAgeObservation correctionAgeObservation = observationContainer.
                    GetObservation<ICorrectionAgeObservation>(ObservationType.CorrectionAge);
                // Correction age is stored as TimeSpan.TotalSeconds, a double. For example, an age
                // of 1.5 s is stored as 1.5. A missing observation stores 0, which reads the same
                // as an age of zero.
                gnssRawData.SetTotalSeconds(correctionAgeObservation != null ?
                    correctionAgeObservation.Age.TotalSeconds : 0);
                //GPSTime
                IGpsTimeObservation gpsTimeObservation = observationContainer.
                    GetObservation<IGpsTimeObservation>(ObservationType.GpsTime);
                if (gpsTimeObservation != null)
                {
                    // GPS time is moved to UTC by subtracting GpsUtcOffset seconds, then passed
                    // through ToLocalTimeX. Example: a GpsTime of 12:00:18 with an offset of 18
                    // gives 12:00:00 before that conversion.
                    gnssRawData.SetTimeStamp((gpsTimeObservation.GpsTime -
                        TimeSpan.FromSeconds(gpsTimeObservation.GpsUtcOffset)).ToLocalTimeX());
                }
                else
                {
                    gnssRawData.SetTimeStamp(DateTime.UtcNow);
                }
                //VCV
                IVCVObservation vc = observationContainer.
                    GetObservation<IVCVObservation>(ObservationType.VCV);
                if (vc != null)
                {
                    // The six VCV values are passed in xx, xy, xz, yy, yz, zz order. A missing
                    // observation stores all six as zero.
                    gnssRawData.SetVCV(vc.VCVxx, vc.VCVxy, vc.VCVxz, vc.VCVyy, vc.VCVyz, vc.VCVzz);
                }
                else
                {
                    gnssRawData.SetVCV(0, 0, 0, 0, 0, 0);
                }
                // IMU Alignment Status
                IIMUAlignmentStatusObservation imu = observationContainer.
                    GetObservation<IIMUAlignmentStatusObservation>(ObservationType.IMUAlignmentStatus);
                if (imu != null)
                {
                    // The cast converts by underlying numeric value, so
                    // GNSSRawData.IMUAlignmentStatus must keep the same numbers as the SDK enum
                    // for the mapping to hold. The same holds for the MotionState cast further
                    // down.
                    gnssRawData.AlignmentStatus = (GNSSRawData.IMUAlignmentStatus)imu.AlignmentStatus;
                }
                // Velocity
                IVelocityObservation velocity = observationContainer.
                    GetObservation<IVelocityObservation>(ObservationType.Velocity);
                if (velocity != null)
                {
                    // Heading, horizontal and vertical speed are copied exactly as the observation
                    // gives them; no unit conversion happens here.
                    gnssRawData.VelocityHeading = velocity.Heading;
                    gnssRawData.VelocityHorizontal = velocity.Horizontal;
                    gnssRawData.VelocityVertical = velocity.Vertical;
                }
                // Motion State
                IMotionStateObservation motionState = observationContainer.
                    GetObservation<IMotionStateObservation>(ObservationType.MotionState);
                if (motionState != null)
                {
                    gnssRawData.State = (GNSSRawData.MotionState)motionState.State;
                }
                // Tilt
                ITiltObservation tilt = observationContainer.
                    GetObservation<ITiltObservation>(ObservationType.Tilt);
                if (tilt != null)
                {
                    // Pitch, roll and yaw are copied as given. The precision block below fills the
                    // matching three precision fields only when its own observation is present,
                    // independently of this one.
                    gnssRawData.TiltPitch = tilt.Pitch;
                    gnssRawData.TiltRoll = tilt.Roll;
                    gnssRawData.TiltYaw = tilt.Yaw;
                }
                // Tilt Precision
                ITiltPrecisionObservation tiltPrecision = observationContainer.
                    GetObservation<ITiltPrecisionObservation>(ObservationType.TiltPrecision);
                if (tiltPrecision != null)
                {
                    gnssRawData.TiltPitchPrecision = tiltPrecision.PitchPrecision;
                    gnssRawData.TiltRollPrecision = tiltPrecision.RollPrecision;
                    gnssRawData.TiltYawPrecision = tiltPrecision.YawPrecision;
                }
            }
        }
        #endregion

        #region 単方向通信メソッド(スタート/エンドサーベイ)
        /// <summary>
        /// Begin系のスタートサーベイ
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginStartSurvey(ISensor sensor, GNSSSurveySettings param, Action callBack)
        {
            // The callBack is stored with the command. EndStartSurveyInThread later retrieves it
            // through GetCallBack from the completion's IAsyncResult, whose async state is this
            // CommandItem, and runs it. The returned bool only tells whether SetCommand accepted
            // the Begin command, not whether the survey started.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, param, BeginStartSurveyInThread, callBack);
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.StartSurvey);
        }
        private static bool BeginStartSurveyInThread(CommandItem data)
        {
            try
            {
                if (data != null && CheckInstance(data.Sensor))
                {
                    ISsiRtkSurvey instance = GetISsiRtkSurvey(data.Sensor);
                    GNSSSurveySettings param = data.GetInput<GNSSSurveySettings>();
                    if (instance != null && param != null)
                    {
                        SurveySettings s = null;
                        // Survey settings are built per correction source. A VRS rover uses NTRIP,
                        // an RTK rover an external radio, and a long-range rover Bluetooth. An RTK
                        // base uses an external radio plus the antenna height set below. Any other
                        // type leaves s null.
                        switch (param.CorrectionDataSourceType)
                        {
                            case GNSSSurveySettings.Type.VRSRover:
                                s = GetSurveySettingsVRSRover(instance, param);
                                break;
                            case GNSSSurveySettings.Type.RTKRover:
                                s = GetSurveySettingsRtkRover(instance, param);
                                break;
                            case GNSSSurveySettings.Type.RTKLongRangeRover:
                                s = GetSurveySettingsRtkLongRangeRover(instance, param);
                                break;
                            case GNSSSurveySettings.Type.RTKBase:
                                s = GetSurveySettingsRtkBase(instance, param);
                                //アンテナハイト設定
                                ISsiAntenna ssiAntenna = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiAntenna>();
                                // The base antenna height is written only when the receiver
                                // supports an external antenna, and it is measured with
                                // MeasurementMethod.True. param.RTKBase.AntennaHeight is cast to
                                // double, so it has to hold a value for the base case.
                                if (ssiAntenna.IsSupported(AntennaType.External))
                                {
                                    IAntenna externalGNSSAntenna = ssiAntenna.GetAntenna(AntennaType.External);

                                    externalGNSSAntenna.HeightConfiguration = new AntennaHeightConfiguration((double)param.RTKBase.AntennaHeight,
                                        MeasurementMethod.True);
                                    ssiAntenna.SetAntenna(externalGNSSAntenna);
                                }
                                break;
                        }
                        // data is passed as the async state so the completion path can reach this
                        // CommandItem and the callBack stored in it.
                        instance.BeginStartSurvey(s, OnBeginStartSurveyCompleted, data);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while building settings or issuing the Begin call stores its
                // message in MeasureErrorMessage and returns false. No completion follows in that
                // case, so the caller's callBack is not run.
                MeasureErrorMessage = ex.Message;
                return false;
            }
            return false;
        }
        /// <summary>
        /// Begin系のスタートサーベイ終了時処理
        /// </summary>
        /// <param name="ar"></param>
        static void OnBeginStartSurveyCompleted(IAsyncResult ar)
        {
            // Runs when the receiver completes the Begin call. It wraps the IAsyncResult in an End
            // command, so EndStartSurvey runs through CommandItem rather than inside this
            // callback, against the shared Sensor.
            CommandItem commandEnd = new CommandItem();
            commandEnd.SetFunction(Sensor, ar, EndStartSurveyInThread);
            commandEnd.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StartSurvey);
        }
        /// <summary>
        /// Begin系のスタートサーベイ終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStartSurveyInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiRtkSurvey instance = GetISsiRtkSurvey(data.Sensor);
                if (instance != null)
                {
                    // The IAsyncResult stored by OnBeginStartSurveyCompleted is what
                    // EndStartSurvey needs to finish the operation started in
                    // BeginStartSurveyInThread.
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    try
                    {
                        // EndStartSurvey raises the outcome. An SsiException stores its message
                        // and returns false. The finally block runs the caller's callBack on both
                        // paths, and also before any other exception leaves this method.
                        instance.EndStartSurvey(res);
                        return true;
                    }
                    catch (SsiException e)
                    {
                        MeasureErrorMessage = e.Message;
                        return false;
                    }
                    finally
                    {
                        //スレッドがあったら起動する
                        Action callBack = GetCallBack(res) as Action;
                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// End系のスタートサーベイコントロール部
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task<bool> StartSurvey(ISensor sensor, GNSSSurveySettings param)
        {
            // Resets the shared _isEnd and _result pair under _syncObject, then queues
            // StartSurveyInThread. If the command is accepted, it waits for _isEnd and returns
            // whatever the worker left in _result. SetStreamingImuData and
            // SetInertialNavigationMode share the same pair, so these three waits must not
            // overlap.
            CommandItem command = new CommandItem();
            lock (_syncObject)
            {
                _isEnd = false;
                _result = false;
            }
            command.SetFunction(sensor, param, StartSurveyInThread);
            // A rejected command returns false at once without waiting. The call passes ID
            // StartRTKBaseSurvey and 3 * 1000 as its extra SetCommand argument.
            if (command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartRTKBaseSurvey, 3 * 1000) == true)
            {
                //待機
                while (_isEnd == false)
                {
                    // Each 50 ms tick sleeps on a pool thread through Task.Run instead of on the
                    // awaiting context. The loop ends only when a worker sets _isEnd.
                    await Task.Run(() => { System.Threading.Thread.Sleep(50); });
                }
                return _result;
            }
            return false;
        }
        private static bool StartSurveyInThread(CommandItem data)
        {
            try
            {
                if (data != null && CheckInstance(data.Sensor))
                {
                    ISsiRtkSurvey instance = GetISsiRtkSurvey(data.Sensor);
                    GNSSSurveySettings param = data.GetInput<GNSSSurveySettings>();
                    if (instance != null && param != null)
                    {
                        SurveySettings s = null;
                        // This switch sends RTKLongRangeBase, as well as RTKBase, through
                        // GetSurveySettingsRtkBase and the antenna-height step, and it has no
                        // RTKLongRangeRover case, unlike the Begin path above.
                        switch (param.CorrectionDataSourceType)
                        {
                            case GNSSSurveySettings.Type.VRSRover:
                                s = GetSurveySettingsVRSRover(instance, param);
                                break;
                            case GNSSSurveySettings.Type.RTKRover:
                                s = GetSurveySettingsRtkRover(instance, param);
                                break;
                            case GNSSSurveySettings.Type.RTKBase:
                            case GNSSSurveySettings.Type.RTKLongRangeBase:
                                s = GetSurveySettingsRtkBase(instance, param);
                                //アンテナハイト設定
                                ISsiAntenna ssiAntenna = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiAntenna>();
                                if (ssiAntenna.IsSupported(AntennaType.External))
                                {
                                    IAntenna externalGNSSAntenna = ssiAntenna.GetAntenna(AntennaType.External);

                                    externalGNSSAntenna.HeightConfiguration = new AntennaHeightConfiguration((double)param.RTKBase.AntennaHeight,
                                        MeasurementMethod.True);
                                    ssiAntenna.SetAntenna(externalGNSSAntenna);
                                }
                                break;
                        }
                        // StartSurvey is the blocking SDK call. _result becomes true only after it
                        // returns without throwing.
                        instance.StartSurvey(s);
                        lock (_syncObject)
                        {
                            _result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stores its message for the UI and forces _result to false.
                MeasureErrorMessage = ex.Message;
                lock (_syncObject)
                {
                    _result = false;
                }
            }
            finally
            {
                // _isEnd is set in finally, so the polling loop in StartSurvey stops on success,
                // failure and exception alike.
                lock( _syncObject)
                {
                    _isEnd = true;
                }
            }

            // If the sensor check or the interface lookup fails, nothing writes _result here, so
            // the value from StartSurvey's reset, false, is returned.
            return _result;
        }
        /// <summary>
        /// 設定情報を取得する(VRSモード)
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        static SurveySettings GetSurveySettingsVRSRover(ISsiRtkSurvey instance, GNSSSurveySettings param)
        {
            // Builds an NTRIP correction source over a link parameter of type Unknown. Mount
            // point, credentials, server address and port are copied from param.VrsRover, and the
            // data format is mapped by GetCorrectionDataFormat. Null comes back when any creation
            // fails or the source does not expose NTRIP settings.
            if (instance != null && param != null)
            {
                ILinkParameter linkParameter = instance.CreateLinkParameter(LinkParameterType.Unknown);
                if (linkParameter != null)
                {
                    ICorrectionDataSource correctionDataSource = instance.CreateCorrectionDataSource(CorrectionDataSourceType.Ntrip);
                    if (correctionDataSource != null)
                    {
                        ICorrectionDataSourceNTRIPSettings settings = correctionDataSource as ICorrectionDataSourceNTRIPSettings;
                        if (settings != null)
                        {
                            settings.DataFormat = GetCorrectionDataFormat(param.VrsRover.DataFormat);
                            settings.MountPoint = param.VrsRover.MountPoint;
                            settings.User = param.VrsRover.UserID;
                            settings.Password = param.VrsRover.Password;
                            settings.ServerAddress = param.VrsRover.ServerAddress;
                            settings.ServerPort = param.VrsRover.ServerPort;
                            return new SurveySettings(linkParameter, correctionDataSource);
                        }
                    }
                }
            }
            return null;
        }
        private static CorrectionDataFormat GetCorrectionDataFormat(CorrectionDataSourceVRSDefine.Type type)
        {
            // Collapses the VRS service types into two SDK formats. Example: TJ_RTK_RTCM32_GAL and
            // NS_VRS_RTCM23 give Rtcm3, while NS_VRS_CMR_PLUS gives Cmr3x. Any value not listed
            // falls through to Cmr3x, so a new RTCM type has to join an Rtcm3 group to be sent as
            // RTCM.
            switch (type)
            {
                case CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMRx:
                case CorrectionDataSourceVRSDefine.Type.TJ_VRS_CMRx_GAL:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_Plus:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR:
                    return CorrectionDataFormat.Cmr3x;

                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_GAL:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_RTK_RTCM3:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_CMR_RTK_RTCM32:
                    return CorrectionDataFormat.Rtcm3;

                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM23:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM23_GPS:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM24_GPS:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM30:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM30_GPS:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM31:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_GLO:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_MSM:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_MSM5:
                case CorrectionDataSourceVRSDefine.Type.TJ_RTK_RTCM32_MSM7:
                case CorrectionDataSourceVRSDefine.Type.NS_RRS_RTCM30:
                case CorrectionDataSourceVRSDefine.Type.NS_RRS_RTCM23:
                case CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM32:
                case CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM32_MSM5:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_RTCM30:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_RTCM23:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32_MSM5:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM32_MSM7:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GRE_RTCM32_M5:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GREJ_RTCM32_M5:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GRJ_RTCM32_M5:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GRJ_RTCM32_M7:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_RTCM3:
                case CorrectionDataSourceVRSDefine.Type.NS_RRS_GNSS_RTCM3:
                case CorrectionDataSourceVRSDefine.Type.NS_JGD2011_VRS_RTCM:
                    return CorrectionDataFormat.Rtcm3;

                case CorrectionDataSourceVRSDefine.Type.NS_VRS_CMR:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_CMR_PLUS:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_CMR_P:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GNSS_CMR_X:
                case CorrectionDataSourceVRSDefine.Type.NS_VRS_GRE_CMR_X:
                case CorrectionDataSourceVRSDefine.Type.NS_JGD2011_VRS_CMR_X:
                    return CorrectionDataFormat.Cmr3x;
            }

            return CorrectionDataFormat.Cmr3x;
        }
        /// <summary>
        /// 設定情報を取得する(RTKロングレンジレシーバ)
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        static SurveySettings GetSurveySettingsRtkLongRangeRover(ISsiRtkSurvey instance, GNSSSurveySettings param)
        {
            // Builds a Bluetooth link with a Bluetooth base-station correction source. Null comes
            // back when the link or the source cannot be created or the Bluetooth address is
            // empty. If the source does not expose rover settings, SurveySettings is still
            // returned with the source as created.
            if (instance != null && param != null)
            {
                ILinkParameter linkParameter = instance.CreateLinkParameter(LinkParameterType.Bluetooth);

                if (linkParameter != null)
                {
                    ICorrectionDataSource correctionDataSource = instance.CreateCorrectionDataSource(CorrectionDataSourceType.BluetoothBaseStationRposCmrRtcm);
                    if (correctionDataSource != null)
                    {
                        ICorrectionDataSourceBluetoothRoverSettings settings = correctionDataSource as ICorrectionDataSourceBluetoothRoverSettings;
                        if (settings != null)
                        {
                            // BluetoothAdressは「00:00:00:00:00:00」を「000000000000」に変換する必要がある
                            if (string.IsNullOrEmpty(param.Bluetooth.Address) == false)
                            {
                                // Every colon is removed and the remaining characters are kept in
                                // order, which is the address form the rover settings take.
                                string bluetoothAddressWithoutColons = param.Bluetooth.Address.Replace(":", "");
                                settings.BluetoothAddress = bluetoothAddressWithoutColons;
                            }
                            else
                            {
                                // An empty or null address aborts before the data format is set,
                                // so nothing is built for a rover without a paired base.
                                return null;
                            }
                            settings.DataFormat = param.RTKRover.RtkFormat;
                            // -1 is set as the base station index here and in
                            // GetSurveySettingsRtkRover, together with the RTK format taken from
                            // param.RTKRover.
                            settings.BaseStationIndex = -1;
                        }
                        return new SurveySettings(linkParameter, correctionDataSource);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 設定情報を取得する(RTKレシーバ)
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        static SurveySettings GetSurveySettingsRtkRover(ISsiRtkSurvey instance, GNSSSurveySettings param)
        {
            // The serial port settings go on the external radio link, and the RTK format and base
            // index go on the correction source. A failed cast only skips those assignments. Null
            // is returned only when the link or the correction source cannot be created.
            if (instance != null && param != null)
            {
                ILinkParameter linkParameter = instance.CreateLinkParameter(LinkParameterType.ExternalRadio);

                if (linkParameter != null)
                {
                    ILinkParameterExternalRadioSettings settings = linkParameter as ILinkParameterExternalRadioSettings;
                    if (settings != null)
                    {
                        settings.Port = param.Serial.Port;
                        settings.BaudRate = param.Serial.BaudRate;
                        settings.DataBits = param.Serial.DataBits;
                        settings.StopBits = param.Serial.StopBits;
                        settings.Parity = param.Serial.Parity;
                    }

                    // The correction source is created even when the link cast above failed, so a
                    // link without radio settings still pairs with an ExternalBaseStationCmrRtcm
                    // source.
                    ICorrectionDataSource correctionDataSource = instance.CreateCorrectionDataSource(CorrectionDataSourceType.ExternalBaseStationCmrRtcm);

                    if (correctionDataSource != null)
                    {
                        ICorrectionDataSourceRadioRoverSettings set = correctionDataSource as ICorrectionDataSourceRadioRoverSettings;
                        if (set != null)
                        {
                            set.DataFormat = param.RTKRover.RtkFormat;
                            set.BaseStationIndex = -1;
                        }

                        return new SurveySettings(linkParameter, correctionDataSource);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 設定情報を取得する(RTKベース)
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        static SurveySettings GetSurveySettingsRtkBase(ISsiRtkSurvey instance, GNSSSurveySettings param)
        {
            // Two base setups exist. RTKBase uses an external radio link with the serial settings
            // and a base-station source. RTKLongRangeBase uses a Bluetooth link and a Bluetooth
            // base-station source with no serial settings. Any other type leaves both null, and
            // the method returns null.
            if (instance != null && param != null)
            {
                ILinkParameter linkParameter = null;
                ICorrectionDataSource correctionDataSource = null;

                if (param.CorrectionDataSourceType == GNSSSurveySettings.Type.RTKBase)
                {
                    linkParameter = instance.CreateLinkParameter(LinkParameterType.ExternalRadio);
                    correctionDataSource = instance.CreateCorrectionDataSource(CorrectionDataSourceType.BaseStationCmrRtcm);

                    ILinkParameterExternalRadioSettings settings = linkParameter as ILinkParameterExternalRadioSettings;
                    if (settings != null)
                    {
                        settings.Port = param.Serial.Port;
                        settings.BaudRate = param.Serial.BaudRate;
                        settings.DataBits = param.Serial.DataBits;
                        settings.StopBits = param.Serial.StopBits;
                        settings.Parity = param.Serial.Parity;
                    }
                }
                else if (param.CorrectionDataSourceType == 
                    GNSSSurveySettings.Type.RTKLongRangeBase)
                {
                    linkParameter = instance.CreateLinkParameter(LinkParameterType.Bluetooth);
                    correctionDataSource = instance.CreateCorrectionDataSource(CorrectionDataSourceType.BluetoothBaseStationCmrRtcm);
                }

                if (correctionDataSource != null)
                {
                    ICorrectionDataSourceBaseSettings set = correctionDataSource as ICorrectionDataSourceBaseSettings;
                    if (set != null)
                    {
                        set.DataFormat = param.RTKBase.RtkFormat;

                        // The station index depends only on the format. The three BleMod formats
                        // get 29, and Cmr3x, Rtcm3 and Rtcm2 get 31. Any other format leaves
                        // StationIndex as the new source had it.
                        switch (param.RTKBase.RtkFormat)
                        {
                            case CorrectionDataFormat.Cmr3xBleMod:
                            case CorrectionDataFormat.Rtcm3BleMod:
                            case CorrectionDataFormat.Rtcm2BleMod:
                                set.StationIndex = 29;
                                break;
                            case CorrectionDataFormat.Cmr3x:
                            case CorrectionDataFormat.Rtcm3:
                            case CorrectionDataFormat.Rtcm2:
                                set.StationIndex = 31;
                                break;
                        }

                        RTKBaseCoordinate c = param.RTKBase.Coordinate;
                        // Coordinates receives longitude first, then latitude, then height plus
                        // geoid height. Example: a Height of 40.0 and a GeoidHeight of 36.7 give
                        // 76.7 as the third argument.
                        set.Coordinates = new Coordinates(c.Longitude, c.Latitude,
                            c.Height + c.GeoidHeight);
                        // Name and Code are always sent as empty strings.
                        set.Name = string.Empty;
                        set.Code = string.Empty;

                        return new SurveySettings(linkParameter, correctionDataSource);
                    }
                }
            }
            return null;
        }
        #endregion

        #region 単方向通信メソッド(エンドサーベイ)
        /// <summary>
        /// End系のエンドサーベイコントロール部
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool EndSurvey(ISensor sensor)
        {
            // Queued as a Normal command with a placeholder input of 0. The bool only reports
            // whether SetCommand accepted it.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, EndSurveyInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.EndSurvey);
        }
        private static bool EndSurveyInThread(CommandItem data)
        {
            // Only SsiException is caught and recorded in MeasureErrorMessage; any other exception
            // leaves this worker.
            try
            {
                if (data != null && CheckInstance(data.Sensor))
                {
                    ISsiRtkSurvey instance = GetISsiRtkSurvey(data.Sensor);
                    if (instance != null)
                    {
                        instance.EndSurvey();
                        return true;
                    }
                }
            }
            catch (SsiException ex)
            {
                MeasureErrorMessage = ex.Message;
                return false;
            }
            return false;
        }
        /// <summary>
        /// エンドサーベイ終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginEndSurveyCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndEndSurveyMainInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.EndSurvey);
        }
        private static bool EndEndSurveyMainInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiRtkSurvey instance = GetISsiRtkSurvey(data.Sensor);
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    try
                    {
                        instance.EndEndSurvey(res);
                    }
                    catch (SsiException e)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// インスタンスを返す
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiRtkSurvey GetISsiRtkSurvey(ISensor sensor)
        {
            // After CheckInstance the sensor is cast to ISsiInterfaceProvider, so a sensor that
            // does not implement it throws InvalidCastException. The other Get*Interface helpers
            // follow the same rule.
            if (CheckInstance(sensor))
            {
                return ((ISsiInterfaceProvider)(sensor)).GetInterface<ISsiRtkSurvey>();
            }
            return null;
        }
        #endregion

        #region 単方向通信メソッド(スタートポジショニング)
        /// <summary>
        /// Begin系のスタートポジショニング
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginStartPositioning(ISensor sensor, bool mode)
        {
            // mode selects the motion state used to start positioning. true asks the receiver
            // which states it supports, while false starts with MotionState.Unknown.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, mode, BeginStartPositioningInThread);
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.StartPositioning);
        }
        /// <summary>
        /// Begin系のスタートポジショニング(スレッド内)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginStartPositioningInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                if (instance != null)
                {
                    bool mode = data.GetInput<bool>();
                    MotionState state = MotionState.Unknown;

                    if (mode == true)
                    {
                        // The motion-state parameter is cast directly, so the SDK must return an
                        // IPositioningParameterMotionState here. The first supported state other
                        // than Unknown wins. Example: a list [Unknown, X, Y] gives X. A list
                        // holding only Unknown, or a null list, keeps Unknown.
                        var supportedMotionStates = ((IPositioningParameterMotionState)instance.
                            CreatePositioningParameter(PositioningParameterType.MotionState)).
                            ListSupportedMotionStates();

                        if (supportedMotionStates != null)
                        {
                            if (supportedMotionStates.Any(x => x != MotionState.Unknown))
                            {
                                state = supportedMotionStates.Where(x => x != MotionState.Unknown).First();
                            }
                        }
                    }


                    // The antenna ID can pin the position rate inside GetPositioningSettings.
                    int antennaId = GetAntennaID(data.Sensor);
                    var positioningSettings = GetPositioningSettings(instance, state,  antennaId);

                    // The completion arrives in OnBeginStartPositioningCompleted, which queues
                    // EndStartPositioning as an End command.
                    instance.BeginStartPositioning(positioningSettings, OnBeginStartPositioningCompleted);
                    return true;
                }
            }
            return false;
        }
        private static void OnBeginStartPositioningCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartPositioningInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StartPositioning);
        }
        /// <summary>
        /// Begin系のスタートポジショニング終了時処理
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStartPositioningInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                if (instance != null)
                {
                    var res = data.GetInput<IAsyncResult>();

                    instance.EndStartPositioning(res);

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ポジショニング設定を取得する
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="state"></param>
        /// <param name="antennaId"></param>
        /// <returns></returns>
        private static PositioningSettings GetPositioningSettings(ISsiPositioning instance, MotionState state, int antennaId)
        {
            if (instance != null)
            {
                // Builds two parameters, motion state and then position rate, and adds them in
                // that order. Both as-casts are used without null checks, so the SDK has to create
                // both parameter types.
                PositioningSettings positioningSettings = new PositioningSettings();

                var motionState = instance.CreatePositioningParameter(PositioningParameterType.MotionState)
                    as IPositioningParameterMotionState;
                motionState.State = state;
                positioningSettings.Add(motionState);

                var positionRate = instance.CreatePositioningParameter(PositioningParameterType.PositionRate)
                    as IPositioningParameterRate;

                // Two antenna IDs get a fixed rate: 669 gives Rate10Hz and 763 gives Rate5Hz.
                // Every other ID takes the highest supported rate from GetPositionRateCore, for
                // example Rate20Hz when the receiver lists it.
                if (antennaId == 669) // R12iはポジションレート10HZに固定
                {
                    positionRate.Rate = PositionRate.Rate10Hz;
                }
                else if (antennaId == 763) // R12i(2)はポジションレート5HZに固定
                {
                    positionRate.Rate = PositionRate.Rate5Hz;
                }
                else
                {
                    positionRate.Rate = GetPositionRateCore(instance);
                }

                positioningSettings.Add(positionRate);

                return positioningSettings;
            }
            return null;
        }
        /// <summary>
        /// インスタンスを返す
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiPositioning GetISsiPositioning(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                return ((ISsiInterfaceProvider)(sensor)).GetInterface<ISsiPositioning>();
            }
            return null;
        }
        /// <summary>
        /// ポジションレートを取得する
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static PositionRate GetPositionRate(ISensor sensor)
        {
            // Reports the rate chosen by the supported-rate rule alone, without the antenna-ID
            // overrides. A sensor without a positioning interface gives Rate5Hz.
            return GetPositionRateCore(GetISsiPositioning(sensor));
        }
        /// <summary>
        /// サポートされている中で最も高いポジションレートを取得する
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        private static PositionRate GetPositionRateCore(ISsiPositioning instance)
        {
            // Picks the first rate the parameter lists as supported, trying 20 Hz and then 10 Hz.
            // 5 Hz is returned as the fallback even when it is not listed. Example: a list
            // [Rate5Hz, Rate10Hz] gives Rate10Hz. A null instance gives Rate5Hz.
            if (instance != null)
            {
                var positionRate = instance.CreatePositioningParameter(PositioningParameterType.PositionRate)
                    as IPositioningParameterRate;
                positionRate.Rate = PositionRate.Rate20Hz;

                if (positionRate.ListSupportedPositionRates().Contains(PositionRate.Rate20Hz))
                {
                    return PositionRate.Rate20Hz;
                }
                if (positionRate.ListSupportedPositionRates().Contains(PositionRate.Rate10Hz))
                {
                    return PositionRate.Rate10Hz;
                }
                return PositionRate.Rate5Hz;
            }
            return PositionRate.Rate5Hz;
        }
        #endregion

        #region 単方向通信メソッド(ストップポジショニング)

        /// <summary>
        /// ストップポジショニング
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static bool StopPositioning(ISensor sensor)
        {
            // A synchronous stop queued as a Normal command. The worker shows any exception in a
            // message box and returns false.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, StopPositioningInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StopPositioning);
        }
        /// <summary>
        /// ストップポジショニング（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool StopPositioningInThread(CommandItem data)
        {
            try
            {
                if (data != null && CheckInstance(data.Sensor))
                {
                    ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                    if (instance != null)
                    {
                        instance.StopPositioning();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Begin系のストップポジショニング
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginStopPositioning(ISensor sensor, bool mode)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, mode, BeginStopPositioningInThread);
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.StopPositioning);
        }
        /// <summary>
        /// Begin系のストップポジショニング（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginStopPositioningInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                if (instance != null)
                {
                    // false means the completion only ends the stop. true means the completion
                    // ends the stop and then starts positioning again.
                    if (data.GetInput<bool>() == false)
                    {
                        instance.BeginStopPositioning(OnBeginStopPositioningCompleted);
                    }
                    else
                    {
                        instance.BeginStopPositioning(OnBeginStopPositioningCompletedAndStartPositioning);
                    }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Begin系のストップポジショニング終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStopPositioningCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopPositioningInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StopPositioning);
        }
        /// <summary>
        /// Begin系のストップポジショニング終了時処理
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStopPositioningInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                if (instance != null)
                {
                    var res = data.GetInput<IAsyncResult>();

                    instance.EndStopPositioning(res);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ストップポジショニング終了時処理(スタートポジショニング付き)
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStopPositioningCompletedAndStartPositioning(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopPositioningAndStartPositioningInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StopPositioning);
        }
        /// <summary>
        /// ストップポジショニング終了時処理(スタートポジショニング付き)(スレッド内)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStopPositioningAndStartPositioningInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiPositioning instance = GetISsiPositioning(data.Sensor);
                if (instance != null)
                {
                    var res = data.GetInput<IAsyncResult>();

                    // The restart runs only after EndStopPositioning returns, so an exception
                    // there skips it. It uses MotionState.Unknown with the antenna-ID rate rule,
                    // and calls the synchronous StartPositioning inside this End worker.
                    instance.EndStopPositioning(res);
                    int antennaId = GetAntennaID(data.Sensor);

                    // 次
                    var positioningSettings = GetPositioningSettings(instance, MotionState.Unknown, antennaId);
                    instance.StartPositioning(positioningSettings);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(セットサテライトマスク:衛星使用設定)
        /// <summary>
        /// Begin系のサテライトマスク
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginSetSatelliteMask(ISensor sensor, GNSSSatelliteMask satelliteMask)
        {
            CommandItem command = new CommandItem();
            // The mask is built in the caller's context before anything is queued. A receiver
            // without a satellites interface yields a null mask, and BeginSetSatelliteMaskThread
            // then returns false.
            SatelliteMask param = GetSatelliteMask(sensor, satelliteMask);
            command.SetFunction(sensor, param, BeginSetSatelliteMaskThread);
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.SetSatelliteMask);
        }
        /// <summary>
        /// Begin系のサテライトマスク（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginSetSatelliteMaskThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                SatelliteMask param = data.GetInput<SatelliteMask>();
                // A null mask or a missing interface ends here with false, and no Begin call is
                // made.
                if (instance != null && param != null)
                {
                    instance.BeginSetSatelliteMask(param, OnBeginSetSatelliteMaskCompleted);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// サテライトマスクの設定終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginSetSatelliteMaskCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndSetSatelliteMaskInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.SetSatelliteMask);
        }
        /// <summary>
        /// サテライトマスクの設定終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndSetSatelliteMaskInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndSetSatelliteMask(res);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// サテライトマスク情報を取得する
        /// </summary>
        /// <param name="satelliteMask"></param>
        /// <returns></returns>
        private static SatelliteMask GetSatelliteMask(ISensor sensor, GNSSSatelliteMask satelliteMask)
        {
            ISsiSatellites instance = GetISsiSatellites(sensor);

            var gpsMode = 1;                // GPSのデフォルト値
            var signalTypes = 3;            // L1,L2のデフォルト値

            if (instance != null)
            {
                List<ISatelliteMaskParameter> satelliteMaskParameters = new List<ISatelliteMaskParameter>();

                // Only the parameter types the receiver lists are created, so a type it does not
                // support is left out of the mask. Each created parameter is cast directly to its
                // interface, and a mismatching object throws InvalidCastException.
                foreach (var item in instance.ListSupportedSatelliteMaskParameterTypes())
                {
                    switch (item)
                    {
                        case SatelliteMaskParameterType.MinElevation:
                            ISatelliteMaskParameterMinElevation sat0 = (ISatelliteMaskParameterMinElevation)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.MinElevation);
                            if (sat0 != null)
                            {
                                // The minimum elevation takes satelliteMask.MinimumAngle
                                // unchanged.
                                sat0.MinElevation = satelliteMask.MinimumAngle;
                                satelliteMaskParameters.Add(sat0);
                            }
                            break;
                        case SatelliteMaskParameterType.BeiDou:
                            ISatelliteMaskParameterTrackBeiDou sat4 = (ISatelliteMaskParameterTrackBeiDou)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.BeiDou);
                            if (sat4 != null)
                            {
                                sat4.TrackBeiDou = satelliteMask.BeiDou;
                                satelliteMaskParameters.Add(sat4);
                                if(sat4.TrackBeiDou == true)
                                {
                                    gpsMode += 16;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.Galileo:
                            ISatelliteMaskParameterTrackGalileo sat3 = (ISatelliteMaskParameterTrackGalileo)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.Galileo);
                            if (sat3 != null)
                            {
                                sat3.TrackGalileo = satelliteMask.Galileo;
                                satelliteMaskParameters.Add(sat3);
                                if (sat3.TrackGalileo == true)
                                {
                                    gpsMode += 8;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.Glonass:
                            ISatelliteMaskParameterTrackGlonass sat2 = (ISatelliteMaskParameterTrackGlonass)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.Glonass);
                            if (sat2 != null)
                            {
                                sat2.TrackGlonass = satelliteMask.Glonass;
                                satelliteMaskParameters.Add(sat2);
                                if (sat2.TrackGlonass == true)
                                {
                                    gpsMode += 2;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.L2C:
                            ISatelliteMaskParameterTrackL2C sat6 = (ISatelliteMaskParameterTrackL2C)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.L2C);
                            if (sat6 != null)
                            {
                                sat6.TrackL2C = satelliteMask.L2C;
                                satelliteMaskParameters.Add(sat6);
                                //L2C受信する場合1種類増
                                if (sat6.TrackL2C == true)
                                {
                                    signalTypes += 4;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.L5:
                            ISatelliteMaskParameterTrackL5 sat7 = (ISatelliteMaskParameterTrackL5)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.L5);
                            if (sat7 != null)
                            {
                                sat7.TrackL5 = satelliteMask.L5;
                                satelliteMaskParameters.Add(sat7);
                                //L5受信する場合1種類増
                                if (sat7.TrackL5 == true)
                                {
                                    signalTypes += 8;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.Qzss:
                            ISatelliteMaskParameterTrackQZSS sat5 = (ISatelliteMaskParameterTrackQZSS)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.Qzss);
                            if (sat5 != null)
                            {
                                sat5.TrackQZSS = satelliteMask.Qzss;
                                satelliteMaskParameters.Add(sat5);
                                //QZSS受信する場合1種類増
                                if (sat5.TrackQZSS == true)
                                {
                                    gpsMode += 4;
                                }
                            }
                            break;
                        case SatelliteMaskParameterType.GPS:
                            ISatelliteMaskParameterTrackGPS sat1 = (ISatelliteMaskParameterTrackGPS)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.GPS);
                            if (sat1 != null)
                            {
                                // GPS tracking is always switched on, and SBAS and IRNSS below are
                                // always switched off, whatever satelliteMask holds. BeiDou,
                                // Galileo, Glonass, QZSS, L2C and L5 follow its flags.
                                sat1.TrackGPS = true;
                                satelliteMaskParameters.Add(sat1);
                            }
                            break;
                        case SatelliteMaskParameterType.SBAS:
                            ISatelliteMaskParameterTrackSBAS sat8 = (ISatelliteMaskParameterTrackSBAS)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.SBAS);
                            if (sat8 != null)
                            {
                                sat8.TrackSBAS = false;
                                satelliteMaskParameters.Add(sat8);
                            }
                            break;
                        case SatelliteMaskParameterType.IRNSS:
                            ISatelliteMaskParameterTrackIRNSS sat9 = (ISatelliteMaskParameterTrackIRNSS)instance.
                                CreateSatelliteMaskParameter(SatelliteMaskParameterType.IRNSS);
                            if (sat9 != null)
                            {
                                sat9.TrackIRNSS = false;
                                satelliteMaskParameters.Add(sat9);
                            }
                            break;
                    }
                }

                // The parameter list passed in follows the order in which the receiver listed the
                // supported types.
                SatelliteMask m = new SatelliteMask(satelliteMaskParameters);
                return m;
            }
            return null;
        }
        /// <summary>
        /// インスタンスを返す
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiSatellites GetISsiSatellites(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                return ((ISsiInterfaceProvider)(sensor)).GetInterface<ISsiSatellites>();
            }
            return null;
        }
        #endregion

        #region 単方向通信メソッド(スタートサテライトストリーミング:衛星情報ストリーミング開始)
        /// <summary>
        /// Begin系のスタートサテライトストリーミング
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginStartSatelliteStreaming(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStartSatelliteStreamingInThread);
            // The Begin and End commands for satellite streaming both pass 3 * 1000 to SetCommand;
            // the stop pair below passes no such argument.
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.StartSatelliteStreaming, 3 * 1000);
        }
        /// <summary>
        /// Begin系のスタートサテライトストリーミング（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginStartSatelliteStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                if (instance != null)
                {
                    // The completion callback queues EndStartSatelliteStreaming through an End
                    // command, the same two-step shape as the other Begin operations.
                    instance.BeginStartSatelliteStreaming(OnBeginStartSatelliteStreamingCompleted);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// スタートサテライトストリーミング終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStartSatelliteStreamingCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartSatelliteStreamingInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StartSatelliteStreaming, 3 * 1000);
        }
        /// <summary>
        /// スタートサテライトストリーミング終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStartSatelliteStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStartSatelliteStreaming(res);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(ストップサテライトストリーミング:衛星情報ストリーミング解除)
        /// <summary>
        /// Begin系のストップサテライトストリーミング
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginStopSatelliteStreaming(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStopSatelliteStreamingInThread);
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.StopSatelliteStreaming);
        }
        /// <summary>
        /// Begin系のストップサテライトストリーミング（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginStopSatelliteStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                if (instance != null)
                {
                    // Stopping uses the same Begin, completion and End chain, with its own
                    // StopSatelliteStreaming command ID.
                    instance.BeginStopSatelliteStreaming(OnBeginStopSatelliteStreamingCompleted);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ストップサテライトストリーミング終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStopSatelliteStreamingCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopSatelliteStreamingInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StopSatelliteStreaming);
        }
        /// <summary>
        /// ストップサテライトストリーミング終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStopSatelliteStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSatellites instance = GetISsiSatellites(data.Sensor);
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStopSatelliteStreaming(res);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(リセット)
        /// <summary>
        /// Begin系のリセット
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginReset(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginResetInThread);
            // The bool only reports whether the Begin command was accepted. The reset itself goes
            // through the RTK initialization interface and is finished by EndResetInThread.
            return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.SetReset);
        }
        /// <summary>
        /// Begin系のリセット（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginResetInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiRtkInitialization instance = GetISsiRtkInitialization(data.Sensor);
                if (instance != null)
                {
                    instance.BeginReset(OnBeginResetCompleted);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// リセット終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginResetCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndResetInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.SetReset);
        }
        /// <summary>
        /// リセット終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndResetInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiRtkInitialization instance = GetISsiRtkInitialization(data.Sensor);
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndReset(res);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// インスタンスを返す
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiRtkInitialization GetISsiRtkInitialization(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                return ((ISsiInterfaceProvider)(sensor)).GetInterface<ISsiRtkInitialization>();
            }
            return null;
        }
        #endregion

        #region リーダーメソッド(傾斜センサ値)
        /// <summary>
        /// 傾斜センサ値ストリーミングを開始/終了する
        /// </summary>
        /// <param name="mode">Start　値信号を受け取りを開始する
        ///                    Stop　値信号を受け取り停止する</param>
        /// <returns></returns>
        public static bool SetStreamingTiltValues(ISensor sensor, bool mode)
        {
            // The sensor is checked before queuing. mode picks the command ID,
            // StartStreamingTiltValues or StopStreamingTiltValues, and the worker reads the same
            // mode to pick the SDK call.
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, mode, SetStreamingTiltValuesInThread);
                if (mode == true)
                {
                    return command.SetCommand(CommandItem.Attribute.Normal,
                        CommandItem.ID.StartStreamingTiltValues);
                }
                else
                {
                    return command.SetCommand(CommandItem.Attribute.Normal,
                        CommandItem.ID.StopStreamingTiltValues);
                }
            }
            return false;
        }
        /// <summary>
        /// 傾斜センサ値ストリーミングを開始/終了する（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetStreamingTiltValuesInThread(CommandItem data)
        {
            if (data != null)
            {
                bool mode = data.GetInput<bool>();
                return SetStreamingTiltValuesMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// 傾斜センサ値ストリーミングを開始/終了する（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SetStreamingTiltValuesMain(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                ISsiElectronicBubble instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiElectronicBubble>();
                if (instance != null)
                {
                    // true means success once the Begin call is issued. Whether streaming actually
                    // started or stopped is settled later, in the End workers.
                    if (mode == true)
                    {
                        // Tilt values are always requested at Rate10Hz.
                        instance.BeginStartStreamingTiltValues(
                            PositionRate.Rate10Hz, OnBeginStartStreamingCompleted);
                    }
                    else
                    {
                        instance.BeginStopStreamingTiltValues(OnBeginStopStreamingCompleted);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ストリーミング開始処理終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStartStreamingCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartStreamingInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StartStreamingTiltValues);
        }
        /// <summary>
        /// ストリーミング開始処理終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStartStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiElectronicBubble instance = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiElectronicBubble>();
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStartStreamingTiltValues(res);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// ストリーミング終了処理終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStopStreamingCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopStreamingInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StopStreamingTiltValues);
        }
        /// <summary>
        /// ストリーミング終了処理終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStopStreamingInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiElectronicBubble instance = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiElectronicBubble>();
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStopStreamingTiltValues(res);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region リーダーメソッド(Bubbleインジケータ)
        /// <summary>
        /// 校正期限を取得する
        /// </summary>
        /// <returns></returns>
        public static CalibrationAgeInformation GetCalibrationAgeLimit(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.GetFunction(sensor, GetCalibrationAgeLimitInThread);
            // Uses GetFunction and GetCommand so the worker's object result comes back typed. null
            // is the fallback and is also what the worker yields on failure or when no information
            // exists.
            return command.GetCommand<CalibrationAgeInformation>(null);
        }
        /// <summary>
        /// Bubble校正期限値取得処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object GetCalibrationAgeLimitInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetCalibrationAgeLimitMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// Bubble校正期限値取得処理（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static CalibrationAgeInformation GetCalibrationAgeLimitMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiElectronicBubble instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiElectronicBubble>();
                    if (instance != null)
                    {
                        Brimeto.Ssi.Interfaces.Gnss.CalibrationAgeInformation info = instance.GetCalibrationAgeInformation();
                        if (info != null)
                        {
                            // The SDK's own CalibrationAgeInformation is copied into the app type
                            // of the same name, passing last calibration first and the age limit
                            // second.
                            return new CalibrationAgeInformation(info.LastCalibration, info.CalibrationAgeLimit);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user and then reported as null, the same result as
                // having no information.
                MesBox.ShowUnexpected(e);
            }
            return null;
        }
        #endregion

        #region アクセスメソッド(校正期限設定)
        /// <summary>
        /// 校正期限を設定する
        /// </summary>
        /// <param name="calibrationAgeLimit">指定できる範囲は0または1～99。0はリミット無し</param>
        /// <returns></returns>
        public static bool SetCalibrationAgeLimit(ISensor sensor, int calibrationAgeLimit)
        {
            // The value is passed through unchanged to the electronic-bubble interface. This
            // method applies no range check to the documented range of 0 or 1 to 99.
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, calibrationAgeLimit, SetCalibrationAgeLimitInThread);
                return command.SetCommand();
            }
            return false;
        }
        /// <summary>
        /// Bubble校正期限値設定処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetCalibrationAgeLimitInThread(CommandItem data)
        {
            if (data != null)
            {
                // -1 is the fallback given to GetInput when the item holds no int.
                int calibrationAgeLimit = data.GetInput<int>(-1);
                return SetCalibrationAgeLimitMain(data.Sensor, calibrationAgeLimit);
            }
            return false;
        }

        /// <summary>
        /// Bubble校正期限値設定処理（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="calibrationAgeLimit"></param>
        /// <returns></returns>
        private static bool SetCalibrationAgeLimitMain(ISensor sensor, int calibrationAgeLimit)
        {
            if (CheckInstance(sensor))
            {
                ISsiElectronicBubble instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiElectronicBubble>();
                if (instance != null)
                {
                    instance.SetCalibrationAgeLimit(calibrationAgeLimit);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(校正モード実行開始:傾き補正値)
        /// <summary>
        /// 校正モードの開始
        /// </summary>
        /// <returns></returns>
        public static bool BeginStartTiltSensorCalibration(ISensor sensor)
        {
            // Uses Attribute.Normal and ID.StartCalibration, the same pair the misalignment,
            // misalignment-reset and bias starts use. TiltSensorCalibrationContainer must be
            // assigned beforehand, otherwise the worker returns false.
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStartTiltSensorCalibrationInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool BeginStartTiltSensorCalibrationInThread(CommandItem data)
        {
            // data must not be null here. The container is passed as the async state, so the
            // completion can end the run on the same container.
            if (CheckInstance(data.Sensor) && TiltSensorCalibrationContainer != null)
            {
                TiltSensorCalibrationContainer.BeginRunCalibration(OnRunTiltSensorCalibrationCompleted, TiltSensorCalibrationContainer);
                return true;
            }
            return false;
        }
        private static void OnRunTiltSensorCalibrationCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartTiltSensorCalibrationInThread);
            // The completion is queued as another Normal StartCalibration command, not as an End
            // command.
            command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool EndStartTiltSensorCalibrationInThread(CommandItem data)
        {
            try
            {
                // EndRunCalibration is called on the container taken back from AsyncState. A
                // cancellation counts as a normal finish. Any other failure is raised through
                // OnCalibrationFailed with the exception as sender. Every path returns true, so
                // failures surface only through that event.
                IAsyncResult res = data.GetInput<IAsyncResult>();
                (res.AsyncState as CalibrationContainer).EndRunCalibration(res);
                return true;
            }
            catch (Brimeto.Ssi.OperationCanceledException oex)
            {
                return true;
            }
            catch (Exception ex)
            {
                OnCalibrationFailed?.Invoke(ex, new EventArgs());
                return true;
            }
        }

        #endregion
        #region 単方向通信メソッド(確定:傾き)
        /// <summary>
        /// 校正値の再定義作業の結果を確定する
        /// </summary>
        /// <returns></returns>
        public static bool ConfirmTiltSensorCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, ConfirmTiltSensorCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.ConfirmCalibration);
            }
            return false;
        }
        private static bool ConfirmTiltSensorCalibrationInThread(CommandItem data)
        {
            return ConfirmTiltSensorCalibrationMain(data.Sensor);
        }

        private static bool ConfirmTiltSensorCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Tilt confirmation calls Confirm on every step in TiltSensorCalibrationSteps,
                    // including steps already done. The misalignment and bias versions confirm
                    // only the first unfinished step. An empty collection returns false.
                    if (TiltSensorCalibrationSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in TiltSensorCalibrationSteps)
                        {
                            item.Confirm();
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion
        #region 単方向通信メソッド(中断:傾き)
        /// <summary>
        /// 校正モードの中止
        /// </summary>
        /// <returns></returns>
        public static bool CancelTiltSensorCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, CancelTiltSensorCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.CancelCalibration);
            }
            return false;
        }
        private static bool CancelTiltSensorCalibrationInThread(CommandItem data)
        {
            return CancelTiltSensorCalibrationMain(data.Sensor);
        }

        private static bool CancelTiltSensorCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Cancel is sent to every tilt step. An empty collection returns false, and an
                    // exception is shown to the user and returns false.
                    if (TiltSensorCalibrationSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in TiltSensorCalibrationSteps)
                        {
                            item.Cancel();
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion

        #region 同期通信メソッド(慣性航法操作/測位情報取得)
        /// <summary>
        /// IMUデータ出力のストリーミング開始/終了
        /// </summary>
        /// <param name="mode">Start　IMUデータ受け取りを開始する
        ///                    Stop　IMUデータ受け取り停止する</param>
        /// <returns></returns>
        public static async Task<bool> SetStreamingImuData(ISensor sensor, bool mode)
        {
            // Same wait pattern as StartSurvey. The pair is reset, the worker is queued under
            // StartStreamingImuData or StopStreamingImuData with 3 * 1000, and the loop waits for
            // _isEnd.
            if (CheckInstance(sensor))
            {
                lock (_syncObject)
                {
                    _isEnd = false;
                    _result = false;
                }
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, mode, SetStreamingImuDataInThread);
                bool commandRes;
                if (mode == true)
                {
                    commandRes = command.SetCommand(CommandItem.Attribute.Normal,
                        CommandItem.ID.StartStreamingImuData, 3 * 1000);
                }
                else
                {
                    commandRes = command.SetCommand(CommandItem.Attribute.Normal,
                        CommandItem.ID.StopStreamingImuData, 3 * 1000);
                }

                // When SetCommand rejects the command there is no wait, and the current _result is
                // returned, which the reset above left at false.
                if(commandRes == true)
                {
                    //待機
                    while (_isEnd == false)
                    {
                        await Task.Run(() => { System.Threading.Thread.Sleep(50); });
                    }
                }
                return _result;
            }
            return false;
        }
        /// <summary>
        /// IMUデータ出力のストリーミング開始/終了（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetStreamingImuDataInThread(CommandItem data)
        {
            if (data != null)
            {
                bool mode = data.GetInput<bool>();
                return SetStreamingImuDataMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// IMUデータ出力のストリーミング開始/終了（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SetStreamingImuDataMain(ISensor sensor, bool mode)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiInertialNavigation instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiInertialNavigation>();
                    if (instance != null)
                    {
                        if (mode == true)
                        {
                            instance.StartStreamingImuData();
                        }
                        else
                        {
                            instance.StopStreamingImuData();
                        }
                        // _result is written before the finally block sets _isEnd, so the waiting
                        // loop reads true on success.
                        _result = true;
                        return true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                _isEnd = true;
            }
            _result = false;
            return false;
        }
        /// <summary>
        /// ストリーミング開始処理終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStartStreamingImuDataCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartStreamingImuDataInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StartStreamingImuData);
        }
        /// <summary>
        /// ストリーミング開始処理終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStartStreamingImuDataInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiInertialNavigation instance = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiInertialNavigation>();
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStartStreamingImuData(res);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ストリーミング終了処理終了時処理
        /// </summary>
        /// <param name="ar"></param>
        private static void OnBeginStopStreamingImuDataCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopStreamingImuDataInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.StopStreamingImuData);
        }
        /// <summary>
        /// ストリーミング終了処理終了時処理（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndStopStreamingImuDataInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiInertialNavigation instance = ((ISsiInterfaceProvider)data.Sensor).GetInterface<ISsiInertialNavigation>();
                if (instance != null)
                {
                    IAsyncResult res = data.GetInput<IAsyncResult>();
                    instance.EndStopStreamingImuData(res);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(校正モード実行開始:取り付け誤差補正値)
        /// <summary>
        /// 校正モードの開始
        /// </summary>
        /// <returns></returns>
        public static bool BeginStartMechanicalMisalignmentCalibration(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStartMechanicalMisalignmentCalibrationInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        /// <summary>
        /// Same pattern as the tilt calibration start, using
        /// MechanicalMisalignmentCalibrationContainer. A null container or null data stops it here,
        /// and a null container returns false and starts nothing.
        /// </summary>
        private static bool BeginStartMechanicalMisalignmentCalibrationInThread(CommandItem data)
        {
            if (CheckInstance(data.Sensor) && MechanicalMisalignmentCalibrationContainer != null)
            {
                MechanicalMisalignmentCalibrationContainer.BeginRunCalibration(OnRunMechanicalMisalignmentCalibrationCompleted, MechanicalMisalignmentCalibrationContainer);
                return true;
            }
            return false;
        }
        private static void OnRunMechanicalMisalignmentCalibrationCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartMechanicalMisalignmentCalibrationInThread);
            command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool EndStartMechanicalMisalignmentCalibrationInThread(CommandItem data)
        {
            try
            {
                // Ends the run on the container held in AsyncState. A cancellation returns
                // quietly, other errors go to OnCalibrationFailed, and true comes back in every
                // case.
                IAsyncResult res = data.GetInput<IAsyncResult>();
                (res.AsyncState as CalibrationContainer).EndRunCalibration(res);
                return true;
            }
            catch (Brimeto.Ssi.OperationCanceledException oex)
            {
                return true;
            }
            catch (Exception ex)
            {
                OnCalibrationFailed?.Invoke(ex, new EventArgs());
                return true;
            }
        }

        #endregion
        #region 単方向通信メソッド(確定:誤差)
        /// <summary>
        /// 取り付け誤差の修正を開始
        /// </summary>
        /// <returns></returns>
        public static bool ConfirmMechanicalMisalignmentCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, ConfirmMechanicalMisalignmentCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.ConfirmCalibration);
            }
            return false;
        }
        private static bool ConfirmMechanicalMisalignmentCalibrationInThread(CommandItem data)
        {
            return ConfirmMechanicalMisalignmentCalibrationMain(data.Sensor);
        }

        private static bool ConfirmMechanicalMisalignmentCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Only the first step whose State is not Done is confirmed, and then the loop
                    // stops, so each call advances one step. Example: states [Done, Running,
                    // Pending] confirm the second step only. If every step is Done, nothing is
                    // confirmed yet true is returned. An empty collection returns false.
                    if (MechanicalMisalignmentCalibrationSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in MechanicalMisalignmentCalibrationSteps)
                        {
                            if (item.State != CalibrationState.Done)
                            {
                                item.Confirm();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion
        #region 単方向通信メソッド(中断:誤差)
        /// <summary>
        /// 取り付け誤差修正中の中止
        /// </summary>
        /// <returns></returns>
        public static bool CancelMechanicalMisalignmentCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, CancelMechanicalMisalignmentCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.CancelCalibration);
            }
            return false;
        }
        private static bool CancelMechanicalMisalignmentCalibrationInThread(CommandItem data)
        {
            return CancelMechanicalMisalignmentCalibrationMain(data.Sensor);
        }

        private static bool CancelMechanicalMisalignmentCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    if (MechanicalMisalignmentCalibrationSteps.Count > 0)
                    {
                        // Cancel likewise reaches only the first step that is not yet Done;
                        // finished steps are never cancelled.
                        foreach (ICalibrationStep item in MechanicalMisalignmentCalibrationSteps)
                        {
                            if (item.State != CalibrationState.Done)
                            {
                                item.Cancel();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion
        #region 単方向通信メソッド(校正モード実行開始:取り付け誤差補正値 再定義)
        /// <summary>
        /// 校正モードの開始(取り付け誤差再定義モード)
        /// </summary>
        /// <returns></returns>
        public static bool BeginStartMechanicalMisalignmentCalibrationReset(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStartMechanicalMisalignmentCalibrationResetInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool BeginStartMechanicalMisalignmentCalibrationResetInThread(CommandItem data)
        {
            // Uses MechanicalMisalignmentCalibrationResetContainer. It is separate from the plain
            // misalignment container and has its own step collection for Confirm and Cancel.
            if (CheckInstance(data.Sensor) && MechanicalMisalignmentCalibrationResetContainer != null)
            {
                MechanicalMisalignmentCalibrationResetContainer.BeginRunCalibration(OnRunMechanicalMisalignmentCalibrationResetCompleted, MechanicalMisalignmentCalibrationResetContainer);
                return true;
            }
            return false;
        }
        private static void OnRunMechanicalMisalignmentCalibrationResetCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartMechanicalMisalignmentCalibrationResetInThread);
            command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool EndStartMechanicalMisalignmentCalibrationResetInThread(CommandItem data)
        {
            try
            {
                // Completion handling matches the other calibrations: cancellation counts as a
                // finish, other errors are raised through OnCalibrationFailed, and true is
                // returned.
                IAsyncResult res = data.GetInput<IAsyncResult>();
                (res.AsyncState as CalibrationContainer).EndRunCalibration(res);
                return true;
            }
            catch (Brimeto.Ssi.OperationCanceledException oex)
            {
                return true;
            }
            catch (Exception ex)
            {
                OnCalibrationFailed?.Invoke(ex, new EventArgs());
                return true;
            }
        }

        #endregion
        #region 単方向通信メソッド(チェック:誤差 再定義)
        /// <summary>
        /// 取り付け誤差修正値リセット確認の開始(確定）
        /// </summary>
        /// <returns></returns>
        public static bool ConfirmMechanicalMisalignmentCalibrationReset(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, ConfirmMechanicalMisalignmentCalibrationResetInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.ConfirmCalibration);
            }
            return false;
        }
        private static bool ConfirmMechanicalMisalignmentCalibrationResetInThread(CommandItem data)
        {
            return ConfirmMechanicalMisalignmentCalibrationResetMain(data.Sensor);
        }

        private static bool ConfirmMechanicalMisalignmentCalibrationResetMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Confirm reaches only the first unfinished step of the reset collection, one
                    // step per call. An empty collection returns false.
                    if (MechanicalMisalignmentCalibrationResetSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in MechanicalMisalignmentCalibrationResetSteps)
                        {
                            if (item.State != CalibrationState.Done)
                            {
                                item.Confirm();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion
        #region 単方向通信メソッド(中断:誤差　再定義)
        /// <summary>
        /// 取り付け誤差修正値リセット確認の中止
        /// </summary>
        /// <returns></returns>
        public static bool CancelMechanicalMisalignmentCalibrationReset(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, CancelMechanicalMisalignmentCalibrationResetInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.CancelCalibration);
            }
            return false;
        }
        private static bool CancelMechanicalMisalignmentCalibrationResetInThread(CommandItem data)
        {
            return CancelMechanicalMisalignmentCalibrationResetMain(data.Sensor);
        }

        private static bool CancelMechanicalMisalignmentCalibrationResetMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Cancel reaches only the first unfinished reset step. An exception is shown
                    // to the user and reported as false.
                    if (MechanicalMisalignmentCalibrationResetSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in MechanicalMisalignmentCalibrationResetSteps)
                        {
                            if (item.State != CalibrationState.Done)
                            {
                                item.Cancel();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion

        #region 単方向通信メソッド(校正モード実行開始:バイアス補正値)
        /// <summary>
        /// 校正モードの開始(バイアスモード)
        /// </summary>
        /// <returns></returns>
        public static bool BeginStartBiasCalibration(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, 0, BeginStartBiasCalibrationInThread);
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool BeginStartBiasCalibrationInThread(CommandItem data)
        {
            // Starts BiasCalibrationContainer with itself as the async state. The completion path
            // and the return values match the other calibration runs.
            if (CheckInstance(data.Sensor) && BiasCalibrationContainer != null)
            {
                BiasCalibrationContainer.BeginRunCalibration(OnRunBiasCalibrationCompleted, BiasCalibrationContainer);
                return true;
            }
            return false;
        }
        private static void OnRunBiasCalibrationCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartBiasCalibrationInThread);
            command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration);
        }
        private static bool EndStartBiasCalibrationInThread(CommandItem data)
        {
            try
            {
                // A cancelled bias run returns true like a finished one. Only OnCalibrationFailed
                // distinguishes a failure.
                IAsyncResult res = data.GetInput<IAsyncResult>();
                (res.AsyncState as CalibrationContainer).EndRunCalibration(res);
                return true;
            }
            catch (Brimeto.Ssi.OperationCanceledException oex)
            {
                return true;
            }
            catch (Exception ex)
            {
                OnCalibrationFailed?.Invoke(ex, new EventArgs());
                return true;
            }
        }

        #endregion
        #region 単方向通信メソッド(確定:バイアス)
        /// <summary>
        /// バイアス補正値を更新設定し確定
        /// </summary>
        /// <returns></returns>
        public static bool ConfirmBiasCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, ConfirmBiasCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.ConfirmCalibration);
            }
            return false;
        }
        private static bool ConfirmBiasCalibrationInThread(CommandItem data)
        {
            return ConfirmBiasCalibrationMain(data.Sensor);
        }

        private static bool ConfirmBiasCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Bias confirmation advances one step per call: the first step that is not
                    // Done is confirmed and the loop stops.
                    if (BiasCalibrationSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in BiasCalibrationSteps)
                        {
                            if(item.State != CalibrationState.Done)
                            {
                                item.Confirm();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion
        #region 単方向通信メソッド(中断:バイアス)
        /// <summary>
        /// 現在実行中の校正モードを中止
        /// </summary>
        /// <returns></returns>
        public static bool CancelBiasCalibration(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, 0, CancelBiasCalibrationInThread);
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.CancelCalibration);
            }
            return false;
        }
        private static bool CancelBiasCalibrationInThread(CommandItem data)
        {
            return CancelBiasCalibrationMain(data.Sensor);
        }

        private static bool CancelBiasCalibrationMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    // Bias cancellation also reaches only the first unfinished step.
                    if (BiasCalibrationSteps.Count > 0)
                    {
                        foreach (ICalibrationStep item in BiasCalibrationSteps)
                        {
                            if (item.State != CalibrationState.Done)
                            {
                                item.Cancel();
                                break;
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
            return false;
        }
        #endregion

        #region 同期通信メソッド(慣性航法操作)
        /// <summary>
        /// 慣性航法操作を取得する
        /// </summary>
        /// <returns></returns>
        public static InertialNavigationMode GetInertialNavigationMode(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.GetFunction(sensor, GetInertialNavigationModeInThread);
            // Unknown is both the GetCommand fallback and what the worker returns when the sensor
            // or the inertial interface is missing. Callers cannot tell those cases apart from a
            // receiver that reports Unknown.
            return command.GetCommand<InertialNavigationMode>(InertialNavigationMode.Unknown);
        }
        /// <summary>
        /// 慣性航法操作を取得する（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object GetInertialNavigationModeInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetGetInertialNavigationModeMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// 慣性航法操作を取得する（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static InertialNavigationMode GetGetInertialNavigationModeMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiInertialNavigation instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiInertialNavigation>();
                if (instance != null)
                {
                    return instance.GetInertialNavigationMode();
                }
            }
            return InertialNavigationMode.Unknown;
        }
        #endregion

        #region 同期通信メソッド(慣性航法操作)
        /// <summary>
        /// 慣性航法操作を設定する
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> SetInertialNavigationMode(ISensor sensor, InertialNavigationMode input)
        {
            // Waits like StartSurvey, on the same shared _isEnd and _result pair. The command
            // carries ID.None and 3 * 1000.
            lock (_syncObject)
            {
                _isEnd = false;
                _result = false;
            }
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, input, SetInertialNavigationModeInThread);
            if (command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 3 * 1000) == true)
            {
                //待機
                while (_isEnd == false)
                {
                    await Task.Run(() => { System.Threading.Thread.Sleep(50); });
                }
                return _result;
            }
            return false;
        }
        /// <summary>
        /// 慣性航法操作を設定する（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetInertialNavigationModeInThread(CommandItem data)
        {
            if (data != null)
            {
                // Unknown is the fallback given to GetInput, so an item without a mode sends
                // Unknown to the receiver.
                InertialNavigationMode mode = data.GetInput<InertialNavigationMode>(InertialNavigationMode.Unknown);
                return SetInertialNavigationModeMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// 慣性航法操作を設定する（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool SetInertialNavigationModeMain(ISensor sensor, InertialNavigationMode input)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiInertialNavigation instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiInertialNavigation>();
                    if (instance != null)
                    {
                        // On success _result is set to true before the finally block marks the
                        // end, so the waiting loop reads true. Every other path reaches _isEnd as
                        // well, and an exception is swallowed.
                        instance.SetInertialNavigationMode(input);
                        _result = true;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                lock (_syncObject)
                { 
                    _isEnd = true;
                }
            }
            _result = false;
            return false;
        }
        #endregion

        #region 同期通信メソッド(アンテナハイト設定)
        /// <summary>
        /// アンテナハイトを設定する
        /// </summary>
        /// <param name="input"></param>
        public static bool SetAntennaHeight(ISensor sensor, double input)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, input, SetAntennaHeightInThread);
            // The height is queued with ID.None and 3 * 1000 and applied to the external antenna
            // with MeasurementMethod.True, the same configuration the RTK base survey start uses.
            return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 3 * 1000);
        }
        /// <summary>
        /// アンテナハイトを設定する（スレッド内）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetAntennaHeightInThread(CommandItem data)
        {
            if (data != null)
            {
                // -1 is the fallback given to GetInput for the height.
                double input = data.GetInput<double>(-1);
                return SetAntennaHeightMain(data.Sensor, input);
            }
            return false;
        }

        /// <summary>
        /// アンテナハイトを設定する（メイン）
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool SetAntennaHeightMain(ISensor sensor, double input)
        {
            if (CheckInstance(sensor))
            {
                ISsiAntenna ssiAntenna = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiAntenna>();
                if (ssiAntenna != null)
                {
                    // Receivers without an external antenna are left unchanged. The antenna object
                    // is read, its HeightConfiguration is replaced, and it is written back with
                    // SetAntenna, so the other settings it was read with are sent back as they
                    // were.
                    if (ssiAntenna.IsSupported(AntennaType.External))
                    {
                        IAntenna externalGNSSAntenna = ssiAntenna.GetAntenna(AntennaType.External);

                        externalGNSSAntenna.HeightConfiguration = new AntennaHeightConfiguration(input,
                            MeasurementMethod.True);
                        ssiAntenna.SetAntenna(externalGNSSAntenna);
                    }
                }
            }
            return false;
        }
        #endregion

        #region 補助的便利メソッド

        /// <summary>
        /// IDを取得する
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static int GetReceiverID(ISensor sensor)
        {
            // Runs directly on the caller, not through CommandItem. The sensor is cast without a
            // check, so it has to implement ISsiInterfaceProvider. 0 means no ID, both when the
            // properties interface is missing and when the receiver-ID property is missing.
            var instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiSensorProperties>();
            if(instance != null)
            {
                //Receiver ID
                var prorperty = instance.GetProperty<ISensorReceiverIdProperty>(
                    SensorPropertyTypeGnss.ReceiverId);
                if (prorperty == null)
                {
                    return 0;
                }
                else
                {
                    return prorperty.Value;
                }
            }
            return 0;
        }

        /// <summary>
        /// GPSの電波と信号をチェックする
        /// </summary>
        /// <param name="sensor"></param>
        public static List<SatelliteMaskParameterType> GetSupportedSatellites(ISensor sensor)
        {
            // Filters the receiver's supported mask types down to BeiDou, Galileo, Glonass, L2C,
            // L5 and Qzss; MinElevation, GPS, SBAS and IRNSS are dropped. Example: a receiver
            // listing [MinElevation, GPS, Glonass, L5] gives [Glonass, L5]. Without the interface
            // or the list, an empty list is returned rather than null.
            List<SatelliteMaskParameterType> param = new List<SatelliteMaskParameterType>();

            ISsiSatellites instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiSatellites>();

            if (instance != null)
            {
                var list = instance.ListSupportedSatelliteMaskParameterTypes();

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        switch (item)
                        {
                            case SatelliteMaskParameterType.BeiDou:
                                param.Add(item);
                                break;
                            case SatelliteMaskParameterType.Galileo:
                                param.Add(item);
                                break;
                            case SatelliteMaskParameterType.Glonass:
                                param.Add(item);
                                break;
                            case SatelliteMaskParameterType.L2C:
                                param.Add(item);
                                break;
                            case SatelliteMaskParameterType.L5:
                                param.Add(item);
                                break;
                            case SatelliteMaskParameterType.Qzss:
                                param.Add(item);
                                break;
                        }
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// Rover用のFormat取得
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static List<CorrectionDataFormat> GetSupportedRoverCorrectionDataFormats(ISensor sensor)
        {
            // Rover formats are read from an ExternalBaseStationCmrRtcm source through its
            // radio-rover settings. The list is created only when the first format arrives, so a
            // missing interface, a failed cast or an empty format list returns null rather than an
            // empty list. An exception returns whatever was collected before it.
            List<CorrectionDataFormat> param = null;

            try
            {
                var instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiRtkSurvey>();

                if (instance != null)
                {
                    var cds = instance.CreateCorrectionDataSource(CorrectionDataSourceType.ExternalBaseStationCmrRtcm); // Rover は External, Base は Radio をCMRでチェック
                    if (cds != null)
                    {
                        var settings = cds as ICorrectionDataSourceRadioRoverSettings; // Base と Rover で settings の型が異なる
                        if (settings != null)
                        {
                            var list = settings.ListSupportedCorrectionDataFormats();

                            if (list != null)
                            {
                                foreach (var item in list)
                                {
                                    if (param == null)
                                    {
                                        param = new List<CorrectionDataFormat>();
                                    }
                                    param.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
            }

            return param;
        }

        /// <summary>
        /// Base用のFormat取得
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static List<CorrectionDataFormat> GetSupportedBaseCorrectionDataFormats(ISensor sensor)
        {
            List<CorrectionDataFormat> param = null;

            try
            {
                var instance = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiRtkSurvey>();

                if (instance != null)
                {
                    var cds = instance.CreateCorrectionDataSource(CorrectionDataSourceType.BaseStationCmrRtcm);
                }
            }
            catch (Exception ex)
            {
            }

            return param;
        }

        /// <summary>
        /// サーベイエラーメッセージ受け渡し用
        /// </summary>
        public static string MeasureErrorMessage { get; private set; } = string.Empty;
        #endregion
    }
}
