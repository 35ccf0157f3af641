/*
 * Connects Android total-station measurement screens to the shared instrument controller in
 * GlobalData and to the view object held in Instance, cast to BaseMeasureTSView. OnResume attaches
 * six controller event handlers. OnPause detaches them, turns angle updates off and calls
 * OnStopMeasure, so the handlers run only while the fragment is resumed. Button callbacks go
 * through a multi-click gate. They then either start a real distance measurement on a background
 * task or open a manual-measure fragment, whose result comes back through OnActivityResult.
 * Measurement events switch controls on the UI thread, copy finished raw data into
 * GlobalData.SelectData, and rebuild the view pager and options menu.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ProjectSally.Model;
using ProjectSally.Ssi;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    /// <summary>測設測量共通のフラグメントクラス</summary>
    public abstract class _BaseMeasureTSFragment : BaseMeasureFragment
    {
        #region フィールド
        /// <summary>
        /// Time of the last accepted settings click. It starts at MinValue, so the span to now is
        /// huge and the first click always passes MultiClickCheck.
        /// </summary>
        private DateTime _DateTimeSettingClick = DateTime.MinValue;
        #endregion

        private Distance _focusDistance = Distance.DataEmpty;

        private bool IsEnableFocus = false;

        #region メソッド
        /// <summary>測定器の接続状態をチェックし、ステータスバーの表示に反映します。</summary>
        protected override async Task<bool> OnCheckConnect()
        {
            // Returns true without asking the instrument when a debug communication way is set,
            // because the || short-circuits before CheckConnectedTS. A null or non-TS Instance
            // gives false.
            var instance = Instance as BaseMeasureTSView;

            if (instance != null)
                if (instance.DebugPrmIO.CommWay != CommWay.Null || (await GlobalData.CheckConnectedTS()))
                    return true;

            return false;
        }

        /// <summary>フラグメントのLifecunycle OnStart()をオーバーライドします。</summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
                VisibleButtonCenter = true;

                // 初回ロード時に+を表示する。
                ScanParameterModel.Instance().IsVisibleCrosshair = true;

                // ビュー切り替え開始
                SetVisionViewModel(VisionViewModel);

                // 視準点機能有効
                SetVisionControl(true);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>フラグメントのLifecunycle OnResume()をオーバーライドします。</summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                if (Instance is BaseMeasureTSView instance)
                {
                    instance.PointName.ReadStack();

                    if (GlobalData.TSControl != null)
                    {
                        // Each handler attached here is removed in OnPause; a second resume
                        // without a pause between would attach the same delegate twice, since C#
                        // events allow duplicates.
                        GlobalData.TSControl.MsrDistChanged += OnEdmDataReceived;
                        GlobalData.TSControl.AngleChanged += OnAngleChanged;
                        GlobalData.TSControl.TiltOverRange += OnTiltOverRange;
                        GlobalData.TSControl.RemoteCommandReceived += OnRemoteCommandReceived;
                        GlobalData.TSControl.InvalidOperation += OnInvalidOperation;
                        GlobalData.TSControl.TargetTypeChange += OnTargetTypeChange;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>フラグメントのLifecunycle OnPause()をオーバーライドします。</summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();

                // Vision control is turned off first, so the later unsubscribes run with the live
                // view already disabled.
                SetVisionControl(false);

                if (Instance is BaseMeasureTSView && GlobalData.TSControl != null)
                {
                    // Angle updates are switched off before the handlers go; OnInitalizeVisionEnd
                    // turns them back on, choosing the value by recorder mode.
                    GlobalData.TSControl.AngleUpdateEnabled = false;
                    GlobalData.TSControl.AngleChanged -= OnAngleChanged;
                    GlobalData.TSControl.TiltOverRange -= OnTiltOverRange;
                    GlobalData.TSControl.RemoteCommandReceived -= OnRemoteCommandReceived;
                    GlobalData.TSControl.InvalidOperation -= OnInvalidOperation;
                    GlobalData.TSControl.TargetTypeChange -= OnTargetTypeChange;
                    GlobalData.TSControl.MsrDistChanged -= OnEdmDataReceived;

                    // Stopping is requested only after every handler is detached, so events raised
                    // while stopping do not reach this fragment.
                    OnStopMeasure(true);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>距離測定の停止</summary>
        protected virtual void OnStopMeasure(bool mode)
        {
            // This version only publishes the current view to GlobalData.BaseMeasureTSView, or
            // null when Instance is not a TS view; derived fragments extend it.
            var instance = Instance as BaseMeasureTSView;
            GlobalData.BaseMeasureTSView = instance;
        }

        /// フラグメント出力時の処理を行うメソッドをオーバーライドします。
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                if (Instance is BaseMeasureTSView instance)
                {
                    // The ID carried back says which child fragment returned. A null extra matches
                    // neither branch, but the pager is still rebuilt.
                    var addonData = GetResultExtraEx(data);

                    if (addonData?.ID == ManualMeasureID)
                    {
                        // The manual result is read from the shared
                        // GlobalData.SelectData.TSRawData buffer, the same buffer the debug path
                        // of OnButtonMsrClick fills before launching the manual fragment.
                        OnManualMeasureCompleted(GlobalData.SelectData.TSRawData);

                        // OK is enabled if a measurement succeeded or the view allows OK from the
                        // start; for example, MeasureOK false and InitialButtonOKEnabled true
                        // gives enabled. Both the view flag and the fragment flag are set so they
                        // agree.
                        var flag = instance.MeasureOK || instance.InitialButtonOKEnabled;
                        instance.ButtonOK.Enabled = flag;
                        EnabledButtonOK = flag;
                    }
                    else if (addonData?.ID == MeasureSettingID)
                    {
                        instance.OnMsrSettingsChanged(GlobalData.TargetSetData);

                    }

                    ReinitializeViewPager(instance.MeasurePageList);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // item starts as None and is overwritten through ref; the switch runs only when
                // GetMenuItem reports a match.
                var item = BaseMeasureTSView.OptionMenuItem.None;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseMeasureTSView.OptionMenuItem.HeightSet:

                            // The height-set item opens the set-item fragment in editable mode,
                            // whereas OnStartMeasureSetItem opens it with IsMeasureEditable false.
                            GlobalData.IsMeasureEditable = true;
                            StartFragment(typeof(MeasureItemSetTabFragment));

                            break;
                        case BaseMeasureTSView.OptionMenuItem.Reset:

                            if (Instance is BaseMeasureTSView instance)
                            {
                                // Reset reruns the pre-measure setup. OK is put back to its
                                // initial state only when no measurement has succeeded, so a
                                // finished measurement keeps its OK state.
                                instance.PreMeasureSetup();

                                if (!instance.MeasureOK)
                                {
                                    SetViewEnabled(Resource.Id.buttonOK, instance.InitialButtonOKEnabled);
                                    instance.ButtonOK.Enabled = instance.InitialButtonOKEnabled;
                                }
                            }

                            break;
                        case BaseMeasureTSView.OptionMenuItem.AngleUpdate:

                            if (Instance is BaseMeasureTSView instance2)
                            {
                                // The menu is invalidated after toggling so that
                                // OnPrepareOptionsMenu runs again and rebuilds the items.
                                instance2.AngleUpdate();
                                InvalidateOptionsMenu();
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>フラグメントのレイアウトOKボタンが押された時のイベント処理を行うメソッド</summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // In this async void method, exceptions thrown after the await are still caught by
                // this try; when not connected the click is dropped silently.
                if (!await OnCheckConnect())
                    return;

                if (Instance is BaseMeasureTSView instance)
                {
                    // If the debug angle check fails, the manual-measure fragment is opened with
                    // ManualMeasureID so OnActivityResult recognises its return; otherwise the
                    // view handles OK and then OnButtonOKClicked runs.
                    if (!instance.CheckAngleDataWhenDebug())
                    {
                        // マニュアル測定
                        var obj = new ParcelableData();
                        obj.ID = ManualMeasureID;
                        StartFragment(typeof(ManualMeasureFragment), obj);
                    }
                    else
                    {
                        instance.OnButtonOKClick(sender, e);
                        OnButtonOKClicked(sender, e);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonMsrClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseMeasureTSView;

                if (instance != null)
                {
                    // Debug path: raw data comes from CalcRawDataForDebug and is then overlaid
                    // with the view's target height, prism constant and point name. Copy runs
                    // first so these setters win over whatever it copied.
                    if (instance.DebugPrmIO.CommWay != CommWay.Null)
                    {
                        instance.PreMeasureEnd(true);

                        GlobalData.SelectData.TSRawData.Copy(instance.CalcRawDataForDebug());
                        GlobalData.SelectData.TSRawData.SetTargetHeight(instance.HeightTarget.Item);
                        GlobalData.SelectData.TSRawData.SetPrismConst(instance.PrismConst.Item);
                        GlobalData.SelectData.TSRawData.PointName = instance.PointName.Item;

                        // マニュアル測定
                        var obj = new ParcelableData();
                        obj.ID = ManualMeasureID;
                        StartFragment(typeof(ManualMeasureFragment), obj);
                    }
                    else
                    {
                        if (!(await GlobalData.CheckConnectedTS()))
                            return;

                        // The measure button and controls are disabled before the background work,
                        // so a second tap cannot start another measurement. They are re-enabled
                        // here only if the view refuses to start; otherwise the Stopped event in
                        // OnEdmDataReceived turns them back on.
                        EnabledButtonMsr = false;
                        OnMsrControlsStateChange(false);

                        // PreMeasureEnd(false) runs on a pool thread, and the start of measurement
                        // is marshalled back through Dispatcher.Invoke.
                        await Task.Run(() =>
                        {                            
                            instance.PreMeasureEnd(false);

                            Dispatcher.Invoke(() =>
                            {
                                if (!instance.OnButtonMsrClick(sender, e))
                                {
                                    EnabledButtonMsr = true;
                                    OnMsrControlsStateChange(true);
                                }
                            });
                        });                        
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // キャリブレーション
        private async Task DoCalibration()
        {
            // Live video is stopped before calibration. The completion callback calls
            // InitializeVision whatever ret holds, so vision is rebuilt afterwards.
            if ( VisionManager.IsStreaming )
            {
                // ライブビュー停止
                VisionManager.StopVideo();
            }
            var s = new FieldAndCompensatorCalibrationTool(this);
            await s.DoCalibration((bool ret) =>
            {
                InitializeVision();
            });
        }

        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            try
            {
                // Opening the settings screen is limited to one accepted click per 1000 ms.
                if (!MultiClickCheck(1000))
                    return;

                StartFragment(typeof(MeasureSettingFragment), parcelableData);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Returns true and records the time only when more than interval ms have passed since the
        /// last accepted click, and a rejected click does not move the timestamp. For example, with
        /// an accepted click at 0 ms, a tap at 600 ms is rejected and a tap at 1001 ms is accepted.
        /// </summary>
        private bool MultiClickCheck(double interval)
        {
            var dt = DateTime.Now;
            var span = dt - _DateTimeSettingClick;

            if (span.TotalMilliseconds > interval)
            {
                _DateTimeSettingClick = dt;
                return true;
            }
            return false;
        }

        protected override void OnStartMeasureSetItem()
        {
            try
            {
                // Read-only entry into the set-item screen, the counterpart of the editable
                // HeightSet menu path.
                GlobalData.IsMeasureEditable = false;
                StartFragmentEx(typeof(MeasureItemSetTabFragment));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        // 手入力測定が完了しました。
        protected virtual void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                // Forwarded only to a TS view; any other Instance type is ignored.
                if (Instance is BaseMeasureTSView instance)
                    instance.OnManualMeasureCompleted(tsRawData);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnMeasureSettingCaption(BaseMeasureTSView instance)
        {
            // Caption values come from the global target settings. If either value is missing,
            // both are taken from the view so the pair is never mixed; a global height with an
            // empty prism constant therefore uses both view values.
            var heightTargetTotal = GlobalData.TargetSetData.HeightTargetTotal;
            var prismConst = GlobalData.TargetSetData.PrismConst;

            if (!heightTargetTotal.HasValue || !prismConst.HasValue)
            {
                heightTargetTotal = instance.HeightTarget.Item;
                prismConst = instance.PrismConst.Item;
            }
            OnSetMeasureButtonCaption(instance, heightTargetTotal, prismConst);
        }

        /// <summary>
        /// Empty in this class; derived fragments override it to write the captions. The captions
        /// are set from initialisation, target-type changes and vision start.
        /// </summary>
        protected virtual void OnSetMeasureButtonCaption(BaseMeasureTSView instance, Distance heightTargetTotal, Distance prismConst)
        {
        }

        /// <summary>測定インスタンスに合わせてボタンを初期化します。</summary>
        protected void InitializeButtonControl(BaseMeasureTSView instance)
        {
            // The fragment's centre button mirrors the view's ButtonMSR, and its OK button mirrors
            // the view's ButtonOK, in caption, visibility and enabled state.
            ButtonCenterCaption = instance.ButtonMSR.TextMain;
            VisibleButtonCenter = instance.ButtonMSR.Visible;
            EnabledButtonCenter = instance.ButtonMSR.Enabled;
            ButtonOKCaption = instance.ButtonOK.TextMain;
            VisibleButtonOK = instance.ButtonOK.Visible;
            EnabledButtonOK = instance.ButtonOK.Enabled;

            OnMeasureSettingCaption(instance);
        }

        /// <summary>測定画面でのOKボタンが押された時のイベント処理を行うメソッド</summary>
        protected void ButtonOKClickCallback(object sender, EventArgs e)
        {
            // Both callbacks use OnMultiClickCheck, a gate separate from the settings-click
            // timestamp kept in MultiClickCheck.
            if (OnMultiClickCheck())
                OnButtonOKClick(sender, e);
        }

        /// <summary>測定画面での距離測定ボタンが押された時のイベント処理を行うメソッド</summary>
        protected void ButtonMsrClickCallback(object sender, EventArgs e)
        {
            if (OnMultiClickCheck())
                OnButtonMsrClick(sender, e);
        }

        /// <summary>測定機イベント</summary>
        protected virtual void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            try
            {
                var instance = Instance as BaseMeasureTSView;

                // Nothing is done without an attached Activity, because every UI change below goes
                // through Activity.RunOnUiThread.
                if (instance != null && Activity != null)
                {
                    switch (e.EventType)
                    {
                        case MsrDistEventType.StartAccMsr:
                        case MsrDistEventType.MsrDistStart:
                        case MsrDistEventType.PreMsrDistStart:
                            // Start events disable the controls, then turn the measure button
                            // alone back on after a 50 ms wait; the wait runs on a pool thread so
                            // the UI thread is not blocked.
                            Activity.RunOnUiThread(() => OnMsrControlsStateChange(false));
                            Activity.RunOnUiThread(async () =>
                            {
                                await Task.Run(() => Thread.Sleep(50));

                                SetViewEnabled(Resource.Id.buttonMsr, true);
                            });
                            break;
                        case MsrDistEventType.AutoMsrDistStart:
                            // An automatic start changes the controls only in data recorder mode;
                            // otherwise this event falls through to the view alone.
                            if (TSControl.IsDataRecorderMode)
                            {
                                Activity.RunOnUiThread(() => OnMsrControlsStateChange(false));
                                Activity.RunOnUiThread(async () =>
                                {
                                    await Task.Run(() => Thread.Sleep(50));

                                    SetViewEnabled(Resource.Id.buttonMsr, true);
                                });
                            }
                            break;
                        case MsrDistEventType.Stopped:
                            // Stopped re-enables all controls, then the measure button again after
                            // the same 50 ms wait.
                            Activity.RunOnUiThread(() => OnMsrControlsStateChange(true));
                            Activity.RunOnUiThread(async () =>
                            {
                                await Task.Run(() => Thread.Sleep(50));

                                SetViewEnabled(Resource.Id.buttonMsr, true);
                            });
                            break;
                    }

                    // The view processes every event after the UI updates above have been queued.
                    instance.OnEdmDataReceived(sender, e);

                    if (e.EventType == MsrDistEventType.MsrDistComplete)
                    {
                        // A completed measurement is copied into the shared SelectData buffer that
                        // other screens read.
                        GlobalData.SelectData.TSRawData.Copy(instance.TSRawDataMeasured);

                        if (VisionManager.InstrumentType == VisionManager.Instrument_Type.ROBOTIC)
                        {
                            if (instance != null)
                                ScanParameterModel.Instance().IsVisibleCrosshair = instance.IsRotateLimits;
                        }

                        // The OK state is updated only when AverageCount is 0 and no
                        // pre-measurement is running; in other cases OK keeps its current state.
                        if (GlobalData.TSControl != null && GlobalData.TSControl.AverageCount == 0 && !instance.IsPreMeasureing)
                        {
                            if (Activity != null)
                                Activity.RunOnUiThread(() => SetViewEnabled(Resource.Id.buttonOK, instance.MeasureOK));

                            instance.ButtonOK.Enabled = instance.MeasureOK;
                        }
                    }
                    else if (e.EventType == MsrDistEventType.Stopped)
                    {
                        // If the stop came from a pre-measurement, the flag is cleared and nothing
                        // else happens. Otherwise the servo mode is set, and only on success is
                        // the stopped state applied on the dispatcher.
                        Task.Run(async () =>
                        {
                            if (instance.IsPreMeasureStopping)
                            {
                                instance.IsPreMeasureStopping = false;
                                return;
                            }

                            if (await instance.SetServoModeModule())
                                Dispatcher.Invoke(() => instance.SetMeasureStoppedModule());
                        });
                    }

                    // The pager is rebuilt for every event type, not only for the ones handled
                    // above.
                    ReinitializeViewPager(instance.MeasurePageList);

                    // These five events change whether measuring is running, so the options menu
                    // is rebuilt to match.
                    if (e.EventType == MsrDistEventType.AutoMsrDistStart ||
                        e.EventType == MsrDistEventType.StartAccMsr ||
                        e.EventType == MsrDistEventType.MsrDistStart ||
                        e.EventType == MsrDistEventType.PreMsrDistStart ||
                        e.EventType == MsrDistEventType.Stopped)
                    {
                        InvalidateOptionsMenu();
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnRemoteCommandReceived(object sender, EventArgs e)
        {
            try
            {
                // Instrument parameters are read again on each command. The sender carries the
                // received command text, and a non-string sender would throw at the cast, caught
                // below.
                var ioPrm = new InstrumentPrmIO();
                ioPrm.Read();

                if (ioPrm.IsUseRemoteCatcher)
                {
                    if ((string)sender == "*RCA")
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            // Starts a measurement through the same path as the measure button,
                            // but without the multi-click gate.
                            OnButtonMsrClick(sender, e);
                        });
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseMeasureTSView;

                if (instance != null)
                {
                    instance.OnAngleChanged();


                    // The pager is rebuilt after the view has taken in the new angles.
                    ReinitializeViewPager(instance.MeasurePageList);

                    if (VisionManager.InstrumentType == VisionManager.Instrument_Type.ROBOTIC)
                    {
                        if (instance != null)
                        {
                            // On robotic instruments the crosshair slope distance is passed to
                            // VisionManager, falling back to a fixed 10 when no slope distance is
                            // present.
                            VisionManager.SlopeLength = (double)(instance.TSRawDataCrosshair.SlopeDistance.HasValue ?
                                instance.TSRawDataCrosshair.SlopeDistance : (Distance)10d);
                            ScanParameterModel.Instance().IsVisibleCrosshair = instance.IsRotateLimits;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected virtual void OnTiltOverRange(object sender, EventArgs e)
        {
            try
            {
                // The tilt warning is acted on only when the controller is connected (DONE) and
                // tilt correction is not OFF.
                if (GlobalData.TSControl != null && GlobalData.TSControl.ConnectionState == TSControl.TConnectionState.DONE &&
                    GlobalData.TSControl.CorrectionTilt != TSControl.CorrectionTiltValue.OFF)
                {
                    Sound.Play(Sound.CommonSound.TiltAngle);

                    DoBubbleOrCalibration();
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void DoBubbleOrCalibration()
        {
            // Measurement is stopped first, and controls are re-enabled only when the stop reports
            // true. Then calibration runs, or the bubble utility opens if no calibration check is
            // pending.
            if ((Instance as BaseMeasureTSView).StopMeasureModule())
            {
                EnabledButtonMsr = true;
                OnMsrControlsStateChange(true);
            }

            try
            {
                if (FieldAndCompensatorCalibrationTool.IsCheckCalibrationState)
                    await DoCalibration();
                else
                    ActivityParents.StartActivityModule(typeof(UtilityBubbleActivity));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Empty in this class; it is called with false on measurement starts and with true on
        /// stops or refused starts.
        /// </summary>
        protected virtual void OnMsrControlsStateChange(bool enabled)
        {
        }

        protected virtual void OnMsrControlsStateChangeButtonOKFlag(ref bool buttonOKflag)
        {
        }

        private void OnInvalidOperation(object sender, EventArgs e)
        {
            try
            {
                // An invalid operation is passed on as a connection-changed event with a null
                // sender.
                GlobalData.OnConnectionChanged(null, new ConnectionEventArgs(ConnectionEventType.InvalidOperation));
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void OnTargetTypeChange(object sender, EventArgs e)
        {
            // The controller raises this event, so the work is marshalled to the dispatcher. The
            // view's settings are replaced through the property, whereas OnInitalizeVisionStart
            // copies into the existing object.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    var instance = Instance as BaseMeasureTSView;

                    instance.TargetSetData = GlobalData.TargetSetData;

                    OnSetMeasureButtonCaption(instance, GlobalData.TargetSetData.HeightTargetTotal, GlobalData.TargetSetData.PrismConst);
                }
                catch (System.Exception ex)
                {
                    MesBox.ShowUnexpected(ex);
                }
            });
        }

        protected override void OnKeyDownDpad(Keycode keycode)
        {
            var ts = GlobalData.TSControl;

            // D-pad jogging starts only while connected and not measuring; key-up and OnDestroy
            // always stop it.
            if (ts != null && !ts.IsMeasureing)
                JoysticStart(keycode);
        }

        protected override void OnKeyUpDpad(Keycode keyCode) 
        {
            JoysticStop();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            JoysticStop();
        }

        protected override void OnInitalizeVisionStart()
        {
            if (GlobalData != null && GlobalData.TSControl != null)
            {
                // The controller gets a dispatcher wrapper around the activity before the view is
                // bound to it and given a copy of the target settings.
                GlobalData.TSControl.Activity = new ActivityWPF(Activity.Dispatcher);

                var instance = Instance as BaseMeasureTSView;                
                instance.TSControl = GlobalData.TSControl;                
                instance.TargetSetData.Copy(GlobalData.TargetSetData);
            }
        }

        protected override void OnInitalizeVisionEnd()
        {
            // Tracking is set to LASER in data recorder mode and to SINGLE otherwise.
            var instance = Instance as BaseMeasureTSView;

            // レーザー トラッキングの設定
            if (TSControl.IsDataRecorderMode)
                instance.TrackingMode = TrackingType.LASER;
            else
                instance.TrackingMode = TrackingType.SINGLE;

            #region デバッグの場合に表示されるミスを防ぐ
            // Applies to the real-instrument path (no debug communication): old data is cleared
            // and the buttons return to their initial states before the pre-measure setup.
            if (instance.DebugPrmIO.CommWay == CommWay.Null)
            {
                instance.ClearMsrData(true);
                EnabledButtonLeft = true;
                EnabledButtonMsr = true;
                EnabledButtonOK = instance?.InitialButtonOKEnabled == true ? true : false;
                instance.ButtonOK.Enabled = instance?.InitialButtonOKEnabled == true ? true : false;
                instance.PreMeasureSetup();
            }
            #endregion

            if ((GlobalData == null))
                return;

            if (GlobalData.TSControl != null)
            {
                // In data recorder mode the controller follows the view's AngleUpdateEnabled;
                // otherwise updates are always on. This undoes the switch-off done in OnPause.
                if (TSControl.IsDataRecorderMode)
                {
                    GlobalData.TSControl.AngleUpdateEnabled = instance.AngleUpdateEnabled;
                }
                else
                {
                    GlobalData.TSControl.AngleUpdateEnabled = true;
                }
            }

            // Captions come straight from the global target settings here, without the fallback to
            // the view values used in OnMeasureSettingCaption.
            OnSetMeasureButtonCaption(instance, GlobalData.TargetSetData.HeightTargetTotal, GlobalData.TargetSetData.PrismConst);

            instance.OnMsrSettingsChanged(GlobalData.TargetSetData);

            // Invalidate Option menu To call OnPrepareOptionsMenu 
            InvalidateOptionsMenu();

            // The angle handling runs once at start-up so the pager and the robotic crosshair are
            // right before the first AngleChanged event from the controller.
            instance.OnAngleChanged();

            OnAngleChanged(this, EventArgs.Empty);
        }
        #endregion
    }
}
