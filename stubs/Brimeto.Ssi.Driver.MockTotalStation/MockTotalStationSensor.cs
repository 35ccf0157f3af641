// Stand-in for the SSI mock total-station driver: the simulated instrument's sensor. It connects over
// any of the links the application offers without reaching hardware, and keeps the telescope's
// direction, face, target and battery that its interfaces read and change.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Connection;
using Brimeto.Ssi.Driver.Links;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    internal class MockTotalStationSensor : SensorBase
    {
        private static readonly ConnectionType[] Links =
            { ConnectionType.Direct, ConnectionType.TCP, ConnectionType.Serial, ConnectionType.Bluetooth, ConnectionType.Radio, ConnectionType.RadioBT };

        private readonly object _sync = new object();
        private readonly List<ISsiInterface> _interfaces = new List<ISsiInterface>();
        private readonly Logger _logger = new Logger("MockTotalStation");
        private DateTime _connectedAt;

        protected override Logger Logger => _logger;

        /// <summary>The telescope's direction as face-1 readings (radians).</summary>
        internal double HorizontalAngle { get; private set; }
        internal double VerticalAngle { get; private set; } = Math.PI / 2.0;
        internal InstrumentFace Face { get; private set; } = InstrumentFace.Face1;
        internal ITarget Target { get; set; }

        /// <summary>The offset (radians) the horizontal circle's readings are set to add to the face-1 direction.</summary>
        internal double HorizontalAngleOffset { get; set; }

        /// <summary>The battery runs down by one percent every six minutes of connection.</summary>
        internal int BatteryLevel => Math.Max(5, 95 - (int)((DateTime.UtcNow - _connectedAt).TotalMinutes / 6.0));

        internal bool IsLicensed => TestUserRights();

        /// <summary>The direction as the circles read it on the current face.</summary>
        internal SphericalAngles Readings
        {
            get
            {
                lock (_sync)
                {
                    double horizontal = HorizontalAngle + HorizontalAngleOffset;
                    return Face == InstrumentFace.Face1
                        ? new SphericalAngles(MockSite.Normalize(horizontal), VerticalAngle)
                        : new SphericalAngles(MockSite.Normalize(horizontal + Math.PI), 2.0 * Math.PI - VerticalAngle);
                }
            }
        }

        /// <summary>Points the telescope at circle readings; a vertical reading past the zenith's half turn means face 2.</summary>
        internal void Point(double horizontalReading, double verticalReading)
        {
            lock (_sync)
            {
                horizontalReading -= HorizontalAngleOffset;
                verticalReading = MockSite.Normalize(verticalReading);
                if (verticalReading > Math.PI)
                {
                    Face = InstrumentFace.Face2;
                    HorizontalAngle = MockSite.Normalize(horizontalReading - Math.PI);
                    VerticalAngle = 2.0 * Math.PI - verticalReading;
                }
                else
                {
                    Face = InstrumentFace.Face1;
                    HorizontalAngle = MockSite.Normalize(horizontalReading);
                    VerticalAngle = verticalReading;
                }
            }
        }

        /// <summary>Points the telescope at a face-1 direction, staying on the current face.</summary>
        internal void Aim(SphericalAngles face1Direction)
        {
            lock (_sync)
            {
                HorizontalAngle = face1Direction.HorizontalAngle;
                VerticalAngle = face1Direction.VerticalAngle;
            }
        }

        internal void ChangeFace()
        {
            lock (_sync)
            {
                Face = Face == InstrumentFace.Face1 ? InstrumentFace.Face2 : InstrumentFace.Face1;
            }
        }

        internal void CheckConnected()
        {
            if (ConnectionState != ConnectionState.Connected)
            {
                throw new NotConnectedException("The mock total station is not connected.");
            }
        }

        public override T GetInterface<T>()
        {
            lock (_sync)
            {
                return _interfaces.OfType<T>().FirstOrDefault();
            }
        }

        public override IEnumerable<InterfaceType> ListSupportedInterfaceTypes()
        {
            lock (_sync)
            {
                return _interfaces.Select(i => i.InterfaceType).ToList();
            }
        }

        public override IEnumerable<ConnectionType> ListSupportedConnectionTypes() => Links;

        public override IEnumerable<ConnectionParameterType> ListSupportedConnectionParameterTypes(ConnectionType connectionType)
            => SensorLinks.ParameterTypes(connectionType);

        public override IEnumerable<DisconnectMode> ListSupportedDisconnectModes() => new[] { DisconnectMode.Normal };

        public override IConnectionParameter CreateConnectionParameter(ConnectionParameterType parameterType)
            => SensorLinks.CreateParameter(parameterType, "mock total station");

        /// <summary>Connects without hardware: any offered link will do, as there is nothing at its end to reach.</summary>
        public override void Connect(ConnectionSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            if (ConnectionState == ConnectionState.Connected)
            {
                throw new AlreadyConnectedException("The mock total station is already connected.");
            }
            if (!IsSupported(settings.ConnectionType))
            {
                throw new ConnectionException($"Could not connect: the mock total station has no {settings.ConnectionType} link.", 1);
            }
            ConnectionState = ConnectionState.Connecting;
            lock (_sync)
            {
                _connectedAt = DateTime.UtcNow;
                Target = new MockPrismTarget();
                HorizontalAngleOffset = 0.0;
                _interfaces.Clear();
                _interfaces.Add(new MockSensorProperties(this));
                _interfaces.Add(new MockPpmCorrectionParameter());
                _interfaces.Add(new MockTargets(this));
                _interfaces.Add(new MockMeasurement(this));
                _interfaces.Add(new MockTracking(this));
                _interfaces.Add(new MockIdleAngles(this));
                _interfaces.Add(new MockIdleData(this));
                _interfaces.Add(new MockHorizontalAngleAdjustment(this));
                _interfaces.Add(new MockServo(this));
                _interfaces.Add(new MockJoystick(this));
                _interfaces.Add(new MockFace(this));
                _interfaces.Add(new MockSearch(this));
                _interfaces.Add(new MockTilt());
                _interfaces.Add(new MockTiltCompensator());
                _interfaces.Add(new MockPower(this));
                _interfaces.Add(new MockScanner(this));
                _interfaces.Add(new MockVision(this));
            }
            ConnectionSettings = settings;
            InfoLog(Logger.GetMethodName(), "Connected over {0}.", settings.ConnectionType);
            ConnectionState = ConnectionState.Connected;
        }

        public override void CancelConnect()
        {
        }

        public override void Disconnect()
        {
            Disconnect(DisconnectMode.Normal);
        }

        public override void Disconnect(DisconnectMode mode)
        {
            if (ConnectionState != ConnectionState.Connected)
            {
                return;
            }
            ConnectionState = ConnectionState.Disconnecting;
            lock (_sync)
            {
                foreach (var streaming in _interfaces.OfType<IDisposable>())
                {
                    streaming.Dispose();
                }
                _interfaces.Clear();
            }
            ConnectionSettings = null;
            ConnectionState = ConnectionState.Disconnected;
        }

        protected override void Dispose(bool disposing)
        {
            Disconnect();
        }
    }
}
