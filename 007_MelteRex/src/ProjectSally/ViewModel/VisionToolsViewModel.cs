/*
 * Backs the vision tools panel: it holds the current zoom level, exposes commands for stepping,
 * jumping to a level and toggling focus mode, and computes the enabled and visibility flags the
 * view binds to. The level lives in _currentZoom and is mirrored to VisionManager through
 * SetCurrentZoom, whatever the source: a user command, a request response, a video status or focus
 * distance callback, or a disconnect. Step and focus-mode requests set _isZooming before calling
 * VisionManager and clear it in OnZoomChanged, which disables further steps while one is pending.
 * Each update ends with change notifications, and callbacks route these through the parent
 * fragment's dispatcher.
 */
using MelteRex.Droid;
using System;
using System.Windows;
using ProjectSally.Ssi;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.Focus;

namespace ProjectSally.ViewModel
{
    public class VisionToolsViewModel : BaseViewModel
    {
        /// <summary>
        /// Zoom step, starting at 1. CurrentZoom turns it into a power of two, so level 1 shows 1
        /// and level 4 shows 8.
        /// </summary>
        private int _currentZoom = 1;
        /// <summary>
        /// Set from the start of a step or focus-mode request until OnZoomChanged runs.
        /// </summary>
        private bool _isZooming;

        /// <summary>
        /// 現在のズーム段階 %表示に変換
        /// </summary>
        public long CurrentZoom => (long)Math.Pow(2d, _currentZoom - 1);

        public bool VisibleZoomWideTele { get; set; } = true;

        public SyncCommand ZoomInCommand { get; }
        /// <summary>
        /// ズームインコマンドの有効状態
        /// </summary>
        public bool IsEnableZoomIn => GetEnableZoomInOut(true);

