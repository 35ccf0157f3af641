// Stand-in for the Brimeto SSI SDK: the base of a sensor written against the SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi.DriverCommon
{
    public abstract partial class SensorBase : ISensor
    {
        private ConnectionState _connectionState;

        public event EventHandler<SensorErrorEventArgs> ErrorOccurred;
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>The driver that created this sensor (set by DriverBase.CreateSensor).</summary>
        internal DriverBase Driver { get; set; }

        /// <summary>The connection state; a change is announced through ConnectionStateChanged.</summary>
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            protected set
            {
                if (_connectionState != value)
                {
                    _connectionState = value;
                    ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(value));
                }
            }
        }

        protected abstract Logger Logger { get; }

        public abstract T GetInterface<T>() where T : ISsiInterface;
        public abstract IEnumerable<InterfaceType> ListSupportedInterfaceTypes();
        public abstract IEnumerable<ConnectionType> ListSupportedConnectionTypes();
        public abstract IEnumerable<ConnectionParameterType> ListSupportedConnectionParameterTypes(ConnectionType connectionType);
        public abstract IEnumerable<DisconnectMode> ListSupportedDisconnectModes();
        public abstract IConnectionParameter CreateConnectionParameter(ConnectionParameterType parameterType);
        public abstract void Connect(ConnectionSettings settings);
        public abstract void CancelConnect();
        public abstract void Disconnect();
        public abstract void Disconnect(DisconnectMode mode);

        public bool IsSupported(ConnectionType connectionType) => ListSupportedConnectionTypes().Contains(connectionType);

        public bool IsSupported(DisconnectMode disconnectMode) => ListSupportedDisconnectModes().Contains(disconnectMode);

        public IAsyncResult BeginConnect(ConnectionSettings settings, AsyncCallback callback)
        {
            return AsyncHelper.BeginMethod(() => Connect(settings), callback, null);
        }

        /// <summary>Waits for a BeginConnect and throws what Connect threw.</summary>
        public void EndConnect(IAsyncResult asyncResult)
        {
            AsyncHelper.EndMethod(asyncResult);
        }

        /// <summary>True when the host's licence covers this sensor's driver.</summary>
        protected bool TestUserRights()
        {
            return Driver?.ApplicationLicense != null && Driver.ApplicationLicense.IsLicensed(Driver.LicenseName);
        }

        public void LogAndThrowException(string tag, Exception ex)
        {
            LogAndThrowException(tag, ex, string.Empty);
        }

        /// <summary>Logs the exception with the message and throws it; never returns.</summary>
        public void LogAndThrowException(string tag, Exception ex, string format, params object[] args)
        {
            ErrorLog(tag, ex, args.Length > 0 ? string.Format(format, args) : format);
            throw ex;
        }

        protected void InfoLog(string tag, string format, params object[] args)
        {
            Logger.Info(tag, args.Length > 0 ? string.Format(format, args) : format);
        }

        protected void ErrorLog(string tag, string message)
        {
            Logger.Error(tag, message);
        }

        protected void ErrorLog(string tag, Exception exception, string message)
        {
            Logger.Error(tag, message + " " + exception);
        }

        protected void OnErrorOccurred(SensorErrorEventArgs e)
        {
            ErrorOccurred?.Invoke(this, e);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
