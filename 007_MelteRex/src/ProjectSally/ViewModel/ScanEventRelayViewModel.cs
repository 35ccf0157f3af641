/*
 * Relays scan and panorama sensor events to callbacks set by the owner, one per event kind. The
 * constructor subscribes to the sensor events. Each Facade override forwards its payload to the
 * matching callback, and each Set method stores that callback. Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Vision.Panorama;

namespace ProjectSally.ViewModel
{
    public class ScanEventRelayViewModel : BaseViewModel
    {
        /// <summary>
        /// Each field holds at most one callback; its Set method replaces any earlier one. An unset
        /// or null callback makes the matching event a no-op because of the ?. invocations.
        /// </summary>
        private Action<IEnumerable<I3DPoint>> OnScanData;
        private Action<ScanState> OnScanState;
        private Action<Ssi.ScanProgress> OnScanProgress;
        private Action<Ssi.ImageContainer> OnPanoramaCapture;
        private Action<PanoramaState> OnPanoramaState;
        private Action<Ssi.PanoramaProgress> OnPanoramaProgress;

        public ScanEventRelayViewModel()
        {
            // Ten event types are subscribed, while this class overrides handlers for six of them:
            // scan data, state and progress, and panorama capture, state and progress.
            SubscribeSensorEvent(
                                   Ssi.SensorEventType.ScanComplete,
                                   Ssi.SensorEventType.ScanError,
                                   Ssi.SensorEventType.ScanCancel,
                                   Ssi.SensorEventType.ScanData,
                                   Ssi.SensorEventType.ScanProgress,
                                   Ssi.SensorEventType.ScanState,
                                   Ssi.SensorEventType.PanoromaCapture,
                                   Ssi.SensorEventType.PanoramaProgress,
                                   Ssi.SensorEventType.PanoramaState,
                                   Ssi.SensorEventType.PanoramaError
                                   );
        }
        public override void Dispose()
        {
            UnsubscribeSensorEvent();
        }

        protected override void FacadeScanData(IEnumerable<I3DPoint> e)
        {
            // The point sequence is passed through as received, without being copied or enumerated
            // here.
            OnScanData?.Invoke(e);
        }
        protected override void FacadeScanState(ScanState e)
        {
            OnScanState?.Invoke(e);
        }
        protected override void FacadeScanProgress(Ssi.ScanProgress e)
        {
            OnScanProgress?.Invoke(e);
        }
        protected override void FacadePanoramaCapture(Ssi.ImageContainer e)
        {
            OnPanoramaCapture?.Invoke(e);
        }
        protected override void FacadePanoramaState(PanoramaState e)
        {
            OnPanoramaState?.Invoke(e);
        }
        protected override void FacadePanoramaProgress(Ssi.PanoramaProgress e)
        {
            OnPanoramaProgress?.Invoke(e);
        }

        /// <summary>
        /// Passing null removes the scan-data callback, and later events are then dropped.
        /// </summary>
        public void SetScanData(Action<IEnumerable<I3DPoint>> callback)
        {
            OnScanData = callback;
        }
        public void SetScanState(Action<ScanState> callback)
        {
            OnScanState = callback;
        }
        public void SetScanProgress(Action<Ssi.ScanProgress> callback)
        {
            OnScanProgress = callback;
        }
        public void SetPanoramaCapture(Action<Ssi.ImageContainer> callback)
        {
            OnPanoramaCapture = callback;
        }
        public void SetPanoramaState(Action<PanoramaState> callback)
        {
            OnPanoramaState = callback;
        }
        public void SetPanoramaProgress(Action<Ssi.PanoramaProgress> callback)
        {
            OnPanoramaProgress = callback;
        }
    }
}
