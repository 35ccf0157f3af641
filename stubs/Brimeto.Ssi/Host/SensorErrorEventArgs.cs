// Stand-in for the Brimeto SSI SDK: the event data of a sensor error.
using System;

namespace Brimeto.Ssi
{
    public partial class SensorErrorEventArgs : EventArgs
    {
        public SensorErrorEventArgs(ISensor sender, Exception exception)
        {
            Sensor = sender;
            Exception = exception;
        }

        public ISensor Sensor { get; }
        public Exception Exception { get; }
    }
}