        /// <summary>
        /// With mode true the level is checked against MaxZoomLevel, and with false against
        /// MinZoomLevel. The result is false when the sensor is disconnected, a request is pending,
        /// focus mode is OneShotAF, or the level already equals that limit.
        /// </summary>
        private bool GetEnableZoomInOut(bool mode)
        {
            if (SensorDataVision.IsConnected())
            {
                int zoom_level = 0;
                if(mode)
                    zoom_level = VisionManager.MaxZoomLevel;
                else
                    zoom_level = VisionManager.MinZoomLevel;

                if (_isZooming || IsWide || _currentZoom == zoom_level)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for OneShotAF focus mode, which the sensor reports.
        /// </summary>
        private static bool IsWide
        {
            get
            {
                var mode = SensorDataVision.GetFocusMode();

                switch (mode)
                {
                    case FocusMode.OneShotAF:
                        return true;
                }

                return false;
            }
        }

        public SyncCommand ZoomOutCommand { get; }
        /// <summary>
        /// ズームアウトコマンドの有効状態
        /// </summary>
        public bool IsEnableZoomOut => GetEnableZoomInOut(false);

        /// <summary>
        /// The argument is true when no request is pending, so the wide and tele buttons are
        /// enabled only while the sensor is connected and idle.
        /// </summary>
        public bool IsEnableZoomWide => GetEnableZoomWide(!_isZooming);

        private bool GetEnableZoomWide(bool isZooming)
        {
            if (!SensorDataVision.IsConnected())
            {
                return false;
            }
            if (isZooming == false)
            {
                return false;
            }

            return true;
        }

        public Visibility VisibleZoomWide => GetVisibleZoomWide(!IsWide);

        /// <summary>
        /// When VisibleZoomWideTele is off, both buttons collapse. Otherwise a false argument hides
        /// the button but keeps its space. In OneShotAF the tele button shows and the wide button
        /// is hidden, and in other modes it is the reverse.
        /// </summary>
        private Visibility GetVisibleZoomWide(bool isWide)
        {
            if (VisibleZoomWideTele)
            {
                if (isWide == false)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public bool IsEnableZoomTele => GetEnableZoomWide(!_isZooming);

        public Visibility VisibleZoomTele => GetVisibleZoomWide(IsWide);

        public SyncCommand ZoomWideNormalChangeCommand { get; }

        public SyncCommand<int> DirectZoomCommand { get; }

        /// <summary>
        /// Levels 7 and 8 also stay disabled while the wide camera is active, even if MaxZoomLevel
        /// allows them.
        /// </summary>
        public bool EnabledZoomLevel8 => 8 <= VisionManager.MaxZoomLevel && VisionManager.CurrentCameraInformation != CameraInformation.Wide;
        public bool EnabledZoomLevel7 => 7 <= VisionManager.MaxZoomLevel && VisionManager.CurrentCameraInformation != CameraInformation.Wide;
        public bool EnabledZoomLevel6 => 6 <= VisionManager.MaxZoomLevel;
        public bool EnabledZoomLevel5 => 5 <= VisionManager.MaxZoomLevel;
        public bool EnabledZoomLevel4 => 4 <= VisionManager.MaxZoomLevel;
        public bool EnabledZoomLevel3 => 3 <= VisionManager.MaxZoomLevel;
        public bool EnabledZoomLevel2 => 2 <= VisionManager.MaxZoomLevel;

        public SyncCommand CameraSettingsCommand { get; }

        /// <summary>
        /// Static, so a value set through one instance is seen by every instance.
        /// </summary>
        private static bool _currentCameraSegging = true;
        public bool IsEnableCameraSetting
        {
            get { return _currentCameraSegging; }
            set { Set(ref _currentCameraSegging, value); }
        }


        public VisionToolsViewModel()
        {
            ZoomInCommand = new SyncCommand(ZoomIn);
            ZoomOutCommand = new SyncCommand(ZoomOut);
            ZoomWideNormalChangeCommand = new SyncCommand(ZoomWideNormalChange);
            DirectZoomCommand = new SyncCommand<int>(DirectZoom);
            CameraSettingsCommand = new SyncCommand(StartFragmentUtilityCameraSettings);

            SubscribeResponse();
            SubscribeSensorEvent(SensorEventType.Connected, SensorEventType.Status, SensorEventType.FocusMode);

            // Starts from the level VisionManager already holds, not from 1.
            _currentZoom = VisionManager.CurrentZoomLevel;
        }

        public override void Dispose()
        {
            UnsubscribeResponse();
            UnsubscribeSensorEvent();
        }

        #region コールバック

        protected override void FacadeConnectionState(Brimeto.Ssi.Connection.ConnectionState e)
        {
            // On disconnect the level returns to 1, both here and in VisionManager.
            if (e == Brimeto.Ssi.Connection.ConnectionState.Disconnected)
            {
                SetCurrentZoom(1);
                RaisePropertyChanged(nameof(CurrentZoom));
            }
        }

        protected override void FacadeFocusDistance(double distance)
        {
            const int min = 0;
            const int mid1 = 5;
            const int mid2 = 10;
            const int mid3 = 20;
            const int max = 50;

            // Distance maps to a level in bands: 0–5 gives 1, above 5 to 10 gives 2, above 10 to
            // 20 gives 3, and above 20 to 50 gives 4. For example, 7 gives 2. Anything else,
            // including negative values, gives 5.
            if (min <= distance && distance <= mid1)
            {
                SetCurrentZoom(1);
            }
            else if ((mid1 < distance && distance <= mid2))
            {
                SetCurrentZoom(2);
            }
            else if ((mid2 < distance && distance <= mid3))
            {
                SetCurrentZoom(3);
            }
            else if ((mid3 < distance && distance <= max))
            {
                SetCurrentZoom(4);
            }
            else
            {
                SetCurrentZoom(5);
            }

            // With no parent fragment, no notification is raised.
            ParentFragment?.Dispatcher.Invoke(UpdateProperty);
        }

        /// <summary>
        /// The only place the level is written, so the field and VisionManager stay in step.
        /// </summary>
        private void SetCurrentZoom(int input)
        {
            _currentZoom = input;
            VisionManager.SetCurrentZoomLevel(input);
        }

        protected override void FacadeVideoStatus(VideoStatus e)
        {
            // Status from the tele camera is ignored, so it never overwrites the stored level.
            if (VisionManager.CurrentCameraInformation == CameraInformation.Tele)
            {
                return;
            }
            SetCurrentZoom(e.ZoomLevel);
            // Also raises the per-level flags, which UpdateProperty omits.
            ParentFragment?.Dispatcher.Invoke(() =>
            {
                RaisePropertyChanged(nameof(CurrentZoom));
                RaisePropertyChanged(nameof(EnabledZoomLevel2));
                RaisePropertyChanged(nameof(EnabledZoomLevel3));
                RaisePropertyChanged(nameof(EnabledZoomLevel4));
                RaisePropertyChanged(nameof(EnabledZoomLevel5));
                RaisePropertyChanged(nameof(EnabledZoomLevel6));
                RaisePropertyChanged(nameof(EnabledZoomLevel7));
                RaisePropertyChanged(nameof(EnabledZoomLevel8));
                RaisePropertyChanged(nameof(IsEnableZoomIn));
                RaisePropertyChanged(nameof(IsEnableZoomOut));
                RaisePropertyChanged(nameof(IsEnableZoomWide));
                RaisePropertyChanged(nameof(VisibleZoomWide));
                RaisePropertyChanged(nameof(IsEnableZoomTele));
                RaisePropertyChanged(nameof(VisibleZoomTele));
            });
        }

        protected override void Response(RequestType req, object parameter)
        {
            if (req == RequestType.ZoomChange)
            {
                // The parameter must be a boxed int, or the cast throws. Here notifications are
                // raised on the calling thread rather than dispatched.
                SetCurrentZoom((int)parameter);
                UpdateProperty();
            }
        }
        #endregion

        #region コマンドメソッド
        private void ZoomIn()
        {
            // At the limit no request is sent, but the buttons are still refreshed.
            if (_currentZoom != VisionManager.MaxZoomLevel)
            {
                ChangeZoom(1);
            }
            else
            {
                UpdateProperty();
            }
        }

        private void ZoomOut()
        {
            if (_currentZoom != VisionManager.MinZoomLevel)
            {
                ChangeZoom(-1);
            }
            else
            {
                UpdateProperty();
            }
        }

        private void ZoomWideNormalChange()
        {
            // Any mode other than OneShotAF switches to OneShotAF.
            var mode = (VisionManager.CurrentFocusMode == FocusMode.OneShotAF) ? FocusMode.OneShotPushMF : FocusMode.OneShotAF;

            ChangeFocusMode(mode);
        }

        /// <summary>
        /// The pending flag is set first so the buttons disable at once. If VisionManager accepts,
        /// the new level is stored before OnZoomChanged confirms it; for example, level 3 plus 1
        /// stores 4. If it refuses, the flag is cleared.
        /// </summary>
        private void ChangeZoom(int addZoomLevel)
        {
            SetIsZooming(true);
            if (VisionManager.ChangeZoom(_currentZoom + addZoomLevel, OnZoomChanged))
            {
                SetCurrentZoom(_currentZoom + addZoomLevel);
            }
            else
            {
                SetIsZooming(false);
            }
        }

        /// <summary>
        /// Hides the base member of the same name and uses the same pending-flag steps as
        /// ChangeZoom.
        /// </summary>
        private new void ChangeFocusMode(FocusMode focusMode)
        {
            SetIsZooming(true);
            if (VisionManager.ChangeFocusMode(focusMode, OnZoomChanged) == false)
            {
                SetIsZooming(false);
            }
        }
        #endregion

        private void SetIsZooming(bool mode)
        {
            _isZooming = mode;
            UpdateProperty();
        }

        /// <summary>
        /// Clears the flag without raising, then dispatches the refresh to the UI thread.
        /// </summary>
        private void OnZoomChanged()
        {
            _isZooming = false;

            ParentFragment?.Dispatcher.Invoke(UpdateProperty);
        }

        /// <summary>
        /// No callback is passed and _isZooming is left alone. The level is stored only if
        /// VisionManager accepts it, and the buttons refresh either way.
        /// </summary>
        private void DirectZoom(int zoom)
        {
            if (_currentZoom != zoom)
            {
                if (VisionManager.ChangeZoom(zoom, null))
                {
                    SetCurrentZoom(zoom);
                }
            }
            UpdateProperty();
        }

        private void UpdateProperty()
        {
            RaisePropertyChanged(nameof(CurrentZoom));
            RaisePropertyChanged(nameof(IsEnableZoomIn));
            RaisePropertyChanged(nameof(IsEnableZoomOut));
            RaisePropertyChanged(nameof(IsEnableZoomWide));
            RaisePropertyChanged(nameof(VisibleZoomWide));
            RaisePropertyChanged(nameof(IsEnableZoomTele));
            RaisePropertyChanged(nameof(VisibleZoomTele));
        }

        private void StartFragmentUtilityCameraSettings()
        {
            // Does nothing while the sensor is disconnected.
            if (SensorDataVision.IsConnected())
            {
                ParentFragment?.StartFragmentEx(typeof(MeasureSettingVideoFragment), null);
            }
        }
    }
}
