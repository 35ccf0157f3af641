/*
 * Keeps one shared connection to a GNSS receiver and passes the app's GNSS requests on to the
 * ConstApiGNSS helpers, always with the current Sensor. AutoConnect connects first, then
 * ConnectionChangedModule(true) subscribes this object to the sensor's interfaces: positioning,
 * RTK survey, satellites, power, electronic bubble, calibration and IMU. Only after that does it
 * read the instrument details. The connection-state callback and Disconnect call
 * ConnectionChangedModule(false), which undoes that wiring. Calibration containers and step lists
 * are kept in static ConstApiGNSS members, so they are filled while connected and cleared on
 * disconnect. Callers reach the shared object through GetInstance.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// GNSS과 관계하는 Device class
    /// </summary>
    public class SensorDataGNSS : BaseSensorData
    {
        #region [ Field ]

        /// <summary>
        /// 기계정보
        /// </summary>
        private GNSSControl.TInstInformation instInformationField;

        /// <summary>
        /// 전자기포 최종 수신 정보
        /// </summary>
        private GNSSControl.TiltData lastTiltDataField;

        /// <summary>
        /// インスタンス
        /// </summary>
        private static SensorDataGNSS instanceField;

        /// <summary>
        /// 전자기포 최종 수신 상태정보
        /// </summary>
        private GNSSControl.BubbleState lastTiltStatField = GNSSControl.BubbleState.Unknown;
        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Constructor
        /// </summary>
        public SensorDataGNSS() : base()
        {
            // Both data holders start empty here, and they are replaced with fresh objects each
            // time the connection becomes Available with a non-null sender. Data from an earlier
            // session is therefore not carried over.
            SatelliteInfo = new SatelliteInfo();
            this.GNSSRawData = new GNSSRawData();
        }
        #endregion
        #region [ Property ]

        /// <summary>
        /// Public setter, so outside code can swap this object. connection_StateChanged overwrites
        /// it with a new SatelliteInfo on each successful connection.
        /// </summary>
        public SatelliteInfo SatelliteInfo { get; set; }
        
        /// <summary>
        /// Only this class replaces the object: once at construction and again on each Available
        /// connection state.
        /// </summary>
        public GNSSRawData GNSSRawData { get; private set; }

        /// <summary>
        /// 測量機器情報取得
        /// </summary>
        public GNSSControl.TInstInformation InstInformation
        {
            // Filled by CreateInstInfomation only after AutoConnect succeeds and the event wiring
            // works. Before that, and after a failed connect, it holds whatever the field held
            // last, which is its default at start.
            get { return instInformationField; }

        }

        /// <summary>
        /// Read-only to outside code; only this class can change it through the private setter.
        /// </summary>
        public GNSSControl.TiltData LastTiltData
        {
            get
            {
                return lastTiltDataField;
            }
            private set
            {
                lastTiltDataField = value;
            }
        }

        /// <summary>
        /// Starts as Unknown. ConnectionChangedModule(false) sets it back to Unknown when it
        /// unhooks the electronic bubble, so a stale bubble state does not outlive the connection.
        /// </summary>
        public GNSSControl.BubbleState LastTiltStat
        {
            get
            {
                return lastTiltStatField;
            }
            private set
            {
                lastTiltStatField = value;
            }
        }

        /// <summary>
        /// Creates the shared object on the first call and returns that same object on every later
        /// call. The null check and the assignment have no lock around them.
        /// </summary>
        public static SensorDataGNSS GetInstance()
        {
            if (instanceField == null)
            {
                instanceField = new SensorDataGNSS();
            }
            return instanceField;
        }
        #endregion

        #region [ OwnMethod ]
        /// <summary>
        /// TPSDK Disposeメソッド
        /// </summary>
        /// TPSDKのメソッドを使用していようとすると失敗したとき用。
        public static void TPSDKDispose()
        {
            // SensorDataGNSSのインスタンスの取得
            SensorDataGNSS sensor = GetInstance();
            // After GetInstance this reference is non-null, so the dispose routine always runs.
            if (sensor != null)
                sensor.TPSDKDisposeMain();
        }

        /// <summary>
        /// Stops the command thread before disposing the sensor, so no queued command reaches a
        /// sensor that has been disposed. Skips the dispose if no sensor was ever set.
        /// </summary>
        private void TPSDKDisposeMain()
        {
            // Aborted first so the thread is not using Sensor while it is being disposed.
            CommandThread.Abort();
            if (Sensor != null)
            {
                Sensor.Dispose();
            }
        }
        #endregion

        #region [ Mapping of Event Handler to each Event-handling component ]
        
        /// <summary>
        /// Only delegates to the base handler cleanup; adds no extra detaching of its own.
        /// </summary>
        public override void ClearEventHandler()
        {
            base.ClearEventHandler();
        }
        #endregion

        #region [ TPSDK Non-Event Method ]

        /// <summary>
        /// 機器に接続
        /// </summary>
        /// <param name="orionInfo">The param.</param>
        /// <returns></returns>
        public async Task<bool> AutoConnect(TSControl.TInitializeOrionInfo orionInfo)
        {
            // If the sensor is already Available it is disconnected first. That unwires the old
            // handlers and detaches connection_StateChanged before a new connection is opened.
            if (Sensor != null && Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Available)
            {
                Disconnect(Brimeto.Ssi.DisconnectMode.StopIfInstrumentSupportsIt);
            }
            if (Sensor != null)
            {
                // Reset to Success before the attempt, so an error code left from an earlier call
                // does not survive. When Sensor is null none of this block runs and ConnectError
                // keeps its old value.
                ConnectError = (int)BaseConstApi.ConnectError.Success;
                // Stored so that Reconnect can repeat this connection with the same parameters.
                _CommInfo = orionInfo;
                // Abort then Start restarts the command thread for the new session, so commands
                // from a previous connection are not left running.
                CommandThread.Abort();
                CommandThread.Start();
                // Removing before adding keeps exactly one subscription, even when AutoConnect is
                // called again on a sensor that already had the handler attached.
                Sensor.ConnectionStateChanged -= connection_StateChanged;
                Sensor.ConnectionStateChanged += connection_StateChanged;
                // The connection result comes back as a ConnectError value. Anything other than
                // Success goes to the else branch below, where it is stored as an int in
                // ConnectError.
                var result = await ConstApiGNSS.AutoConnect(Sensor, orionInfo);
                if (result == BaseConstApi.ConnectError.Success)
                {
                    // The connection alone is not treated as success. Every required sensor
                    // interface must also be wired, or the method reports failure.
                    var chocChangeResult = ConnectionChangedModule(true);
                    if (chocChangeResult)
                    {
                        // The instrument details are read only once the interfaces are wired, so
                        // the GetXxx calls run against a connected and subscribed sensor.
                        CreateInstInfomation();
                        // An AntennaID of 0 is skipped. Any other value is cast to Antenna_ID and
                        // saved into the GNSS measurement settings with a read, modify, write
                        // cycle, so the other stored settings are kept.
                        if (instInformationField.AntennaID != 0)
                        {
                            // アンテナ機種判定
                            MeasureSettingGNSSPrmIO prmIO = new MeasureSettingGNSSPrmIO();
                            prmIO.Read();
                            prmIO.AntennaID = (AntennaVM.Antenna_ID)instInformationField.AntennaID;
                            prmIO.Write();
                        }
                    }
                    else
                    {
                        // Wiring failed, so the state handler is detached and the error is
                        // reported as Disconnected, even though the low-level connect succeeded.
                        Sensor.ConnectionStateChanged -= connection_StateChanged;
                        ConnectError = (int)BaseConstApi.ConnectError.Disconnected;
                    }
                    // Returns the wiring result. True means connected and subscribed; false means
                    // the link was made but the handlers could not be set up.
                    return chocChangeResult;
                }
                else
                {
                    // The connection failed, so the state handler attached above is removed again.
                    // A later state change from this sensor will then not fire connection events.
                    Sensor.ConnectionStateChanged -= connection_StateChanged;
                    ConnectError = (int)result;
                }
            }
            // Reached when Sensor is null or the connect call failed. ConnectError holds the
            // reason in the second case only.
            return false;
        }

        /// <summary>
        /// TPSDK接続状態変更
        /// </summary>
        /// sender:未使用
        /// <param name="e">接続状態情報</param>
        private void connection_StateChanged(object sender, Brimeto.Ssi.Connection.ConnectionStateChangedEventArgs e)
        {
            // Runs as the sensor's connection-state callback. It maps the SDK's state onto a
            // ConnectionEventType and raises OnConnectionChanged only for the states it maps.
            try
            {
                // Stays Unspecified for Busy and unknown states, and then no event is raised.
                ConnectionEventType eventType = ConnectionEventType.Unspecified;
                switch (e.ConnectionState)
                {
                    case Brimeto.Ssi.Connection.ConnectionState.Available:

                        // The same handler is also hooked to CommandThread.ConnectionChange. A
                        // null sender is treated as a failed GNSS initialisation rather than as a
                        // connection.
                        if (sender != null)
                        {
                            // Fresh data holders for the new session, so satellite and raw values
                            // from before the reconnect are not shown.
                            SatelliteInfo = new SatelliteInfo();
                            this.GNSSRawData = new GNSSRawData();
                            eventType = ConnectionEventType.Connected;
                            // Marks the sensor as usable. Disconnect sets this back to false.
                            accessibleField = true;
                        }
                        else
                        {
                            eventType = ConnectionEventType.GNSSInitFailed;
                        }
                        break;
                    // Losing the connection unwires every handler through
                    // ConnectionChangedModule(false) before Disconected is raised, so listeners
                    // get no more sensor callbacks after the event.
                    case Brimeto.Ssi.Connection.ConnectionState.Unavailable:
                        eventType = ConnectionEventType.Disconected;
                        ConnectionChangedModule(false);
                        break;
                    case Brimeto.Ssi.Connection.ConnectionState.Busy:
                        break;
                    default:
                        break;
                }
                if (eventType != ConnectionEventType.Unspecified)
                {
                    OnConnectionChanged(this, eventType);
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the callback is shown through the app's unexpected-error
                // message box instead of being thrown back into the caller of the event.
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
        
        /// <summary>
        /// connectionMode CnahgedEvent member function
        /// </summary>
        /// <param name="mode">イベントハンドラー追加、削除</param>
        /// <returns></returns>
        public bool ConnectionChangedModule(bool mode)
        {
            // With mode true it subscribes this object's handlers to each sensor interface; with
            // mode false it removes them. Positioning, RTK survey, satellites and power are
            // required: if one is missing the method returns false at once, and subscriptions made
            // before that point stay in place. The electronic bubble, calibration and IMU
            // interfaces are optional and are skipped when absent.
            try
            {
                // If the sensor instance fails ConstApiGNSS.CheckInstance, nothing is wired or
                // unwired.
                if (!ConstApiGNSS.CheckInstance(Sensor))
                    return false;

                if (mode)
                {
                    // The handler is added only while the delegate is null, so calling with mode
                    // true again does not attach it twice.
                    if (CommandThread.ConnectionChange == null)
                    {
                        CommandThread.ConnectionChange += connection_StateChanged;
                    }
                    // Sets the global angle rounding to match the chosen angle unit each time a
                    // connection is wired.
                    CheckAngleRound();
                }
                else
                {
                    if (CommandThread.ConnectionChange != null)
                    {
                        CommandThread.ConnectionChange -= connection_StateChanged;
                        // After the removal the delegate is set to null. This drops any other
                        // handlers on it as well, and lets the null check above re-attach on the
                        // next connect.
                        CommandThread.ConnectionChange = null;
                    }
                }
                // Each GetInterface result is null when the instrument lacks that capability. For
                // the required interfaces, null ends the method with false.
                var positionigup = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Gnss.Positioning.ISsiPositioning>();
                if (positionigup != null)
                {
                    if (mode)
                    {
                        positionigup.NewPositioningObservations += positioning_NewPositioningObservations;
                        positionigup.StreamingStateChanged += posioning_StreamingStateChanged;
                    }
                    else
                    {
                        positionigup.NewPositioningObservations -= positioning_NewPositioningObservations;
                        positionigup.StreamingStateChanged -= posioning_StreamingStateChanged;
                    }
                }
                else
                    return false;

                var surveyValue = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Gnss.Rtk.ISsiRtkSurvey>();
                if (surveyValue != null)
                {
                    if (mode)
                    {
                        surveyValue.SurveyStateChanged += surveyState_SurveyStateChanged;
                        surveyValue.ReferenceStationUpdated +=
                            surveyState_ReferenceStationUpdated;
                    }
                    else
                    {
                        surveyValue.SurveyStateChanged -= surveyState_SurveyStateChanged;
                        surveyValue.ReferenceStationUpdated -= surveyState_ReferenceStationUpdated;
                    }
                }
                else
                    return false;

                var observationsAndEphemeris = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Gnss.Satellites.ISsiSatellites>();
                if (observationsAndEphemeris != null)
                {
                    if (mode)
                    {
                        observationsAndEphemeris.SatellitesUpdate +=
                            satellite_SatellitesUpdate;
                    }
                    else
                    {
                        observationsAndEphemeris.SatellitesUpdate -=
                            satellite_SatellitesUpdate;
                    }
                }
                else
                    return false;

                var power = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Power.ISsiPower>();
                if (power != null)
                {
                    if (mode)
                    {
                        power.CurrentPowerSourceChanged += power_CurrentPowerSourceChanged;
                    }
                    else
                    {
                        power.CurrentPowerSourceChanged -= power_CurrentPowerSourceChanged;
                    }
                }
                else
                    return false;

                var electronicBubble = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble.ISsiElectronicBubble>();
                if (electronicBubble != null)
                {
                    if (mode)
                    {
                        electronicBubble.TiltValuesChanged += electronicBubbleBeta_TiltValuesChanged;
                        electronicBubble.ElectronicBubbleStateChanged += electronicBubbleBeta_ElectronicBubbleStateChanged;

                        // When wiring, tilt values must be streamed, or the bubble handlers would
                        // get no data. If streaming cannot be enabled the method returns false,
                        // and the two bubble handlers stay attached.
                        if (!ConstApiGNSS.SetStreamingTiltValues(Sensor, mode))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // When unwiring, streaming is stopped before the handlers are removed and
                        // the result is ignored, so a failure here does not stop the rest of the
                        // teardown.
                        ConstApiGNSS.SetStreamingTiltValues(Sensor, mode);

                        electronicBubble.TiltValuesChanged -= electronicBubbleBeta_TiltValuesChanged;
                        electronicBubble.ElectronicBubbleStateChanged -= electronicBubbleBeta_ElectronicBubbleStateChanged;

                        LastTiltStat = GNSSControl.BubbleState.Unknown;
                    }
                }

                // A missing calibration interface is not an error. The calibration steps simply
                // stay unset.
                var calibration = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Calibration.ISsiCalibration>();
                if (calibration != null)
                {
                    if (mode)
                    {
                        // Each supported calibration type found is stored as a container in
                        // ConstApiGNSS. Every step of that container is subscribed to this class's
                        // matching handler and added to the matching static step list. Types not
                        // matched below are ignored.
                        var calibrationLists = calibration.ListSupportedCalibrationsTypes();
                        if (calibrationLists != null && calibrationLists.Any())
                        {
                            // Count() and ElementAt() are re-evaluated on the sequence each time
                            // through the loop, one lookup per index.
                            for (int calibrationListIndex = 0; calibrationListIndex < calibrationLists.Count(); calibrationListIndex++)
                            {
                                if (calibrationLists.ElementAt(calibrationListIndex) == Brimeto.Ssi.Interfaces.Calibration.CalibrationType.TiltSensorCalibration)
                                {
                                    // The same pattern repeats for each calibration kind: store
                                    // the container, then hook and record its steps, so the Start,
                                    // Confirm and Cancel wrappers below have steps to work on.
                                    ConstApiGNSS.TiltSensorCalibrationContainer = calibration.GetCalibration(calibrationLists.ElementAt(calibrationListIndex));

                                    // CalibrationSetUpを回避しているのでデリゲートをセットしておく
                                    foreach (Brimeto.Ssi.Interfaces.Calibration.ICalibrationStep step in ConstApiGNSS.TiltSensorCalibrationContainer.Steps)
                                    {
                                        step.StateChanged += TiltSensorCalibrationStep_StateChanged;
                                        ConstApiGNSS.TiltSensorCalibrationSteps.Add(step);
                                    }
                                }
                                else if (calibrationLists.ElementAt(calibrationListIndex) == Brimeto.Ssi.Interfaces.Gnss.Calibration.CalibrationTypeGNSS.MechanicalMisalignmentCalibration)
                                {
                                    ConstApiGNSS.MechanicalMisalignmentCalibrationContainer = calibration.GetCalibration(calibrationLists.ElementAt(calibrationListIndex));

                                    // CalibrationSetUpを回避しているのでデリゲートをセットしておく
                                    foreach (Brimeto.Ssi.Interfaces.Calibration.ICalibrationStep step in ConstApiGNSS.MechanicalMisalignmentCalibrationContainer.Steps)
                                    {
                                        step.StateChanged += MechanicalMisalignmentCalibrationStep_StateChanged;
                                        ConstApiGNSS.MechanicalMisalignmentCalibrationSteps.Add(step);
                                    }
                                }
                                else if (calibrationLists.ElementAt(calibrationListIndex) == Brimeto.Ssi.Interfaces.Gnss.Calibration.CalibrationTypeGNSS.MechanicalMisalignmentCalibrationReset)
                                {
                                    ConstApiGNSS.MechanicalMisalignmentCalibrationResetContainer = calibration.GetCalibration(calibrationLists.ElementAt(calibrationListIndex));

                                    // CalibrationSetUpを回避しているのでデリゲートをセットしておく
                                    foreach (Brimeto.Ssi.Interfaces.Calibration.ICalibrationStep step in ConstApiGNSS.MechanicalMisalignmentCalibrationResetContainer.Steps)
                                    {
                                        step.StateChanged += MechanicalMisalignmentCalibrationResetStep_StateChanged;
                                        ConstApiGNSS.MechanicalMisalignmentCalibrationResetSteps.Add(step);
                                    }
                                }
                                else if (calibrationLists.ElementAt(calibrationListIndex) == Brimeto.Ssi.Interfaces.Gnss.Calibration.CalibrationTypeGNSS.BiasCalibration)
                                {
                                    ConstApiGNSS.BiasCalibrationContainer = calibration.GetCalibration(calibrationLists.ElementAt(calibrationListIndex));

                                    // CalibrationSetUpを回避しているのでデリゲートをセットしておく
                                    foreach (Brimeto.Ssi.Interfaces.Calibration.ICalibrationStep step in ConstApiGNSS.BiasCalibrationContainer.Steps)
                                    {
                                        step.StateChanged += BiasCalibrationStep_StateChanged;
                                        ConstApiGNSS.BiasCalibrationSteps.Add(step);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unwiring clears all four step lists and nulls all four containers. The
                        // step StateChanged subscriptions made above are not removed here.
                        ConstApiGNSS.TiltSensorCalibrationSteps.Clear();
                        ConstApiGNSS.TiltSensorCalibrationContainer = null;
                        ConstApiGNSS.MechanicalMisalignmentCalibrationSteps.Clear();
                        ConstApiGNSS.MechanicalMisalignmentCalibrationContainer = null;
                        ConstApiGNSS.MechanicalMisalignmentCalibrationResetSteps.Clear();
                        ConstApiGNSS.MechanicalMisalignmentCalibrationResetContainer = null;
                        ConstApiGNSS.BiasCalibrationSteps.Clear();
                        ConstApiGNSS.BiasCalibrationContainer = null;
                    }
                }

                // The IMU interface is optional. Its state and data handlers are attached either
                // way, while IMU data streaming is turned on or off only when the inertial
                // navigation mode is RTKTilt.
                Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.ISsiInertialNavigation imu
                    = Sensor.GetInterface<Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.ISsiInertialNavigation>();

                if (imu != null)
                {
                    if (mode)
                    {
                        imu.ImuStateChanged += OnInertialNavigation_ImuStateChanged;
                        imu.ImuDataChanged += OnInertialNavigation_ImuDataChanged;
                        // IMU streaming is switched on only in RTKTilt mode. In any other mode the
                        // handlers are attached but no IMU stream is requested here.
                        if (ConstApiGNSS.GetInertialNavigationMode(Sensor) == Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.RTKTilt)
                        {
                            ConstApiGNSS.SetStreamingImuData(Sensor, true);
                        }
                    }
                    else
                    {
                        imu.ImuStateChanged -= OnInertialNavigation_ImuStateChanged;
                        imu.ImuDataChanged -= OnInertialNavigation_ImuDataChanged;
                        if (ConstApiGNSS.GetInertialNavigationMode(Sensor) == Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.InertialNavigationMode.RTKTilt)
                        {
                            ConstApiGNSS.SetStreamingImuData(Sensor, false);
                        }
                    }
                }
            }

            catch (Brimeto.Ssi.SensorBusyException)
            {
                // A busy sensor and any other exception both end as false. Handlers attached
                // before the exception stay attached.
                return false;
            }

            catch (Exception)
            {
                return false;
            }

            // Reached only when every required interface was handled and tilt streaming, when
            // needed, was enabled.
            return true;
        }

        /// <summary>
        /// 最後に成功した再接続
        /// </summary>
        public async Task<bool> Reconnect()
        {
            // Repeats AutoConnect with the parameters stored by the last AutoConnect call,
            // including calls that failed.
            return await this.AutoConnect(_CommInfo);
        }
        
        /// <summary>
        /// Check angle rounding digits of the specified angle unit
        /// </summary>
        static void CheckAngleRound()
        {
            // Maps the app's angle unit to a rounding step: DMS and Degree give 1, Gon gives
            // 0.0002, Mil gives 0.005, and any other unit falls back to 1.
            switch (ObveDex.Mobile.Common.ConstantData.AngleUnit)
            {
                case ObveDex.Mobile.Common.AngleUnit.DMS:
                case ObveDex.Mobile.Common.AngleUnit.Degree:
                    ObveDex.Mobile.Common.ConstantData.AngleRound = 1;
                    break;
                case ObveDex.Mobile.Common.AngleUnit.Gon:
                    ObveDex.Mobile.Common.ConstantData.AngleRound = 0.0002;
                    break;
                case ObveDex.Mobile.Common.AngleUnit.Mil:
                    ObveDex.Mobile.Common.ConstantData.AngleRound = 0.005;
                    break;
                default:
                    ObveDex.Mobile.Common.ConstantData.AngleRound = 1;
                    break;
            }
        }

        /// <summary>
        /// CreateInstInfomation
        /// </summary>
        private void CreateInstInfomation()
        {
            // Each field is read from the connected sensor through its own ConstApiGNSS call, and
            // the results are written into the field that backs InstInformation.
            instInformationField.Name = ConstApiGNSS.GetInstrumentModel(Sensor);
            instInformationField.ID = ConstApiGNSS.GetReceiverID(Sensor);
            instInformationField.Serial = ConstApiGNSS.GetSerialNumber(Sensor);
            instInformationField.Firmware = ConstApiGNSS.GetFirmware(Sensor);
            // Read here and then checked by AutoConnect. A non-zero value is written to the saved
            // measurement settings.
            instInformationField.AntennaID = ConstApiGNSS.GetAntennaID(Sensor);
            instInformationField.SupportedSatellites = ConstApiGNSS.GetSupportedSatellites(Sensor);
            instInformationField.SupportedRoverCorrectionDataFormats = ConstApiGNSS.GetSupportedRoverCorrectionDataFormats(Sensor);
            instInformationField.SupportedBaseCorrectionDataFormats = ConstApiGNSS.GetSupportedBaseCorrectionDataFormats(Sensor);
        }
        #endregion

        #region [ Event Handler ]
        /// <summary>
        /// Triggered in CurrentPowerSourceChanged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments related to battery information.</param>
        void power_CurrentPowerSourceChanged(object sender, Brimeto.Ssi.Interfaces.Power.PowerSourceEventArgs e)
        {
            // Battery changes from the sensor are passed to the shared battery update with false
            // as the first argument.
            UpdateBatteryTPSDK(false, e);
        }

        /// <summary>
        /// The handlers from here on are the targets that ConnectionChangedModule attaches to and
        /// removes from the sensor interfaces. Their method names must stay as they are, so that -=
        /// removes what += added.
        /// </summary>
        private void positioning_NewPositioningObservations(object sender, Brimeto.Ssi.Interfaces.Gnss.Positioning.PositioningObservationEventArgs e)
        {
        }

        private void posioning_StreamingStateChanged(object sender, Brimeto.Ssi.Interfaces.StreamingStateChangedEventArgs e)
        {
        }

        private void surveyState_SurveyStateChanged(object sender, Brimeto.Ssi.Interfaces.Gnss.Rtk.SurveyStateChangedEventArgs e)
        {
        }

        private void surveyState_ReferenceStationUpdated(object sender, Brimeto.Ssi.Interfaces.Gnss.Rtk.ReferenceStationUpdateEventArgs e)
        {
        }

        private void satellite_SatellitesUpdate(object sender, Brimeto.Ssi.Interfaces.Gnss.Satellites.SatelliteUpdateEventArgs e)
        {
        }

        private void electronicBubbleBeta_TiltValuesChanged(object sender, Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble.TiltValuesChangedEventArgs e)
        {
        }

        private void electronicBubbleBeta_ElectronicBubbleStateChanged(object sender, Brimeto.Ssi.Interfaces.Gnss.ElectronicBubble.ElectronicBubbleStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Attached to every step of the tilt sensor calibration container when the connection is
        /// wired.
        /// </summary>
        private void TiltSensorCalibrationStep_StateChanged(object sender, Brimeto.Ssi.Interfaces.Calibration.CalibrationStateChangedEventArgs e)
        {
        }

        private void MechanicalMisalignmentCalibrationStep_StateChanged(object sender, Brimeto.Ssi.Interfaces.Calibration.CalibrationStateChangedEventArgs e)
        {
        }

        private void MechanicalMisalignmentCalibrationResetStep_StateChanged(object sender, Brimeto.Ssi.Interfaces.Calibration.CalibrationStateChangedEventArgs e)
        {
        }

        private void BiasCalibrationStep_StateChanged(object sender, Brimeto.Ssi.Interfaces.Calibration.CalibrationStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Attached and detached together with OnInertialNavigation_ImuDataChanged, and only when
        /// the IMU interface is present.
        /// </summary>
        private void OnInertialNavigation_ImuStateChanged(object sender, Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.ImuStateChangedEventArgs e)
        {
        }

        private void OnInertialNavigation_ImuDataChanged(object sender, Brimeto.Ssi.Interfaces.Gnss.InertialNavigation.ImuDataChangedEventArgs e)
        {
        }
        #endregion
        #region [ TPSDKAPI ]
        #region [ 共通 ]

        /// <summary>
        /// 切断
        /// </summary>
        public bool Disconnect(Brimeto.Ssi.DisconnectMode mode = Brimeto.Ssi.DisconnectMode.StopIfInstrumentSupportsIt)
        {
            // With no sensor the method does nothing but still returns true. The result always
            // reports true whatever ConstApiGNSS.Disconnect does.
            if (Sensor != null)
            {
                // Handlers are removed before the device is told to disconnect, so callbacks that
                // arrive during shutdown do not reach this object's handlers.
                ConnectionChangedModule(false);
                accessibleField = false;
                // Orion has the routine to turn off Power source from the controller.
                ConstApiGNSS.Disconnect(Sensor, mode);
                // Detached last, so a state change raised by the disconnect itself may still reach
                // connection_StateChanged.
                Sensor.ConnectionStateChanged -= connection_StateChanged;
            }
            return true;
        }
        #endregion

        #region [ 観測 ]

        #region プロパティ
        /// <summary>
        /// 測定エラーメッセージ
        /// </summary>
        public string MeasureErrorMessage
        {
            get
            {
                // Returns the message kept by ConstApiGNSS, so it reflects the last measurement
                // call made through the helper, on any sensor.
                return ConstApiGNSS.MeasureErrorMessage;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// サーベイの開始（非同期版）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<bool> StartSurvey(GNSSSurveySettings param)
        {
            // The awaited form of starting a survey. BeginStartSurvey below starts the same
            // operation and reports back through a callback.
            return await ConstApiGNSS.StartSurvey(Sensor, param);
        }        

        /// <summary>
        /// サーベイの開始（非同期版）
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool BeginStartSurvey(GNSSSurveySettings param, Action callBack)
        {
            // Returns the helper's result at once, and the callback is handed to ConstApiGNSS for
            // when the survey start completes.
            return ConstApiGNSS.BeginStartSurvey(Sensor, param, callBack);
        }

        /// <summary>
        /// サーベイの停止メソッド
        /// </summary>
        /// <returns>true：成功　false：失敗</returns>
        public bool EndSurvey()
        {
            // TPSDKの停止処理を実行
            return ConstApiGNSS.EndSurvey(Sensor);
        }

        /// <summary>
        /// Start turning to Rover mode
        /// </summary>
        /// <returns>true：成功　false：失敗</returns>
        public bool StartPositioningRoving()
        {
            // Roving and static positioning share one helper; false here selects roving, and
            // StartPositioningStatic passes true.
            return ConstApiGNSS.BeginStartPositioning(Sensor, false);
        }

        /// <summary>
        /// Start turning to Rover Static mode
        /// </summary>
        /// <returns>true：成功　false：失敗</returns>
        public bool StartPositioningStatic()
        {
            return ConstApiGNSS.BeginStartPositioning(Sensor, true);
        }

        /// <summary>
        /// Stop to measuring
        /// </summary>
        /// <returns>true：成功　false：失敗</returns>
        public bool StopPositioning()
        {
            // Stops positioning and returns the helper's result. BeginStopPositioning below
            // returns nothing.
            return ConstApiGNSS.StopPositioning(Sensor);
        }

        /// <summary>
        /// Stop measuring
        /// </summary>
        public void BeginStopPositioning()
        {
            // Passing false only stops positioning. BeginStopPositioingAndStartPositioning passes
            // true to restart it after the stop.
            ConstApiGNSS.BeginStopPositioning(Sensor, false);
        }

        /// <summary>
        /// PositionRateの取得
        /// </summary>
        /// <returns></returns>
        public Brimeto.Ssi.Interfaces.Gnss.PositionRate GetPositionRate()
        {
            // Reads the current rate from the sensor through the helper each time it is called;
            // the rate is not cached here.
            return ConstApiGNSS.GetPositionRate(Sensor);
        }

        /// <summary>
        /// 測定停止と同時に測定開始する処理
        /// </summary>
        public void BeginStopPositioingAndStartPositioning()
        {
           // Same helper as BeginStopPositioning, with true asking it to start positioning again
           // after stopping.
           ConstApiGNSS.BeginStopPositioning(Sensor, true);
        }

        /// <summary>
        /// 衛星角度のセット
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool SetSatelliteMask(GNSSSatelliteMask param)
        {
            // Despite the Set name, this forwards to the Begin variant of the helper, and the
            // returned bool is that call's result.
            return ConstApiGNSS.BeginSetSatelliteMask(Sensor, param);
        }

        /// <summary>
        /// Start Getting Satellite Information
        /// </summary>
        /// <returns>Success->true , Fail -> false</returns>
        public bool StartSatelliteStreaming()
        {
            // Pairs with StopSatelliteStreaming. The satellites handler wired in
            // ConnectionChangedModule receives the stream.
            return ConstApiGNSS.BeginStartSatelliteStreaming(Sensor);
        }

        /// <summary>
        /// Stop Getting Satellite Information
        /// </summary>
        public void StopSatelliteStreaming()
        {
            // Returns nothing, so a failure to stop is not reported to the caller.
            ConstApiGNSS.BeginStopSatelliteStreaming(Sensor);
        }

        /// <summary>
        /// GNSS機器のリセット処理
        /// </summary>
        /// <returns></returns>
        public bool BeginRset()
        {
            // Resets the connected GNSS instrument through the helper and returns the helper's
            // result.
            return ConstApiGNSS.BeginReset(Sensor);
        }
        #endregion
        #endregion


        #region [ 観測 ] 
        #region プロパティ    

        /// <summary>
        /// StreamingTiltValues setting
        /// </summary>
        /// <param name="mode">ON/OFF</param>
        /// <returns>Success->true , Fail -> false</returns>
        public bool SetStreamingTiltValues(bool mode)
        {
            // The same call ConnectionChangedModule makes when wiring and unwiring the electronic
            // bubble, here open to callers for manual control.
            return ConstApiGNSS.SetStreamingTiltValues(Sensor, mode);
        }
        #endregion
        #endregion

        #region [ Calibration ] 

        #region プロパティ    
        /// <summary>
        /// Get Calibration age limit
        /// </summary>
        /// <returns>CalibrationAgeInformation</returns>
        public CalibrationAgeInformation GetCalibrationAgeLimit()
        {
            // Reads the age limit from the sensor. The value is produced by ConstApiGNSS.
            return ConstApiGNSS.GetCalibrationAgeLimit(Sensor);
        }

        /// <summary>
        /// Set Calibration age limit
        /// </summary>
        /// <param name="calibrationAgeLimit">Calibration age limit</param>
        /// <returns>true/false</returns>
        public bool SetCalibrationAgeLimit(int calibrationAgeLimit)
        {
            // Passes the limit unchanged to the helper. This class applies no range check.
            return ConstApiGNSS.SetCalibrationAgeLimit(Sensor, calibrationAgeLimit);
        }

        #endregion

        #region [ TiltSensor ] 

        /// <summary>
        /// Start TiltSensorCalibration process
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool StartTiltSensorCalibration()
        {
            // Each calibration kind follows the same Start, Confirm, Cancel sequence. The start
            // call uses a Begin helper, and the steps and containers it relies on are filled only
            // by ConnectionChangedModule(true).
            return ConstApiGNSS.BeginStartTiltSensorCalibration(Sensor);
        }

        /// <summary>
        /// Confirm TiltSensorCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool ConfirmTiltSensorCalibration()
        {
            // Confirms the tilt sensor calibration that StartTiltSensorCalibration began.
            return ConstApiGNSS.ConfirmTiltSensorCalibration(Sensor);
        }

        /// <summary>
        /// Cancel TiltSensorCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool CancelTiltSensorCalibration()
        {
            // Cancels the tilt sensor calibration in progress and returns the helper's result.
            return ConstApiGNSS.CancelTiltSensorCalibration(Sensor);
        }
        #endregion

        #region [ Angle Calibration ] 

        /// <summary>
        /// Start MechanicalMisalignmentCalibration process
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool StartMechanicalMisalignmentCalibration()
        {
            // Depends on the MechanicalMisalignmentCalibration container that is set during
            // wiring, when the sensor lists this calibration type.
            return ConstApiGNSS.BeginStartMechanicalMisalignmentCalibration(Sensor);
        }

        /// <summary>
        /// Confirm MechanicalMisalignmentCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool ConfirmMechanicalMisalignmentCalibration()
        {
            // Confirms the calibration begun by StartMechanicalMisalignmentCalibration.
            return ConstApiGNSS.ConfirmMechanicalMisalignmentCalibration(Sensor);
        }

        /// <summary>
        /// Cancel MechanicalMisalignmentCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool CancelMechanicalMisalignmentCalibration()
        {
            // Cancels the mechanical misalignment calibration in progress and returns the helper's
            // result.
            return ConstApiGNSS.CancelMechanicalMisalignmentCalibration(Sensor);
        }
        #endregion

        #region [ Angle Calibration Reset ] 

        /// <summary>
        /// Start MechanicalMisalignmentCalibrationReset process
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool StartMechanicalMisalignmentCalibrationReset()
        {
            // The reset is a calibration type of its own with its own container and step list,
            // separate from the misalignment calibration above.
            return ConstApiGNSS.BeginStartMechanicalMisalignmentCalibrationReset(Sensor);
        }

        /// <summary>
        /// Confirm MechanicalMisalignmentCalibrationReset
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool ConfirmMechanicalMisalignmentCalibrationReset()
        {
            // Confirms the reset begun by StartMechanicalMisalignmentCalibrationReset.
            return ConstApiGNSS.ConfirmMechanicalMisalignmentCalibrationReset(Sensor);
        }

        /// <summary>
        /// Cancel MechanicalMisalignmentCalibrationReset
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool CancelMechanicalMisalignmentCalibrationReset()
        {
            // Cancels the reset in progress and returns the helper's result.
            return ConstApiGNSS.CancelMechanicalMisalignmentCalibrationReset(Sensor);
        }
        #endregion

        #region [ Bias Calibration ]

        /// <summary>
        /// Start BiasCalibration process
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool StartBiasCalibration()
        {
            // Uses the BiasCalibration container that is set during wiring, when the sensor
            // supports bias calibration.
            return ConstApiGNSS.BeginStartBiasCalibration(Sensor);
        }

        /// <summary>
        /// Confirm BiasCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool ConfirmBiasCalibration()
        {
            // Confirms the bias calibration begun by StartBiasCalibration.
            return ConstApiGNSS.ConfirmBiasCalibration(Sensor);
        }

        /// <summary>
        /// Cancel BiasCalibration
        /// </summary>
        /// <returns>ture：Success　false：Fail</returns>
        public bool CancelBiasCalibration()
        {
            // Cancels the bias calibration in progress and returns the helper's result.
            return ConstApiGNSS.CancelBiasCalibration(Sensor);
        }

        #endregion

        #endregion
        #endregion// TPSDKAPI

        #region [ Event BehindThe Scenes ]

        #region [ PositionChanged ]
        /// <summary>
        /// Public events that callers of the shared instance subscribe to. Position, satellite,
        /// streaming, survey, reference station, tilt and bubble events use plain EventHandler.
        /// </summary>
        public event EventHandler PositionChanged;
        #endregion

        #region [ SatellitesUpdate ]
        public event EventHandler SatellitesUpdate;
        #endregion

        #region [ StreamingStateChanged ]
        public event EventHandler StreamingStateChanged;
        #endregion

        #region [ SurveyStateChanged ]
        public event EventHandler SurveyStateChanged;
        #endregion

        #region [ ReferenceStationUpdated ]
        public event EventHandler ReferenceStationUpdated;
        #endregion

        #region [ TiltValuesChanged ]
        public event EventHandler TiltValuesChanged;
        #endregion

        #region [ BubbleStateChanged ]
        public event EventHandler BubbleStateChanged;
        #endregion

        #region [ TiltSensorCalibrationStateChanged ]
        /// <summary>
        /// The calibration-state events carry a CalibrationEventArgs, one event for each of the
        /// four calibration kinds wired in ConnectionChangedModule.
        /// </summary>
        public event EventHandler<CalibrationEventArgs> TiltSensorCalibrationStateChanged;
        #endregion

        #region [ MechanicalMisalignmentCalibrationStateChanged ]
        public event EventHandler<CalibrationEventArgs> MechanicalMisalignmentCalibrationStateChanged;
        #endregion


        #region [ MechanicalMisalignmentCalibrationResetStateChanged ]
        public event EventHandler<CalibrationEventArgs> MechanicalMisalignmentCalibrationResetStateChanged;
        #endregion

        #region [ BiasCalibrationStateChanged ]
        public event EventHandler<CalibrationEventArgs> BiasCalibrationStateChanged;
        #endregion

        #region [ ImuStateChanged ]
        /// <summary>
        /// The IMU events carry typed arguments, separate from the SDK's own IMU event argument
        /// types used by the handlers above.
        /// </summary>
        public event EventHandler<ImuStateChangedEventArgs> ImuStateChanged;
        #endregion

        #region [ ImuDataChanged ]
        public event EventHandler<ImuDataChangedEventArgs> ImuDataChanged;
        #endregion
        #endregion
    }
}
