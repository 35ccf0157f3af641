/*
 * Controls a total-station sensor for the app: connecting and disconnecting, the horizontal-angle
 * offset, tilt and compensator, reticle brightness, track light, face-2 backlight, focus and servo
 * turns. Many public methods build a CommandItem from a sensor, an optional input and an InThread
 * worker, then run it with GetCommand or SetCommand, passing a fallback value that callers treat
 * as failure. The worker unwraps the input and calls a Main method, which checks the sensor with
 * CheckInstance and asks it for the needed interface. A few methods call their worker directly
 * instead. Static state is shared across calls: the connection error code, a software
 * horizontal-angle offset used when the sensor has no hardware adjustment, and the last requested
 * adjustment.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Display;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// For Brimeto TS
	/// </summary>
	public partial class ConstApiTS : BaseConstApi
	{
		private static ButtonListener m_Face2ButtonListener;
		internal static EventHandler<Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetChangedEventArgs> TargetChanged;

		#region Connect / disconnect

		/// <summary>
		/// Looks up connection settings for the sensor, starts the connection and returns the
		/// m_Error code that the completion handler leaves behind. If no settings come back, the
		/// result is ConnectError.Fail. Every caught exception also ends in Fail; only the
		/// ConnectionException branch shows the low-battery message as well.
		/// </summary>
		public static async Task<ConnectError> AutoConnect(ISensor sensor, TSControl.TInitializeOrionInfo orionInfo)
		{
			try
			{
				// Reset before connecting so that a code left by an earlier attempt does not leak
				// into this result.
				m_Error = ConnectError.None;
				_CommInfo = orionInfo;
				ConnectionSettings setting = await GetConnectionSettings(sensor, orionInfo);

				if (setting != null)
				{
					// BeginConnect is polled every 200 ms instead of awaited. m_Error is written
					// by OnConnectionCompleted, so it should only be read after that callback has
					// finished.
					var callbackDone = new TaskCompletionSource<bool>();
					var res = Sensor.BeginConnect(setting, ar =>
					{
						try
						{
							OnConnectionCompleted(ar);
						}
						finally
						{
							// Signalled in finally so that the await below completes even when the
							// handler throws; without it AutoConnect could wait forever.
							callbackDone.TrySetResult(true);
						}
					});
					// Each pass yields for 200 ms, so the calling context is free between checks
					// instead of blocking on the driver.
					while (!res.IsCompleted)
					{
						await Task.Delay(200);
					}
					await callbackDone.Task;

					return m_Error;
				}
			}
			catch (Brimeto.Ssi.DriverException)
			{
			}
			catch (Brimeto.Ssi.OperationCanceledException)
			{
			}
			catch (Brimeto.Ssi.OperationTimeoutException)
			{
			}
			catch (Brimeto.Ssi.Connection.AlreadyConnectedException)
			{
			}
			catch (Brimeto.Ssi.Connection.AuthorizationException)
			{
			}
			catch (Brimeto.Ssi.Connection.ConnectionException)
			{
				MesBox.ShowError(Resources.CommunicationsMessage_BattteryLowTS);
			}
			catch (System.Exception )
			{
			}

			return ConnectError.Fail;
		}

		/// <summary>
		/// Finishes the connection and turns the outcome into m_Error. Success gives None. A
		/// failure starts as Fail and is then narrowed by its message text: an exact match on the
		/// no-power message gives BatteryLow, and any message containing the timeout marker gives
		/// Timeout. The getlock message also gives Timeout and additionally shows the exception.
		/// All other messages stay Fail.
		/// </summary>
		private static void OnConnectionCompleted(IAsyncResult ar)
		{
			try
			{
				Sensor.EndConnect(ar);
				m_Error = ConnectError.None;
			}
			catch (Exception ex)
			{
                m_Error = ConnectError.Fail;

				if (ex != null && !String.IsNullOrEmpty(ex.Message))
				{
					// This is an exact string comparison, so only that precise wording maps to
					// BatteryLow; any other text falls through to the later checks or stays Fail.
					if (ex.Message == "Could not connect-EN_NO_POWER: Connection process stops, not enough power (2026)")
					{
						m_Error = ConnectError.BatteryLow;
					}
					else if (ex.Message.Contains("connect-EN_TIMEOUT"))
					{
						m_Error = ConnectError.Timeout;
					}
					else if (ex.Message.Contains("Could not connect-EN_GETLOCK_ERROR: Device getlock error (1006)"))
					{
						m_Error = ConnectError.Timeout;
						MesBox.ShowUnexpected(ex);
					}
				}
			}
		}

		/// <summary>
		/// Runs the worker directly on the calling thread rather than through GetCommand or
		/// SetCommand. The result is true only when the sensor was connected and a disconnect was
		/// issued, because the worker returns null in every other case.
		/// </summary>
		public static bool Disconnect(ISensor sensor)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, DisconnectInThread);
			var res = DisconnectInThread(item);

			return (res != null);
		}

		private static object DisconnectInThread(CommandItem data)
		{
			if ((data != null) && (data.Sensor != null) && (data.Sensor.ConnectionState == ConnectionState.Connected))
			{
				DisconnectMode mode = DisconnectMode.PreserveConnectionSettings;

				if (data.Sensor.IsSupported(mode))
				{
					data.Sensor.Disconnect(mode);
				}
				else
				{
					// PreserveConnectionSettings is not supported just do a normal disconnect
					data.Sensor.Disconnect();
				}

				return true;
			}

			return null;
		}

		#endregion

		#region GetLastScreenBeyondMeasure

		/// <summary>
		/// Converts a raw angle pair to the app's view. The horizontal angle gets the software
		/// offset added and is normalized; the vertical angle passes through unchanged. Both
		/// outputs are DataEmpty, and the result is false, when the input is empty.
		/// </summary>
		public static bool GetLastAngles(SphericalAngles input, out Angle dLastHA, out Angle dLastVA)
		{
			dLastHA = dLastVA = Angle.DataEmpty;

			if (!input.IsEmpty)
			{
				dLastHA = GetHorizontalAngle(input.HorizontalAngle);
				dLastVA = input.VerticalAngle;
				return true;
			}

			return false;
		}

		#endregion

		#region GetCurrentHAAdjust / SetCurrentHAAdjust

		/// <summary>
		/// Calls the worker directly. With hardware adjustment the offset is read from the
		/// instrument; otherwise the software offset m_AngleOffset is returned. The result is true
		/// unless the worker yields DataEmpty, which it does when the sensor fails CheckInstance.
		/// </summary>
		public static bool GetCurrentHAAdjust(ISensor sensor, out Angle angleOffset)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetCurrentHAAdjustInThread);
			angleOffset = (Angle)GetCurrentHAAdjustInThread(item);

			return (angleOffset != Angle.DataEmpty);
		}

		private static object GetCurrentHAAdjustInThread(CommandItem data)
		{
			if (CheckInstance(data.Sensor))
			{
				ISsiHorizontalAngleAdjustment ha = data.Sensor.GetInterface<ISsiHorizontalAngleAdjustment>();

				if (ha != null)
				{
					return (Angle)ha.GetHorizontalAngleOffset();
				}
				else
				{
					return m_AngleOffset;
				}
			}
			
			return Angle.DataEmpty;
		}

		/// <summary>
		/// Splits the adjustment between the instrument and software. If the sensor exposes
		/// ISsiHorizontalAngleAdjustment, the offset is written to it and the software offset stays
		/// 0. Otherwise the worker stores it in m_AngleOffset, so that GetHorizontalAngle adds it.
		/// The normalized request is recorded in m_AngleCurrentHAAdjust before the command runs,
		/// whatever the outcome. The command waits up to 5000, with false as fallback.
		/// </summary>
		public static bool SetCurrentHAAdjust(ISensor sensor, Angle angleOffset)
		{
			// Cleared first, so that an offset stored by an earlier software-path call is not kept
			// once the instrument takes the offset.
			m_AngleOffset = 0.0f;
			m_AngleCurrentHAAdjust = angleOffset.Normalization();

			CommandItem item = new CommandItem();
			item.GetFunction(sensor, angleOffset, SetCurrentHAAdjustInThread);

			return item.GetCommand<bool>(CommandItem.Attribute.Normal, CommandItem.ID.None, 5000, false);
		}

		private static object SetCurrentHAAdjustInThread(CommandItem data)
		{
			Angle adjustAngle = data.GetInput<Angle>(Angle.DataEmpty);

			// An input without a value makes the worker return false without touching the sensor
			// or the software offset.
			if (CheckInstance(data.Sensor) && adjustAngle.HasValue)
			{
				ISsiHorizontalAngleAdjustment ha = data.Sensor.GetInterface<ISsiHorizontalAngleAdjustment>();

				if (ha != null)
				{
					try
					{
						ha.SetHorizontalAngleOffset(adjustAngle);
						return true;
					}
					catch (System.Exception ex)
					{
						MesBox.ShowUnexpected(ex);
						return false;
					}
				}
				else
				{
					m_AngleOffset = adjustAngle;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Takes the angle and distance observations from the container. The horizontal angle
		/// includes the software offset, and the slope distance is scaled by the ppm correction.
		/// Example: ppm 20 and a slope distance of 1000 give 1000 + 20 × 0.000001 × 1000 = 1000.02.
		/// Returns true only when the horizontal angle, vertical angle and distance all have
		/// values, so an angle-only container yields false.
		/// </summary>
		public static bool GetLastMeasure(IObservationContainer observations, int ppm, out Angle ha, out Angle va, out Distance sd)
		{
			ha = va = Angle.DataEmpty;
			sd = Distance.DataEmpty;

			if (observations != null)
			{
				if (observations.HasObservation<IAngleObservation>())
				{
					var observation = observations.GetObservation<IAngleObservation>();

					if (observation != null)
					{
						ha = GetHorizontalAngle(observation.Angles.HorizontalAngle);
						va = observation.Angles.VerticalAngle;
					}
				}

				if (observations.HasObservation<IDistanceObservation>())
				{
					var observation = observations.GetObservation<IDistanceObservation>();

					if (observation != null)
					{
						sd = observation.SlopeDistance;
						sd = observation.SlopeDistance + ppm * 0.000001 * observation.SlopeDistance;
					}
				}

				if (!ha.HasValue || !va.HasValue || !sd.HasValue)
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds the software offset and normalizes the sum. After SetCurrentHAAdjust on a sensor
		/// with hardware adjustment, m_AngleOffset is 0, so the input is only normalized.
		/// </summary>
		public static Angle GetHorizontalAngle(Angle input)
		{
			return Angle.Normalization(input + m_AngleOffset);
		}

		/// <summary>
		/// True only when the container holds a distance observation whose slope distance has a
		/// value. A null container or a null observation gives false.
		/// </summary>
		public static bool IsExsitSlopeDistance(IObservationContainer observations)
		{
			if (observations != null && observations.HasObservation<IDistanceObservation>())
			{
				var observation = observations.GetObservation<IDistanceObservation>();

				if (observation != null)
				{
					return ((Distance)observation.SlopeDistance).HasValue;
				}
			}

			return false;
		}

		/// <summary>
		/// The software offset that GetHorizontalAngle applies. Here it gets a value other than 0
		/// only on the software path of SetCurrentHAAdjust.
		/// </summary>
		public static Angle AngleOffset
		{
			get { return m_AngleOffset; }
		}

	

		/// <summary>
		/// The last adjustment passed to SetCurrentHAAdjust, normalized. It is recorded even when
		/// the command then failed.
		/// </summary>
		public static Angle AngleCurrentHAAdjust
		{
			get { return m_AngleCurrentHAAdjust; }
		}

		#endregion

		#region GetTilt / SetTilt

		/// <summary>
		/// Reads the tilt through the command, with null as fallback, and returns a new LevelTilt
		/// that keeps the sensor's state but has its axes converted by GetCurrentTiltData.
		/// </summary>
		public static Brimeto.Ssi.Interfaces.Tilt.LevelTilt GetLastTilt(ISensor sensor)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetLastTiltInThread);

			return item.GetCommand<Brimeto.Ssi.Interfaces.Tilt.LevelTilt>(null);
		}

		private static object GetLastTiltInThread(CommandItem data)
		{
			if (data != null)
			{
				return GetLastTiltMain(data.Sensor);
			}
			return null;
		}

		private static Brimeto.Ssi.Interfaces.Tilt.LevelTilt GetLastTiltMain(ISensor sensor)
		{
			if (CheckInstance(sensor))
			{
				Brimeto.Ssi.Interfaces.Tilt.ISsiTilt tilt = sensor.GetInterface<Brimeto.Ssi.Interfaces.Tilt.ISsiTilt>();

				if (tilt != null)
				{
					var result = tilt.GetTilt();

					if (result != null)
					{
						Angle newX = Angle.DataEmpty;
						Angle newY = Angle.DataEmpty;

						GetCurrentTiltData(result, ref newX, ref newY);
						return new Brimeto.Ssi.Interfaces.Tilt.LevelTilt(result.State, newX, newY);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps raw tilt to the app's axes. Trunnion becomes X unchanged, sighting becomes Y with
		/// its sign flipped, and a NaN axis becomes DataEmpty. Example: trunnion 0.002 and sighting
		/// 0.001 give X 0.002 and Y -0.001. A null tilt gives false, with both outputs DataEmpty.
		/// </summary>
		public static bool GetCurrentTiltData(Brimeto.Ssi.Interfaces.Tilt.LevelTilt tilt, ref Angle newX, ref Angle newY)
		{
			newX = Angle.DataEmpty;
			newY = Angle.DataEmpty;

			if (tilt != null)
			{
				newX = System.Double.IsNaN(tilt.Trunnion) ? Angle.DataEmpty : tilt.Trunnion;
				newY = System.Double.IsNaN(tilt.Sighting) ? Angle.DataEmpty : -tilt.Sighting;

				return true;
			}

			return false;
		}

		public static bool SetCompensatorState(ISensor sensor, bool enabled)
		{
			CommandItem item = new CommandItem();
			item.SetFunction<bool>(sensor, enabled, SetCompensatorStateInThread);

			return item.SetCommand();
		}

		private static bool SetCompensatorStateInThread(CommandItem data)
		{
			if (data != null)
			{
				bool inputData = data.GetInput(false);
				return SetCompensatorStateMain(data.Sensor, inputData);
			}
			return false;
		}

		/// <summary>
		/// When RemoteTotalStationID is TRRISERIES_ETC, this reports success without sending
		/// anything to the compensator. A sensor without the compensator interface, or any
		/// exception, gives false.
		/// </summary>
		private static bool SetCompensatorStateMain(ISensor sensor, bool enabled)
		{
			if (CheckInstance(sensor))
			{
				try
				{
					Brimeto.Ssi.Interfaces.Tilt.ISsiTiltCompensator tilt = sensor.GetInterface<Brimeto.Ssi.Interfaces.Tilt.ISsiTiltCompensator>();

					if (tilt != null)
					{
						if (TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
						{
							return true;
						}

						if (enabled)
						{
							tilt.EnableCompensator();
						}
						else
						{
							tilt.DisableCompensator();
						}
						return true;
					}
				}
				catch (System.Exception)
				{

				}
			}

			return false;
		}

		/// <summary>
		/// The fallback is false, so a failed read and a disabled compensator return the same value
		/// to the caller.
		/// </summary>
		public static bool GetIsCompensatorEnabled(ISensor sensor)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetIsCompensatorEnabledInThread);

			return item.GetCommand<bool>(false);
		}

		private static object GetIsCompensatorEnabledInThread(CommandItem data)
		{
			if (data != null)
			{
				Brimeto.Ssi.Interfaces.Tilt.ISsiTiltCompensator tilt = data.Sensor.GetInterface<Brimeto.Ssi.Interfaces.Tilt.ISsiTiltCompensator>();

				if (tilt != null)
				{
					return tilt.IsCompensatorEnabled;
				}
			}
			return null;
		}

		#endregion

		#region SetStreamingTiltValues
		/// <summary>
		/// True only when the sensor passes CheckInstance, exposes the tilt interface, and its
		/// streaming state is Started.
		/// </summary>
		public static bool IsTiltStreaming(ISensor sensor)
		{
			if (CheckInstance(sensor))
			{
				var tilt = sensor.GetInterface<Brimeto.Ssi.Interfaces.Tilt.ISsiTilt>();

				if (tilt != null)
				{
					return (tilt.StreamingState == StreamingState.Started);
				}
			}

			return false;
		}

		/// <summary>
		/// Stops streaming only if it was running, and returns that earlier state. Passing the
		/// result to TiltStartStreaming restores the previous state, since that method restarts
		/// streaming only when given true.
		/// </summary>
		public static bool TiltStopStreaming(ISensor sensor)
		{
			bool flag = IsTiltStreaming(sensor);
			if (flag)
			{
				SetStreamingTiltValuesMain(sensor, false);
			}
			return flag;
		}

		public static void TiltStartStreaming(ISensor sensor, bool flag)
		{
			if (flag)
			{
				SetStreamingTiltValuesMain(sensor, flag);
			}
		}
		#endregion

		#region GetReticleIlluminationPercentage / SetReticleIlluminationPercentage

		/// <summary>
		/// -1 serves both as the command fallback and as the value the worker returns when the
		/// sensor fails its check or has no reticle, so any such failure makes the result false.
		/// The command runs under ID.Reticle.
		/// </summary>
		public static bool GetReticleIlluminationPercentage(ISensor sensor, ref int level)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetReticleIlluminationPercentageInThread);

			level = item.GetCommand<int>(CommandItem.Attribute.Normal, CommandItem.ID.Reticle, -1);

			return (level != -1);
		}

		private static object GetReticleIlluminationPercentageInThread(CommandItem data)
		{
			if (data != null)
			{
				return GetReticleIlluminationPercentageMain(data.Sensor);
			}
			return null;
		}

		private static int GetReticleIlluminationPercentageMain(ISensor sensor)
		{
			if (CheckInstance(sensor))
			{
				ISsiReticle reticle = sensor.GetInterface<ISsiReticle>();

				if (reticle != null)
				{
					return reticle.GetReticleBrightness();
				}
			}
			return -1;
		}

		public static bool SetReticleIlluminationPercentage(ISensor sensor, int level)
		{
			CommandItem item = new CommandItem();
			item.SetFunction<int>(sensor, level, SetReticleIlluminationPercentageInThread);

			return item.SetCommand();
		}

		private static bool SetReticleIlluminationPercentageInThread(CommandItem data)
		{
			if (data != null)
			{
				int inputData = data.GetInput(-1);
				return SetReticleIlluminationPercentageMain(data.Sensor, inputData);
			}
			return false;
		}

		private static bool SetReticleIlluminationPercentageMain(ISensor sensor, int level)
		{
			if (CheckInstance(sensor))
			{
				ISsiReticle reticle = sensor.GetInterface<ISsiReticle>();

				if (reticle != null)
				{
					// Check limits
					if ((0 > level) || (100 < level))
					{
						level = 0;
					}

					reticle.SetReticleBrightness(level);
					return true;
				}
			}

			return false;
		}

		private static bool BeginSetReticleBrightnessInThread(CommandItem data)
		{
			if (data != null && CheckInstance(data.Sensor))
			{
				ISsiReticle reticle = GetReticleInterface(data.Sensor);
				int level = data.GetInput<int>(-1);
				if ((reticle != null) && (0 <= level && level <= 100))
				{
					reticle.BeginSetReticleBrightness(level, BeginSetReticleBrightnessCompleted);
					return true;
				}
			}

			return false;
		}

		private static void BeginSetReticleBrightnessCompleted(IAsyncResult ar)
		{
			CommandItem item = new CommandItem();

			item.SetFunction<IAsyncResult>(Sensor, ar, EndSetReticleBrightnessInThread);
			item.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Reticle);
		}

		private static bool EndSetReticleBrightnessInThread(CommandItem data)
		{
			if (data != null)
			{
				IAsyncResult ar = data.GetInput<IAsyncResult>(null);
				return EndSetReticleBrightnessMain(data.Sensor, ar);
			}
			return false;
		}

		private static bool EndSetReticleBrightnessMain(ISensor sensor, IAsyncResult ar)
		{
			if (CheckInstance(sensor) && ar != null)
			{
				try
				{
					ISsiReticle reticle = GetReticleInterface(sensor);

					if (reticle != null)
					{
						reticle.EndSetReticleBrightness(ar);
						return true;
					}
				}
				catch (Brimeto.Ssi.OperationCanceledException)
				{
				}
				catch (Brimeto.Ssi.OperationTimeoutException)
				{
				}
				catch (Brimeto.Ssi.Interfaces.TotalStation.Targets.NoTargetException)
				{
				}
			}
			return false;
		}

		private static ISsiReticle GetReticleInterface(ISensor sensor)
		{
			if (sensor != null)
			{
				return sensor.GetInterface<ISsiReticle>();
			}
			return null;
		}

		#endregion

		#region GetTracklightMode / SetTracklightMode

		/// <summary>
		/// (TrackLightState)(-1) marks failure. It is both the fallback after 5000 and the worker's
		/// value when the sensor fails its check or lacks a track light.
		/// </summary>
		public static TrackLightState GetTracklightMode(ISensor sensor)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetTracklightModeInThread);

			return item.GetCommand<TrackLightState>(CommandItem.Attribute.Normal, CommandItem.ID.None, 5000, (TrackLightState)(-1));
		}

		private static object GetTracklightModeInThread(CommandItem data)
		{
			if (data != null)
			{
				return GetTracklightModeMain(data.Sensor);
			}
			return null;
		}

		private static TrackLightState GetTracklightModeMain(ISensor sensor)
		{
			if (CheckInstance(sensor))
			{
				ISsiTrackLight tracklight = sensor.GetInterface<ISsiTrackLight>();

				if (tracklight != null)
				{
					return tracklight.GetTrackLightState();
				}
			}

			return (TrackLightState)(-1);
		}

		/// <summary>
		/// Waits up to 5000 for the change. The result is false when the sensor fails CheckInstance
		/// or has no track light interface.
		/// </summary>
		public static bool SetTracklightMode(ISensor sensor, TrackLightState input)
		{
			CommandItem item = new CommandItem();
			item.SetFunction<TrackLightState>(sensor, input, SetTracklightModeInThread);

			return item.SetCommand(5000);
		}

		private static bool SetTracklightModeInThread(CommandItem data)
		{
			if (data != null)
			{
				TrackLightState inputData = data.GetInput((TrackLightState)(-1));
				return SetTracklightModeMain(data.Sensor, inputData);
			}
			return false;
		}

		private static bool SetTracklightModeMain(ISensor sensor, TrackLightState input)
		{
			if (CheckInstance(sensor))
			{
				ISsiTrackLight tracklight = sensor.GetInterface<ISsiTrackLight>();

				if (tracklight != null)
				{
					tracklight.SetTrackLightState(input);
					return true;
				}
			}

			return false;
		}

		#endregion

		#region GetFace2Backlight / SetFace2Backlight

		/// <summary>
		/// Reads the illumination flag of ISsiDisplayBeta. false is also the fallback, so a failed
		/// read looks like a dark backlight.
		/// </summary>
		public static bool GetFace2Backlight(ISensor sensor)
		{
			CommandItem item = new CommandItem();
			item.GetFunction(sensor, GetFace2BacklightInThread);

			return item.GetCommand<bool>(false);
		}

		private static object GetFace2BacklightInThread(CommandItem data)
		{
			if (data != null)
			{
				return GetFace2BacklightMain(data.Sensor);
			}
			return null;
		}

		private static bool GetFace2BacklightMain(ISensor sensor)
		{
			if (CheckInstance(sensor))
			{
				ISsiDisplayBeta display = sensor.GetInterface<ISsiDisplayBeta>();
				if (display != null)
				{
					return display.GetIllumination();
				}
			}

			return false;
		}

		public static bool SetFace2Backlight(ISensor sensor, bool mode)
		{
			CommandItem item = new CommandItem();
			item.SetFunction<bool>(sensor, mode, SetFace2BacklightInThread);

			return item.SetCommand();
		}

		private static bool SetFace2BacklightInThread(CommandItem data)
		{
			if (data != null)
			{
				bool inputData = data.GetInput(false);
				return SetFace2BacklightMain(data.Sensor, inputData);
			}
			return false;
		}

		private static bool SetFace2BacklightMain(ISensor sensor, bool mode)
		{
			if (CheckInstance(sensor))
			{
				ISsiDisplayBeta display = sensor.GetInterface<ISsiDisplayBeta>();
				if (display != null)
				{
					display.SetIllumination(mode);
					return true;
				}
			}

			return false;
		}

		#endregion

		#region FocusNear / FocusFar / SetServoFocus

		public static bool SetServoFocus(ISensor sensor, Distance distance)
		{
			CommandItem item = new CommandItem();
			item.SetFunction<Distance>(sensor, distance, SetServoFocusInThread);

			return item.SetCommand(5000);
		}

		private static bool SetServoFocusInThread(CommandItem data)
		{
			if (data != null)
			{
				Distance inputData = data.GetInput(Distance.DataEmpty);
				return SetServoFocusMain(data.Sensor, inputData);
			}
			return false;
		}

		/// <summary>
		/// Requires a distance that has a value. A servo focus interface takes the distance
		/// directly; otherwise the distance goes to the camera's focus feature when one is found.
		/// Any exception is shown to the user and gives false.
		/// </summary>
		private static bool SetServoFocusMain(ISensor sensor, Distance distance)
		{
			try
			{
				if (CheckInstance(sensor) && distance.HasValue)
				{
					ISsiServoFocus servoFocus = sensor.GetInterface<ISsiServoFocus>();

					if (servoFocus != null)
					{
						servoFocus.SetFocusDistance(distance);
						return true;
					}
					ICameraFeatureFocus cameraFocus = GetCameraFeatureFocus();

					if (cameraFocus != null)
					{
						cameraFocus.FocusToDistance(distance);
					}
					return true;
				}
			}
			catch (System.Exception ex)
			{
				MesBox.ShowUnexpected(ex);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Looks up the focus feature of the spatial-image camera on the shared Sensor property.
		/// Returns null when the sensor, the vision interface or the camera is missing.
		/// </summary>
		private static ICameraFeatureFocus GetCameraFeatureFocus()
		{
			ISsiVision vision = Sensor?.GetInterface<ISsiVision>();

			if (vision != null)
			{
				ICamera camera = vision.GetCamera(CameraInformation.SpatialImage);

				if (camera != null)
				{
					return camera.GetFeature<ICameraFeatureFocus>(CameraFeatureType.Focus);
				}
			}

			return null;
		}
		#endregion

		#region SetPosition
		/// <summary>
		/// Waiting calls take the TurnTo path, which runs the turn as a command and reports its
		/// result. Non-waiting calls hand the angles, speed flag and callBack to BeginTurnMain.
		/// </summary>
		public static bool SetPosition(ISensor sensor, Angle horizontalAngle, Angle verticalAngle, bool bWaitForFinish, bool bTurnSlow, System.Action callBack)
		{
			if (bWaitForFinish)
			{
				return TurnTo(sensor, horizontalAngle, verticalAngle, bTurnSlow);
			}
			else
			{
				return BeginTurnMain(sensor, horizontalAngle, verticalAngle, bTurnSlow, callBack);
			}
		}

		/// <summary>
		/// A slow turn passes 0.2 as the extra turn attribute; a normal turn passes DataEmpty. The
		/// result is false when the sensor check, the servo lookup or the creation of the settings
		/// fails.
		/// </summary>
		private static bool TurnTo(ISensor sensor, Angle horizontalAngle, Angle verticalAngle, bool bTurnSlow)
		{
			if (CheckInstance(sensor))
			{
				ISsiServo servo = GetServoInterface(sensor);

				if (servo != null)
				{
					Angle attribute = bTurnSlow ? 0.2f : Angle.DataEmpty;
					TurnToSettings param = CreateTurnToSettings(servo, horizontalAngle, verticalAngle, attribute);

					if (param != null)
					{
						return TurnToMain(sensor, param, bTurnSlow);
					}
				}
			}
			return false;
		}

		private static bool TurnToMain(ISensor sensor, TurnToSettings param, bool bTurnSlow)
		{			
			CommandItem item = new CommandItem();
			// Waits up to 10000 for the turn command to finish.
			item.SetFunction(sensor, param, TurnToInThread);
			// The result of the command is returned to the caller.
			return item.SetCommand(10000);
		}

		/// <summary>
		/// Issues the same turn at most twice. After each TurnTo, it reads the last measured angles
		/// from SensorDataTS and returns true as soon as CheckRotatedAngle accepts them against the
		/// requested angles. Two rejected attempts, or a cancel, a timeout or another SsiException
		/// from the servo, give false.
		/// </summary>
		private static bool TurnToInThread(CommandItem data)
		{
			if (CheckInstance(data.Sensor))
			{
				TurnToSettings param = data.GetInput<TurnToSettings>(null);
				ITurnToParameterAngle angle = (ITurnToParameterAngle)param.Parameter;
				ISsiServo servo = GetServoInterface(data.Sensor);

				if (servo != null && param != null && angle != null)
				{
					try
					{
						for (int i = 0; i < 2; i++)
						{
							servo.TurnTo(param);

							SphericalAngles anglelast = SensorDataTS.GetInstance().m_AngleLast;

							if (CheckRotatedAngle(angle, anglelast))
							{
								return true;
							}
						}
					}
					catch (Brimeto.Ssi.OperationCanceledException)
					{

					}
					catch (Brimeto.Ssi.OperationTimeoutException)
					{
					}
					catch (Brimeto.Ssi.SsiException)
					{
					}
				}
			}
			return false;
		}
		#endregion
	}
}
