/*
 * Wraps one protocol-specific total station remote (TSRemoteBase) behind a single facade. Callers
 * read and set angles, distances, corrections and switches here, and most calls are forwarded to
 * whichever remote is current. SetTotalStationID replaces that remote when the chosen model uses a
 * different protocol, moving this object's event handlers and the HA offset over to the new one. A
 * serial port must be assigned through CommObject before Connect, which loads stored target and
 * correction settings into the remote and then opens the link. Target type and average count are
 * kept locally and pushed to the remote at SynchronizeSettings or measurement start, and setters
 * raise change events only when the value actually changes.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System.Windows;
namespace ObveDex.Mobile.Communications.TSControlDR
{
	internal class TSObject
	{
		public delegate bool DoYouSetValuesInTSDelegate(DoYouSetData data);

		/// <summary>
		/// Callback handed to the remote during Connect and SynchronizeSettings; when nothing is
		/// assigned, remoteObjectField_DoYouSetValuesInTS answers the remote with true.
		/// </summary>
		public DoYouSetValuesInTSDelegate DoYouSetValuesInTS;
		
		/// <summary>
		/// Current protocol remote that receives every forwarded property and command.
		/// SetTotalStationID may replace it, so a reference taken from RemoteObject before that
		/// call can point to a detached remote.
		/// </summary>
		private TSRemoteBase remoteObjectField;

		/// <summary>
		/// Local copy of the HA offset, kept so SetTotalStationID can hand it to a newly created
		/// remote; HAngleOffset writes both copies.
		/// </summary>
		private Angle HAOffsetStation = Angle.DataEmpty;

		/// <summary>
		/// Together with currentTargetField, records the mode and target of the last distance
		/// measurement the remote accepted; MeasureDistStatus reports them and only MeasureStart
		/// changes them.
		/// </summary>
		private TSControl.MsrMode currentMsrModeField;

		private TSControl.MsrTarget currentTargetField;

		/// <summary>
		/// Target type chosen by the caller. Like averageCountField, it is pushed to the remote in
		/// SynchronizeSettings and MeasureStart and read back after Connect or SynchronizeSettings
		/// succeed.
		/// </summary>
		private TSControl.MsrTarget targetTypeField;

		private int averageCountField;

		/// <summary>
		/// The axis and meteorological correction flags and the reticle and laser plummet switches
		/// live only in this object; their setters raise events, but nothing here sends them to the
		/// remote.
		/// </summary>
		private TSControl.CorrectionValue correctionAxisField;

		private TSControl.CorrectionValue correctionMeteorologicalField;

		private TSControl.ReticleSwitch reticleSwitchField;

		private TSControl.LaserPlummetSwitch laserPlummetSwitchField;

		/// <summary>
		/// Serial port for the link; null means not connected, and Connect, Disconnect,
		/// CheckSerialPort and Release test it before acting.
		/// </summary>
		private BaseSerialPort commObjectField;

		private TSControl.TotalStationID totalStationIDField;

		public ActivityWPF Activity { get; set; }

		public TSObject()
		{
			this.commObjectField = null;
			// The dummy remote is used until SetTotalStationID picks a model. Its events are not
			// subscribed here; handlers are attached only when SetTotalStationID creates a remote
			// for a different protocol.
			this.remoteObjectField = new TSRemoteDummy();
			this.totalStationIDField = TSControl.TotalStationID.UNKNOWN;
			this.remoteObjectField.InstInformation = ModelInfo.GetInfo(this.totalStationIDField);
			// Default target is prism with an average count of 1, set both locally and on the
			// remote so the two agree before any connection.
			this.currentTargetField = (this.targetTypeField = TSControl.MsrTarget.MSR_PRISM);
			this.remoteObjectField.TargetType = (TsMsrTargetType)this.targetTypeField;
			this.averageCountField = (this.remoteObjectField.AverageCount = 1);
			this.currentMsrModeField = TSControl.MsrMode.MSR_NORMAL;
			this.correctionAxisField = TSControl.CorrectionValue.ON;
			this.correctionMeteorologicalField = TSControl.CorrectionValue.ON;
		}

		public event System.EventHandler InvalidOperation;

		public event ConnectionEventHandler ConnectionChanged;

		public event System.EventHandler AngleChanged;

		public event MsrDistEventHandler MsrDistChanged;

		public event MsrConditionEventHandler MsrConditionChanged;

		public event CorrConditionEventHandler CorrConditionChanged;

		public event System.EventHandler BatteryChanged;

		public event System.EventHandler LumiguideChanged;

		public event System.EventHandler ReticleChanged;

		public event System.EventHandler LaserPointerChanged;

		public event System.EventHandler LaserPlummetChanged;

		public event System.EventHandler RemoteCommandReceived;

		public bool AngleUpdateEnabled
		{
			get
			{
				return this.remoteObjectField.AngleUpdateEnabled;
			}
			set
			{
				this.remoteObjectField.AngleUpdateEnabled = value;
			}
		}

		public Angle HAngleOffset
		{
			get
			{
				return this.remoteObjectField.HAOffsetStation;
			}
			set
			{
				// Writes go to the remote and to the local copy; reads come from the remote.
				this.remoteObjectField.HAOffsetStation = value;
				this.HAOffsetStation = value;
			}
		}

		public TSControl.TMeasureAngleData MeasureAngleData
		{
			get
			{
				TsAngleData measureAngleData = this.remoteObjectField.MeasureAngleData;
				// Only HA and VA come from the remote; both status fields are always
				// ANGLE_NOTUSED.
				return new TSControl.TMeasureAngleData
				{
					HA = measureAngleData.HA,
					VA = measureAngleData.VA,
					VAStatus = TSControl.AngleStatus.ANGLE_NOTUSED,
					HAStatus = TSControl.AngleStatus.ANGLE_NOTUSED
				};
			}
		}

		public AngleV0Direction VA0Direction
		{
			get { return this.remoteObjectField.VA0Direction; }
			set
			{
				if (this.remoteObjectField.VA0Direction != value)
				{
					this.remoteObjectField.VA0Direction = value;
					this.OnMsrConditionChanged(MsrConditionEventType.VAngle0DirectionChanged);
				}
			}
		}

		public TSControl.TMeasureDistData MeasureDistData
		{
			get
			{
				TSControl.TMeasureDistData result;
				// Without distance data, SD, HA and VA are all DataEmpty.
				if (!this.remoteObjectField.MeasureDistStatus.HasDistData)
				{
					result.SD = Distance.DataEmpty;
					result.HA = (result.VA = Angle.DataEmpty);
				}
				else
				{
					TsMeasureDistData measureDistData = this.remoteObjectField.MeasureDistData;
					// Prefers the averaged slope distance when aveSD has a value, otherwise the
					// single reading SD.
					result.SD = (measureDistData.aveSD.HasValue ? measureDistData.aveSD : measureDistData.SD);
					result.HA = measureDistData.HA;
					result.VA = measureDistData.VA;
				}
				return result;
			}
		}

		public TSControl.TMeasureDistStatus MeasureDistStatus
		{
			get
			{
				TsMeasureDistStatus measureDistStatus = this.remoteObjectField.MeasureDistStatus;
				// Mode and target come from this object's record of the last started measurement,
				// while the data and measuring flags come from the remote.
				return new TSControl.TMeasureDistStatus
				{
					DistCurrentMsrMode = this.currentMsrModeField,
					DistCurrentTarget = this.currentTargetField,
					DistData = (measureDistStatus.HasDistData ? TSControl.DistDataType.DIST_GET : TSControl.DistDataType.DIST_UNGET),
					Measuring = (measureDistStatus.Measuring ? TSControl.MeasuringType.MSRING : TSControl.MeasuringType.MSR_END)
				};
			}
		}

		public Distance PrismConst
		{
			set
			{
				// The event is raised only on an actual change, so assigning the current value
				// again is silent; the other condition setters follow the same rule.
				if (this.remoteObjectField.PrismConst != value)
				{
					this.remoteObjectField.PrismConst = value;
					this.OnMsrConditionChanged(MsrConditionEventType.PrismConstChanged);
				}
			}
			get
			{
				return this.remoteObjectField.PrismConst;
			}
		}

		public virtual TSControl.MsrTarget TargetType
		{
			get
			{
				return this.targetTypeField;
			}
			set
			{
				// Only the local field changes here; the remote receives the new target at the
				// next SynchronizeSettings or MeasureStart.
				if (this.targetTypeField != value)
				{
					this.targetTypeField = value;
					this.OnMsrConditionChanged(MsrConditionEventType.TargetTypeChanged);
				}
			}
		}

		public virtual int AverageCount
		{
			get
			{
				return this.averageCountField;
			}
			set
			{

				// As with TargetType, the remote is not told here; MeasureStart and
				// SynchronizeSettings pass this count on.
				if (this.averageCountField != value)
				{
					this.averageCountField = value;
					this.OnMsrConditionChanged(MsrConditionEventType.AverageCountChanged);
				}
			}
		}

		public bool TargetPrism
		{
			get
			{
				return this.remoteObjectField.TargetPrism;
			}
			set
			{
				this.remoteObjectField.TargetPrism = value;
			}
		}

		public TSControl.CorrectionValue CorrectionAxis
		{
			get
			{
				return this.correctionAxisField;
			}
			set
			{
				if (this.correctionAxisField != value)
				{
					this.correctionAxisField = value;
					this.OnCorrConditionChanged(CorrConditionEventType.CorrectionAxisChanged);
				}
			}
		}

		public TSControl.CorrectionValue CorrectionMeteorological
		{
			get
			{
				return this.correctionMeteorologicalField;
			}
			set
			{
				if (this.correctionMeteorologicalField != value)
				{
					this.correctionMeteorologicalField = value;
					this.OnCorrConditionChanged(CorrConditionEventType.CorrectionMeteorologicalChanged);
				}
			}
		}

		public TSControl.CorrectionTiltValue CorrectionTilt
		{
			get
			{
				return (TSControl.CorrectionTiltValue)this.remoteObjectField.CorrectionTilt;
			}
			set
			{
				// The two tilt enums are compared and converted by their integer values, so their
				// members must keep matching numbers; Lumiguide relies on the same rule.
				if ((int)this.remoteObjectField.CorrectionTilt != (int)value)
				{
					this.remoteObjectField.CorrectionTilt = (TsTiltCorrType)value;
					this.OnCorrConditionChanged(CorrConditionEventType.CorrectionTiltChanged);
				}
			}
		}

		public Temperature Temperature
		{
			get
			{
				return this.remoteObjectField.Temperature;
			}
			set
			{
				if (this.remoteObjectField.Temperature != value)
				{
					this.remoteObjectField.Temperature = value;
					this.OnCorrConditionChanged(CorrConditionEventType.TemperatureChanged);
				}
			}
		}

		public Pressure Pressure
		{
			get
			{
				return this.remoteObjectField.Pressure;
			}
			set
			{
				if (this.remoteObjectField.Pressure != value)
				{
					this.remoteObjectField.Pressure = value;
					this.OnCorrConditionChanged(CorrConditionEventType.PressureChanged);
				}
			}
		}

		public TSControl.LumiguideSwitch Lumiguide
		{
			get
			{
				return (TSControl.LumiguideSwitch)this.remoteObjectField.Lumiguide;
			}
			set
			{
				if ((int)this.remoteObjectField.Lumiguide != (int)value)
				{
					this.remoteObjectField.Lumiguide = (TsLumiguideSwitch)value;
					if (this.LumiguideChanged != null)
					{
						this.LumiguideChanged(this, System.EventArgs.Empty);
					}
				}
			}
		}

		public TSControl.HardwareSwitch LaserPointer
		{
			get
			{
				if (!this.remoteObjectField.LaserPointer)
				{
					return TSControl.HardwareSwitch.OFF;
				}
				return TSControl.HardwareSwitch.ON;
			}
			set
			{
				// The enum maps to the remote's bool: ON is true and any other value false. The
				// event is raised only when that bool changes.
				if (this.remoteObjectField.LaserPointer != (value == TSControl.HardwareSwitch.ON))
				{
					this.remoteObjectField.LaserPointer = (value == TSControl.HardwareSwitch.ON);
					if (this.LaserPointerChanged != null)
					{
						this.LaserPointerChanged(this, System.EventArgs.Empty);
					}
				}
			}
		}

		public TSControl.ReticleSwitch Reticle
		{
			get
			{
				return this.reticleSwitchField;
			}
			set
			{
				if (this.reticleSwitchField != value)
				{
					this.reticleSwitchField = value;
					if (this.ReticleChanged != null)
					{
						this.ReticleChanged(this, System.EventArgs.Empty);
					}
				}
			}
		}

		public TSControl.LaserPlummetSwitch LaserPlummet
		{
			get
			{
				return this.laserPlummetSwitchField;
			}
			set
			{
				if (this.laserPlummetSwitchField != value)
				{
					this.laserPlummetSwitchField = value;
					if (this.LaserPlummetChanged != null)
					{
						this.LaserPlummetChanged(this, System.EventArgs.Empty);
					}
				}
			}
		}

		public TSControl.TBatteryInfo BatteryInfo
		{
			get
			{
				// Only the left battery level is filled from the remote; BatteryEx and
				// BatteryRight are always 0 and Type is always BATTERY_LEFT.
				int batteryInfo = this.remoteObjectField.BatteryInfo;
				return new TSControl.TBatteryInfo
				{
					BatteryLeft = batteryInfo,
					Type = TSControl.CurrentUsed.BATTERY_LEFT,
					BatteryEx = 0,
					BatteryRight = 0
				};
			}
		}

		public TSControl.TInstInformation InstInformation
		{
			get
			{
				return this.remoteObjectField.InstInformation;
			}
		}

		public bool GetLaserPointer(out TSControl.HardwareSwitch hardwareSwitch)
		{
			// Reading the remote's laser pointer may throw; any exception yields OFF and a false
			// return instead of propagating.
			try
			{
				hardwareSwitch = (this.remoteObjectField.LaserPointer ? TSControl.HardwareSwitch.ON : TSControl.HardwareSwitch.OFF);
				return true;
			}
			catch (System.Exception)
			{
				hardwareSwitch = TSControl.HardwareSwitch.OFF;
			}
			return false;
		}

		public BaseSerialPort CommObject
		{
			get
			{
				return this.commObjectField;
			}
			set
			{
				// Replacing a non-null port first stops any distance measurement and disconnects
				// the remote. Unlike Disconnect, this raises no ConnectionChanged event, and
				// assigning the same port does nothing.
				if (this.commObjectField != value)
				{
					if (this.commObjectField != null)
					{
						this.remoteObjectField.MeasureStopDist();
						this.remoteObjectField.Disconnect();
					}
					this.commObjectField = value;
				}
			}
		}

		internal TSRemoteBase RemoteObject
		{
			get
			{
				return this.remoteObjectField;
			}
		}

		public DoYouSetData SyncData
		{
			get
			{
				// Returns null rather than throwing if no remote is set.
				if (this.remoteObjectField != null)
				{
					return this.remoteObjectField.SyncData;
				}
				return null;
			}
		}

		public Station Station
		{
			get { return this.remoteObjectField.Station; }
			set { this.remoteObjectField.Station = value; }
		}

		public bool IsConnect
		{
			get
			{
				return this.remoteObjectField.IsConnect;
			}
		}

		public bool RetryConnect
		{
			get
			{
				return this.remoteObjectField.RetryConnect;
			}
			set
			{
				this.remoteObjectField.RetryConnect = value;
			}
		}

		public bool ChecksumEnabled
		{
			get
			{
				return this.remoteObjectField.ChecksumEnabled;
			}
			set
			{
				this.remoteObjectField.ChecksumEnabled = value;
			}
		}

		public TSControl.TerminalType TerminalEnabled
		{
			get
			{
				return this.remoteObjectField.TerminalEnabled;
			}
			set
			{
				this.remoteObjectField.TerminalEnabled = value;
			}
		}

		public int BaseTimeout
		{
			get
			{
				return this.remoteObjectField.BaseTimeout;
			}
			set
			{
				this.remoteObjectField.BaseTimeout = value;
			}
		}

		public bool IsUseHACommand
		{
			get
			{
				return this.remoteObjectField.IsUseHACommand;
			}
			set
			{
				this.remoteObjectField.IsUseHACommand = value;
			}
		}

		public bool TurnToStakeout
		{
			get
			{
				return this.remoteObjectField.TurnToStakeout;
			}
			set
			{
				this.remoteObjectField.TurnToStakeout = value;
			}
		}

		public bool Connect(bool synchronizeSettings, bool initInstrument, bool mode)
		{
			// With no port assigned, no connection is attempted and the result is false.
			if (this.commObjectField == null)
			{
				return false;
			}

			// Target type, average count and prism constant come from the stored current target
			// set, not from targetTypeField or averageCountField. After a successful connect, the
			// read-back overwrites any values set on this object beforehand.
			App.TargetSetData targetSetData = TargetSetReg.ReadCurrent();

			// Any target set type other than DirectReflection maps to PRISM.
			this.remoteObjectField.TargetType = (targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection ? TsMsrTargetType.DR : TsMsrTargetType.PRISM);
			this.remoteObjectField.AverageCount = targetSetData.AverageCount;
			this.remoteObjectField.PrismConst = targetSetData.PrismConst;

			// Load correction parameters
			CorrectionPrmIO correctionPrm = new CorrectionPrmIO();
			correctionPrm.Read();
			this.remoteObjectField.Pressure = correctionPrm.Pressure;
			this.remoteObjectField.Temperature = correctionPrm.Temperature;

			// The callback is installed before the remote connects, so the remote already holds it
			// during the connection.
			this.remoteObjectField.DoYouSetValuesInTS = this.remoteObjectField_DoYouSetValuesInTS;

			// Any SyncData left from an earlier connection is cleared before connecting.
			if (this.remoteObjectField.SyncData != null)
			{
				this.remoteObjectField.SyncData = null;
			}
			// On failure nothing is read back and no event is raised; the port stays assigned.
			if (!this.remoteObjectField.Connect(this.commObjectField, synchronizeSettings, initInstrument, mode))
			{
				return false;
			}
			// The local fields are refreshed from the remote, since its target type and average
			// count after connecting are what counts.
			this.targetTypeField = (TSControl.MsrTarget)this.remoteObjectField.TargetType;
			this.averageCountField = this.remoteObjectField.AverageCount;
			// The laser pointer and Lumiguide are switched off directly on the remote, so
			// LaserPointerChanged and LumiguideChanged are not raised; AngleChanged is then raised
			// once.
			this.remoteObjectField.LaserPointer = false;
			this.remoteObjectField.Lumiguide = TsLumiguideSwitch.OFF;
			this.OnAngleChanged();
			return true;
		}

		private bool remoteObjectField_DoYouSetValuesInTS(DoYouSetData data)
		{
			// With no subscriber, the remote is answered true.
			if (this.DoYouSetValuesInTS == null)
			{
				return true;
			}
			return this.DoYouSetValuesInTS(data);
		}

		public void Disconnect()
		{
			// Does nothing unless a port is assigned. Otherwise it clears the callback and the
			// port and raises Disconected, so a second call is silent.
			if (this.commObjectField != null)
			{
				this.remoteObjectField.Disconnect();
				this.remoteObjectField.DoYouSetValuesInTS = null;
				this.commObjectField = null;
				this.OnConnectionChanged(ConnectionEventType.Disconected);
			}
		}

		public bool SynchronizeSettings(bool initInstrument, bool mode)
		{
			// Pushes the locally chosen target and average to the remote, then reads back what the
			// remote holds, but only if synchronization succeeds.
			this.remoteObjectField.TargetType = (TsMsrTargetType)this.targetTypeField;
			this.remoteObjectField.AverageCount = this.averageCountField;
			this.remoteObjectField.DoYouSetValuesInTS = this.remoteObjectField_DoYouSetValuesInTS;
			if (!this.remoteObjectField.SynchronizeSettings(initInstrument, mode))
			{
				return false;
			}
			this.targetTypeField = (TSControl.MsrTarget)this.remoteObjectField.TargetType;
			this.averageCountField = this.remoteObjectField.AverageCount;
			return true;
		}

		public bool CheckSerialPort()
		{
			bool result = false;
			if (this.commObjectField != null)
			{
				// Without a port the result is false and the remote is not asked.
				result = this.remoteObjectField.CheckSerialPort(this.commObjectField);
			}
			return result;
		}

		public void Release()
		{
			// Release is skipped when no port is assigned.
			if (this.commObjectField != null && this.remoteObjectField != null)
			{
				this.remoteObjectField.Release();
			}
		}

		public bool Connect(bool synchronizeSettings, bool initInstrument, bool mode, bool notify)
		{
			bool result;
			// Same as the three-argument Connect, plus a Connected event when notify is true and
			// the connection succeeded; a failed connect never raises it.
			if (this.Connect(synchronizeSettings, initInstrument, mode))
			{
				if (notify)
				{
					this.OnConnectionChanged(ConnectionEventType.Connected);
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public bool SetHAngle(Angle ha)
		{
			if (!this.remoteObjectField.SetHAngle(ha))
			{
				return false;
			}
			return true;
		}

		public void RotateHAngle(Angle rotateAngle)
		{
			this.remoteObjectField.RotateHAngle(rotateAngle);
		}

		public bool SetHAngleTest(Angle ha)
		{
			return this.remoteObjectField.SetHAngleTest(ha);
		}

		public TSControl.AngleFace GetAngleFace()
		{
			TSControl.AngleFace result;
			// A VA below π gives face 1, and anything else, including π itself or a NaN, gives
			// face 2. For example, VA 1.5708 gives ANGLE_FACE1 and 4.7124 gives ANGLE_FACE2.
			if (!((double)this.remoteObjectField.MeasureAngleData.VA < 3.141592653589793))
			{
				result = TSControl.AngleFace.ANGLE_FACE2;
			}
			else
			{
				result = TSControl.AngleFace.ANGLE_FACE1;
			}
			return result;
		}

		public Angle GetHAngle()
		{
			// The result of the remote's GetHAngle is ignored; the HA returned is whatever
			// MeasureAngleData holds afterwards.
			this.remoteObjectField.GetHAngle();
			return this.remoteObjectField.MeasureAngleData.HA;
		}

		public bool MeasureStartDist(TSControl.MsrMode msrMode)
		{
			// Uses the locally stored target type and average count.
			return this.MeasureStart(msrMode, this.targetTypeField, this.averageCountField);
		}

		private bool MeasureStart(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave)
		{
			// Target and average are written to the remote before the start command, even if the
			// start then fails; the mode and target recorded here change only on success, and ave
			// is never stored in averageCountField.
			this.remoteObjectField.TargetType = (TsMsrTargetType)target;
			this.remoteObjectField.AverageCount = ave;
			if (!this.remoteObjectField.MeasureStartDist((TsMsrMode)msrMode))
			{
				return false;
			}
			this.currentMsrModeField = msrMode;
			this.currentTargetField = target;
			return true;
		}

		public bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target)
		{
			return this.MeasureStart(msrMode, target, this.averageCountField);
		}

		public bool MeasureStartDist(TSControl.MsrMode msrMode, int ave)
		{
			return this.MeasureStart(msrMode, this.targetTypeField, ave);
		}

		public bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave)
		{
			return this.MeasureStart(msrMode, target, ave);
		}

		public bool MeasureStopDist()
		{
			return this.remoteObjectField.MeasureStopDist();
		}

		public bool MeasureResetDist()
		{
			return this.remoteObjectField.MeasureResetDist();
		}

		public bool SetAverageCount(int Count)
		{
			// The local count is updated before the remote call and kept even if the remote
			// returns false. Unlike the AverageCount setter, this raises no AverageCountChanged
			// event.
			this.averageCountField = Count;
			return this.remoteObjectField.SetAverageCount(Count);
		}

		public bool StakeoutStartDist(Coordinate instCoord, Distance instHeight, Coordinate targetCoord, Distance targetHeight)
		{
			return this.remoteObjectField.StakeoutStartDist(instCoord, instHeight, targetCoord, targetHeight);
		}

		public bool StakeoutStopDist()
		{
			return this.remoteObjectField.StakeoutStopDist();
		}

		public bool TurnTo(Angle targetHA, Angle targetVA)
		{
			// When TurnToStakeout is off, no rotation is requested and true is returned.
			if (!this.TurnToStakeout)
			{
				return true;
			}
			return this.remoteObjectField.TurnTo(targetHA, targetVA);
		}

		public double GetDistPPM()
		{
			double result = 0.0;
			// Computes a ppm term from the remote's current pressure P and temperature T by EDM
			// type, and other EDM types give 0. For NPL the formula is 275 -
			// 106·(P/1.33322387415)/(273 + T): with P 1013.25 and T 15, P converts to about 760,
			// 106·760 = 80560, divided by 288 gives 279.72, so the result is about -4.72.
			switch (this.remoteObjectField.InstInformation.EDM)
			{
				case TSControl.EDMType.NPL:
					result = (double)((Temperature)275.0 - (Temperature)(106.0 * PStoMHG((double)this.remoteObjectField.Pressure)) / ((Temperature)273.0 + this.remoteObjectField.Temperature));
					break;
				case TSControl.EDMType.Venus:
					// For Venus the formula is 278.23 - 0.29527·P/(1 + 0.0036608581·T): with P
					// 1013.25 and T 15, 299.18/1.05491 = 283.61, so the result is about -5.38.
					result = 278.23 - (double)((Pressure)0.29527 * this.remoteObjectField.Pressure) / (double)((Temperature)1.0 + (Temperature)0.0036608581051398447 * this.remoteObjectField.Temperature);
					break;
				default:
					result = 0.0;
					break;
			}
			return result;
		}

		private static double PStoMHG(double ps)
		{
			// Divides by 1.33322387415; for example, 1013.25 gives about 760.0.
			return ps / 1.33322387415;
		}

		public void SetTotalStationID(TSControl.TotalStationID id)
		{
			// The same ID does nothing. Otherwise any measurement is stopped and the current
			// remote disconnected, even when the new model shares its protocol; the port stays
			// assigned and no ConnectionChanged event is raised.
			if (this.totalStationIDField != id)
			{
				this.totalStationIDField = id;
				this.remoteObjectField.MeasureStopDist();
				this.remoteObjectField.Disconnect();
				// AngleUpdateEnabled is saved before a possible remote swap and restored on
				// whichever remote is current afterwards.
				bool angleUpdateEnabled = this.remoteObjectField.AngleUpdateEnabled;
				TSControl.TInstInformation info = ModelInfo.GetInfo(this.totalStationIDField);
				// A new remote is built only when the protocol differs; a model change within one
				// protocol just updates InstInformation.
				if (info.Protocol != this.remoteObjectField.InstInformation.Protocol)
				{
					// Handlers are detached from the old remote before it is replaced, so it no
					// longer drives this object's events.
					this.remoteObjectField.InvalidOperation -= this.remoteObjectField_InvalidOperation;
					this.remoteObjectField.AngleChanged -= this.remoteObjectField_AngleChanged;
					this.remoteObjectField.BatteryChanged -= this.remoteObjectField_BatteryChanged;
					this.remoteObjectField.MsrDistChanged -= this.remoteObjectField_MsrDistChanged;
					this.remoteObjectField.RemoteCommandReceived -= this.remoteObjectField_RemoteCommandReceived;
					switch (info.Protocol)
					{
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.BellerioDR:
							this.remoteObjectField = new TSRemoteBellerio();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Sokkia:
							this.remoteObjectField = new TSRemoteSokkia();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Topcon:
							this.remoteObjectField = new TSRemoteTopcon();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Topcon2:
							this.remoteObjectField = new TSRemoteTopcon2();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Leica:
							this.remoteObjectField = new TSRemoteLeica();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Leica2:
							this.remoteObjectField = new TSRemoteLeica2();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Pentax:
							this.remoteObjectField = new TSRemotePentax();
							break;
						case global::ObveDex.Mobile.Communications.TSControl.TSProtocolType.Pentax2:
							this.remoteObjectField = new TSRemotePentax2();
							break;
						// Protocols without a case fall back to the dummy remote.
						default:
							this.remoteObjectField = new TSRemoteDummy();
							break;
					}
					// Only the HA offset and AngleUpdateEnabled are carried to the new remote.
					// Values such as PrismConst, Temperature, Pressure, Station or the connection
					// options set on the old remote are not copied here.
					this.remoteObjectField.HAOffsetStation = this.HAOffsetStation;
					this.remoteObjectField.InvalidOperation += this.remoteObjectField_InvalidOperation;
					this.remoteObjectField.AngleChanged += this.remoteObjectField_AngleChanged;
					this.remoteObjectField.BatteryChanged += this.remoteObjectField_BatteryChanged;
					this.remoteObjectField.MsrDistChanged += this.remoteObjectField_MsrDistChanged;
					this.remoteObjectField.RemoteCommandReceived += this.remoteObjectField_RemoteCommandReceived;
				}
				this.remoteObjectField.InstInformation = info;
				this.remoteObjectField.AngleUpdateEnabled = angleUpdateEnabled;
			}
		}

		private void remoteObjectField_InvalidOperation(object sender, System.EventArgs e)
		{
			this.OnInvalidOperation();
		}

		private void remoteObjectField_AngleChanged(object sender, System.EventArgs e)
		{
			this.OnAngleChanged();
		}

		private void remoteObjectField_MsrDistChanged(object sender, MsrDistEventArgs e)
		{
			this.OnMsrDistChanged(e.EventType);
		}

		private void remoteObjectField_BatteryChanged(object sender, System.EventArgs e)
		{
			this.OnBatteryChanged();
		}

		private void remoteObjectField_RemoteCommandReceived(object sender, System.EventArgs e)
		{
			// The remote passes the received text as the sender, and it is passed on as the sender
			// of RemoteCommandReceived; a sender that is not a string makes this cast throw.
			string receivedData = (string)sender;
			this.OnRemoteCommandReceived(receivedData);
		}

		public void SetSerialNumber(string serialNumber)
		{
			this.remoteObjectField.SetSerialNumber(serialNumber);
		}

		public void SetModelName(string modelName)
		{
			this.remoteObjectField.SetModelName(modelName);
		}

		public void SetMeasureMode(TSControl.SelectableMsrModeBit measureMode)
		{
			this.remoteObjectField.SetMeasureMode(measureMode);
		}

		public void SetEDMTarget(TSControl.SelectableEDMTargetBit edmTarget)
		{
			this.remoteObjectField.SetEDMTarget(edmTarget);
		}

		public void SetJPGrade(TSControl.JPGradeType jpGrade)
		{
			this.remoteObjectField.SetJPGrade(jpGrade);
		}

		private void OnInvalidOperation()
		{
			// Each On method here raises its event only if there is a subscriber.
			if (this.InvalidOperation != null)
			{
				this.InvalidOperation(this, System.EventArgs.Empty);
			}
		}

		private void OnAngleChanged()
		{
			if (this.AngleChanged != null)
			{
				this.AngleChanged(this, System.EventArgs.Empty);
			}
		}

		private void OnMsrDistChanged(MsrDistEventType eventBit)
		{
			if (this.MsrDistChanged != null)
			{
				MsrDistEventArgs e = new MsrDistEventArgs(eventBit);
				this.MsrDistChanged(this, e);
			}
		}

		private void OnMsrConditionChanged(MsrConditionEventType eventBit)
		{
			if (this.MsrConditionChanged != null)
			{
				MsrConditionEventArgs e = new MsrConditionEventArgs(eventBit);
				this.MsrConditionChanged(this, e);
			}
		}

		private void OnCorrConditionChanged(CorrConditionEventType eventBit)
		{
			if (this.CorrConditionChanged != null)
			{
				CorrConditionEventArgs e = new CorrConditionEventArgs(eventBit);
				this.CorrConditionChanged(this, e);
			}
		}

		private void OnBatteryChanged()
		{
			if (this.BatteryChanged != null)
			{
				this.BatteryChanged(this, System.EventArgs.Empty);
			}
		}

		private void OnRemoteCommandReceived(string receivedData)
		{
			if (this.RemoteCommandReceived != null)
			{
				// Subscribers receive the received string as the sender, not this object.
				this.RemoteCommandReceived(receivedData, System.EventArgs.Empty);
			}
		}

		private void OnConnectionChanged(ConnectionEventType eventType)
		{
			if (this.ConnectionChanged != null)
			{
				ConnectionEventArgs e = new ConnectionEventArgs(eventType);
				this.ConnectionChanged(this, e);
			}
		}

		private void OnLumiguideChanged()
		{
			if (this.LumiguideChanged != null)
			{
				this.LumiguideChanged(this, System.EventArgs.Empty);
			}
		}

		private void OnReticleChanged()
		{
			if (this.ReticleChanged != null)
			{
				this.ReticleChanged(this, System.EventArgs.Empty);
			}
		}

		private void OnLaserPointerChanged()
		{
			if (this.LaserPointerChanged != null)
			{
				this.LaserPointerChanged(this, System.EventArgs.Empty);
			}
		}

		private void OnLaserPlummetChanged()
		{
			if (this.LaserPlummetChanged != null)
			{
				this.LaserPlummetChanged(this, System.EventArgs.Empty);
			}
		}
	}
}
