// Stand-in for the sensors of the SSI instrument drivers that reach real hardware (Focus 30, S-Series,
// SX-Series, BIMRobotic): there is no such instrument here, so a sensor takes its connection settings
// and fails to connect as the SDK reports a link that gets no answer. Linked into each of those
// driver stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Connection;
using Brimeto.Ssi.Driver.Links;

namespace Brimeto.Ssi.Driver.Unreachable
{
    internal class UnreachableSensor : SensorBase
    {
        private static readonly ConnectionType[] Links =
            { ConnectionType.Serial, ConnectionType.Bluetooth, ConnectionType.Radio, ConnectionType.RadioBT, ConnectionType.TCP };

        /// <summary>How long a link waits for an answer before it gives up.</summary>
        private const int AnswerTimeoutMilliseconds = 1000;

        private readonly string _instrument;
        private readonly Logger _logger;
        private volatile bool _cancel;

        public UnreachableSensor(string instrument)
        {
            _instrument = instrument;
            _logger = new Logger(instrument);
        }

        protected override Logger Logger => _logger;

        public override T GetInterface<T>() => default;

        public override IEnumerable<InterfaceType> ListSupportedInterfaceTypes() => Enumerable.Empty<InterfaceType>();

        public override IEnumerable<ConnectionType> ListSupportedConnectionTypes() => Links;

        public override IEnumerable<ConnectionParameterType> ListSupportedConnectionParameterTypes(ConnectionType connectionType)
            => SensorLinks.ParameterTypes(connectionType);

        public override IEnumerable<DisconnectMode> ListSupportedDisconnectModes() => new[] { DisconnectMode.Normal };

        public override IConnectionParameter CreateConnectionParameter(ConnectionParameterType parameterType)
            => SensorLinks.CreateParameter(parameterType, _instrument + " driver");

        /// <summary>Takes the settings, waits for an answer on the link they name, and reports that none came.</summary>
        public override void Connect(ConnectionSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            if (ConnectionState == ConnectionState.Connected)
            {
                throw new AlreadyConnectedException($"The {_instrument} is already connected.");
            }
            if (!IsSupported(settings.ConnectionType))
            {
                throw new ConnectionException($"Could not connect: the {_instrument} driver has no {settings.ConnectionType} link.", 1);
            }
            _cancel = false;
            ConnectionState = ConnectionState.Connecting;
            for (int waited = 0; waited < AnswerTimeoutMilliseconds && !_cancel; waited += 50)
            {
                System.Threading.Thread.Sleep(50);
            }
            ConnectionState = ConnectionState.Disconnected;
            if (_cancel)
            {
                throw new OperationCanceledException("The connection was cancelled.");
            }
            LogAndThrowException(Logger.GetMethodName(), new ConnectionException(
                $"Could not connect-EN_TIMEOUT: no {_instrument} answered over {settings.ConnectionType} ({Describe(settings)})", 2));
        }

        public override void CancelConnect()
        {
            _cancel = true;
        }

        public override void Disconnect()
        {
        }

        public override void Disconnect(DisconnectMode mode)
        {
        }

        private static string Describe(ConnectionSettings settings)
        {
            var ip = settings.GetParameter<IConnectionParameterIPSettings>();
            if (ip != null)
            {
                return ip.Host + ":" + ip.Port;
            }
            var serial = settings.GetParameter<IConnectionParameterSerialSettings>();
            if (serial != null)
            {
                return "COM" + serial.Port;
            }
            var bluetooth = settings.GetParameter<IConnectionParameterBluetoothSocketSettings>()?.BluetoothParameter as IBluetoothParameterComPort;
            return bluetooth != null ? "COM" + bluetooth.Port : "no port";
        }
    }
}
