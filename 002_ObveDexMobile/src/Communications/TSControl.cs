/*
 * Fronts a total-station instrument with one API. Almost every call goes either to a live sensor
 * driver (SensorDataTS) or to a shared data-recorder object (TSObject), chosen by the static
 * IsDataRecorderMode flag that the constructor and SetTotalStationID set from the model's protocol
 * in ModelInfo.GetInfo. Notifications from the active backend are relayed as this control's own
 * events through base.BeginInvoke, and most handlers check the mode so the inactive backend stays
 * silent. The mode flag, recorder object, station, serial port and distance-start flag are static,
 * so every instance and every static member shares them. A nested calibration module saves the
 * target, laser and tilt-streaming settings, switches to calibration settings, runs compensator or
 * field calibration and then restores what it saved, while a nested scratchpad helper writes and
 * parses length-prefixed binary blocks of typed records.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using static ObveDex.Mobile.App.UtilityCommPrmTSManualView;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;
using ObveDex.Mobile.Communications.TSControlDR;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.StartupConfiguration;
using Brimeto.Ssi.Interfaces.StatusLight;
using Brimeto.Ssi.Interfaces.Subscriptions;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.WifiConfiguration;
using static ObveDex.Mobile.Communications.TSControlDR.TSObject;

namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// Each instance wires itself to the sensor returned for its model and to the static recorder
	/// object. The recorder, mode flag and station are static, so building a second instance
	/// replaces the recorder object the first one had subscribed to.
	/// </summary>
	public class TSControl : BaseControl, ITSControl
	{
		/// <summary>
		/// Backing store for the static Station property in sensor mode; in data recorder mode the
		/// station lives on the recorder object instead.
		/// </summary>
		private static ObveDex.Mobile.App.Station stationField;

		/// <summary>
		/// Sensor-mode flag behind AngleUpdateEnabled; while it is false, angle events from the
		/// sensor neither refresh m_TMeasureAngleData nor reach AngleChanged subscribers.
		/// </summary>
		private bool angleUpdateEnabledField;

		/// <summary>
		/// Cached angle snapshot returned by MeasureAngleData in sensor mode; GetAngleData copies
		/// it from SensorData.LastAngleData, so it is only as fresh as the last enabled refresh.
		/// </summary>
		private TSControl.TMeasureAngleData m_TMeasureAngleData;

		/// <summary>
		/// Battery snapshot rebuilt by GetBatteryData at construction and on each sensor
		/// BatteryChanged event; BatteryRight is never filled in by this class.
		/// </summary>
		private TSControl.TBatteryInfo m_TBatteryInfo;

		/// <summary>
		/// Distance snapshot copied from SensorData.CurrentMsrData in InitDist and again on every
		/// sensor MsrDistChanged event.
		/// </summary>
		private TSControl.TMeasureDistData m_TMeasureDistData;

		/// <summary>
		/// Raised synchronously by SetTargetTypeChanged; it is separate from the TargetTypeChanged
		/// event, which relays sensor notifications.
		/// </summary>
		public EventHandler TargetTypeChange;

		/// <summary>
		/// Optional confirmation callback consulted through tsObjectField_DoYouSetValuesInTS while
		/// the recorder synchronizes settings; while it is null, every prompt is answered true.
		/// </summary>
		public TSControl.DoYouSetValuesInTSDelegate DoYouSetValuesInTS;

		/// <summary>
		/// A station ID packs brand, series and model into bytes: bits 16 to 23 for brand, 8 to 15
		/// for series, 0 to 7 for model. For example, TR_ETC 393471 is 0x0600FF, which is
		/// BR_BRIMETO, series 0x00 and model 0xFF.
		/// </summary>
		public const int BRAND_MASK = 16711680;

		/// <summary>
		/// Selects the series byte, bits 8 to 15 (0x00FF00). The series constants below are series
		/// numbers already shifted left by 8, so 512 means series 2.
		/// </summary>
		public const int SERIES_MASK = 65280;

		/// <summary>
		/// Selects the model byte, bits 0 to 7; every TotalStationID member whose name contains ETC
		/// has 255 there, the value of MODEL_ETC.
		/// </summary>
		public const int MACHINE_MASK = 255;

		/// <summary>
		/// Brand values are brand numbers shifted into bits 16 to 23: 65536 is brand 1, and each
		/// following constant adds 65536, up to 655360 for brand 10.
		/// </summary>
		public const int BR_BELLERIO = 65536;

		public const int BR_SOKKIA = 131072;

		public const int BR_TOPCON = 196608;

		public const int BR_LEICA = 262144;

		public const int BR_PENTAX = 327680;

		public const int BR_BRIMETO = 393216;

		public const int BR_BRIMETOSSERIES = 458752;

		/// <summary>
		/// TR_MOCK 524543 is 524288 + 255, which is this brand, series 0 and MODEL_ETC.
		/// </summary>
		public const int BR_BRIMETOMOCK = 524288;

		public const int BR_DALRORIO = 589824;

		/// <summary>
		/// TRRISERIES_ETC 655615 is 655360 + 255, which is this brand, series 0 and MODEL_ETC;
		/// CheckIdleDataState runs its calibration check only for that ID.
		/// </summary>
		public const int BR_BRIMETORISERIES = 655360;

		/// <summary>
		/// Series values of different brands reuse the same numbers (256, 512, ...), so a series
		/// constant only means something together with the brand byte of the same ID.
		/// </summary>
		public const int NT_GF400 = 256;

		public const int NT_NST = 512;

		public const int NT_NIVO = 768;

		public const int NT_NPLP = 1024;

		public const int NT_VENUS = 1280;

		public const int NT_OTHER = 1536;

		public const int SO_SET20 = 256;

		public const int SO_SET30R = 512;

		public const int TO_GPT3000 = 256;

		public const int TO_APLA1 = 512;

		public const int LE_TPS400 = 256;

		public const int LE_GeoCOM = 512;

		public const int PE_R300 = 256;

		public const int PE_V200 = 512;

		public const int PE_NORMSR = 768;

		public const int PE_SPMSR = 1024;

		/// <summary>
		/// Model byte 255 appears in every TotalStationID member whose name contains ETC. For
		/// example, TRXSERIES_ETC 590079 is 589824 + 255, and NT_ETCN 66815 is 65536 + 1024 + 255.
		/// </summary>
		public const int MODEL_ETC = 255;

		/// <summary>
		/// Settings saved by CheckIdleDataState and used by the start, end and cancel calibration
		/// methods. It is null until CheckIdleDataState has run for the model that needs it, so
		/// CancelCompensatorOrFieldCalibrationAutomaticCalibration must only be called after that.
		/// </summary>
		private FieldAndCompensatorCalibrationModule.CalibrationData CalibrationData { get; set; }

		/// <summary>
		/// Only the model recorded as TRRISERIES_ETC is examined; every other model reports OK at
		/// once. For that model, idle data is polled for up to timeOut milliseconds, which with the
		/// default 12000 is 60 polls 200 ms apart, and the resulting state feeds
		/// StartFieldAndCompensatorCalibration.
		/// </summary>
		public async Task<TSControl.CalibrationState> CheckIdleDataState(int timeOut = 12000)
		{
			TSControl.CalibrationState result;
			if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
			{
				// Initialize must run before StopStreamingTilt so that the saved IsTiltStreaming
				// reflects the state before calibration; the end step restarts streaming from that
				// saved value.
				this.CalibrationData = FieldAndCompensatorCalibrationModule.Initialize(this.SensorData);
				await ConstApiTS.StopStreamingTilt(this.SensorData.Sensor);
				result = await FieldAndCompensatorCalibrationModule.CheckIdleData(this, timeOut);
			}
			else
			{
				result = TSControl.CalibrationState.OK;
			}
			return result;
		}

		/// <summary>
		/// This is async void, so callers cannot await it and learn of completion only through
		/// callBack. Tilt states run compensator calibration alone, angle-sensor states run
		/// compensator then automatic field calibration, and any other state, including OK and the
		/// unnamed -1 from a timed-out check, calls callBack(null) at once. In the calibrating
		/// branches callBack fires only after the saved target and laser settings have been
		/// restored.
		/// </summary>
		public async void StartFieldAndCompensatorCalibration(TSControl.CalibrationState calibrationState, Action<Exception> callBack)
		{
			switch (calibrationState)
			{
			case TSControl.CalibrationState.NeedsCheck:
			case TSControl.CalibrationState.NeedsCalibration:
			case TSControl.CalibrationState.OutOfRange:
				// Puts the target into normal working mode and turns the laser pointer off before
				// calibrating; EndFieldAndCompensatorCalibration puts the saved settings back
				// afterwards.
				await FieldAndCompensatorCalibrationModule.SetTarget(this.CalibrationData);
				FieldAndCompensatorCalibrationModule.BeginStartCompensatorCalibration(this.CalibrationData, callBack);
				break;
			case TSControl.CalibrationState.AngleSensorNeedsCheck:
			case TSControl.CalibrationState.AngleSensorNeedsCalibration:
				await FieldAndCompensatorCalibrationModule.SetTarget(this.CalibrationData);
				FieldAndCompensatorCalibrationModule.BeginStartFieldCalibrationAutomatic(this.CalibrationData, callBack);
				break;
			case TSControl.CalibrationState.AngleSensorError:
			default:
				if (callBack != null)
				{
					callBack(null);
				}
				break;
			}
		}

		/// <summary>
		/// Restores the target working mode and laser pointer saved in CalibrationData. Tilt
		/// streaming is restarted only when success is false, so a caller that reports success
		/// leaves streaming off.
		/// </summary>
		public async Task EndFieldAndCompensatorCalibration(bool success)
		{
			await FieldAndCompensatorCalibrationModule.EndFieldAndCompensatorCalibration(this.CalibrationData, success);
		}

		/// <summary>
		/// Passes the saved calibration data to the sensor's cancel call; it depends on
		/// CheckIdleDataState having set CalibrationData first.
		/// </summary>
		public bool CancelCompensatorOrFieldCalibrationAutomaticCalibration()
		{
			return FieldAndCompensatorCalibrationModule.CancelCompensatorOrFieldCalibrationAutomaticCalibration(this.CalibrationData);
		}

		/// <summary>
		/// Three states have their own message. Any other state, OK included, maps to the generic
		/// failure text, so callers should pass only states already known to be errors.
		/// </summary>
		public string GetCalibrationErrorMessageString(TSControl.CalibrationState calibrationState)
		{
			string result;
			switch (calibrationState)
			{
			case TSControl.CalibrationState.AngleSensorError:
				result = Resources.CompensatorCalibrationErrorMessage_AngleSensorError;
				break;
			case TSControl.CalibrationState.VibrationDetected:
				result = Resources.CompensatorCalibrationErrorMessage_VibrationDetected;
				break;
			case TSControl.CalibrationState.AngleSensorCalibrationLimitsExceeded:
				result = Resources.CompensatorCalibrationErrorMessage_AngleSensorCalibrationLimitsExceeded;
				break;
			default:
				result = Resources.CompensatorCalibrationErrorMessage_Failed;
				break;
			}
			return result;
		}

		/// <summary>
		/// Maps a calibration callback exception to a resource message. A null exception gives an
		/// empty string, the two calibration exception types are checked flag by flag with the
		/// first true flag winning, and an exception of any other type returns its own Message.
		/// </summary>
		public string GetCalibrationedErrorMessageString(Exception exp)
		{
			string result;
			if (exp != null)
			{
				if (exp is CompensatorCalibrationException)
				{
					CompensatorCalibrationException ex = exp as CompensatorCalibrationException;
					// The order sets priority: an exception with both ServoTurnFailed and
					// IsTiltNotStable set gets the servo message.
					if (ex.ServoTurnFailed)
					{
						result = Resources.CompensatorCalibrationErrorMessage_ServoTurnFailed;
					}
					else
					{
						if (ex.IsTiltNotStable)
						{
							result = Resources.CompensatorCalibrationErrorMessage_IsTiltNotStable;
						}
						else
						{
							if (ex.IsTiltOutOfRange)
							{
								result = Resources.CompensatorCalibrationErrorMessage_IsTiltOutOfRange;
							}
							else
							{
								result = Resources.CompensatorCalibrationErrorMessage_Failed;
							}
						}
					}
					return result;
				}
				if (exp is InvalidCalibrationPositionException)
				{
					InvalidCalibrationPositionException positionException = exp as InvalidCalibrationPositionException;
					// The position flags are tested in this fixed order and only the first true
					// one is reported; if none is set, the generic failure text is used.
					if (positionException.IsDistanceOutOfRange)
					{
						result = Resources.CalibrationErrorMessage_IsDistanceOutOfRange;
					}
					else
					{
						if (positionException.IsVerticalAngleOutOfRange)
						{
							result = Resources.CalibrationErrorMessage_IsVerticalAngleOutOfRange;
						}
						else
						{
							if (positionException.IsInternalAccuracyOutOfRange)
							{
								result = Resources.CalibrationErrorMessage_IsInternalAccuracyOutOfRange;
							}
							else
							{
								if (positionException.IsTargetTooSmall)
								{
									result = Resources.CalibrationErrorMessage_IsTargetTooSmall;
								}
								else
								{
									if (positionException.IsTargetEnvironmentDisturbed)
									{
										result = Resources.CalibrationErrorMessage_IsTargetEnvironmentDisturbed;
									}
									else
									{
										if (positionException.IsInstrumentTooMuchTilted)
										{
											result = Resources.CalibrationErrorMessage_IsInstrumentTooMuchTilted;
										}
										else
										{
											if (positionException.IsLaserSignalTooWeak)
											{
												result = Resources.CalibrationErrorMessage_IsLaserSignalTooWeak;
											}
											else
											{
												if (positionException.IsStrongAmbientLightDetected)
												{
													result = Resources.CalibrationErrorMessage_IIsStrongAmbientLightDetected;
												}
												else
												{
													// An unstable instrument reuses the compensator
													// tilt-not-stable message rather than a message of
													// its own.
													if (positionException.IsInstrumentUnstable)
													{
														result = Resources.CompensatorCalibrationErrorMessage_IsTiltNotStable;
													}
													else
													{
														result = Resources.CompensatorCalibrationErrorMessage_Failed;
													}
												}
											}
										}
									}
								}
							}
						}
					}
					return result;
				}
				// Exceptions of any other type pass through as their own Message text.
				result = exp.Message;
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Does nothing unless a sensor is attached, it uses diagnostics, and the model belongs to
		/// the RTS, SPS or S series. Otherwise it starts the write and then polls a local flag
		/// every 100 ms until the sensor's callback clears it. There is no timeout: the task
		/// completes only when that callback runs.
		/// </summary>
		public async Task SetStationInfoToTS(ObveDex.Mobile.App.Station station)
		{
			bool flag = this.IsGetStationInfoFromTS();
			if (this.SensorData != null && this.SensorData.IsUseDiagnostics() && flag)
			{
				bool isWaiting = true;
				this.SensorData.SetStationInfoToTS(station, delegate
				{
					isWaiting = false;
				});
				while (isWaiting)
				{
					await Task.Delay(100);
				}
			}
		}

		/// <summary>
		/// Follows the same conditions and polling as SetStationInfoToTS and returns null when they
		/// are not met. The placeholder Station is replaced by whatever station the sensor's
		/// callback passes back.
		/// </summary>
		public async Task<ObveDex.Mobile.App.Station> GetStationInfoFromTS()
		{
			bool isGetStationInfo = this.IsGetStationInfoFromTS();
			ObveDex.Mobile.App.Station result;
			if (this.SensorData != null && this.SensorData.IsUseDiagnostics() && isGetStationInfo)
			{
				ObveDex.Mobile.App.Station retStation = new ObveDex.Mobile.App.Station();
				bool isWaiting = true;
				this.SensorData.GetStationInfoFromTS(delegate(ObveDex.Mobile.App.Station station)
				{
					retStation = station;
					isWaiting = false;
				});
				while (isWaiting)
				{
					await Task.Delay(100);
				}
				result = retStation;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Derives the instrument type from the sensor's serial number rather than from
		/// ModelNumber, and accepts the RTS, SPS and S series. Each check can only set the result
		/// to true, so their order does not matter.
		/// </summary>
		public bool IsGetStationInfoFromTS()
		{
			bool result = false;
			int instrumentType = SensorDataTS.GetInstrumentType(BaseConstApi.GetSerialNumber(this.SensorData.Sensor));
			if (TSControl.IsRTSSeries(instrumentType))
			{
				result = true;
			}
			if (TSControl.IsSPSSeries(instrumentType))
			{
				result = true;
			}
			if (TSControl.IsSSeries(instrumentType))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Both prism-lock flags start true; SetEnablePrismLockedEvent changes them and
		/// ClearEnablePrismLockedEvent may reset them.
		/// </summary>
		public bool IsEnablePrismLockedAF { get; private set; } = true;

		public bool IsEnablePrismLockedSound { get; private set; } = true;

		/// <summary>
		/// Chooses the backend from the model's protocol. An Unknown protocol, or a sensor-family
		/// protocol for which SensorDataTS.GetInstance returns null, returns early: no handlers are
		/// wired, InitializeTSObjectEvent is skipped, and IsDataRecorderMode keeps whatever value
		/// it had before. Any other protocol switches to data recorder mode without creating a
		/// sensor.
		/// </summary>
		public TSControl(TSControl.TotalStationID id)
		{
			TSControl.TInstInformation info = ModelInfo.GetInfo(id);
			switch (info.Protocol)
			{
			case TSControl.TSProtocolType.Unknown:
				return;
			case TSControl.TSProtocolType.Brimeto:
			case TSControl.TSProtocolType.BrimetoSSeries:
			case TSControl.TSProtocolType.DalroRio:
			case TSControl.TSProtocolType.BrimetoRiSeries:
			case TSControl.TSProtocolType.BrimetoMock:
			{
				this.SensorData = SensorDataTS.GetInstance(info.Driver);
				if (this.SensorData == null)
				{
					return;
				}
				// The mode flag must be cleared before the Init calls, because those that do any
				// work skip it in data recorder mode.
				TSControl.IsDataRecorderMode = false;
				this.InitTilt();
				this.InitAngle();
				this.InitDist();
				this.InitCorr();
				this.InitHsw();
				this.InitBattery();
				this.SensorData.ClearEventHandler();
				this.SensorData.ConnectionChanged += new ConnectionEventHandler(this.sensorDataField_ConnectionChanged);
				this.SensorData.AngleChanged += new EventHandler(this.sensorDataField_AngleChanged);
				this.SensorData.TiltChanged += new EventHandler(this.sensorDataField_TiltChanged);
				this.SensorData.TiltOverRange += new EventHandler(this.sensorDataField_TiltOverRange);
				this.SensorData.TiltOnRange += new EventHandler(this.sensorDataField_TiltOnRange);
				this.SensorData.BatteryChanged += new EventHandler(this.sensorDataField_BatteryChanged);
				this.SensorData.BatteryLevelWaning += new BatteryLevelWaningEventHandler(this.sensorDataField_BatteryLevelWaning);
				this.SensorData.MsrDistChanged += new MsrDistEventHandler(this.sensorDataField_MsrDistChanged);
				this.SensorData.MsrConditionChanged += new MsrConditionEventHandler(this.sensorDataField_MsrConditionChanged);
				this.SensorData.CorrConditionChanged += new CorrConditionEventHandler(this.sensorDataField_CorrConditionChanged);
				this.SensorData.PrismLockedStateChanged += new EventHandler(this.sensorDataField_PrismLockedStateChanged);
				this.SensorData.PrismSignalStateChanged += new EventHandler(this.sensorDataField_PrismSignalStateChanged);
				this.SensorData.AutolockStateChanged += new EventHandler(this.sensorDataField_AutolockStateChanged);
				this.SensorData.TargetTypeChanged += new EventHandler(this.sensorDataField_TargetTypeChanged);
				this.SensorData.F2BacklightChanged += new EventHandler(this.sensorDataField_F2BacklightChanged);
				this.SensorData.ReticleChanged += new EventHandler(this.sensorDataField_ReticleChanged);
				this.SensorData.LaserPointerChanged += new EventHandler(this.sensorDataField_LaserPointerChanged);
				this.SensorData.TracklightChanged += new EventHandler(this.sensorDataField_TracklightChanged);
				this.SensorData.HardButtonClicked += new HarButtonClickedEventHandler(this.sensorDataField_HardButtonClicked);
				break;
			}
			default:
				TSControl.IsDataRecorderMode = true;
				break;
			}
			// Runs in both modes. It replaces the static recorder object with a fresh one and
			// resets the stored station ID to UNKNOWN, so the next SetTotalStationID call with a
			// non-zero ID takes effect.
			this.InitializeTSObjectEvent();
		}

		/// <summary>
		/// Typed view of the base class's sensor slot. The as-cast gives null if the slot is empty
		/// or holds another type, and every sensor-mode member below assumes it is non-null.
		/// </summary>
		public SensorDataTS SensorData
		{
			get
			{
				return base.BaseSensorData as SensorDataTS;
			}
			private set
			{
				base.BaseSensorData = value;
			}
		}

		/// <summary>
		/// Like most members below, reads and writes go to the recorder object in data recorder
		/// mode and to the sensor otherwise.
		/// </summary>
		public override ActivityWPF Activity
		{
			get
			{
				ActivityWPF result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Activity;
				}
				else
				{
					result = this.SensorData.Activity;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.Activity = value;
				}
				else
				{
					this.SensorData.Activity = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TInstInformation InstInformation
		{
			get
			{
				TSControl.TInstInformation result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.InstInformation;
				}
				else
				{
					result = this.SensorData.InstInformation;
				}
				return result;
			}
		}

		/// <summary>
		/// The recorder reports only connected or not connected, so Lost and NotDefined can appear
		/// only in sensor mode.
		/// </summary>
		public TSControl.TConnectionState ConnectionState
		{
			get
			{
				TSControl.TConnectionState result;
				if (TSControl.IsDataRecorderMode)
				{
					if (!TSControl.tsObjectField.IsConnect)
					{
						result = TSControl.TConnectionState.Disconnected;
					}
					else
					{
						result = TSControl.TConnectionState.Connected;
					}
				}
				else
				{
					result = this.SensorData.ConnectionState;
				}
				return result;
			}
		}

		/// <summary>
		/// Recorder connections report UNCONNECTED because the recorder has no connection-type
		/// concept here.
		/// </summary>
		public TSControl.TConnectionType ConnectionType
		{
			get
			{
				TSControl.TConnectionType result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.TConnectionType.UNCONNECTED;
				}
				else
				{
					result = this.SensorData.ConnectionType;
				}
				return result;
			}
		}

		/// <summary>
		/// Static and shared by every instance. In sensor mode a null assignment is stored as an
		/// empty Station, so after any set the getter no longer returns null; before the first set
		/// it returns the initial null.
		/// </summary>
		public static ObveDex.Mobile.App.Station Station
		{
			get
			{
				ObveDex.Mobile.App.Station result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Station;
				}
				else
				{
					result = TSControl.stationField;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.Station = value;
				}
				else
				{
					if (value != null)
					{
						TSControl.stationField = value;
					}
					else
					{
						TSControl.stationField = new ObveDex.Mobile.App.Station();
					}
				}
			}
		}

		/// <summary>
		/// Stored on the recorder object in both modes; ConnectBT assigns it the shared serial port
		/// after opening that port.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static BaseSerialPort CommObject
		{
			get
			{
				return TSControl.tsObjectField.CommObject;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.CommObject = value;
				}
				else
				{
					TSControl.tsObjectField.CommObject = value;
				}
			}
		}

		/// <summary>
		/// Recorder mode has no error code and reports 0.
		/// </summary>
		public int ConnectError
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = 0;
				}
				else
				{
					result = this.SensorData.ConnectError;
				}
				return result;
			}
		}

		/// <summary>
		/// Recorder mode has no resume thread and always reports Stopped.
		/// </summary>
		public TSControl.TThreadState ResumeConnectThreadState
		{
			get
			{
				TSControl.TThreadState result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.TThreadState.Stopped;
				}
				else
				{
					result = this.SensorData.ResumeConnectThreadState;
				}
				return result;
			}
		}

		/// <summary>
		/// Recorder mode never auto-connects and reports false; recorder connections go through
		/// ConnectBT instead.
		/// </summary>
		public async Task<bool> AutoConnect(TSControl.TInitializeOrionInfo orionInfo)
		{
			if (TSControl.IsDataRecorderMode)
			{
				return false;
			}
			return await this.SensorData.AutoConnect(orionInfo);
		}

		/// <summary>
		/// Recorder disconnects always report success; sensor mode returns the driver's result.
		/// </summary>
		public bool Disconnect()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.Disconnect();
				result = true;
			}
			else
			{
				result = this.SensorData.Disconnect();
			}
			return result;
		}

		public async Task<bool> DisconnectAsync()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.Disconnect();
				result = true;
			}
			else
			{
				result = await this.SensorData.DisconnectAsync();
			}
			return result;
		}

		/// <summary>
		/// Reconnecting is sensor-only; recorder mode reports false without acting.
		/// </summary>
		public async Task<bool> Reconnect()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = await this.SensorData.Reconnect();
			}
			return result;
		}

		/// <summary>
		/// Recorder-mode instruments are always accepted; otherwise the sensor's ModelNumber is
		/// checked against the series tables below.
		/// </summary>
		public bool IsConnectableModelNumber()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = true;
			}
			else
			{
				result = TSControl.IsConnectableModelNumber(this.ModelNumber);
			}
			return result;
		}

		/// <summary>
		/// A series is accepted only if its app package is present, except SX and Ri, which are
		/// accepted without a package check. For example, 738 passes only with the RTS package, 304
		/// always passes, and 377 never passes because IsSSeries skips it.
		/// </summary>
		private static bool IsConnectableModelNumber(int modelNumber)
		{
			bool result;
			if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_Focus) && TSControl.IsFocusSeries(modelNumber))
			{
				result = true;
			}
			else
			{
				if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_S) && TSControl.IsSSeries(modelNumber))
				{
					result = true;
				}
				else
				{
					if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_SPS) && TSControl.IsSPSSeries(modelNumber))
					{
						result = true;
					}
					else
					{
						if (AppPackageTool.CheckPackage(AppPackage.Dev_TS_RTS) && TSControl.IsRTSSeries(modelNumber))
						{
							result = true;
						}
						else
						{
							if (TSControl.IsSXSeries(modelNumber))
							{
								result = true;
							}
							else
							{
								if (TSControl.IsRiSeries(modelNumber))
								{
									result = true;
								}
								else
								{
									result = false;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Three inclusive ranges: 844–845, 879–884 and 887–892.
		/// </summary>
		public static bool IsFocusSeries(int modelNumber)
		{
			bool result;
			if ((modelNumber >= 844 && modelNumber <= 845) || (modelNumber >= 879 && modelNumber <= 884) || (modelNumber >= 887 && modelNumber <= 892))
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Two inclusive ranges, 368–376 and 378–386, with 377 between them excluded.
		/// </summary>
		public static bool IsSSeries(int modelNumber)
		{
			bool result;
			if ((modelNumber >= 368 && modelNumber <= 376) || (modelNumber >= 378 && modelNumber <= 386))
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Exactly 14 listed model numbers; the gaps between them, such as 713 or 716, are not in
		/// this series.
		/// </summary>
		public static bool IsSPSSeries(int modelNumber)
		{
			bool result;
			switch (modelNumber)
			{
			case 712:
			case 714:
			case 715:
			case 718:
			case 721:
			case 722:
			case 723:
			case 724:
			case 725:
			case 726:
			case 727:
			case 728:
			case 729:
			case 739:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Only 737, 738 and 742 belong here.
		/// </summary>
		public static bool IsRTSSeries(int modelNumber)
		{
			bool result;
			if ((modelNumber >= 737 && modelNumber <= 738) || modelNumber == 742)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static bool IsSXSeries(int modelNumber)
		{
			bool result;
			if (modelNumber == 304 || modelNumber == 307)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static bool IsRiSeries(int modelNumber)
		{
			bool result;
			if (modelNumber == 867)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The resume and connect-thread members are sensor-only: in recorder mode they return
		/// false or do nothing.
		/// </summary>
		public bool ResumeConnection()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.ResumeConnection();
			}
			return result;
		}

		public async Task<bool> ResumeConnect()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = await this.SensorData.ResumeConnect();
			}
			return result;
		}

		public void SuspendDisconnect()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.SensorData.SuspendDisconnect();
			}
		}

		public void ResumeConnectThreadStart()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.SensorData.ResumeConnectThreadStart();
			}
		}

		public void ResumeConnectThreadStop()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.SensorData.ResumeConnectThreadStop();
			}
		}

		public void ResumeConnectThreadWait()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.SensorData.ResumeConnectThreadWait();
			}
		}

		[Category("Connection")]
		[Description("接続状況が変化ときに発生するイベントです。")]
		public event ConnectionEventHandler ConnectionChanged;

		/// <summary>
		/// Waits up to 5 s on the shared auto-focus event and then resets it so that the next wait
		/// blocks again; the reset runs even when the wait timed out, and nothing happens if the
		/// event was never created.
		/// </summary>
		public void WaitOneAutoFocusCompleted()
		{
			if (SensorDataTS.m_ResetEventAutoFocusCompleted != null)
			{
				SensorDataTS.m_ResetEventAutoFocusCompleted.WaitOne(5000);
				SensorDataTS.m_ResetEventAutoFocusCompleted.Reset();
			}
		}

		/// <summary>
		/// Sensor events are relayed with this control as the sender through base.BeginInvoke; the
		/// mode check drops sensor notifications while the recorder backend is active.
		/// </summary>
		private void sensorDataField_ConnectionChanged(object sender, ConnectionEventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.ConnectionChanged != null)
			{
				base.BeginInvoke(this.ConnectionChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void InitAngle()
		{
			this.GetAngleData();
		}

		/// <summary>
		/// Copies the sensor's last angle data into the snapshot; in recorder mode it leaves the
		/// snapshot as it is.
		/// </summary>
		private void GetAngleData()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.m_TMeasureAngleData = this.SensorData.LastAngleData;
			}
		}

		/// <summary>
		/// The static AngleUpdateEnabledForce makes the getter report true in either mode, which
		/// also lets sensor angle events through, while the setter still writes the real flag.
		/// Enabling in sensor mode refreshes the snapshot at once, so MeasureAngleData is current
		/// without waiting for the next angle event.
		/// </summary>
		[Category("Angle")]
		[DefaultValue(false)]
		[Description("角度データの更新を許可するかどうかを設定します。")]
		public bool AngleUpdateEnabled
		{
			get
			{
				bool result;
				if (TSControl.AngleUpdateEnabledForce)
				{
					result = true;
				}
				else
				{
					if (TSControl.IsDataRecorderMode)
					{
						result = TSControl.tsObjectField.AngleUpdateEnabled;
					}
					else
					{
						result = this.angleUpdateEnabledField;
					}
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.AngleUpdateEnabled = value;
				}
				else
				{
					this.angleUpdateEnabledField = value;
					if (value)
					{
						this.GetAngleData();
					}
				}
			}
		}

		/// <summary>
		/// Returns the cached copy, not a live read; GetHAngle, or setting AngleUpdateEnabled to
		/// true, refreshes it first.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TMeasureAngleData MeasureAngleData
		{
			get
			{
				TSControl.TMeasureAngleData result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.MeasureAngleData;
				}
				else
				{
					result = this.m_TMeasureAngleData;
				}
				return result;
			}
		}

		[Category("Angle")]
		[Description("角度値が変化したときに発生するイベントです。")]
		public event EventHandler AngleChanged;

		/// <summary>
		/// Refreshes the snapshot before notifying, so subscribers that read MeasureAngleData in
		/// their handler see the new value. While updates are disabled, the event is dropped
		/// entirely.
		/// </summary>
		private void sensorDataField_AngleChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.AngleUpdateEnabled)
			{
				this.GetAngleData();
				if (this.AngleChanged != null)
				{
					base.BeginInvoke(this.AngleChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void InitBattery()
		{
			this.GetBatteryData();
		}

		/// <summary>
		/// Type becomes EXBATTERY when the sensor runs on the external battery and BATTERY_LEFT
		/// otherwise; both levels are copied either way.
		/// </summary>
		private void GetBatteryData()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.m_TBatteryInfo.Type = (this.SensorData.IsExtBattely ? TSControl.CurrentUsed.EXBATTERY : TSControl.CurrentUsed.BATTERY_LEFT);
				this.m_TBatteryInfo.BatteryLeft = this.SensorData.IntBattelyLevel;
				this.m_TBatteryInfo.BatteryEx = this.SensorData.ExtBattelyLevel;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TBatteryInfo BatteryInfo
		{
			get
			{
				TSControl.TBatteryInfo result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.BatteryInfo;
				}
				else
				{
					result = this.m_TBatteryInfo;
				}
				return result;
			}
		}

		/// <summary>
		/// Both thresholds read -1 in recorder mode and ignore writes there; sensor mode forwards
		/// them to the driver.
		/// </summary>
		public int BatteryLowThreshold
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = -1;
				}
				else
				{
					result = this.SensorData.BatteryLowThreshold;
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.BatteryLowThreshold = value;
				}
			}
		}

		public int BatteryEmptyThreshold
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = -1;
				}
				else
				{
					result = this.SensorData.BatteryEmptyThreshold;
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.BatteryEmptyThreshold = value;
				}
			}
		}

		[Category("Hardware switches")]
		[Description("バッテリー状態が変化したときに発生するイベントです。")]
		public event EventHandler BatteryChanged;

		[Category("Hardware switches")]
		[Description("バッテリー残量が低下または復帰したときに発生するイベントです。")]
		public event BatteryLevelWaningEventHandler BatteryLevelWaning;

		private void sensorDataField_BatteryChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.GetBatteryData();
				if (this.BatteryChanged != null)
				{
					base.BeginInvoke(this.BatteryChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		/// <summary>
		/// Relays the sensor's low-battery or battery-recovered notification unchanged, with this
		/// control as the sender.
		/// </summary>
		private void sensorDataField_BatteryLevelWaning(object sender, BatteryWaningEventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.BatteryLevelWaning != null)
			{
				base.BeginInvoke(this.BatteryLevelWaning, new object[]
				{
					this,
					e
				});
			}
		}

		private void InitCorr()
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.CorrectionTiltValue CorrectionTilt
		{
			get
			{
				TSControl.CorrectionTiltValue result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.CorrectionTilt;
				}
				else
				{
					result = this.SensorData.CorrectionTilt;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.CorrectionTilt = value;
				}
				else
				{
					this.SensorData.CorrectionTilt = value;
				}
			}
		}

		/// <summary>
		/// Sensor mode always reports ON and ignores writes; only the recorder keeps a value.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.CorrectionValue CorrectionAxis
		{
			get
			{
				TSControl.CorrectionValue result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.CorrectionAxis;
				}
				else
				{
					result = TSControl.CorrectionValue.ON;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.CorrectionAxis = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.CorrectionValue CorrectionMeteorological
		{
			get
			{
				TSControl.CorrectionValue result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.CorrectionMeteorological;
				}
				else
				{
					result = this.SensorData.CorrectionMeteorological;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.CorrectionMeteorological = value;
				}
				else
				{
					this.SensorData.CorrectionMeteorological = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Temperature Temperature
		{
			get
			{
				Temperature result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Temperature;
				}
				else
				{
					result = this.SensorData.Temperature;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.Temperature = value;
				}
				else
				{
					this.SensorData.Temperature = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Pressure Pressure
		{
			get
			{
				Pressure result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Pressure;
				}
				else
				{
					result = this.SensorData.Pressure;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.Pressure = value;
				}
				else
				{
					this.SensorData.Pressure = value;
				}
			}
		}

		/// <summary>
		/// Recorder mode reports 0 and ignores writes; the sensor keeps the actual PPM value.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PPM
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = 0;
				}
				else
				{
					result = this.SensorData.PPM;
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.PPM = value;
				}
			}
		}

		/// <summary>
		/// Static, so it uses the SensorDataTS singleton rather than any instance's sensor. The PPM
		/// starts at 0.0 and stays there if GetPPM does not change the ref argument.
		/// </summary>
		public static double GetDistPPM()
		{
			double result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.GetDistPPM();
			}
			else
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				double ppm = 0.0;
				sensorDataTS.GetPPM(ref ppm);
				result = ppm;
			}
			return result;
		}

		/// <summary>
		/// Converts the raw doubles to Temperature and Pressure with explicit casts before asking
		/// the sensor; recorder mode does no calculation and returns 0.
		/// </summary>
		public static double GetDistPPM(double temp, double press)
		{
			double result;
			if (TSControl.IsDataRecorderMode)
			{
				result = 0.0;
			}
			else
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				double ppm = 0.0;
				sensorDataTS.GetPPM((Temperature)temp, (Pressure)press, ref ppm);
				result = ppm;
			}
			return result;
		}

		[Category("Settings")]
		[Description("補正関連の条件が変更されたときに発生するイベントです。")]
		public event CorrConditionEventHandler CorrConditionChanged;

		/// <summary>
		/// Relays correction-condition changes from the sensor only in sensor mode.
		/// </summary>
		private void sensorDataField_CorrConditionChanged(object sender, CorrConditionEventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.CorrConditionChanged != null)
			{
				base.BeginInvoke(this.CorrConditionChanged, new object[]
				{
					this,
					e
				});
			}
		}

		/// <summary>
		/// Starts the distance snapshot from the sensor's current measurement so MeasureDistData
		/// holds a value before the first distance event.
		/// </summary>
		private void InitDist()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.m_TMeasureDistData = this.SensorData.CurrentMsrData;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TMeasureDistData MeasureDistData
		{
			get
			{
				TSControl.TMeasureDistData result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.MeasureDistData;
				}
				else
				{
					result = this.m_TMeasureDistData;
				}
				return result;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TMeasureDistStatus MeasureDistStatus
		{
			get
			{
				TSControl.TMeasureDistStatus result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.MeasureDistStatus;
				}
				else
				{
					result = this.SensorData.CurrentMsrStatus;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the static flag set by the MeasureStartDist family: the caller's mode value in
		/// sensor mode, and always false in recorder mode.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MeasureDistStartStatus
		{
			get
			{
				return TSControl.m_MeasureDistStartStatus;
			}
		}

		/// <summary>
		/// Write-only: passes the focus position to the sensor and is ignored in recorder mode.
		/// </summary>
		public double FocusPositionControl
		{
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.SetFocusPosition(value);
				}
			}
		}

		/// <summary>
		/// True only when the sensor is locked on a prism and GetTargetLockStatus returns something
		/// other than 0, 2 or 3. For example, a lock with status 1 gives true, and any status
		/// without a lock gives false.
		/// </summary>
		public bool IsTargetIdLocked
		{
			get
			{
				bool result;
				if (TSControl.IsDataRecorderMode)
				{
					result = false;
				}
				else
				{
					if (!this.SensorData.IsLockedOnPrismTarget())
					{
						result = false;
					}
					else
					{
						int targetLockStatus = this.SensorData.GetTargetLockStatus();
						if (targetLockStatus != 0 && targetLockStatus != 2 && targetLockStatus != 3)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Uses the SensorDataTS singleton directly, not this instance's sensor and not the mode
		/// flag; with no singleton the getter reports false and the setter does nothing.
		/// </summary>
		public bool AutoFocusEnable
		{
			get
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				return sensorDataTS != null && sensorDataTS.AutoFocusEnable;
			}
			set
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				if (sensorDataTS != null)
				{
					sensorDataTS.AutoFocusEnable = value;
				}
			}
		}

		public bool AutoFocusing
		{
			get
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				return sensorDataTS != null && sensorDataTS.AutoFocusing;
			}
		}

		public bool IsMeasureing { get; set; }

		public bool IsLockedOnPrismTarget()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.IsLockedOnPrismTarget();
			}
			return result;
		}

		/// <summary>
		/// Static twin that asks the sensor class about a given target rather than the current one;
		/// recorder mode reports false.
		/// </summary>
		public static bool IsLockedOnPrismTarget(ITarget target)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = SensorDataTS.IsLockedOnPrismTarget(target);
			}
			return result;
		}

		public bool SetAutoLockMode(bool autoLockEnabled)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.SetAutoLockMode(autoLockEnabled);
			}
			return result;
		}

		public bool IsAutoLockMode()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.IsAutoLockMode();
			}
			return result;
		}

		public static bool IsAutoLockMode(ITarget target)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = SensorDataTS.IsAutoLockMode(target);
			}
			return result;
		}

		public ITarget GetTarget()
		{
			ITarget result;
			if (TSControl.IsDataRecorderMode)
			{
				result = null;
			}
			else
			{
				result = this.SensorData.GetTarget();
			}
			return result;
		}

		public bool SetWeakSignalModeEnabled(bool enabled)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.SetWeakSignalModeEnabled(enabled);
			}
			return result;
		}

		/// <summary>
		/// In recorder mode the out value is forced to false so that it is always assigned.
		/// </summary>
		public bool GetWeakSignalModeEnabled(out bool enabled)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				enabled = false;
				result = false;
			}
			else
			{
				result = this.SensorData.GetWeakSignalModeEnabled(out enabled);
			}
			return result;
		}

		public bool SetStandardDeviation(double deviation)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.SetStandardDeviation(deviation);
			}
			return result;
		}

		public bool IsSupportedTarget(TargetType targetType)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.IsSupportedTarget(targetType);
			}
			return result;
		}

		private bool IsEnablePrismLockedFlagClear { get; set; }

		/// <summary>
		/// isClear decides whether a later ClearEnablePrismLockedEvent resets both flags to true;
		/// with isClear false, the chosen flags survive a clear.
		/// </summary>
		public void SetEnablePrismLockedEvent(bool isAF, bool isSound, bool isClear)
		{
			this.IsEnablePrismLockedAF = isAF;
			this.IsEnablePrismLockedSound = isSound;
			this.IsEnablePrismLockedFlagClear = isClear;
		}

		public void ClearEnablePrismLockedEvent()
		{
			if (this.IsEnablePrismLockedFlagClear)
			{
				this.IsEnablePrismLockedAF = true;
				this.IsEnablePrismLockedSound = true;
			}
		}

		/// <summary>
		/// Recorder mode returns NaN, which must be tested with double.IsNaN because NaN never
		/// compares equal to itself.
		/// </summary>
		public double GetLostTargetFollowTime()
		{
			double result;
			if (TSControl.IsDataRecorderMode)
			{
				result = double.NaN;
			}
			else
			{
				result = this.SensorData.GetLostTargetFollowTime();
			}
			return result;
		}

		public bool SetLostTargetFollowTime(double input)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.SetLostTargetFollowTime(input);
			}
			return result;
		}

		/// <summary>
		/// All static start overloads follow one rule. Recorder mode stores false in
		/// m_MeasureDistStartStatus and starts through the recorder; sensor mode stores the
		/// caller's mode flag and starts through the SensorDataTS singleton. The flag is written
		/// before the start call, so it is set even when the start fails.
		/// </summary>
		public static bool MeasureStartDist(TSControl.MsrMode msrMode, bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.m_MeasureDistStartStatus = false;
				result = TSControl.tsObjectField.MeasureStartDist(msrMode);
			}
			else
			{
				TSControl.m_MeasureDistStartStatus = mode;
				result = SensorDataTS.GetInstance().MeasureStartDist(msrMode);
			}
			return result;
		}

		/// <summary>
		/// Passes the literal 0 as the int averaging argument; an exact int match is preferred over
		/// the enum overloads, so the call selects the (MsrMode, int) overload on either backend.
		/// </summary>
		public static bool MeasureStartDistTrack(bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.m_MeasureDistStartStatus = false;
				result = TSControl.tsObjectField.MeasureStartDist(TSControl.MsrMode.MSR_TRACKING, 0);
			}
			else
			{
				TSControl.m_MeasureDistStartStatus = mode;
				result = SensorDataTS.GetInstance().MeasureStartDist(TSControl.MsrMode.MSR_TRACKING, 0);
			}
			return result;
		}

		public static bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target, bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.m_MeasureDistStartStatus = false;
				result = TSControl.tsObjectField.MeasureStartDist(msrMode, target);
			}
			else
			{
				TSControl.m_MeasureDistStartStatus = mode;
				result = SensorDataTS.GetInstance().MeasureStartDist(msrMode, target);
			}
			return result;
		}

		public static bool MeasureStartDist(TSControl.MsrMode msrMode, int ave, bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.m_MeasureDistStartStatus = false;
				result = TSControl.tsObjectField.MeasureStartDist(msrMode, ave);
			}
			else
			{
				TSControl.m_MeasureDistStartStatus = mode;
				result = SensorDataTS.GetInstance().MeasureStartDist(msrMode, ave);
			}
			return result;
		}

		public static bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave, bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.m_MeasureDistStartStatus = false;
				result = TSControl.tsObjectField.MeasureStartDist(msrMode, target, ave);
			}
			else
			{
				TSControl.m_MeasureDistStartStatus = mode;
				result = SensorDataTS.GetInstance().MeasureStartDist(msrMode, target, ave);
			}
			return result;
		}

		/// <summary>
		/// Waits for the stop (waitOne true) and then calls DeleteMessage_DistanceShot; the async
		/// MeasureStopSyncDist() below passes false instead.
		/// </summary>
		public static bool MeasureStopDist()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.MeasureStopDist();
			}
			else
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				bool stopped = sensorDataTS.MeasureStopDist(true);
				sensorDataTS.DeleteMessage_DistanceShot();
				result = stopped;
			}
			return result;
		}

		public static async Task<bool> MeasureStopSyncDist()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.MeasureStopDist();
			}
			else
			{
				SensorDataTS sns = SensorDataTS.GetInstance();
				bool flag = await sns.MeasureStopSyncDist(false);
				sns.DeleteMessage_DistanceShot();
				result = flag;
			}
			return result;
		}

		/// <summary>
		/// Same stop-then-delete sequence, with the caller choosing whether the sensor waits.
		/// </summary>
		public static bool MeasureStopDist(bool waitOne)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.MeasureStopDist();
			}
			else
			{
				SensorDataTS sensorDataTS = SensorDataTS.GetInstance();
				bool stopped = sensorDataTS.MeasureStopDist(waitOne);
				sensorDataTS.DeleteMessage_DistanceShot();
				result = stopped;
			}
			return result;
		}

		public static async Task<bool> MeasureStopSyncDist(bool waitOne)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.MeasureStopDist();
			}
			else
			{
				SensorDataTS sns = SensorDataTS.GetInstance();
				bool flag = await sns.MeasureStopSyncDist(waitOne);
				sns.DeleteMessage_DistanceShot();
				result = flag;
			}
			return result;
		}

		public static bool MeasureResetDist()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.MeasureResetDist();
			}
			else
			{
				result = SensorDataTS.GetInstance().MeasureResetDist();
			}
			return result;
		}

		/// <summary>
		/// Static, like the measurement calls, so sensor mode reads the singleton's face rather
		/// than this instance's sensor.
		/// </summary>
		public static TSControl.AngleFace GetAngleFace()
		{
			TSControl.AngleFace result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.GetAngleFace();
			}
			else
			{
				result = SensorDataTS.GetInstance().GetAngleFace();
			}
			return result;
		}

		public static bool FocusAutoAdjustmentNoThread(bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = SensorDataTS.GetInstance().FocusAutoAdjustmentNoThread(mode);
			}
			return result;
		}

		public static bool FocusAutoAdjustment()
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = SensorDataTS.GetInstance().FocusAutoAdjustment();
			}
			return result;
		}

		/// <summary>
		/// Polls AutoFocusing every 100 ms for timeout/100 rounds (50 with the default 5000) and
		/// returns true as soon as focusing has stopped. The first check comes after the first
		/// delay, and a timeout under 100 gives zero rounds and returns false at once.
		/// </summary>
		public async Task<bool> IsFinishedAutoFocusing(int timeout = 5000)
		{
			int interval = 100;
			int count = timeout / interval;
			for (int i = 0; i < count; i++)
			{
				await Task.Delay(interval);
				if (!this.AutoFocusing)
				{
					return true;
				}
			}
			return false;
		}

		[Category("Distance")]
		[Description("プリズムターゲットロック状態が変化したときに発生するイベントです。")]
		public event EventHandler PrismLockedStateChanged;

		[Category("Distance")]
		[Description("プリズム光波有無状態が変化したときに発生するイベントです。")]
		public event EventHandler PrismSignalStateChanged;

		[Category("Distance")]
		[Description("オートロック設定が変化したときに発生するイベントです。")]
		public event EventHandler AutolockStateChanged;

		[Category("Distance")]
		[Description("ターゲットタイプが変化したときに発生するイベントです")]
		public event EventHandler TargetTypeChanged;

		[Category("Distance")]
		[Description("測距状態/測距値が更新されたときに発生するイベントです。")]
		public event MsrDistEventHandler MsrDistChanged;

		/// <summary>
		/// Same relay pattern as the other sensor handlers: the event is dropped in recorder mode
		/// or when nobody subscribed, and otherwise handed to base.BeginInvoke with this control as
		/// the sender.
		/// </summary>
		private void sensorDataField_PrismLockedStateChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.PrismLockedStateChanged != null)
			{
				base.BeginInvoke(this.PrismLockedStateChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_PrismSignalStateChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.PrismSignalStateChanged != null)
			{
				base.BeginInvoke(this.PrismSignalStateChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_AutolockStateChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.AutolockStateChanged != null)
			{
				base.BeginInvoke(this.AutolockStateChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_TargetTypeChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.TargetTypeChanged != null)
			{
				base.BeginInvoke(this.TargetTypeChanged, new object[]
				{
					this,
					e
				});
			}
		}

		/// <summary>
		/// The latest distance is copied before the mode check, so the snapshot is refreshed even
		/// when the event itself is not relayed.
		/// </summary>
		private void sensorDataField_MsrDistChanged(object sender, MsrDistEventArgs e)
		{
			this.m_TMeasureDistData = this.SensorData.CurrentMsrData;
			if (!TSControl.IsDataRecorderMode && this.MsrDistChanged != null)
			{
				base.BeginInvoke(this.MsrDistChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void InitHsw()
		{
		}

		[Category("Hardware switches")]
		[Description("F2液晶バックライト状態が変更されたときに発生するイベントです。")]
		public event EventHandler F2BacklightChanged;

		[Category("Hardware switches")]
		[Description("レチクル照明状態が変更されたときに発生するイベントです。")]
		public event EventHandler ReticleChanged;

		/// <summary>
		/// Fed only by the recorder relay; no sensor event is wired to it.
		/// </summary>
		[Category("Hardware switches")]
		[Description("このイベントは、MotorDriveでは発生しません。")]
		public event EventHandler LumiguideChanged;

		[Category("Hardware switches")]
		[Description("レーザポインタ状態が変更されたときに発生するイベントです。")]
		public event EventHandler LaserPointerChanged;

		/// <summary>
		/// Fed only by the recorder relay; no sensor event is wired to it.
		/// </summary>
		[Category("Hardware switches")]
		[Description("レーザ求心状態が変更されたときに発生するイベントです。")]
		public event EventHandler LaserPlummetChanged;

		[Category("Hardware switches")]
		[Description("トラックライト状態が変更されたときに発生するイベントです。")]
		public event EventHandler TracklightChanged;

		public event HarButtonClickedEventHandler HardButtonClicked;

		/// <summary>
		/// Any value other than OFF, including the On alias, turns the backlight on; recorder mode
		/// always reads OFF and ignores writes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.HardwareSwitch F2Backlight
		{
			get
			{
				TSControl.HardwareSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.HardwareSwitch.OFF;
				}
				else
				{
					if (!this.SensorData.GetF2BacklightState())
					{
						result = TSControl.HardwareSwitch.OFF;
					}
					else
					{
						result = TSControl.HardwareSwitch.ON;
					}
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.SetF2BacklightState(value != TSControl.HardwareSwitch.OFF);
				}
			}
		}

		/// <summary>
		/// The sensor level is cast straight to ReticleSwitch, so 0 to 3 map to OFF through ON3 and
		/// any other integer becomes an unnamed value; the setter sends the enum's integer.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.ReticleSwitch Reticle
		{
			get
			{
				TSControl.ReticleSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Reticle;
				}
				else
				{
					result = (TSControl.ReticleSwitch)this.SensorData.GetReticleLevel();
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.SetReticleLevel((int)value);
				}
			}
		}

		/// <summary>
		/// Only the recorder keeps a lumiguide setting; sensor mode always reads OFF.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.LumiguideSwitch Lumiguide
		{
			get
			{
				TSControl.LumiguideSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.Lumiguide;
				}
				else
				{
					result = TSControl.LumiguideSwitch.OFF;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.Lumiguide = value;
				}
			}
		}

		/// <summary>
		/// Recorder mode reads through GetLaserPointer's out parameter; sensor mode turns the
		/// boolean state into ON or OFF.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.HardwareSwitch LaserPointer
		{
			get
			{
				TSControl.HardwareSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.HardwareSwitch hardwareSwitch;
					TSControl.tsObjectField.GetLaserPointer(out hardwareSwitch);
					result = hardwareSwitch;
				}
				else
				{
					if (!this.SensorData.GetLaserPointerState())
					{
						result = TSControl.HardwareSwitch.OFF;
					}
					else
					{
						result = TSControl.HardwareSwitch.ON;
					}
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.LaserPointer = value;
				}
				else
				{
					this.SensorData.SetLaserPointerState(value != TSControl.HardwareSwitch.OFF);
				}
			}
		}

		public TSControl.HardwareSwitch LaserPointerGreen
		{
			get
			{
				TSControl.HardwareSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.HardwareSwitch.OFF;
				}
				else
				{
					if (!this.SensorData.GetLaserPointerGreenState())
					{
						result = TSControl.HardwareSwitch.OFF;
					}
					else
					{
						result = TSControl.HardwareSwitch.ON;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Only the recorder reports a plummet level; sensor mode always reads OFF.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.LaserPlummetSwitch LaserPlummet
		{
			get
			{
				TSControl.LaserPlummetSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.LaserPlummet;
				}
				else
				{
					result = TSControl.LaserPlummetSwitch.OFF;
				}
				return result;
			}
			set
			{
			}
		}

		/// <summary>
		/// The sensor's integer state is cast directly, so 0 to 4 read as OFF, LOW, HIGH, Auto and
		/// On.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TracklightSwitch Tracklight
		{
			get
			{
				TSControl.TracklightSwitch result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.TracklightSwitch.OFF;
				}
				else
				{
					result = (TSControl.TracklightSwitch)this.SensorData.GetTracklightState();
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					this.SensorData.SetTracklightState((int)value);
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.EDMPowerSaveType EDMPowerSave
		{
			get
			{
				return TSControl.EDMPowerSaveType.APC_NONE;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads the sensor with no mode check, so it needs a sensor; IsConnectableModelNumber
		/// avoids it in recorder mode.
		/// </summary>
		public int ModelNumber
		{
			get
			{
				return this.SensorData.ModelNumber;
			}
		}

		/// <summary>
		/// Reads and writes servo mode through ConstApiTS on the raw sensor; recorder mode reports
		/// false and ignores writes.
		/// </summary>
		public bool ServoMode
		{
			get
			{
				bool result;
				if (TSControl.IsDataRecorderMode)
				{
					result = false;
				}
				else
				{
					bool flag;
					ConstApiTS.GetServoMode(this.SensorData.Sensor, out flag);
					result = flag;
				}
				return result;
			}
			set
			{
				if (!TSControl.IsDataRecorderMode)
				{
					ConstApiTS.SetServoMode(this.SensorData.Sensor, value);
				}
			}
		}

		/// <summary>
		/// SX-series models use the SX parameter set and every other model the S-series set; a null
		/// operationMode passes null through to the sensor. Neither branch checks the recorder
		/// mode.
		/// </summary>
		public async Task SetLaserPointerGreenStateAsync(TSControl.GreenLaserPrm operationMode)
		{
			if (TSControl.IsSXSeries(this.ModelNumber))
			{
				ConstApiTS.GreenLaserPrmSXSeries prmSXSeries;
				if (operationMode == null)
				{
					prmSXSeries = null;
				}
				else
				{
					prmSXSeries = operationMode.GreenLaserPrmSXSeries;
				}
				await this.SensorData.SetLaserPointerGreenStateAsync(prmSXSeries);
			}
			else
			{
				ConstApiTS.GreenLaserPrmSSeries prmSSeries;
				if (operationMode == null)
				{
					prmSSeries = null;
				}
				else
				{
					prmSSeries = operationMode.GreenLaserPrmSSeries;
				}
				await this.SensorData.SetLaserPointerGreenStateSSeriesAsync(prmSSeries);
			}
		}

		/// <summary>
		/// The status-light, startup-mode and subscription members forward straight to the sensor
		/// with no recorder-mode branch, so they require a sensor.
		/// </summary>
		public void SetStatusLightState(List<IStatusLightConfiguration> prmList = null)
		{
			this.SensorData.SetStatusLightState(prmList);
		}

		public void StopStatusLight()
		{
			this.SensorData.StopStatusLight();
		}

		public List<IStatusLightConfiguration> GetStatusLightConfiguration()
		{
			return this.SensorData.GetStatusLightConfiguration();
		}

		public bool IsSupportedStatusLightType(StatusLightType statusLightType)
		{
			return this.SensorData.IsSupportedStatusLightType(statusLightType);
		}

		public bool IsSupportedStatusLightState(StatusLightState statusLightState)
		{
			return this.SensorData.IsSupportedStatusLightState(statusLightState);
		}

		public Brimeto.Ssi.Interfaces.StartupConfiguration.StartupMode GetStartupMode()
		{
			return this.SensorData.GetStartupMode();
		}

		public bool SetStartupMode(Brimeto.Ssi.Interfaces.StartupConfiguration.StartupMode startupMode)
		{
			return this.SensorData.SetStartupMode(startupMode);
		}

		public bool IsSupportedStartupMode(Brimeto.Ssi.Interfaces.StartupConfiguration.StartupMode startupMode)
		{
			return this.SensorData.IsSupportedStartupMode(startupMode);
		}

		public bool IsSupportedSubscriptions()
		{
			return this.SensorData.IsSupportedSubscriptions();
		}

		public List<ISubscription> GetSubscriptions()
		{
			return this.SensorData.GetSubscriptions();
		}

		private void sensorDataField_F2BacklightChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.F2BacklightChanged != null)
			{
				base.BeginInvoke(this.F2BacklightChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_ReticleChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.ReticleChanged != null)
			{
				base.BeginInvoke(this.ReticleChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_LaserPointerChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.LaserPointerChanged != null)
			{
				base.BeginInvoke(this.LaserPointerChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void sensorDataField_TracklightChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.TracklightChanged != null)
			{
				base.BeginInvoke(this.TracklightChanged, new object[]
				{
					this,
					e
				});
			}
		}

		/// <summary>
		/// Unlike the other relays, this one runs synchronously on the thread that raised the
		/// sensor event and does not check the recorder mode.
		/// </summary>
		private void sensorDataField_HardButtonClicked(object sender, HardButtonClickedEventArgs e)
		{
			if (this.HardButtonClicked != null)
			{
				this.HardButtonClicked(this, e);
			}
		}

		/// <summary>
		/// In recorder mode the wait flag and callback are ignored. The false passed to the sensor
		/// selects normal speed; the Slow variants pass true.
		/// </summary>
		public bool TurnTo(Angle targetHA, Angle targetVA, bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.TurnTo(targetHA, targetVA);
			}
			else
			{
				result = this.SensorData.TurnTo(targetHA, targetVA, bWaitForFinish, false, callBack);
			}
			return result;
		}

		/// <summary>
		/// Relative turn by the given deltas; recorder mode does not support it and returns false.
		/// </summary>
		public bool Turn(Angle deltaHA, Angle deltaVA, bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.Turn(deltaHA, deltaVA, bWaitForFinish, false, callBack);
			}
			return result;
		}

		public bool TurnSlow(Angle deltaHA, Angle deltaVA, bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.Turn(deltaHA, deltaVA, bWaitForFinish, true, callBack);
			}
			return result;
		}

		public bool TurnToSlow(Angle targetHA, Angle targetVA, bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.TurnTo(targetHA, targetVA, bWaitForFinish, true, callBack);
			}
			return result;
		}

		/// <summary>
		/// Computes the absolute angles from station and target coordinates with TurnToCalc and
		/// returns false when that fails. Otherwise it turns through the recorder or the sensor.
		/// </summary>
		public bool TurnTo(ObveDex.Mobile.App.Station station, Coordinate targetCoord, Distance targetHeight, bool bWaitForFinish = true, Action callBack = null)
		{
			AngleDist angleDist;
			bool result;
			if (TSControl.TurnToCalc(station, targetCoord, targetHeight, this.MeasureAngleData.VA, out angleDist))
			{
				bool flag = false;
				if (TSControl.IsDataRecorderMode)
				{
					// The recorder needs the horizontal angle in its own reference: when the
					// stored setting measures HA from the backsight, AdjustHA subtracts the
					// backsight angle first.
					AnglePrmIO anglePrmIO = new AnglePrmIO();
					anglePrmIO.Read();
					TSControl.AdjustHA(station, anglePrmIO.H0Direction, ref angleDist);
					flag = TSControl.tsObjectField.RemoteObject.TurnTo(angleDist.HaVal, angleDist.VaVal);
				}
				else
				{
					// Angle updates are forced on during the turn so angle events keep refreshing
					// the snapshot, and are switched back off only if they were off before.
					bool angleUpdateEnabled = this.AngleUpdateEnabled;
					this.AngleUpdateEnabled = true;
					flag = this.SensorData.TurnTo(angleDist.HaVal, angleDist.VaVal, bWaitForFinish, false, callBack);
					if (!angleUpdateEnabled)
					{
						this.AngleUpdateEnabled = false;
					}
				}
				result = flag;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Both ends are raised by their heights before computing, station elevation plus
		/// instrument height against target elevation plus target height. If either elevation is
		/// empty, the vertical result is replaced by va, so the turn keeps the given vertical
		/// angle. A null station or a failed computation returns false with a default AngleDist.
		/// </summary>
		internal static bool TurnToCalc(ObveDex.Mobile.App.Station station, Coordinate targetCoord, Distance targetHeight, Angle va, out AngleDist angdist)
		{
			bool result;
			if (station != null)
			{
				Coordinate coordinate = station.InstrumentCoordinate;
				coordinate.Z += station.InstrumnetHeightData.HeightTrue;
				targetCoord.Z += targetHeight;
				if (BasicCalc2D.GetAngleDistFromCoord(coordinate, targetCoord, out angdist) == BasicCalc2D.Status.Success)
				{
					if (station.InstrumentCoordinate.Z == Distance.DataEmpty || targetCoord.Z == Distance.DataEmpty)
					{
						angdist.VaVal = va;
					}
					result = true;
				}
				else
				{
					angdist = default(AngleDist);
					result = false;
				}
			}
			else
			{
				angdist = default(AngleDist);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Changes the angle only for the BackSight setting. For example, HaVal 1.2 rad with
		/// BackSightAngle 0.2 rad becomes 1.0 rad; the difference is always passed through
		/// Angle.Normalization, which handles results below zero such as 0.1 − 0.3.
		/// </summary>
		private static void AdjustHA(ObveDex.Mobile.App.Station station, AngleH0Direction ha0Direction, ref AngleDist angdist)
		{
			if (ha0Direction == AngleH0Direction.BackSight)
			{
				angdist.HaVal -= station.BackSightAngle;
				angdist.HaVal = Angle.Normalization(angdist.HaVal);
			}
		}

		/// <summary>
		/// Uses the static Station rather than a parameter and always sends the computed vertical
		/// angle; recorder mode does not support it.
		/// </summary>
		public bool TurnToSlow(Coordinate targetCoord, Distance targetHeight, bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				Coordinate coordinate = TSControl.Station.InstrumentCoordinate;
				coordinate.Z += TSControl.Station.InstrumnetHeightData.HeightTrue;
				targetCoord.Z += targetHeight;
				AngleDist angleDist;
				if (BasicCalc2D.GetAngleDistFromCoord(coordinate, targetCoord, out angleDist) != BasicCalc2D.Status.Success)
				{
					result = false;
				}
				else
				{
					result = this.SensorData.TurnTo(angleDist.HaVal, angleDist.VaVal, bWaitForFinish, true, callBack);
				}
			}
			return result;
		}

		public bool Flip(bool bWaitForFinish = true, Action callBack = null)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.Flip(bWaitForFinish, callBack);
			}
			return result;
		}

		/// <summary>
		/// Recorder mode returns null, so callers must check before using the operation.
		/// </summary>
		public async Task<TsOperation> JoystickTurn(int horzSpeed, int vertSpeed, int acceleration)
		{
			TsOperation result;
			if (TSControl.IsDataRecorderMode)
			{
				result = null;
			}
			else
			{
				result = await this.SensorData.JoystickTurn(horzSpeed, vertSpeed, acceleration);
			}
			return result;
		}

		/// <summary>
		/// Recorder mode returns null instead of a search operation.
		/// </summary>
		public TsSearchOperation Search(Angle horizontalRange, Angle verticalRange)
		{
			TsSearchOperation result;
			if (TSControl.IsDataRecorderMode)
			{
				result = null;
			}
			else
			{
				result = this.SensorData.Search(horizontalRange, verticalRange);
			}
			return result;
		}

		/// <summary>
		/// Reads a static ConstApiTS flag rather than anything held by this instance's sensor.
		/// </summary>
		public bool IsSearchFinshed
		{
			get
			{
				bool result;
				if (TSControl.IsDataRecorderMode)
				{
					result = false;
				}
				else
				{
					result = ConstApiTS.IsSearchFinshed;
				}
				return result;
			}
		}

		public void CancelSearch()
		{
			if (!TSControl.IsDataRecorderMode)
			{
				this.SensorData.CancelSearch();
			}
		}

		/// <summary>
		/// The sensor may update prismID through the ref argument; in recorder mode it is left
		/// unchanged.
		/// </summary>
		public bool ScanTrackerChannel(ref int prismID)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = false;
			}
			else
			{
				result = this.SensorData.ScanTrackerChannel(ref prismID);
			}
			return result;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int AverageCount
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.AverageCount;
				}
				else
				{
					result = this.SensorData.AverageCount;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.AverageCount = value;
				}
				else
				{
					this.SensorData.AverageCount = value;
				}
			}
		}

		/// <summary>
		/// In sensor mode the value goes straight to the sensor. In recorder mode an unchanged
		/// value does nothing, and a changed one is stored and then pushed to the instrument by a
		/// settings synchronization.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.MsrTarget TargetType
		{
			get
			{
				TSControl.MsrTarget result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.TargetType;
				}
				else
				{
					result = this.SensorData.TargetType;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					if (TSControl.tsObjectField.TargetType == value)
					{
						return;
					}
					TSControl.tsObjectField.TargetType = value;
					// Clearing the confirmation delegate makes every prompt during this
					// synchronization answer true, so the new target type is pushed without
					// asking. The delegate stays null until a caller sets it again.
					this.DoYouSetValuesInTS = null;
					this.SynchronizeSettings(false, true);
				}
				else
				{
					this.SensorData.TargetType = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Distance PrismConst
		{
			get
			{
				Distance result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.PrismConst;
				}
				else
				{
					result = this.SensorData.PrismConst;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.PrismConst = value;
				}
				else
				{
					this.SensorData.PrismConst = value;
				}
			}
		}

		/// <summary>
		/// Recorder mode returns -1 cast to TPrismType, which matches no named member.
		/// </summary>
		public TSControl.TPrismType PrismType
		{
			get
			{
				TSControl.TPrismType result;
				if (TSControl.IsDataRecorderMode)
				{
					result = (TSControl.TPrismType)(-1);
				}
				else
				{
					result = this.SensorData.PrismType;
				}
				return result;
			}
		}

		/// <summary>
		/// Recorder mode returns -1 as the prism target ID.
		/// </summary>
		public int PrismTargetID
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = -1;
				}
				else
				{
					result = this.SensorData.PrismTargetID;
				}
				return result;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AngleV0Direction VA0Direction
		{
			get
			{
				AngleV0Direction result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.VA0Direction;
				}
				else
				{
					result = this.SensorData.VA0Direction;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.VA0Direction = value;
				}
				else
				{
					this.SensorData.VA0Direction = value;
				}
			}
		}

		/// <summary>
		/// The &amp;&amp; stops before the sensor call in recorder mode, so the result there is
		/// false.
		/// </summary>
		public bool SetPrismTypeAndID(TSControl.TPrismType prismType, int prismID, bool correctionT360LED, bool mode = false)
		{
			return !TSControl.IsDataRecorderMode && this.SensorData.SetPrismTypeAndID(prismType, prismID, correctionT360LED, mode);
		}

		/// <summary>
		/// Both backends report their own success for setting the horizontal angle.
		/// </summary>
		public bool SetHAngle(Angle ha)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.SetHAngle(ha);
			}
			else
			{
				result = this.SensorData.SetHAngle(ha);
			}
			return result;
		}

		/// <summary>
		/// Recorder rotation always reports success; sensor mode returns the driver's result.
		/// </summary>
		public bool RotateHAngle(Angle rotateAngle)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.RotateHAngle(rotateAngle);
				result = true;
			}
			else
			{
				result = this.SensorData.RotateHAngle(rotateAngle);
			}
			return result;
		}

		/// <summary>
		/// The recorder stores the offset and reports success; sensor mode returns the driver's
		/// result.
		/// </summary>
		public bool SetHAngleOffset(Angle haOffset)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.HAngleOffset = haOffset;
				result = true;
			}
			else
			{
				result = this.SensorData.SetHAngleOffset(haOffset);
			}
			return result;
		}

		public Angle GetHAngleOffset()
		{
			Angle result;
			if (TSControl.IsDataRecorderMode)
			{
				result = Angle.DataEmpty;
			}
			else
			{
				result = this.SensorData.GetHAngleOffset();
			}
			return result;
		}

		/// <summary>
		/// Recorder mode has no pressure sensor and returns Pressure.DataEmpty.
		/// </summary>
		public Pressure GetPressureSensorValue()
		{
			Pressure result;
			if (TSControl.IsDataRecorderMode)
			{
				result = Pressure.DataEmpty;
			}
			else
			{
				result = this.SensorData.GetPressureSensorValue();
			}
			return result;
		}

		/// <summary>
		/// The Wi-Fi members are sensor-only: in recorder mode the &amp;&amp; stops before the
		/// sensor call, returns false and leaves any ref arguments untouched.
		/// </summary>
		public bool SetWifiSettings(Channel wifiChannel, bool indoorOnly, Action callBack = null)
		{
			return !TSControl.IsDataRecorderMode && this.SensorData.SetWifiSettings(wifiChannel, indoorOnly, callBack);
		}

		public bool GetChannelParameter(ref Channel wifiChannel, ref bool indoorOnly)
		{
			return !TSControl.IsDataRecorderMode && this.SensorData.GetChannelParameter(ref wifiChannel, ref indoorOnly);
		}

		public bool SetWifiPassword(string wifiPassword, Action<bool> callBack = null)
		{
			return !TSControl.IsDataRecorderMode && this.SensorData.SetWifiPassword(wifiPassword, callBack);
		}

		public bool GetWiFiPassword(ref string wifiPassword)
		{
			return !TSControl.IsDataRecorderMode && this.SensorData.GetWifiPassword(ref wifiPassword);
		}

		/// <summary>
		/// Recorder mode returns null rather than an empty list.
		/// </summary>
		public List<Channel> GetListSupportedWifiChannels()
		{
			List<Channel> result;
			if (TSControl.IsDataRecorderMode)
			{
				result = null;
			}
			else
			{
				result = this.SensorData.GetListSupportedWifiChannels();
			}
			return result;
		}

		/// <summary>
		/// Raises TargetTypeChange synchronously with empty arguments whenever a caller asks for
		/// it.
		/// </summary>
		public void SetTargetTypeChanged()
		{
			if (this.TargetTypeChange != null)
			{
				this.TargetTypeChange(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Defaults are isLocked false and isPrism true, which stay in place for a null control or
		/// in recorder mode. isPrism becomes false when the target type's enum value is at or below
		/// P360 or equals REFSHEET, so the check depends on the library's enum ordering.
		/// </summary>
		public static void GetTargetLockedPrism(TSControl tsControl, out bool isLocked, out bool isPrism)
		{
			isLocked = false;
			isPrism = true;
			if (tsControl == null)
			{
				return;
			}
			if (!TSControl.IsDataRecorderMode)
			{
				isLocked = tsControl.SensorData.IsLockedOnPrismTarget();
				TargetType targetType = tsControl.SensorData.Sensor.GetInterface<ISsiTargets>().GetTarget().TargetType;
				if (targetType <= Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType.P360 || targetType == Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType.REFSHEET)
				{
					isPrism = false;
				}
				else
				{
					isPrism = true;
				}
			}
		}

		/// <summary>
		/// The Scan style reports true without looking at the control; otherwise the control's
		/// Vision capability decides, and a null control gives false.
		/// </summary>
		public static bool HasVisible(TSControl tsControl, ConnectInstrumnetStyle connectInstrumnetStyle)
		{
			bool result;
			if (connectInstrumnetStyle == ConnectInstrumnetStyle.Scan)
			{
				result = true;
			}
			else
			{
				if (tsControl == null)
				{
					result = false;
				}
				else
				{
					result = tsControl.InstInformation.Vision;
				}
			}
			return result;
		}

		[Category("Settings")]
		[Description("計測関連の条件が変更されたときに発生するイベントです。")]
		public event MsrConditionEventHandler MsrConditionChanged;

		/// <summary>
		/// Relays measurement-condition changes from the sensor only in sensor mode.
		/// </summary>
		private void sensorDataField_MsrConditionChanged(object sender, MsrConditionEventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.MsrConditionChanged != null)
			{
				base.BeginInvoke(this.MsrConditionChanged, new object[]
				{
					this,
					e
				});
			}
		}

		private void InitTilt()
		{
		}

		/// <summary>
		/// Recorder mode has no tilt data and returns a default struct.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TSControl.TMeasureTiltData MeasureTiltData
		{
			get
			{
				TSControl.TMeasureTiltData result;
				if (TSControl.IsDataRecorderMode)
				{
					result = default(TSControl.TMeasureTiltData);
				}
				else
				{
					result = this.SensorData.LastTiltData;
				}
				return result;
			}
		}

		/// <summary>
		/// Recorder mode always reports TILT_ONRANGE.
		/// </summary>
		public TSControl.TiltCorrStatus GetTiltCorrStatus()
		{
			TSControl.TiltCorrStatus result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.TiltCorrStatus.TILT_ONRANGE;
			}
			else
			{
				result = this.SensorData.LastTiltStat;
			}
			return result;
		}

		[Category("Tilt")]
		[Description("Tilt値が範囲外になったときに発生するイベントです。")]
		public event EventHandler TiltOverRange;

		[Category("Tilt")]
		[Description("Tilt値が範囲内になったときに発生するイベントです。")]
		public event EventHandler TiltOnRange;

		[Category("Tilt")]
		[Description("Tilt値が変化したときに発生するイベントです。")]
		public event EventHandler TiltChanged;

		private void sensorDataField_TiltChanged(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.TiltChanged != null)
			{
				base.BeginInvoke(this.TiltChanged, new object[]
				{
					this,
					e
				});
			}
		}

		/// <summary>
		/// This is async void and debounces the signal: after a 2 s wait the event is raised only
		/// if the sensor still reports a state other than TILT_ONRANGE, so brief excursions that
		/// recover in time are not reported.
		/// </summary>
		private async void sensorDataField_TiltOverRange(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.TiltOverRange != null)
			{
				await Task.Delay(2000);
				if (this.SensorData.LastTiltStat != TSControl.TiltCorrStatus.TILT_ONRANGE)
				{
					base.BeginInvoke(this.TiltOverRange, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void sensorDataField_TiltOnRange(object sender, EventArgs e)
		{
			if (!TSControl.IsDataRecorderMode && this.TiltOnRange != null)
			{
				base.BeginInvoke(this.TiltOnRange, new object[]
				{
					this,
					e
				});
			}
		}

		/// <summary>
		/// The tilt streaming calls go to the sensor with no recorder-mode check.
		/// </summary>
		public bool TiltStopStreaming()
		{
			return this.SensorData.TiltStopStreaming();
		}

		public void TiltStartStreaming(bool flag)
		{
			this.SensorData.TiltStartStreaming(flag);
		}

		/// <summary>
		/// Replaces the static recorder object with a new one and subscribes this instance to its
		/// 12 events and its confirmation hook; DisposeTSObjectEvent removes exactly these.
		/// </summary>
		public void InitializeTSObjectEvent()
		{
			TSControl.totalStationIDField = TSControl.TotalStationID.UNKNOWN;
			TSControl.tsObjectField = new TSObject();
			TSControl.tsObjectField.DoYouSetValuesInTS = new TSObject.DoYouSetValuesInTSDelegate(this.tsObjectField_DoYouSetValuesInTS);
			TSControl.tsObjectField.InvalidOperation += new EventHandler(this.tsObjectField_InvalidOperation);
			TSControl.tsObjectField.AngleChanged += new EventHandler(this.tsObjectField_AngleChanged);
			TSControl.tsObjectField.ConnectionChanged += new ConnectionEventHandler(this.tsObjectField_ConnectionChanged);
			TSControl.tsObjectField.MsrDistChanged += new MsrDistEventHandler(this.tsObjectField_MsrDistChanged);
			TSControl.tsObjectField.MsrConditionChanged += new MsrConditionEventHandler(this.tsObjectField_MsrConditionChanged);
			TSControl.tsObjectField.CorrConditionChanged += new CorrConditionEventHandler(this.tsObjectField_CorrConditionChanged);
			TSControl.tsObjectField.BatteryChanged += new EventHandler(this.tsObjectField_BatteryChanged);
			TSControl.tsObjectField.LumiguideChanged += new EventHandler(this.tsObjectField_LumiguideChanged);
			TSControl.tsObjectField.LaserPointerChanged += new EventHandler(this.tsObjectField_LaserPointerChanged);
			TSControl.tsObjectField.ReticleChanged += new EventHandler(this.tsObjectField_ReticleChanged);
			TSControl.tsObjectField.LaserPlummetChanged += new EventHandler(this.tsObjectField_LaserPlummetChanged);
			TSControl.tsObjectField.RemoteCommandReceived += new EventHandler(this.tsObjectField_RemoteCommandReceived);
		}

		/// <summary>
		/// Recorder events are relayed only in recorder mode. The delegate is copied to a local
		/// first so that an unsubscribe between the null check and the call cannot leave it null.
		/// </summary>
		private void tsObjectField_InvalidOperation(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler invalidOperation = this.InvalidOperation;
				if (invalidOperation != null)
				{
					base.BeginInvoke(invalidOperation, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_ConnectionChanged(object sender, ConnectionEventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				ConnectionEventHandler connectionChanged = this.ConnectionChanged;
				if (connectionChanged != null)
				{
					base.BeginInvoke(connectionChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_AngleChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler angleChanged = this.AngleChanged;
				if (angleChanged != null)
				{
					base.BeginInvoke(angleChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_MsrDistChanged(object sender, MsrDistEventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				MsrDistEventHandler msrDistChanged = this.MsrDistChanged;
				if (msrDistChanged != null)
				{
					base.BeginInvoke(msrDistChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_BatteryChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler batteryChanged = this.BatteryChanged;
				if (batteryChanged != null)
				{
					base.BeginInvoke(batteryChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_MsrConditionChanged(object sender, MsrConditionEventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				MsrConditionEventHandler msrConditionChanged = this.MsrConditionChanged;
				if (msrConditionChanged != null)
				{
					base.BeginInvoke(msrConditionChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_CorrConditionChanged(object sender, CorrConditionEventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				CorrConditionEventHandler corrConditionChanged = this.CorrConditionChanged;
				if (corrConditionChanged != null)
				{
					base.BeginInvoke(corrConditionChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_LumiguideChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler lumiguideChanged = this.LumiguideChanged;
				if (lumiguideChanged != null)
				{
					base.BeginInvoke(lumiguideChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_LaserPointerChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler laserPointerChanged = this.LaserPointerChanged;
				if (laserPointerChanged != null)
				{
					base.BeginInvoke(laserPointerChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_ReticleChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler reticleChanged = this.ReticleChanged;
				if (reticleChanged != null)
				{
					base.BeginInvoke(reticleChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		private void tsObjectField_LaserPlummetChanged(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler laserPlummetChanged = this.LaserPlummetChanged;
				if (laserPlummetChanged != null)
				{
					base.BeginInvoke(laserPlummetChanged, new object[]
					{
						this,
						e
					});
				}
			}
		}

		/// <summary>
		/// Unlike the other relays, this one passes on the recorder's original sender instead of
		/// this control.
		/// </summary>
		private void tsObjectField_RemoteCommandReceived(object sender, EventArgs e)
		{
			if (TSControl.IsDataRecorderMode)
			{
				EventHandler remoteCommandReceived = this.RemoteCommandReceived;
				if (remoteCommandReceived != null)
				{
					base.BeginInvoke(remoteCommandReceived, new object[]
					{
						sender,
						e
					});
				}
			}
		}

		/// <summary>
		/// Bridges the recorder's prompt to the public delegate; with no delegate assigned, every
		/// proposed value is accepted.
		/// </summary>
		private bool tsObjectField_DoYouSetValuesInTS(DoYouSetData data)
		{
			bool result;
			if (this.DoYouSetValuesInTS == null)
			{
				result = true;
			}
			else
			{
				result = this.DoYouSetValuesInTS(data);
			}
			return result;
		}

		/// <summary>
		/// Removal works with newly created delegates because delegates compare equal by target and
		/// method. It also clears the confirmation hook, which ConnectBT and SynchronizeSettings
		/// put back.
		/// </summary>
		public void DisposeTSObjectEvent()
		{
			TSControl.tsObjectField.LaserPlummetChanged -= new EventHandler(this.tsObjectField_LaserPlummetChanged);
			TSControl.tsObjectField.ReticleChanged -= new EventHandler(this.tsObjectField_ReticleChanged);
			TSControl.tsObjectField.LaserPointerChanged -= new EventHandler(this.tsObjectField_LaserPointerChanged);
			TSControl.tsObjectField.LumiguideChanged -= new EventHandler(this.tsObjectField_LumiguideChanged);
			TSControl.tsObjectField.InvalidOperation -= new EventHandler(this.tsObjectField_InvalidOperation);
			TSControl.tsObjectField.AngleChanged -= new EventHandler(this.tsObjectField_AngleChanged);
			TSControl.tsObjectField.ConnectionChanged -= new ConnectionEventHandler(this.tsObjectField_ConnectionChanged);
			TSControl.tsObjectField.MsrDistChanged -= new MsrDistEventHandler(this.tsObjectField_MsrDistChanged);
			TSControl.tsObjectField.MsrConditionChanged -= new MsrConditionEventHandler(this.tsObjectField_MsrConditionChanged);
			TSControl.tsObjectField.CorrConditionChanged -= new CorrConditionEventHandler(this.tsObjectField_CorrConditionChanged);
			TSControl.tsObjectField.BatteryChanged -= new EventHandler(this.tsObjectField_BatteryChanged);
			TSControl.tsObjectField.RemoteCommandReceived -= new EventHandler(this.tsObjectField_RemoteCommandReceived);
			TSControl.tsObjectField.DoYouSetValuesInTS = null;
		}

		/// <summary>
		/// Connects the recorder over the shared static serial port using the stored radio
		/// settings, after a fixed 5 s wait. It returns the recorder's Connect result, or false if
		/// opening or connecting throws.
		/// </summary>
		public async Task<bool> ConnectBT(string macAddress, bool synchronizeSettings, bool initInstrument)
		{
			await Task.Delay(5000);
			// Reinstalls the confirmation hook, which DisposeTSObjectEvent may have removed,
			// before any synchronization can prompt.
			TSControl.tsObjectField.DoYouSetValuesInTS = new TSObject.DoYouSetValuesInTSDelegate(this.tsObjectField_DoYouSetValuesInTS);
			bool result;
			RadioConnectPrmIO radioConnectPrmIO = new RadioConnectPrmIO();
			radioConnectPrmIO.Read();
			// The port is static and reused across calls; it is created once with a 1 ms write
			// timeout.
			if (TSControl._SerialPort == null)
			{
				TSControl._SerialPort = new BaseSerialPort();
				TSControl._SerialPort.WriteTimeout = 1;
			}
			// Closed first so that the name and line settings below are applied on a fresh Open.
			if (TSControl._SerialPort.IsOpen)
			{
				TSControl._SerialPort.Close();
			}
			TSControl._SerialPort.PortName = string.Format("COM{0}", radioConnectPrmIO.SerialPort);
			// Baud rate, parity and stop bits are set only for the serial radio type; other types
			// keep whatever the reused port already had.
			if (radioConnectPrmIO.RadioType == View_RadioType.RadioType.Serial)
			{
				TSControl._SerialPort.BaudRate = radioConnectPrmIO.BaudRate;
				TSControl._SerialPort.Parity = System.IO.Ports.Parity.None;
				TSControl._SerialPort.StopBits = StopBits.One;
			}
			// Any failure while opening the port or connecting is caught here and reported as
			// false.
			try
			{
				TSControl._SerialPort.Open();
				TSControl.CommObject = TSControl._SerialPort;
				result = TSControl.tsObjectField.Connect(synchronizeSettings, initInstrument, false);
			}
			catch
			{
				result = false;
			}
			return result;
		}

		public async Task<bool> ReConnectBT()
		{
			await Task.Delay(10);
			return true;
		}

		/// <summary>
		/// Recorder-only. It reinstalls the confirmation hook before synchronizing, so the current
		/// DoYouSetValuesInTS decides each prompt; sensor mode returns false.
		/// </summary>
		public bool SynchronizeSettings(bool initInstrument, bool mode)
		{
			bool result;
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.DoYouSetValuesInTS = new TSObject.DoYouSetValuesInTSDelegate(this.tsObjectField_DoYouSetValuesInTS);
				result = TSControl.tsObjectField.SynchronizeSettings(initInstrument, mode);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static void DisconnectDR()
		{
			if (TSControl.IsDataRecorderMode)
			{
				TSControl.tsObjectField.Disconnect();
			}
		}

		/// <summary>
		/// The stakeout calls are recorder-only; the &amp;&amp; makes them return false in sensor
		/// mode without a call.
		/// </summary>
		public static bool StakeoutStartDist(Coordinate instCoord, Distance instHeight, Coordinate targetCoord, Distance targetHeight)
		{
			return TSControl.IsDataRecorderMode && TSControl.tsObjectField.StakeoutStartDist(instCoord, instHeight, targetCoord, targetHeight);
		}

		public static bool StakeoutStopDist()
		{
			return TSControl.IsDataRecorderMode && TSControl.tsObjectField.StakeoutStopDist();
		}

		/// <summary>
		/// Acts only when the ID differs from the last one applied. The five sensor-family
		/// protocols switch to sensor mode; any other, Unknown included, switches to recorder mode
		/// and passes the ID on to the recorder object.
		/// </summary>
		public void SetTotalStationID(TSControl.TotalStationID id)
		{
			if (TSControl.totalStationIDField != id)
			{
				TSControl.totalStationIDField = id;
				TSControl.TInstInformation info = ModelInfo.GetInfo(TSControl.totalStationIDField);
				switch (info.Protocol)
				{
				case TSControl.TSProtocolType.Brimeto:
				case TSControl.TSProtocolType.BrimetoSSeries:
				case TSControl.TSProtocolType.DalroRio:
				case TSControl.TSProtocolType.BrimetoRiSeries:
				case TSControl.TSProtocolType.BrimetoMock:
					TSControl.IsDataRecorderMode = false;
					break;
				default:
					TSControl.IsDataRecorderMode = true;
					TSControl.tsObjectField.SetTotalStationID(id);
					break;
				}
				// Taken from the info that ModelInfo returned, so RemoteTotalStationID is info.ID;
				// CheckIdleDataState compares this value with TRRISERIES_ETC.
				TSControl.RemoteTSProtocolType = info.Protocol;
				TSControl.RemoteTotalStationID = info.ID;
			}
		}

		/// <summary>
		/// In sensor mode, updates are enabled briefly so the setter refreshes the snapshot, HA is
		/// read from it, and the previous setting is written back.
		/// </summary>
		public Angle GetHAngle()
		{
			Angle result;
			if (TSControl.IsDataRecorderMode)
			{
				result = TSControl.tsObjectField.GetHAngle();
			}
			else
			{
				bool angleUpdateEnabled = this.AngleUpdateEnabled;
				this.AngleUpdateEnabled = true;
				Angle ha = this.MeasureAngleData.HA;
				this.AngleUpdateEnabled = angleUpdateEnabled;
				result = ha;
			}
			return result;
		}

		/// <summary>
		/// Recorder mode returns fixed angles, HA 0 and VA π/2 rad. Sensor mode reads the last raw
		/// angles through ConstApiTS, independent of the cached snapshot and of AngleUpdateEnabled.
		/// </summary>
		public void GetCurrentAngle(out Angle ha, out Angle va)
		{
			if (TSControl.IsDataRecorderMode)
			{
				ha = (Angle)0.0;
				va = (Angle)1.5707963267948966;
			}
			else
			{
				ConstApiTS.GetLastAngles(this.SensorData.m_AngleLast, out ha, out va);
			}
		}

		public static bool GetControllerLocation(out double latitude, out double longitude)
		{
			bool result = false;
			latitude = (double)Distance.DataEmpty;
			longitude = (double)Distance.DataEmpty;
			return result;
		}

		public static bool GetControllerLocation(ref Coordinate location)
		{
			double latitude = double.NaN;
			double longitude = double.NaN;
			TSControl.GetControllerLocation(out latitude, out longitude);
			return false;
		}

		/// <summary>
		/// Raised only by the recorder relay, in recorder mode.
		/// </summary>
		[Category("InvalidOperation")]
		[Description("InvalidOperation例外が発生した時のイベントを定義します")]
		public event EventHandler InvalidOperation;

		[Category("Hardware switches")]
		[Description("データレコーダに外部からリモート通信コマンドを受信した時に発生するイベントを定義します")]
		public event EventHandler RemoteCommandReceived;

		public event ConnectionEventHandler BluetoothConnectionChanged;

		/// <summary>
		/// Set only by SetTotalStationID; the constructor does not update them.
		/// </summary>
		public static TSControl.TSProtocolType RemoteTSProtocolType { get; private set; }

		public static TSControl.TotalStationID RemoteTotalStationID { get; private set; }

		/// <summary>
		/// Static and process-wide: a change made through any instance switches the backend used by
		/// every instance and by the static members.
		/// </summary>
		public static bool IsDataRecorderMode { get; private set; }

		/// <summary>
		/// Exposes the recorder's current synchronization data, or null if no recorder object
		/// exists.
		/// </summary>
		public DoYouSetData SyncData
		{
			get
			{
				DoYouSetData result;
				if (TSControl.tsObjectField != null)
				{
					result = TSControl.tsObjectField.SyncData;
				}
				else
				{
					result = null;
				}
				return result;
			}
		}

		/// <summary>
		/// ChecksumEnabled, TerminalEnabled, BaseTimeout, IsTurnToStakeout and IsUseHACommand exist
		/// only on the recorder. In sensor mode they read false or -1 and ignore writes.
		/// </summary>
		public bool ChecksumEnabled
		{
			get
			{
				return TSControl.IsDataRecorderMode && TSControl.tsObjectField.ChecksumEnabled;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.ChecksumEnabled = value;
				}
			}
		}

		public TSControl.TerminalType TerminalEnabled
		{
			get
			{
				TSControl.TerminalType result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.TerminalEnabled;
				}
				else
				{
					result = (TSControl.TerminalType)(-1);
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.TerminalEnabled = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BaseTimeout
		{
			get
			{
				int result;
				if (TSControl.IsDataRecorderMode)
				{
					result = TSControl.tsObjectField.BaseTimeout;
				}
				else
				{
					result = -1;
				}
				return result;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.BaseTimeout = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsTurnToStakeout
		{
			get
			{
				return TSControl.IsDataRecorderMode && TSControl.tsObjectField.TurnToStakeout;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.TurnToStakeout = value;
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsUseHACommand
		{
			get
			{
				return TSControl.IsDataRecorderMode && TSControl.tsObjectField.IsUseHACommand;
			}
			set
			{
				if (TSControl.IsDataRecorderMode)
				{
					TSControl.tsObjectField.IsUseHACommand = value;
				}
			}
		}

		/// <summary>
		/// While true, AngleUpdateEnabled reads true in both modes regardless of the stored flag.
		/// </summary>
		public static bool AngleUpdateEnabledForce { get; set; } = false;

		/// <summary>
		/// Written by every MeasureStartDist overload before the start call and read by
		/// MeasureDistStartStatus.
		/// </summary>
		private static bool m_MeasureDistStartStatus = false;

		/// <summary>
		/// Created once when the type is loaded and replaced by every InitializeTSObjectEvent call;
		/// all recorder-mode members use whichever object is current.
		/// </summary>
		private static TSObject tsObjectField = new TSObject();

		/// <summary>
		/// Last ID applied by SetTotalStationID. InitializeTSObjectEvent resets it to UNKNOWN (0),
		/// so the next call with a non-zero ID is applied.
		/// </summary>
		private static TSControl.TotalStationID totalStationIDField = TSControl.TotalStationID.UNKNOWN;

		/// <summary>
		/// Created lazily by ConnectBT and then reused; it is closed and reopened on each connect.
		/// </summary>
		private static BaseSerialPort _SerialPort = null;

		public enum AngleFace
		{
			ANGLE_FACE1,
			ANGLE_FACE2
		}

		/// <summary>
		/// OK is an alias of MSR_STABLE (0); the remaining members take 1 to 4 in order.
		/// </summary>
		public enum AngleStatus
		{
			MSR_STABLE,
			OK = MSR_STABLE,
			MSR_MOVING,
			ANGLE_NOTUSED,
			Pitching,
			Vertical,
		}

		/// <summary>
		/// CheckIdleData can also return (CalibrationState)(-1), which has no name here, so a
		/// switch over this enum only meets it in default.
		/// </summary>
		public enum CalibrationState
		{
			Unknown,
			OK,
			NeedsCheck,
			NeedsCalibration,
			OutOfRange,
			VibrationDetected,
			AngleSensorNeedsCheck,
			AngleSensorNeedsCalibration,
			AngleSensorCalibrationLimitsExceeded,
			AngleSensorError,
			CompensatorCalibrating,
			CompensatorCalibrationFinished,
			Completed,
			FieldCalibrating,
			FieldCalibrationFinished,
			LengthVerificationFinished,
			TiltAngleHorizontalAngleVerificationFinished,
		}

		/// <summary>
		/// The aliases share values: OFF, Off and None are 0, TCR_SINGLE is 1, TCR_DUAL is 2, ON
		/// and OnValue are 3, and the two automatic modes are 4 and 5.
		/// </summary>
		public enum CorrectionTiltValue
		{
			OFF,
			Off = OFF,
			TCR_SINGLE,
			TCR_DUAL,
			ON,
			OnValue = ON,
			Auto_Corect,
			Auto_Corect_Mesured,
			None = OFF,
		}

		/// <summary>
		/// ON and OnValue are the same value, 1.
		/// </summary>
		public enum CorrectionValue
		{
			OFF,
			ON,
			OnValue = ON,
		}

		/// <summary>
		/// Three distinct values, 0 to 2; left, right and external each carry alias names, so
		/// ToString on a shared value may print any of its names.
		/// </summary>
		public enum CurrentUsed
		{
			BATTERY_LEFT,
			LeftBattery = BATTERY_LEFT,
			IntBattery = BATTERY_LEFT,
			BATTERY_RIGHT,
			RightBattery = BATTERY_RIGHT,
			EXBATTERY,
			ExtBattery = EXBATTERY,
			ExternalBattery = ExtBattery,
		}

		/// <summary>
		/// Only two values: DIST_NONE and DIST_UNGET are 0, and DIST_EXIST and DIST_GET are 1.
		/// </summary>
		public enum DistDataType
		{
			DIST_NONE,
			DIST_UNGET = DIST_NONE,
			DIST_EXIST,
			DIST_GET = DIST_EXIST
		}

		public delegate bool DoYouSetValuesInTSDelegate(DoYouSetData data);

		/// <summary>
		/// EDMPowerSave in this class always reports APC_NONE.
		/// </summary>
		public enum EDMPowerSaveType
		{
			APC_NONE,
			APC_6SEC,
			APC_30SEC,
			APC_3MIN,
			APC_10MIN,
			APC_ATONCE
		}

		/// <summary>
		/// Other is -1; the named EDM kinds are 0 to 2.
		/// </summary>
		public enum EDMType
		{
			NPL,
			Venus,
			DRPlus,
			Other = -1
		}

		/// <summary>
		/// Grade1 and NSDJPGradeTypeBase are aliases of Class1 (1).
		/// </summary>
		public enum JPGradeType
		{
			None,
			Class1,
			Grade1 = Class1,
			Class2,
			Class3,
			NSDJPGradeTypeBase = Class1
		}

		/// <summary>
		/// On is an alias of ON (1); the setters in this class test value != OFF, so any non-zero
		/// value counts as on.
		/// </summary>
		public enum HardwareSwitch
		{
			OFF,
			ON,
			On = ON,
		}

		public enum LaserPlummetSwitch
		{
			OFF,
			ON1,
			ON2,
			ON3,
			ON4
		}

		public enum LumiguideSwitch
		{
			OFF,
			Off = OFF,
			ON_NORMAL,
			ON_FAST,
			ON_VERYFAST,
			ON_SLOW,
			ON_LOW,
			ON_HIGH
		}

		/// <summary>
		/// Sequential Unicode layout for interop; each ByValTStr name is a fixed inline buffer of
		/// 16 characters when marshaled, matching the 16-character name fields in the binary
		/// records of ScratchpadData.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct MC_SCRATCHPADDATA
		{
			public int bIsValidData;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string sInstrumentPointName;

			public double dStationNorthing;

			public double dStationEasting;

			public double dStationElevation;

			public double dHi;

			/// <summary>
			/// Held in radians; ScratchpadData writes it as a uint from NLMath.RadiansToCC and
			/// reads it back with NLMath.CCToRadians.
			/// </summary>
			public double dHACorrection;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string sReferencePointName;

			public double dReferenceNorthing;

			public double dReferenceEasting;

			public double dReferenceElevation;

			public double dReferenceHA;

			public double dReferenceVA;

			/// <summary>
			/// Written to the binary record as a uint of SD × 100000, so 12.345 becomes 1234500 and
			/// reads back as 12.345; anything below 0.00001 is dropped by the cast.
			/// </summary>
			public double dReferenceSD;

			public double dPPM;

			public double dScaleFactor;

			public double dTemperature;

			public double dPressure;

			public double dTopVA;

			public double dBottomVA;

			public double dLeftHA;

			public double dRightHA;

			/// <summary>
			/// Read from the last byte of record type 4.
			/// </summary>
			public int iSearchWindowNumber;

			/// <summary>
			/// These three directions are written and read as single bytes, so only values from 0
			/// to 255 survive a round trip.
			/// </summary>
			public int iPositiveNSDireciton;

			public int iPositiveEWDirection;

			public int iAzimuthDirection;
		}

		/// <summary>
		/// Only three distinct values: OFF and its aliases are 0, ON and its aliases are 1, and
		/// OnFocus is 2 because it follows Measuring, which equals 1.
		/// </summary>
		public enum MeasuringType
		{
			OFF,
			MSR_END = OFF,
			ON,
			MSRING = ON,
			Measuring = MSRING,
			OnFocus,
			Dist = ON,
			Idle = OFF,
			MeasuringDist = ON,
			Single = ON,
			TraceDistMeasuring = ON,
		}

		/// <summary>
		/// Numbering starts at 1: MSR_ACCURATE 1, MSR_NORMAL and Normal 2, MSR_TRACKING 3 and
		/// MSR_AUTOFOCUS 4; default(MsrMode) is 0, which has no name.
		/// </summary>
		public enum MsrMode
		{
			MSR_ACCURATE = 1,
			MSR_NORMAL,
			Normal = MSR_NORMAL,
			MSR_TRACKING,
			MSR_AUTOFOCUS
		}

		/// <summary>
		/// TARGET_PR and MSR_PRISM are 0, TARGET_DR and Reflectorless are 1, TARGET_RS is 2, Normal
		/// is 3 and SINGLEPRISM is 4.
		/// </summary>
		public enum MsrTarget
		{
			TARGET_PR,
			MSR_PRISM = TARGET_PR,
			TARGET_DR,
			Reflectorless = TARGET_DR,
			TARGET_RS,
			Normal,
			SINGLEPRISM,
		}

		/// <summary>
		/// The Any members are unions of their groups. EdmAny 262151 is 1 + 2 + 4 + 262144,
		/// AngleAny 524344 is 8 + 16 + 32 + 524288, TiltAny 1984 covers 64 to 1024, and HswAny
		/// 126976 covers 4096 to 65536. CORR_Changed and BatteryChanged belong to no union.
		/// </summary>
		[Flags]
		public enum NTEventBit
		{
			EdmDataReceived = 1,
			EdmMsrStarted = 2,
			EdmMsrStopped = 4,
			EdmMsrReset = 262144,
			EdmAny = 262151,
			AngleChanged = 8,
			AngleMoving = 16,
			AngleStabled = 32,
			HAngleOffsetChanged = 524288,
			AngleAny = 524344,
			TiltOverRange = 64,
			TiltOnRange = 128,
			TiltChanged = 256,
			TiltMoving = 512,
			TiltStabled = 1024,
			TiltAny = 1984,
			CORR_Changed = 2048,
			F2BacklightChanged = 4096,
			ReticleChanged = 8192,
			LumiguideChanged = 16384,
			LaserPointerChanged = 32768,
			LaserPlummetChanged = 65536,
			HswAny = 126976,
			BatteryChanged = 131072
		}

		public enum ReticleSwitch
		{
			OFF,
			ON1,
			ON2,
			ON3
		}

		/// <summary>
		/// ConvertDataToBytes writes the version, timestamp, mcData when mcDataValid is set, and
		/// the trailing string. GetDataFromBytes fills the same fields back and sets mcDataValid
		/// only when records 1 to 4 were all found.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SCRATCHPADDATA
		{
			public int iMajorVersion;

			public int iMinorVersion;

			public int iBuildNumber;

			public DateTime dateTime;

			public TSControl.MC_SCRATCHPADDATA mcData;

			public bool mcDataValid;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
			public string pNonSCS900Data;

			public int iNonSCS900DataLength;
		}

		/// <summary>
		/// Bit flags that combine with |, for example Prism | RefSheet is 5.
		/// </summary>
		[Flags]
		public enum SelectableEDMTargetBit
		{
			Prism = 1,
			NonPrism = 2,
			RefSheet = 4
		}

		/// <summary>
		/// Both modes together are 3.
		/// </summary>
		[Flags]
		public enum SelectableMsrModeBit
		{
			Accurate = 1,
			Normal = 2
		}

		public struct TBatteryInfo
		{
			public int BatteryLeft;

			public int BatteryRight;

			public int BatteryEx;

			public TSControl.CurrentUsed Type;
		}

		/// <summary>
		/// Online, DONE, Open, Ready, TS_CONNECTING and Tracking are all aliases of Connected (0),
		/// so comparing against any of them is the same test; Offline equals Disconnected (2).
		/// </summary>
		public enum TConnectionState
		{
			Connected,
			Online = Connected,
			Lost,
			Disconnected,
			Offline = Disconnected,
			NotDefined,
			DONE = Connected,
			Open = Connected,
			Ready = Connected,
			TS_CONNECTING = Connected,
			Tracking = Connected,
		}

		/// <summary>
		/// UNCONNECTED (6) is what ConnectionType reports in recorder mode.
		/// </summary>
		public enum TConnectionType
		{
			MOUNTED,
			SERIAL,
			REMOTE,
			BLUETOOTH,
			USB,
			WIFI,
			UNCONNECTED
		}

		public struct TInitializeOrionInfo
		{
			public int iRadioChannel;

			public int iRadioAddress;

			public int iRadioSerialPort;

			public bool bEnableRadio;

			public bool bEnableBT;

			public bool bEnableBTRadio;

			public bool bEnableSerial;

			public bool bEnableWiFi;

			public bool bEnableInternal;

			public bool bEnableExternalEMPower;

			public string sWiFiAdress;

			public int iPort;
		}

		/// <summary>
		/// Capability record looked up by ModelInfo.GetInfo. The constructor and SetTotalStationID
		/// read only Protocol, Driver and ID from it, and HasVisible reads Vision.
		/// </summary>
		public struct TInstInformation
		{
			public int AngleAccuracy;

			public int EdmAccuracy;

			public int EdmAccuracyPPM;

			public TSControl.JPGradeType JPGrade;

			public TSControl.EDMType EDM;

			public TSControl.TiltSensorType TiltSensor;

			public bool LumiGuide;

			public bool Tracklight;

			public bool ReticleLight;

			public bool LaserPointer;

			public bool LaserPlummet;

			public bool LaserPointerGreen;

			public bool Bluetooth;

			public bool WiFi;

			public bool Radio;

			public bool AutoFocus;

			public bool MotorDrive;

			public bool Tracking;

			public bool Face2Display;

			public bool RS232Funnel;

			public bool SupportsCustomPPM;

			public bool Scanner;

			public bool Vision;

			public bool StatusLight;

			public bool StartupMode;

			public TSControl.SelectableEDMTargetBit SelectableEDMTarget;

			public TSControl.TSProtocolType Protocol;

			public string Name;

			public string Serial;

			public string Firmware;

			public bool CanSetHAValue;

			public bool CanGetBatteryInfo;

			public bool CanAngleV0DirControl;

			public bool CanPrismConstControl;

			public bool CanTiltCorrControl;

			public bool CanCRCorrControl;

			public bool CanTemperatureControl;

			public bool CanPressureControl;

			public TSControl.SelectableMsrModeBit SelectableMsrMode;

			public long BoudRateMin;

			public long BoudRateMax;

			public TSControl.TotalStationID ID;

			public SensorManagerTS.DriverType Driver;
		}

		public struct TMeasureAngleData
		{
			public Angle HA;

			public Angle VA;

			public TSControl.AngleStatus HAStatus;

			public TSControl.AngleStatus VAStatus;
		}

		public struct TMeasureAngleRawData
		{
			public Angle HA;

			public Angle VA;
		}

		public struct TMeasureDistData
		{
			public Distance SD;

			public Angle HA;

			public Angle VA;
		}

		public struct TMeasureDistStatus
		{
			public TSControl.MeasuringType Measuring;

			public TSControl.DistDataType DistData;

			public TSControl.MsrMode DistCurrentMsrMode;

			public TSControl.MsrTarget DistCurrentTarget;
		}

		public struct TMeasureTiltData
		{
			public Angle X;

			public Angle Y;
		}

		/// <summary>
		/// Nine kinds numbered 0 to 8; PrismType reports -1 in recorder mode, outside this range.
		/// </summary>
		public enum TPrismType
		{
			IM_PRISM,
			IM_SIMPLE_ID,
			IM_SIMPLE_ID_MEASURE,
			IM_LIGHTHOUSE,
			IM_OSCAR,
			IM_SPLIT,
			IM_360DEGREE,
			IM_CATEYE360DEGREE,
			IM_REFLECTIVEFOILSTICKER
		}

		/// <summary>
		/// Brimeto, BrimetoSSeries, DalroRio, BrimetoRiSeries and BrimetoMock select sensor mode;
		/// every other value selects recorder mode, except that the constructor returns early for
		/// Unknown (-1).
		/// </summary>
		public enum TSProtocolType
		{
			Unknown = -1,
			BellerioDR,
			Bellerio = BellerioDR,
			Topcon,
			Topcon2,
			Sokkia,
			Leica,
			Leica2,
			Pentax,
			Pentax2,
			Brimeto,
			BrimetoSSeries,
			DalroRio,
			BrimetoRiSeries,
			BrimetoMock,
			GTL_521,
			SIMULATOR_GTL,
		}

		public enum TThreadState
		{
			Running,
			Waiting,
			Stopped
		}

		public enum TerminalType
		{
			None,
			CR,
			CRLF
		}

		public enum TiltCorrStatus
		{
			TILT_ONRANGE,
			TILT_OVERRANGE,
			TILT_NeedsCheck,
			TILT_NeedsCalibration,
			TILT_AngleSensorNeedsCheck,
			TILT_AngleSensorNeedsCalibration,
			TILT_AngleSensorCalibrationLimitsExceeded,
			TILT_NON_INIT
		}

		public enum TiltSensorType
		{
			None,
			Axis1,
			Axis2
		}

		/// <summary>
		/// Each ID packs brand, series and model bytes as described at BRAND_MASK; UNKNOWN is 0,
		/// the initial value of the stored ID.
		/// </summary>
		public enum TotalStationID
		{
			UNKNOWN = 0,
			NT_GF402 = 65793,
			NT_GF405 = 65794,
			NT_GF402N = 65795,
			NT_GF405N = 65796,
			NT_NST305CR = 66049,
			NT_NSTC1R = 66050,
			NT_NIVO5SC = 66305,
			NT_ETCN = 66815,
			NT_ETCV = 67071,
			NT_ETC = 67327,
			SO_SET220 = 131329,
			SO_SET320 = 131330,
			SO_SET520 = 131331,
			SO_SET620 = 131332,
			SO_SET230R = 131585,
			SO_SET330R = 131586,
			SO_SET530R = 131587,
			SO_SET630R = 131588,
			SO_ETC = 131327,
			TO_GPT3003W = 196865,
			TO_GPT3005W = 196866,
			TO_GPT3007W = 196867,
			TO_ETC = 196863,
			TO_ETCLA1 = 197375,
			LE_TCR405 = 262401,
			LE_TCR407 = 262402,
			LE_ETC = 262399,
			LE_ETCGC = 262911,
			PE_R330N = 327937,
			PE_R350N = 327938,
			PE_R360N = 327939,
			PE_V260NC = 328193,
			PE_V270C = 328194,
			PE_V271C = 328195,
			PE_ETCN = 328703,
			PE_ETCSP = 328959,
			TR_ETC = 393471,
			TRSSERIES_ETC = 459007,
			TR_MOCK = 524543,
			TRXSERIES_ETC = 590079,
			TRRISERIES_ETC = 655615
		}

		/// <summary>
		/// OFF and Off are 0, then LOW 1, HIGH 2, Auto 3 and On 4, matching the integer cast in the
		/// Tracklight property.
		/// </summary>
		public enum TracklightSwitch
		{
			OFF,
			Off = OFF,
			LOW,
			HIGH,
			Auto,
			On,
		}

		/// <summary>
		/// Stateless helpers; all state travels in a CalibrationData object. The order is
		/// Initialize in CheckIdleDataState, then SetTarget(data) to switch to calibration
		/// settings, then a Begin calibration call, then EndFieldAndCompensatorCalibration to
		/// restore what was saved.
		/// </summary>
		private class FieldAndCompensatorCalibrationModule
		{
			/// <summary>
			/// Records target, working mode, laser pointer and tilt streaming in their current
			/// state so the end step can put them back.
			/// </summary>
			internal static TSControl.FieldAndCompensatorCalibrationModule.CalibrationData Initialize(SensorDataTS sensorData)
			{
				bool isTiltStreaming = sensorData.IsTiltStreaming();
				ITarget target = TSControl.FieldAndCompensatorCalibrationModule.GetTarget(sensorData);
				bool laserPointer = TSControl.FieldAndCompensatorCalibrationModule.GetLaserPointer(sensorData);
				WorkingMode workingMode = TSControl.FieldAndCompensatorCalibrationModule.GetWorkingMode(target);
				return new TSControl.FieldAndCompensatorCalibrationModule.CalibrationData(sensorData, target, workingMode, laserPointer, isTiltStreaming);
			}

			/// <summary>
			/// Returns null when there is no sensor; otherwise it asks the sensor's targets
			/// interface for the active target.
			/// </summary>
			private static ITarget GetTarget(SensorDataTS sensorData)
			{
				ITarget result;
				if (sensorData != null && sensorData.Sensor != null)
				{
					ISsiTargets sensorTarget = sensorData.Sensor.GetInterface<ISsiTargets>();
					result = sensorTarget.GetTarget();
				}
				else
				{
					result = null;
				}
				return result;
			}

			/// <summary>
			/// Sets the target asynchronously and waits by polling. The result is the final
			/// attempt's success, or false if no callback arrives in time.
			/// </summary>
			private static async Task<bool> SetTarget(SensorDataTS sensorData, ITarget orgTarget, WorkingMode workingMode, int timeout = 10000)
			{
				bool retValue = false;
				bool isFinish = false;
				// One retry on failure: a false from the first attempt starts a second
				// BeginSetTarget whose result, true or false, is final.
				TSControl.FieldAndCompensatorCalibrationModule.BeginSetTarget(sensorData, orgTarget, workingMode, delegate(bool ret)
				{
					if (ret)
					{
						retValue = ret;
						isFinish = true;
					}
					else
					{
						TSControl.FieldAndCompensatorCalibrationModule.BeginSetTarget(sensorData, orgTarget, workingMode, delegate(bool ret2)
						{
							retValue = ret2;
							isFinish = true;
						});
					}
				});
				// Polls every 100 ms for timeout/100 rounds (100 with the default 10000). If no
				// callback arrives in time, false is returned, and any later callback only sets
				// locals that are no longer read.
				int interval = 100;
				int count = timeout / interval;
				for (int i = 0; i < count; i++)
				{
					await Task.Delay(interval);
					if (isFinish)
					{
						break;
					}
				}
				return retValue;
			}

			/// <summary>
			/// Nothing is sent, and the callback never runs, when there is no sensor or
			/// CreateTarget returns null; the waiting SetTarget then times out with false.
			/// </summary>
			private static void BeginSetTarget(SensorDataTS sensorData, ITarget orgTarget, WorkingMode workingMode, Action<bool> callBack)
			{
				if (sensorData != null && sensorData.Sensor != null)
				{
					ISsiTargets sensorTarget = sensorData.Sensor.GetInterface<ISsiTargets>();
					// Settings are copied onto a newly created target of the original's
					// TargetType. The working mode comes from the workingMode argument rather than
					// from orgTarget, which is how calibration forces Normal and the end step
					// restores the saved mode.
					ITarget target = sensorTarget.CreateTarget(orgTarget.TargetType);
					if (target != null)
					{
						if (orgTarget is IPrismAdvancedTarget)
						{
							(target as IPrismAdvancedTarget).WorkingMode = workingMode;
						}
						IPrismIdTarget targetPrism;
						if (orgTarget is IPrismIdTarget)
						{
							targetPrism = (target as IPrismIdTarget);
							IPrismIdTarget destTarget = orgTarget as IPrismIdTarget;
							targetPrism.TargetId = destTarget.TargetId;
						}
						IPrism360DegreeTarget targetPrism360;
						if (orgTarget is IPrism360DegreeTarget)
						{
							targetPrism360 = (target as IPrism360DegreeTarget);
							IPrism360DegreeTarget destTarget2 = orgTarget as IPrism360DegreeTarget;
							targetPrism360.TargetLockMode = destTarget2.TargetLockMode;
						}
						IBrimetoMultiTrackTarget targetBrimetoMultiTrack;
						if (orgTarget is IBrimetoMultiTrackTarget)
						{
							targetBrimetoMultiTrack = (target as IBrimetoMultiTrackTarget);
							IBrimetoMultiTrackTarget destTarget3 = orgTarget as IBrimetoMultiTrackTarget;
							targetBrimetoMultiTrack.CheckIdMode = destTarget3.CheckIdMode;
						}
						// The sensor interface and the callback travel in AsyncState as a
						// two-element list; OnBeginSetTarget reads them back at index 0 and 1, so
						// the order must match.
						List<object> parameters = new List<object>();
						parameters.Add(sensorTarget);
						parameters.Add(callBack);
						sensorTarget.BeginSetTarget(target, new AsyncCallback(TSControl.FieldAndCompensatorCalibrationModule.OnBeginSetTarget), parameters);
					}
				}
			}

			private static void OnBeginSetTarget(IAsyncResult ar)
			{
				if (ar != null)
				{
					List<object> parameters = ar.AsyncState as List<object>;
					if (parameters != null)
					{
						ISsiTargets sensorTarget = parameters[0] as ISsiTargets;
						Action<bool> callBack = parameters[1] as Action<bool>;
						// An exception from EndSetTarget, or from the callback itself, is turned
						// into callBack(false); a clean completion gives callBack(true).
						try
						{
							if (sensorTarget != null)
							{
								sensorTarget.EndSetTarget(ar);
							}
							if (callBack != null)
							{
								callBack(true);
							}
						}
						catch (Exception)
						{
							if (callBack != null)
							{
								callBack(false);
							}
						}
					}
				}
			}

			/// <summary>
			/// Targets without advanced settings are treated as being in Normal mode.
			/// </summary>
			private static WorkingMode GetWorkingMode(ITarget target)
			{
				IPrismAdvancedTarget destTarget = target as IPrismAdvancedTarget;
				WorkingMode result;
				if (destTarget == null)
				{
					result = WorkingMode.Normal;
				}
				else
				{
					result = destTarget.WorkingMode;
				}
				return result;
			}

			/// <summary>
			/// Reports false when there is no sensor, so calibration then leaves the laser pointer
			/// alone.
			/// </summary>
			private static bool GetLaserPointer(SensorDataTS sensorData)
			{
				return sensorData != null && sensorData.Sensor != null && ConstApiTS.GetLaserPointerState(sensorData.Sensor);
			}

			private static void SetLaserPointer(SensorDataTS sensorData, bool laserPointer)
			{
				if (sensorData != null && sensorData.Sensor != null)
				{
					ConstApiTS.SetLaserPointerState(sensorData.Sensor, laserPointer);
				}
			}

			/// <summary>
			/// Polls the sensor's idle field-calibration status every 200 ms for timeOut/200 rounds
			/// and turns what it sees into a calibration state; the caller passes that state to
			/// StartFieldAndCompensatorCalibration.
			/// </summary>
			internal static async Task<TSControl.CalibrationState> CheckIdleData(TSControl tsControl, int timeOut)
			{
				if (tsControl != null)
				{
					int interval = 200;
					int loopCount = timeOut / interval;
					bool isCheckFieldCalibrationStatus = true;
					int count = 0;
					FieldCalibrationStatus oldStatus = FieldCalibrationStatus.Unknown;
					for (int i = 0; i < loopCount; i++)
					{
						if (isCheckFieldCalibrationStatus)
						{
							TSControl.CalibrationState calibrationState;
							// A status that is neither OK nor AngleSensorNeedsCheck ends the check
							// at once with its mapped state.
							TSControl.FieldAndCompensatorCalibrationModule.CheckFieldCalibrationStatus(tsControl.SensorData.LastIdleData.FieldCalibrationStatus, ref oldStatus, ref count, out calibrationState);
							if (calibrationState == TSControl.CalibrationState.OK)
							{
								// count exceeds 3 only after five identical OK readings in a row,
								// because the first OK after any other status sets count to 0; the
								// following round then returns NeedsCalibration.
								if (count > 3)
								{
									isCheckFieldCalibrationStatus = false;
								}
							}
							else if (calibrationState == TSControl.CalibrationState.AngleSensorNeedsCheck)
							{
								// AngleSensorNeedsCheck must repeat 22 times in a row (count 0 to
								// 21), about 4.4 s at 200 ms, before it is returned; an OK in
								// between resets the count.
								if (count > 20)
								{
									return calibrationState;
								}
							}
							else
							{
								return calibrationState;
							}
						}
						else
						{
							// Reached on the round after five stable OK readings.
							return TSControl.CalibrationState.NeedsCalibration;
						}
						await Task.Delay(interval);
					}
				}
				// A timeout, a null control, or a timeOut below 200 (zero rounds) gives -1, which
				// is outside the named states.
				return (TSControl.CalibrationState)(-1);
			}

			/// <summary>
			/// count grows by one for each repeat of the same OK or NeedsCheck status and restarts
			/// at 0 when the status changes. For example, OK, OK, NeedsCheck, NeedsCheck gives 0,
			/// 1, 0, 1. Statuses not listed, such as Unknown, map to AngleSensorNeedsCalibration.
			/// </summary>
			private static void CheckFieldCalibrationStatus(FieldCalibrationStatus newStatus, ref FieldCalibrationStatus oldStatus, ref int count, out TSControl.CalibrationState calibrationState)
			{
				switch (newStatus)
				{
				case FieldCalibrationStatus.OK:
					count = ((newStatus != oldStatus) ? 0 : (count + 1));
					calibrationState = TSControl.CalibrationState.OK;
					oldStatus = newStatus;
					break;
				case FieldCalibrationStatus.AngleSensorNeedsCheck:
					count = ((newStatus != oldStatus) ? 0 : (count + 1));
					calibrationState = TSControl.CalibrationState.AngleSensorNeedsCheck;
					oldStatus = newStatus;
					break;
				case FieldCalibrationStatus.AngleSensorCalibrationLimitsExceeded:
					calibrationState = TSControl.CalibrationState.AngleSensorCalibrationLimitsExceeded;
					break;
				case FieldCalibrationStatus.AngleSensorError:
					calibrationState = TSControl.CalibrationState.AngleSensorError;
					break;
				default:
					calibrationState = TSControl.CalibrationState.AngleSensorNeedsCalibration;
					break;
				}
			}

			private static void CheckTiltState(TiltState nowState, ref TiltState oldState, ref int count, out TSControl.CalibrationState calibrationState)
			{
				switch (nowState)
				{
				case TiltState.OK:
					count = ((nowState != oldState) ? 0 : (count + 1));
					calibrationState = TSControl.CalibrationState.OK;
					oldState = nowState;
					break;
				case TiltState.OutOfRange:
					calibrationState = TSControl.CalibrationState.OutOfRange;
					break;
				case TiltState.NeedsCheck:
					count = ((nowState != oldState) ? 0 : (count + 1));
					calibrationState = TSControl.CalibrationState.NeedsCheck;
					oldState = nowState;
					break;
				case TiltState.VibrationDetected:
					calibrationState = TSControl.CalibrationState.VibrationDetected;
					break;
				default:
					calibrationState = TSControl.CalibrationState.NeedsCalibration;
					break;
				}
			}

			/// <summary>
			/// Switches the target to Normal only when it is not already Normal, and turns the
			/// laser off only if it was on, so the end step has just those two settings to undo.
			/// </summary>
			internal static async Task SetTarget(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData data)
			{
				if (data.WorkingMode != WorkingMode.Normal)
				{
					await TSControl.FieldAndCompensatorCalibrationModule.SetTarget(data.SensorData, data.Target, WorkingMode.Normal, 10000);
				}
				if (data.LaserPointer)
				{
					TSControl.FieldAndCompensatorCalibrationModule.SetLaserPointer(data.SensorData, false);
				}
			}

			/// <summary>
			/// Runs compensator calibration first. A failure ends straight away with that
			/// exception; success starts automatic field calibration on a thread-pool task, and its
			/// result goes through the same end-and-callback step. callBack therefore runs once per
			/// sensor callback, with null only when both stages succeed.
			/// </summary>
			internal static void BeginStartFieldCalibrationAutomatic(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData calibrationData, Action<Exception> callBack)
			{
				calibrationData.SensorData.BeginStartCompensatorCalibration(delegate(Exception ret)
				{
					if (ret != null)
					{
						TSControl.FieldAndCompensatorCalibrationModule.EndCompensatorCalibrationModule(calibrationData, ret, callBack);
					}
					else
					{
						Task.Run(delegate()
						{
							calibrationData.SensorData.BeginStartFieldCalibrationAutomatic(delegate(Exception ret2)
							{
								TSControl.FieldAndCompensatorCalibrationModule.EndCompensatorCalibrationModule(calibrationData, ret2, callBack);
							});
						});
					}
				});
			}

			/// <summary>
			/// Single stage: the sensor's result goes straight to the end step, which restores
			/// settings and then reports.
			/// </summary>
			internal static void BeginStartCompensatorCalibration(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData calibrationData, Action<Exception> callBack)
			{
				calibrationData.SensorData.BeginStartCompensatorCalibration(delegate(Exception ret)
				{
					TSControl.FieldAndCompensatorCalibrationModule.EndCompensatorCalibrationModule(calibrationData, ret, callBack);
				});
			}

			/// <summary>
			/// This is async void; settings are restored first, with success meaning no exception,
			/// so callBack sees the restored state and receives the original exception or null.
			/// </summary>
			private static async void EndCompensatorCalibrationModule(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData calibrationData, Exception ret, Action<Exception> callBack)
			{
				await TSControl.FieldAndCompensatorCalibrationModule.EndFieldAndCompensatorCalibration(calibrationData, ret == null);
				if (callBack != null)
				{
					callBack(ret);
				}
			}

			/// <summary>
			/// Re-reads the current target and sends it again with the saved working mode. The
			/// laser pointer is switched back on only if it was on before, and tilt streaming
			/// restarts only after a failure. Any exception is shown through MesBox.ShowUnexpected
			/// and not rethrown.
			/// </summary>
			internal static async Task EndFieldAndCompensatorCalibration(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData calibrationData, bool success)
			{
				try
				{
					if (calibrationData != null)
					{
						ITarget target = TSControl.FieldAndCompensatorCalibrationModule.GetTarget(calibrationData.SensorData);
						await TSControl.FieldAndCompensatorCalibrationModule.SetTarget(calibrationData.SensorData, target, calibrationData.WorkingMode, 10000);
						if (calibrationData.LaserPointer)
						{
							TSControl.FieldAndCompensatorCalibrationModule.SetLaserPointer(calibrationData.SensorData, calibrationData.LaserPointer);
						}
						if (calibrationData.IsTiltStreaming && !success)
						{
							ConstApiTS.TiltStartStreaming(calibrationData.SensorData.Sensor, true);
						}
					}
				}
				catch (Exception ex)
				{
					MesBox.ShowUnexpected(ex);
				}
			}

			/// <summary>
			/// Dereferences calibrationData directly, so it needs the data created by
			/// CheckIdleDataState.
			/// </summary>
			internal static bool CancelCompensatorOrFieldCalibrationAutomaticCalibration(TSControl.FieldAndCompensatorCalibrationModule.CalibrationData calibrationData)
			{
				return calibrationData.SensorData.CancelCompensatorOrFieldCalibrationAutomaticCalibration();
			}

			/// <summary>
			/// Read-only after construction: every property has a private setter that only the
			/// constructor uses.
			/// </summary>
			internal class CalibrationData
			{
				public CalibrationData(SensorDataTS sensorData, ITarget target, WorkingMode workingMode, bool laserPointer, bool isTiltStreaming)
				{
					this.SensorData = sensorData;
					this.Target = target;
					this.WorkingMode = workingMode;
					this.LaserPointer = laserPointer;
					this.IsTiltStreaming = isTiltStreaming;
				}

				public SensorDataTS SensorData { get; private set; }

				public ITarget Target { get; private set; }

				public bool LaserPointer { get; private set; }

				public WorkingMode WorkingMode { get; private set; }

				public bool IsTiltStreaming { get; private set; }
			}
		}

		/// <summary>
		/// Both parameter sets are created by default, so SetLaserPointerGreenStateAsync passes a
		/// non-null set unless a caller assigns null.
		/// </summary>
		public class GreenLaserPrm
		{
			public ConstApiTS.GreenLaserPrmSSeries GreenLaserPrmSSeries { get; set; } = new ConstApiTS.GreenLaserPrmSSeries();

			public ConstApiTS.GreenLaserPrmSXSeries GreenLaserPrmSXSeries { get; set; } = new ConstApiTS.GreenLaserPrmSXSeries();
		}

		/// <summary>
		/// Serializes SCRATCHPADDATA into one length-prefixed binary block and parses such blocks
		/// back. The layout is ushort block length, six-character ASCII tag, major and minor
		/// version bytes, ushort build number, ten ASCII timestamp digits, then typed records;
		/// BinaryWriter and BinaryReader use little-endian order.
		/// </summary>
		public static class ScratchpadData
		{
			/// <summary>
			/// Without machine-control data the counted block is 20 bytes (6 tag + 4 version + 10
			/// timestamp); WriteMCData adds 203 more, for 223 in total, and the output is those
			/// bytes behind a 2-byte length prefix.
			/// </summary>
			public static byte[] ConvertDataToBytes(TSControl.SCRATCHPADDATA scratchpadData)
			{
				ushort dataLength = 0;
				byte[] scs900Block = new byte[4096];
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
					{
						binaryWriter.Write(Encoding.ASCII.GetBytes("SCS900"));
						// dataLength tracks the bytes written into the SCS900 block and becomes its
						// length prefix, so every write below must add exactly the size it wrote.
						dataLength += 6;
						binaryWriter.Write((byte)scratchpadData.iMajorVersion);
						binaryWriter.Write((byte)scratchpadData.iMinorVersion);
						binaryWriter.Write((ushort)scratchpadData.iBuildNumber);
						dataLength += 4;
						DateTime dateTime = scratchpadData.dateTime;
						// Only the last two digits of the year are kept; ByteToDateTime adds 2000
						// back, so only years from 2000 to 2099 round-trip.
						string text = dateTime.Year.ToString().Substring(2, 2);
						string timestamp = string.Concat(new string[]
						{
							text,
							dateTime.Month.ToString("00"),
							dateTime.Day.ToString("00"),
							dateTime.Hour.ToString("00"),
							dateTime.Minute.ToString("00")
						});
						// Ten ASCII digits, two each for year, month, day, hour and minute;
						// seconds are not stored.
						binaryWriter.Write(Encoding.ASCII.GetBytes(timestamp));
						dataLength += 10;
						if (scratchpadData.mcDataValid)
						{
							TSControl.ScratchpadData.WriteMCData(binaryWriter, scratchpadData, ref dataLength);
						}
						scs900Block = memoryStream.ToArray();
					}
				}
				byte[] output = new byte[4096];
				using (MemoryStream outputStream = new MemoryStream())
				{
					using (BinaryWriter outputWriter = new BinaryWriter(outputStream))
					{
						// Writes the ushort length first, then exactly dataLength bytes of the
						// block, which covers the whole block as long as the running count matches
						// what was written.
						outputWriter.Write(dataLength);
						outputWriter.Write(scs900Block, 0, (int)dataLength);
						// BinaryWriter.Write(string) adds its own 7-bit-encoded length prefix and
						// UTF-8 bytes, and these fall outside the counted block.
						if (scratchpadData.pNonSCS900Data != null)
						{
							outputWriter.Write(scratchpadData.pNonSCS900Data);
						}
						output = outputStream.ToArray();
					}
				}
				return output;
			}

			/// <summary>
			/// Pads with NUL characters to 16 and encodes as UTF-16, giving 32 bytes for names of
			/// up to 16 characters, which is what the record lengths assume; the name must not be
			/// null.
			/// </summary>
			private static byte[] WriteUnicodeString(string sName, int length)
			{
				return Encoding.Unicode.GetBytes(sName.PadRight(length, '\0'));
			}

			/// <summary>
			/// Writes five records in order, types 1, 2, 3, 4 and 12, each as ushort payload
			/// length, type byte, payload. The lengths match the payloads: 68 = 32 name bytes + 4
			/// doubles + 1 uint for type 1, 68 = 32 + 3 doubles + 3 uints for type 2, 32 = 4
			/// doubles for type 3, 17 = 4 uints + 1 byte for type 4, and 3 bytes for type 12.
			/// </summary>
			private static void WriteMCData(BinaryWriter writer, TSControl.SCRATCHPADDATA scratchpadData, ref ushort dataLength)
			{
				writer.Write((ushort)68);
				dataLength += 2;
				writer.Write((byte)1);
				dataLength += 1;
				writer.Write(TSControl.ScratchpadData.WriteUnicodeString(scratchpadData.mcData.sInstrumentPointName, 16));
				dataLength += 32;
				writer.Write(scratchpadData.mcData.dStationNorthing);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dStationEasting);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dStationElevation);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dHi);
				dataLength += 8;
				// Angles are stored as uint through NLMath.RadiansToCC; ReadRecordData reverses
				// this with CCToRadians.
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dHACorrection));
				dataLength += 4;
				writer.Write((ushort)68);
				dataLength += 2;
				writer.Write((byte)2);
				dataLength += 1;
				writer.Write(TSControl.ScratchpadData.WriteUnicodeString(scratchpadData.mcData.sReferencePointName, 16));
				dataLength += 32;
				writer.Write(scratchpadData.mcData.dReferenceNorthing);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dReferenceEasting);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dReferenceElevation);
				dataLength += 8;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dReferenceHA));
				dataLength += 4;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dReferenceVA));
				dataLength += 4;
				// Distance scaled by 100000 and truncated to a uint; ReadRecordData multiplies by
				// 1E-05 to restore it.
				writer.Write((uint)(scratchpadData.mcData.dReferenceSD * 100000.0));
				dataLength += 4;
				writer.Write((ushort)32);
				dataLength += 2;
				writer.Write((byte)3);
				dataLength += 1;
				writer.Write(scratchpadData.mcData.dPPM);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dScaleFactor);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dTemperature);
				dataLength += 8;
				writer.Write(scratchpadData.mcData.dPressure);
				dataLength += 8;
				writer.Write((ushort)17);
				dataLength += 2;
				writer.Write((byte)4);
				dataLength += 1;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dTopVA));
				dataLength += 4;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dBottomVA));
				dataLength += 4;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dLeftHA));
				dataLength += 4;
				writer.Write((uint)NLMath.RadiansToCC(scratchpadData.mcData.dRightHA));
				dataLength += 4;
				// A fixed zero fills the search-window slot; GetDataFromBytes reads this byte into
				// iSearchWindowNumber.
				writer.Write((byte)0);
				dataLength += 1;
				writer.Write((ushort)3);
				dataLength += 2;
				writer.Write((byte)12);
				dataLength += 1;
				writer.Write((byte)scratchpadData.mcData.iPositiveNSDireciton);
				dataLength += 1;
				writer.Write((byte)scratchpadData.mcData.iPositiveEWDirection);
				dataLength += 1;
				writer.Write((byte)scratchpadData.mcData.iAzimuthDirection);
				dataLength += 1;
			}

			/// <summary>
			/// Null input returns a default record with dateTime set to DateTime.MinValue and
			/// mcDataValid false. Blocks are read until a zero length, a failed length read at the
			/// end of the stream, or a length larger than the bytes that remain.
			/// </summary>
			public static TSControl.SCRATCHPADDATA GetDataFromBytes(byte[] rawData)
			{
				TSControl.SCRATCHPADDATA result = default(TSControl.SCRATCHPADDATA);
				result.dateTime = DateTime.MinValue;
				if (rawData != null)
				{
					using (MemoryStream memoryStream = new MemoryStream(rawData))
					{
						using (BinaryReader binaryReader = new BinaryReader(memoryStream))
						{
							int bytesLeft = rawData.Length;
							while (bytesLeft > 0)
							{
								ushort blockLength = 0;
								try
								{
									blockLength = binaryReader.ReadUInt16();
								}
								catch (Exception)
								{
								}
								if (blockLength == 0)
								{
									break;
								}
								// blockLength counts bytes after its own 2-byte prefix, so it must
								// fit in bytesLeft − 2. For the 225-byte output of
								// ConvertDataToBytes with one 223-byte block, 223 ≤ 223 passes and
								// bytesLeft drops to 0.
								if ((int)blockLength > bytesLeft - 2)
								{
									break;
								}
								bytesLeft -= 2;
								bytesLeft -= (int)blockLength;
								int blockBytesLeft = (int)blockLength;
								// The tag is read as six characters with the reader's default
								// UTF-8 encoding, which for an ASCII tag uses exactly six bytes.
								string tag = new string(binaryReader.ReadChars(6));
								blockBytesLeft -= 6;
								if (tag == "SCS900")
								{
									byte iMajorVersion = binaryReader.ReadByte();
									byte iMinorVersion = binaryReader.ReadByte();
									ushort iBuildNumber = binaryReader.ReadUInt16();
									blockBytesLeft -= 4;
									result.iMajorVersion = (int)iMajorVersion;
									result.iMinorVersion = (int)iMinorVersion;
									result.iBuildNumber = (int)iBuildNumber;
									char[] bytes = binaryReader.ReadChars(10);
									result.dateTime = TSControl.ScratchpadData.ByteToDateTime(bytes);
									blockBytesLeft -= 10;
									// Indexed by record type 1 to 12, marking which records were
									// parsed; ReadRecordData returns true only for types 1 to 4
									// and 12.
									bool[] array = new bool[13];
									// Each record inside the SCS900 block is a ushort payload
									// length, a one-byte type, then the payload; blockBytesLeft is reduced
									// by 2 + 1 + payload for each.
									while (blockBytesLeft > 0)
									{
										ushort recordLength = binaryReader.ReadUInt16();
										blockBytesLeft -= 2;
										int recordType = -1;
										// ReadRecordData consumes the type byte itself; for an
										// unknown type it returns false having read only that
										// byte, so the recordLength payload bytes are skipped
										// here.
										if (TSControl.ScratchpadData.ReadRecordData(binaryReader, ref result, out recordType))
										{
											array[recordType] = true;
										}
										else
										{
											binaryReader.ReadBytes((int)recordLength);
										}
										blockBytesLeft--;
										blockBytesLeft -= (int)recordLength;
									}
									// Record 12 is optional: the machine-control data counts as
									// valid once records 1 to 4 have all been found.
									result.mcDataValid = (array[1] && array[2] && array[3] && array[4]);
								}
								else if (tag == "OEM001")
								{
									// Blocks with this tag are skipped whole.
									binaryReader.ReadBytes(blockBytesLeft);
								}
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Expects the ten digits in year, month, day, hour, minute order, with the year taken
			/// as 2000 plus the first two digits and seconds set to 0. An all-zero timestamp gives
			/// DateTime.MinValue, as does any combination the DateTime constructor rejects, for
			/// example month 13; non-digit characters make int.Parse throw, and that is not caught
			/// here.
			/// </summary>
			private static DateTime ByteToDateTime(char[] timestamp)
			{
				char[] array = new char[timestamp.Length + 1];
				for (int i = 0; i < timestamp.Length; i++)
				{
					array[i] = timestamp[i];
				}
				array[timestamp.Length] = '\0';
				string text = new string(array);
				if (text == "0000000000")
				{
					return DateTime.MinValue;
				}
				string yearText = text.Substring(0, 2);
				string monthText = text.Substring(2, 2);
				string dayText = text.Substring(4, 2);
				string hourText = text.Substring(6, 2);
				string minuteText = text.Substring(8, 2);
				int year = 2000 + int.Parse(yearText);
				int month = int.Parse(monthText);
				int day = int.Parse(dayText);
				int hour = int.Parse(hourText);
				int minute = int.Parse(minuteText);
				int second = 0;
				DateTime result;
				try
				{
					result = new DateTime(year, month, day, hour, minute, second);
				}
				catch
				{
					result = DateTime.MinValue;
				}
				return result;
			}

			/// <summary>
			/// Decodes 32 bytes as 16 UTF-16 characters and keeps the part before the first NUL; a
			/// name that starts with NUL comes back empty.
			/// </summary>
			private static string ReadUnicodeString(byte[] name)
			{
				string result;
				using (MemoryStream memoryStream = new MemoryStream(name))
				{
					using (BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.Unicode))
					{
						string text = new string(binaryReader.ReadChars(16));
						int terminatorIndex = text.IndexOf('\0');
						text = ((terminatorIndex > 0) ? text.Substring(0, terminatorIndex) : string.Empty);
						result = text;
					}
				}
				return result;
			}

			/// <summary>
			/// Reads the type byte first and fills the matching mcData fields, mirroring
			/// WriteMCData. Types 1 to 4 and 12 return true; any other type returns false with only
			/// the type byte consumed.
			/// </summary>
			private static bool ReadRecordData(BinaryReader reader, ref TSControl.SCRATCHPADDATA scratchpad, out int type)
			{
				type = (int)reader.ReadByte();
				if (type < 1 || type > 12)
				{
					return false;
				}
				switch (type)
				{
				case 1:
				{
					string sInstrumentPointName = TSControl.ScratchpadData.ReadUnicodeString(reader.ReadBytes(32));
					scratchpad.mcData.sInstrumentPointName = sInstrumentPointName;
					scratchpad.mcData.dStationNorthing = reader.ReadDouble();
					scratchpad.mcData.dStationEasting = reader.ReadDouble();
					scratchpad.mcData.dStationElevation = reader.ReadDouble();
					scratchpad.mcData.dHi = reader.ReadDouble();
					scratchpad.mcData.dHACorrection = NLMath.CCToRadians(reader.ReadUInt32());
					break;
				}
				case 2:
				{
					string sReferencePointName = TSControl.ScratchpadData.ReadUnicodeString(reader.ReadBytes(32));
					scratchpad.mcData.sReferencePointName = sReferencePointName;
					scratchpad.mcData.dReferenceNorthing = reader.ReadDouble();
					scratchpad.mcData.dReferenceEasting = reader.ReadDouble();
					scratchpad.mcData.dReferenceElevation = reader.ReadDouble();
					scratchpad.mcData.dReferenceHA = NLMath.CCToRadians(reader.ReadUInt32());
					scratchpad.mcData.dReferenceVA = NLMath.CCToRadians(reader.ReadUInt32());
					// Stored in units of 0.00001, so a raw 1234500 reads back as 12.345.
					scratchpad.mcData.dReferenceSD = (double)reader.ReadUInt32() * 1E-05;
					break;
				}
				case 3:
					scratchpad.mcData.dPPM = reader.ReadDouble();
					scratchpad.mcData.dScaleFactor = reader.ReadDouble();
					scratchpad.mcData.dTemperature = reader.ReadDouble();
					scratchpad.mcData.dPressure = reader.ReadDouble();
					break;
				case 4:
					scratchpad.mcData.dTopVA = NLMath.CCToRadians(reader.ReadUInt32());
					scratchpad.mcData.dBottomVA = NLMath.CCToRadians(reader.ReadUInt32());
					scratchpad.mcData.dLeftHA = NLMath.CCToRadians(reader.ReadUInt32());
					scratchpad.mcData.dRightHA = NLMath.CCToRadians(reader.ReadUInt32());
					// The trailing byte of record 4 becomes the search window number.
					scratchpad.mcData.iSearchWindowNumber = (int)reader.ReadByte();
					break;
				case 12:
					scratchpad.mcData.iPositiveNSDireciton = (int)reader.ReadByte();
					scratchpad.mcData.iPositiveEWDirection = (int)reader.ReadByte();
					scratchpad.mcData.iAzimuthDirection = (int)reader.ReadByte();
					break;
				default:
					return false;
				}
				return true;
			}
		}
	}
}
