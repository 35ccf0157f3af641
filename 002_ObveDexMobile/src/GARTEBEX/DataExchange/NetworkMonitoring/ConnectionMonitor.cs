/*
 * Tracks whether the app can reach its servers, using two background threads that start on the
 * first Resume. The connection thread decides the status from the network type, the wifi-only
 * setting and LoginContext, then sleeps 5 seconds while offline or unauthorized and 20 minutes
 * otherwise. The network thread polls the network type every 5 seconds and wakes the connection
 * thread early when the type changes. Status and organization changes are raised as events on the
 * thread that makes the change. Refresh, RefreshAndWait and ConnectOnWifiOnly wake the connection
 * thread on demand. Suspend only skips the checks, while Dispose stops both loops.
 */
using System;
using System.Threading;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange.NetworkMonitoring
{
    /// <summary>
    /// Class that represents a by-wire check for connectivity to the webservers.
    /// It provides the ability to check for status, as well as
    /// register an OnChange event.
    /// </summary>
    public class ConnectionMonitor : IDisposable
    {
        /// <summary>
        /// Receives the old status first, then the new one.
        /// </summary>
        public delegate void StatusChange(ConnectionStatus from, ConnectionStatus to);
        public event StatusChange ConnectionStatusChanged;
        public event EventHandler LoggedInOrganizationChanged;

        private const int HighMonitorRate = 5000; // If we're not connected or authorized, let's do a check every 5 seconds
        private const int LowMonitorRate = 1200000; // Check every 20 minutes otherwise
        /// <summary>
        /// Defaults to NetworkReporter, which always reports NetworkType.Unknown; the internal
        /// setter can replace it, and a null reporter counts as NetworkType.None.
        /// </summary>
        private INetworkReporter _networkReporter = new NetworkReporter();

        private ConnectionStatus _connectionStatus;

        private Thread _connectionWorkerThread;

        /// <summary>
        /// Auto-reset: each Set lets one wait return early, then the event closes again, so several
        /// Sets before a wait count as one wake.
        /// </summary>
        private AutoResetEvent _connectionWorkerThreadWakeEvent = new AutoResetEvent(false);

        private bool _exiting;
        private bool _suspended;
        private bool _connectOnWifiOnly;

        /// <summary>
        /// Manual-reset: stays signaled after a check finishes until Refresh resets it, so
        /// RefreshAndWait blocks until the next pass has finished.
        /// </summary>
        private ManualResetEvent _updateCompleteWakeEvent = new ManualResetEvent(false);

        private Thread _networkWorkerThread;
        private AutoResetEvent _networkWorkerThreadWakeEvent = new AutoResetEvent(false);
        private NetworkType _previousNetworkType;
        private string _loggedInOrganization;

        private void StartWorkerThread()
        {            
            _connectionWorkerThread = new Thread(ConnectionWorkerThreadStart);
            _connectionWorkerThread.Priority = ThreadPriority.BelowNormal;
            _connectionWorkerThread.Start();
        }
        
        #region IDisposable Members

        /// <summary>
        /// Only signals the threads: _exiting ends both loops once they wake. The connection thread
        /// then sets the completion event, which releases any RefreshAndWait caller. The threads
        /// are not joined.
        /// </summary>
        public void Dispose()
        {
            _exiting = true;
            _connectionWorkerThreadWakeEvent.Set();
            _networkWorkerThreadWakeEvent.Set();
        }

        #endregion

        /// <summary>
        /// The current status of the connection
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }
        }

        internal INetworkReporter NetworkReporter
        {
            get
            {
                return _networkReporter;
            }

            set
            {
                _networkReporter = value;
            }
        }

        public bool ConnectOnWifiOnly
        {
            get
            {
                return _connectOnWifiOnly;
            }

            set
            {
                _connectOnWifiOnly = value;
                // Wakes the connection thread so the new setting is applied on its next pass, not
                // after the current interval runs out.
                _connectionWorkerThreadWakeEvent.Set();
            }
        }

        public string LoggedInOrganization
        {
            get
            {
                return _loggedInOrganization;
            }
        }

        internal void SetConnectionStatus(ConnectionStatus newStatus)
        {
            SetConnectionStatus(newStatus, string.Empty);
        }

        internal void SetConnectionStatus(ConnectionStatus newStatus, string loggedInOrganization)
        {
            // Events fire only on a real change; setting the same status again does nothing.
            if (_connectionStatus != newStatus)
            {
                Log.Info("ConnectionStatus changed to: " + newStatus.ToString());
                var oldConnectionStatus = _connectionStatus;
                _connectionStatus = newStatus;

                if (ConnectionStatusChanged != null)
                {
                    ConnectionStatusChanged(oldConnectionStatus, newStatus);
                }
                
                // If the connection status changed, wake up the network monitor to re-check connectivity, so we can try to sync again
                // This case handles situation when you've just started the app, and the network isn't ready yet.  Waking the network
                // monitor causes an earlier check of the network status.
                if (_connectionStatus == ConnectionStatus.ConnectedAuthorized)
                {
                    // Called from the connection thread itself, this leaves the wake event
                    // signaled. The next wait then returns at once and a second check runs
                    // straight away.
                    _connectionWorkerThreadWakeEvent.Set();
                }
            }

            // _loggedInOrganization starts null, so the first call with an empty string still
            // counts as a change and raises LoggedInOrganizationChanged once.
            if (_loggedInOrganization != loggedInOrganization)
            {
                _loggedInOrganization = loggedInOrganization;

                if (LoggedInOrganizationChanged != null)
                {
                    LoggedInOrganizationChanged(this, EventArgs.Empty);
                }
            }
        }

        public void Suspend()
        {
            // Only sets a flag; both threads keep waking on schedule but skip their checks until
            // Resume.
            _suspended = true;
        }

        public void Resume()
        {
            // Threads are created lazily here, so before the first Resume nothing monitors
            // anything and RefreshAndWait returns false.
            _suspended = false;
            
            if (_connectionWorkerThread == null)
            {
                StartWorkerThread();
            }

            if (_networkWorkerThread == null)
            {
                StartNetworkWorkerThread();
            }
            
            // Wakes both threads so a resumed monitor checks at once instead of waiting up to 20
            // minutes.
            _connectionWorkerThreadWakeEvent.Set();
            _networkWorkerThreadWakeEvent.Set();
        }

        /// <summary>
        /// Wake the connection monitor thread
        /// </summary>
        public void Refresh()
        {
            // Reset before waking, so a finished earlier pass cannot satisfy a wait for this one.
            _updateCompleteWakeEvent.Reset();
            _connectionWorkerThreadWakeEvent.Set();
        }

        public bool RefreshAndWait()
        {
            if (_exiting || _connectionWorkerThread == null)
            {
                return false;
            }

            Refresh();
            // WaitOne with no timeout blocks until the connection thread finishes a pass, even a
            // skipped one while suspended, and then returns true.
            return _updateCompleteWakeEvent.WaitOne();
        }

        #region Connection Worker Thread
        
        /// <summary>
        /// Entry point for the access monitoring thread.
        /// Handles periodically checking web access.
        /// </summary>
        private void ConnectionWorkerThreadStart()
        {
            while (!_exiting)
            {
                int nextWaitInterval;

                try
                {
                    // Checked again inside the loop because Dispose or Suspend can run while the
                    // thread is waiting.
                    if (!_suspended && !_exiting)
                    {
                        UpdateConnectionStatus();
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Error on Connection Monitor thread", e);
                }
                finally
                {
                    // In finally, so an exception during the check still releases RefreshAndWait
                    // callers.
                    _updateCompleteWakeEvent.Set();
                }

                nextWaitInterval = GetNextWaitInterval();
                _connectionWorkerThreadWakeEvent.WaitOne(nextWaitInterval, false);
            }

            // After Dispose, this releases any caller still blocked in RefreshAndWait.
            _updateCompleteWakeEvent.Set();
        }

        private int GetNextWaitInterval()
        {
            // NotConnected and ConnectedNotAuthorized poll every 5,000 ms. ConnectedAuthorized and
            // NotConnectedWifiOnly wait 1,200,000 ms, but network type changes and Refresh can cut
            // the wait short.
            if (_connectionStatus == ConnectionStatus.NotConnected || _connectionStatus == ConnectionStatus.ConnectedNotAuthorized)
            {
                return HighMonitorRate;
            }

            return LowMonitorRate;
        }

        private void UpdateConnectionStatus()
        {
            // Never changed below, so every pass reports an empty organization.
            var loggedInOrganization = string.Empty;
            var connectionType = _networkReporter == null ? NetworkType.None : _networkReporter.Type;
            var newStatus = _connectionStatus;

            // None is let through to the connectivity check, so only a known non-wifi,
            // non-ethernet type blocks. With the default reporter, which returns Unknown, turning
            // on ConnectOnWifiOnly always gives NotConnectedWifiOnly.
            if (ConnectOnWifiOnly && connectionType != NetworkType.None &&
                connectionType != NetworkType.Wifi &&
                connectionType != NetworkType.Ethernet )
            {
                Log.Info("Only connect on Wi-fi, and no Wi-fi network available. NetworkType = " + _networkReporter.Type.ToString());
                newStatus = ConnectionStatus.NotConnectedWifiOnly;
            }
            else if (LoginContext.Instance.HasConnectivity)
                newStatus = ConnectionStatus.ConnectedAuthorized;
            else
                newStatus = ConnectionStatus.NotConnected;

            // Take result and apply to _connectionStatus.
            SetConnectionStatus(newStatus, loggedInOrganization);
        }

        #endregion

        #region Network Monitor

        private void StartNetworkWorkerThread()
        {
            _networkWorkerThread = new Thread(NetworkWorkerThreadStart);
            _networkWorkerThread.Priority = ThreadPriority.BelowNormal;
            _networkWorkerThread.Start();
        }

        /// <summary>
        /// Entry point for the network monitoring thread.
        /// Handles waking the connection monitoring thread when network type changes, so we can be responsive to those types of changes.
        /// </summary>
        private void NetworkWorkerThreadStart()
        {
            while (!_exiting)
            {
                try
                {
                    if (!_suspended && !_exiting)
                    {
                        CheckNetworkStatus();
                    }

                    // Waits a fixed 5 seconds, or less if Resume or Dispose signals, and then
                    // polls the network type again.
                    _networkWorkerThreadWakeEvent.WaitOne(HighMonitorRate, false);
                }
                catch (Exception e)
                {
                    Log.Error("Error on Network Monitor thread", e);
                }
            }
        }

        private void CheckNetworkStatus()
        {
            if (_networkReporter != null)
            {
                var currentNetworkType = _networkReporter.Type;

                // The previous type is updated only when it changes, so a change wakes the
                // connection thread once rather than every 5 seconds.
                if (currentNetworkType != _previousNetworkType)
                {
                    Log.Info(string.Format("Network type changed to {0} - waking connection worker thread", currentNetworkType.ToString()));
                    _connectionWorkerThreadWakeEvent.Set();
                    _previousNetworkType = currentNetworkType;
                }
            }
        }

        #endregion
    }
}
