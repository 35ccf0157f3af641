/*
 * Routes sensor events and cross-view-model requests to view model instances by the simple name of
 * each subclass's runtime type, and raises INotifyPropertyChanged for bound properties. On first
 * use, the static constructor hooks one static handler per sensor event type into SensorManager.
 * Each handler reads the names subscribed to its event from _subscribeList, resolves each name to
 * an instance through _eventViewModelMap, and calls the matching virtual Facade method, which does
 * nothing unless a subclass overrides it. Requests take a separate path: SubscribeResponse
 * registers the instance, and the static Request<T> passes a RequestType and optional parameter to
 * that instance's Response override. All three maps are static, so every view model shares them
 * and each holds at most one instance per type name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Utilities.Point;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Panorama;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.Vision.Focus;
using ProjectSally.Model;
using ProjectSally.Ssi;
using MelteRex.Droid;

namespace ProjectSally.ViewModel
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Commands carried through Request&lt;T&gt; to Response. The base class attaches no
        /// behaviour to any value, so each value's meaning lies in the overriding Response.
        /// </summary>
        public enum RequestType
        {
            ContinuasMeasure,
            StopMeasure,
            TrkMeasure,
            StdMeasure,
            StakeoutNearSound,
            NormalSound,
            ZoomChange,
            IgnoreTiltOn,
            IgnoreTiltOff,
            ChangeBrightness,
            ChangeSharpness,
            ChangeAutoFocus,
            ChangeFocus,
            ChangeFocusStep,
            TakePhoto,
            ShowVision,
            HideVision,
            RecOnly,
            RecAndShot,
            ChangePrismTarget,
            ChangeDRTarget,
        }

        /// <summary>
        /// Maps a type name to the instance that receives Request&lt;T&gt;. SubscribeResponse keeps
        /// the first instance registered under a name until UnsubscribeResponse removes it.
        /// </summary>
        private static Dictionary<string, BaseViewModel> _requestViewModelMap;
        /// <summary>
        /// Maps a type name to the instance that receives sensor events. SubscribeSensorEvent
        /// replaces any earlier entry, so the most recently subscribed instance of a type gets the
        /// events.
        /// </summary>
        private static Dictionary<string, BaseViewModel> _eventViewModelMap;
        /// <summary>
        /// Lists, for each sensor event type, the type names that asked for it, with no duplicates.
        /// A list stays in place when it becomes empty, so a key can exist with no subscribers.
        /// </summary>
        private static Dictionary<SensorEventType, List<string>> _subscribeList;

        /// <summary>
        /// Each read calls MeasureDataModel.Instance(); the view model caches nothing.
        /// </summary>
        public MeasureDataModel MeasureData
        {
            get
            {
                return MeasureDataModel.Instance();
            }
        }

        #region Sensor Event

        /// <summary>
        /// Runs once, before the first use of BaseViewModel or any subclass, so the 25
        /// SensorManager subscriptions below exist before any instance can subscribe. Nothing here
        /// detaches these static handlers. What reaches a view model is controlled only by the
        /// three maps.
        /// </summary>
        static BaseViewModel()
        {
            _requestViewModelMap = new Dictionary<string, BaseViewModel>();
            _eventViewModelMap = new Dictionary<string, BaseViewModel>();
            _subscribeList = new Dictionary<SensorEventType, List<string>>();

            SensorManager.Subscribe(SensorEventType.ConnectionState, NotificateConnectionState);
            SensorManager.Subscribe(SensorEventType.IdleAngles, NotificateIdleAngles);
            SensorManager.Subscribe(SensorEventType.TrackingState, NotificateTrackingState);
            SensorManager.Subscribe(SensorEventType.TrackingObservation, NotificateTrackingObservation);
            SensorManager.Subscribe(SensorEventType.MeasurementState, NotificateMeasurementState);
            SensorManager.Subscribe(SensorEventType.MeasurementObservation, NotificateMeasurementObservation);
            SensorManager.Subscribe(SensorEventType.MeasurementCanceled, NotificateMeaurementCanceled);
            SensorManager.Subscribe(SensorEventType.TiltState, NotificateTiltState);
            SensorManager.Subscribe(SensorEventType.TiltValue, NotificateTiltValue);
            SensorManager.Subscribe(SensorEventType.VideoStatus, NotificateVideoStatus);
            SensorManager.Subscribe(SensorEventType.VideoCapture, NotificateVideoCapture);
            SensorManager.Subscribe(SensorEventType.Flip, NotificateFlip);
            SensorManager.Subscribe(SensorEventType.PanoramaCapture, NotificatePanoramaCapture);
            SensorManager.Subscribe(SensorEventType.PanoramaState, NotificatePanoramaState);
            SensorManager.Subscribe(SensorEventType.PanoramaProgress, NotificatePanoramaProgress);
            SensorManager.Subscribe(SensorEventType.ScanData, NotificateScanData);
            SensorManager.Subscribe(SensorEventType.ScanState, NotificateScanState);
            SensorManager.Subscribe(SensorEventType.ScanProgress, NotificateScanProgress);
            SensorManager.Subscribe(SensorEventType.Target, NotificateTarget);
            SensorManager.Subscribe(SensorEventType.TurningState, NotificateTurningState);
            SensorManager.Subscribe(SensorEventType.TurnToState, NotificateTurnToState);
            SensorManager.Subscribe(SensorEventType.SensorPowerSource, NotificateSensorPowerSource);
            SensorManager.Subscribe(SensorEventType.SearchState, NotificateSearchState);
            SensorManager.Subscribe(SensorEventType.FocusMode, NotificateFocusMode);
            SensorManager.Subscribe(SensorEventType.FocusDistance, NotificateFocusDistance);
        }

        #endregion

        /// <summary>
        /// Resolves a subscriber name to its instance. The names come from _subscribeList, and
        /// SubscribeSensorEvent and UnsubscribeSensorEvent update that list together with
        /// _eventViewModelMap, so each listed name is expected to have an entry.
        /// </summary>
        private static BaseViewModel GetViewModel(string name)
        {
            var _viewModel = _eventViewModelMap[name];
            if (_viewModel != null)
            {
                return _viewModel;
            }
            return null;
        }

        /// <summary>
        /// Every Notificate handler follows this pattern. It does nothing when no view model has
        /// ever subscribed to the event. Otherwise it casts the boxed payload to the Facade
        /// parameter type and calls each subscriber in list order. This handler and a few others
        /// index the map directly instead of calling GetViewModel; the lookup is the same.
        /// </summary>
        private static void NotificateConnectionState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.ConnectionState))
            {
                // A Facade override must not subscribe or unsubscribe for the event being
                // dispatched. Doing so changes this list while foreach walks it, and List<T> then
                // throws InvalidOperationException.
                foreach (string b in _subscribeList[SensorEventType.ConnectionState])
                {
                    var _viewModel = _eventViewModelMap[b];
                    if (_viewModel != null)
                    {
                        // This is an unboxing cast, so the payload must be a boxed
                        // ConnectionState. The same holds for the other value-type events, such as
                        // TrackingState, SearchState, TiltState, FocusMode, Flip's bool and
                        // FocusDistance's double.
                        _viewModel.FacadeConnectionState((ConnectionState)e);
                    }
                }
            }
        }

        private static void NotificateSensorPowerSource(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.SensorPowerSource))
            {
                foreach (string _name in _subscribeList[SensorEventType.SensorPowerSource])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // Reference-type payloads use as. An object of another type therefore
                        // reaches the Facade method as null instead of throwing, so overrides of
                        // these methods should expect null.
                        _viewModel.FacadeSensorPowerSource(e as IPowerSource);
                    }
                }
            }
        }

        private static void NotificateIdleAngles(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.IdleAngles))
            {
                foreach (string _name in _subscribeList[SensorEventType.IdleAngles])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeIdleAngles((Brimeto.Ssi.HaVaAngles)e);
                    }
                }
            }
        }

        private static void NotificateTarget(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.Target))
            {
                foreach (string _name in _subscribeList[SensorEventType.Target])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTarget(e as ITarget);
                    }
                }
            }
        }

        private static void NotificateTrackingState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TrackingState))
            {
                foreach (string b in _subscribeList[SensorEventType.TrackingState])
                {
                    var _viewModel = _eventViewModelMap[b];
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTrackingState((TrackingState)e);
                    }
                }
            }
        }

        private static void NotificateMeasurementState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.MeasurementState))
            {
                foreach (string b in _subscribeList[SensorEventType.MeasurementState])
                {
                    var _viewModel = _eventViewModelMap[b];
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeMeasurementState((MeasurementState)e);
                    }
                }
            }
        }

        private static void NotificateMeasurementObservation(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.MeasurementObservation))
            {
                foreach (string _name in _subscribeList[SensorEventType.MeasurementObservation])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // Measurement and tracking observations share the IObservationContainer
                        // type but remain separate events. A subclass tells them apart only by
                        // which Facade method is called.
                        _viewModel.FacadeMeasurementObservation(e as IObservationContainer);
                    }
                }
            }
        }

        private static void NotificateTrackingObservation(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TrackingObservation))
            {
                foreach (string _name in _subscribeList[SensorEventType.TrackingObservation])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTrackingObservation(e as IObservationContainer);
                    }
                }
            }
        }

        private static void NotificateSearchState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.SearchState))
            {
                foreach (string _name in _subscribeList[SensorEventType.SearchState])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeSearchState((SearchState)e);
                    }
                }
            }
        }

        /// <summary>
        /// No-op defaults. A subclass overrides only those for events it passed to
        /// SubscribeSensorEvent; an override for an event it never subscribed to is not called.
        /// </summary>
        protected virtual void FacadeConnectionState(ConnectionState e) { }
        protected virtual void FacadeSensorPowerSource(IPowerSource e) { }
        protected virtual void FacadeIdleAngles(Brimeto.Ssi.HaVaAngles e) { }
        protected virtual void FacadeTarget(ITarget e) { }
        protected virtual void FacadeMeasurementState(MeasurementState e) { }
        protected virtual void FacadeTrackingState(TrackingState e) { }
        protected virtual void FacadeMeasurementObservation(IObservationContainer e) { }
        protected virtual void FacadeTrackingObservation(IObservationContainer e) { }
        protected virtual void FacadeSearchState(SearchState e) { }

        private static void NotificateVideoCapture(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.VideoCapture))
            {
                foreach (string _name in _subscribeList[SensorEventType.VideoCapture])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeVideoCapture(e as IImageCapture);
                    }
                }
            }
        }

        private static void NotificateScanData(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.ScanData))
            {
                foreach (string _name in _subscribeList[SensorEventType.ScanData])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // Every subscriber receives the same collection object, one after another
                        // in list order.
                        _viewModel.FacadeScanData(e as IEnumerable<I3DPoint>);
                    }
                }
            }
        }

        private static void NotificateScanState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.ScanState))
            {
                foreach (string _name in _subscribeList[SensorEventType.ScanState])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeScanState((ScanState)e);
                    }
                }
            }
        }

        private static void NotificateScanProgress(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.ScanProgress))
            {
                foreach (string _name in _subscribeList[SensorEventType.ScanProgress])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeScanProgress(e as ScanProgress);
                    }
                }
            }
        }

        protected virtual void FacadeVideoCapture(IImageCapture e) { }
        protected virtual void FacadeScanData(IEnumerable<I3DPoint> e) { }
        protected virtual void FacadeScanState(ScanState e) { }
        protected virtual void FacadeScanProgress(ScanProgress e) { }

        private static void NotificatePanoramaCapture(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.PanoramaCapture))
            {
                foreach (string _name in _subscribeList[SensorEventType.PanoramaCapture])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadePanoramaCapture(e as ImageContainer);
                    }
                }
            }
        }

        private static void NotificatePanoramaState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.PanoramaState))
            {
                foreach (string _name in _subscribeList[SensorEventType.PanoramaState])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadePanoramaState((PanoramaState)e);
                    }
                }
            }
        }

        private static void NotificatePanoramaProgress(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.PanoramaProgress))
            {
                foreach (string _name in _subscribeList[SensorEventType.PanoramaProgress])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadePanoramaProgress(e as PanoramaProgress);
                    }
                }
            }
        }

        private static void NotificateVideoStatus(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.VideoStatus))
            {
                foreach (string _name in _subscribeList[SensorEventType.VideoStatus])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeVideoStatus(e as VideoStatus);
                    }
                }
            }
        }

        protected virtual void FacadePanoramaCapture(ImageContainer e) { }
        protected virtual void FacadePanoramaState(PanoramaState e) { }
        protected virtual void FacadePanoramaProgress(PanoramaProgress e) { }
        protected virtual void FacadeVideoStatus(VideoStatus e) { }

        private static void NotificateTiltValue(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TiltValue))
            {
                foreach (string _name in _subscribeList[SensorEventType.TiltValue])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTiltValue(e as TiltValue);
                    }
                }
            }
        }

        private static void NotificateTiltState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TiltState))
            {
                foreach (string b in _subscribeList[SensorEventType.TiltState])
                {
                    var _viewModel = _eventViewModelMap[b];
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTiltState((TiltState)e);
                    }
                }
            }
        }

        private static void NotificateFlip(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.Flip))
            {
                foreach (string _name in _subscribeList[SensorEventType.Flip])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // (bool)e needs a boxed bool. A null payload throws here and never reaches
                        // FacadeFlip.
                        _viewModel.FacadeFlip((bool)e);
                    }
                }
            }
        }

        protected virtual void FacadeTiltValue(TiltValue e) { }
        protected virtual void FacadeTiltState(TiltState e) { }
        protected virtual void FacadeFlip(bool e) { }

        /// <summary>
        /// The payload is ignored, because FacadeMeasurementCanceled takes no argument.
        /// </summary>
        private static void NotificateMeaurementCanceled(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.MeasurementCanceled))
            {
                foreach (string _name in _subscribeList[SensorEventType.MeasurementCanceled])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeMeasurementCanceled();
                    }
                }
            }
        }

        private static void NotificateTurningState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TurningState))
            {
                foreach (string _name in _subscribeList[SensorEventType.TurningState])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // The full namespace selects the Joystick TurningState type; TurnToState
                        // below comes from the Servo namespace.
                        _viewModel.FacadeTurningState((Brimeto.Ssi.Interfaces.Joystick.TurningState)e);
                    }
                }
            }
        }

        private static void NotificateTurnToState(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.TurnToState))
            {
                foreach (string _name in _subscribeList[SensorEventType.TurnToState])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeTurnToState((Brimeto.Ssi.Interfaces.Servo.TurnToState)e);
                    }
                }
            }
        }

        private static void NotificateFocusMode(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.FocusMode))
            {
                foreach (string _name in _subscribeList[SensorEventType.FocusMode])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        _viewModel.FacadeFocusMode((FocusMode)e);
                    }
                }
            }
        }

        private static void NotificateFocusDistance(object e)
        {
            if (_subscribeList.ContainsKey(SensorEventType.FocusDistance))
            {
                foreach (string _name in _subscribeList[SensorEventType.FocusDistance])
                {
                    BaseViewModel _viewModel = GetViewModel(_name);
                    if (_viewModel != null)
                    {
                        // Needs a boxed double. A boxed int or float cannot be unboxed to double
                        // and fails here.
                        _viewModel.FacadeFocusDistance((double)e);
                    }
                }
            }
        }

        protected virtual void FacadeMeasurementCanceled() { }
        protected virtual void FacadeTurningState(Brimeto.Ssi.Interfaces.Joystick.TurningState e) { }
        protected virtual void FacadeTurnToState(Brimeto.Ssi.Interfaces.Servo.TurnToState e) { }
        protected virtual void FacadeFocusMode(FocusMode e) { }
        protected virtual void FacadeFocusDistance(double e) { }

        /// <summary>
        /// Registers this instance for Request&lt;T&gt; under its runtime type name. If an instance
        /// with the same type name is already registered, this call does nothing, and that earlier
        /// instance keeps receiving requests until UnsubscribeResponse runs.
        /// </summary>
        protected void SubscribeResponse()
        {
            if (!_requestViewModelMap.Keys.Contains(GetType().Name))
            {
                _requestViewModelMap.Add(GetType().Name, this);
            }
        }

        /// <summary>
        /// Removes the entry for this type name even when it belongs to a different instance of the
        /// same type.
        /// </summary>
        protected void UnsubscribeResponse()
        {
            if (_requestViewModelMap.Keys.Contains(GetType().Name))
            {
                _requestViewModelMap.Remove(GetType().Name);
            }
        }

        /// <summary>
        /// Makes this instance the target for its type name, then adds that name to the list of
        /// each given event type, creating a list on first use. For example,
        /// SubscribeSensorEvent(SensorEventType.TiltValue, SensorEventType.Flip) called from a
        /// subclass named TiltViewModel leaves both lists containing "TiltViewModel". Events from
        /// earlier calls are not cleared, so repeated calls accumulate.
        /// </summary>
        protected void SubscribeSensorEvent(params SensorEventType[] eventTypes)
        {
            // Removing first and then adding lets the newest instance replace an older one of the
            // same type name. After the removal, the second check always passes.
            if (_eventViewModelMap.Keys.Contains(GetType().Name))
            {
                _eventViewModelMap.Remove(GetType().Name);
            }

            if (!_eventViewModelMap.Keys.Contains(GetType().Name))
            {
                _eventViewModelMap.Add(GetType().Name, this);
            }

            foreach (SensorEventType _event in eventTypes)
            {
                if (_subscribeList.ContainsKey(_event))
                {
                    // Skips names already listed, so a subscriber gets one call per event even
                    // after repeated subscribes.
                    if (!_subscribeList[_event].Contains(GetType().Name))
                    {
                        _subscribeList[_event].Add(GetType().Name);
                    }
                }
                else
                {
                    _subscribeList.Add(_event, new List<string>());
                    _subscribeList[_event].Add(GetType().Name);
                }
            }
        }

        /// <summary>
        /// Drops the instance entry and removes the type name from every event list, which stops
        /// all sensor delivery to this type name at once. There is no per-event unsubscribe, and
        /// the entry is removed even if another instance of the type registered it.
        /// </summary>
        protected void UnsubscribeSensorEvent()
        {
            if (_eventViewModelMap.Keys.Contains(GetType().Name))
            {
                _eventViewModelMap.Remove(GetType().Name);
            }

            foreach (List<string> _list in _subscribeList.Values)
            {
                if (_list.Contains(GetType().Name))
                {
                    _list.Remove(GetType().Name);
                }
            }
        }

        #region Property Method

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setter helper for bound properties. When CompareTool.EqualsEx reports a change, it
        /// stores the value, raises PropertyChanged with the caller's member name and returns true;
        /// an equal value changes and raises nothing. For example, set { Set(ref _angle, value); }
        /// inside a property named Angle raises PropertyChanged("Angle") only when the value
        /// differs.
        /// </summary>
        protected bool Set<T>(ref T property, T value, [CallerMemberName] string name = null)
        {
            if (!CompareTool.EqualsEx(property, value))
            {
                // The field is assigned before the event, so handlers that read the property see
                // the new value.
                property = value;
                RaisePropertyChanged(name);
                return true;
            }
            else
            {
                return false;
            }
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            // The ?. operator reads the delegate once, so with no listeners nothing is invoked and
            // nothing throws.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Empty here, and nothing in this class calls it. It does not undo any subscription, so a
        /// subclass that subscribes has to call the Unsubscribe methods itself.
        /// </summary>
        public virtual void Dispose() { }

        #endregion

        #region Request and Response

        /// <summary>
        /// Passes req and parameter to the instance registered under typeof(T).Name, using the
        /// compile-time T rather than a runtime type. If no instance is registered, or the
        /// registered object is not a T, the call does nothing and reports no failure. An instance
        /// therefore receives requests only after it has called SubscribeResponse.
        /// </summary>
        public static void Request<T>(RequestType req, object parameter = null) where T : BaseViewModel
        {
            BaseViewModel _registered;
            // TryGetValue leaves _registered null when the name is absent, and the as cast then
            // yields null, so both cases end in doing nothing.
            _requestViewModelMap.TryGetValue(typeof(T).Name, out _registered);
            var _viewModel = _registered as T;
            if (_viewModel != null)
            {
                // Response runs synchronously inside the Request call, on the caller's thread.
                _viewModel.Response(req, parameter);
            }
        }

        /// <summary>
        /// No-op default. A subclass that calls SubscribeResponse overrides this to act on each
        /// RequestType it handles, reading parameter as whatever type that request carries.
        /// </summary>
        protected virtual void Response(RequestType req, object parameter) { }

        #endregion
        #region
        /// <summary>
        /// A plain settable reference; nothing in this class reads it.
        /// </summary>
        public BaseDependOnOSCoreFragment ParentFragment { get; set; }

        #endregion
    }
}
