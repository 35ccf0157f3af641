/*
 * Runs the shared logic for traverse measurement screens and forwards button presses, results and
 * menu picks to the view in Instance, cast to BaseTraverseMeasureView. When the view's
 * DebugPrmIO.CommWay is TargetSetClass, OK and measure presses go to the instrument after
 * connection checks. For other comm ways, the view's debug raw data is staged in
 * GlobalData.SelectData.TraverseTSRawData and SurveyTraverseMeasureManualFragment is opened; its
 * return is recognised in OnActivityResult by ManualMeasureID. Flip, face-2 flip and auto-half run
 * on background tasks that turn prism-locked events off for a 2000 ms pause. UI state is always
 * changed back through Dispatcher.Invoke.
 */
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.App;

    public abstract class BaseSurveyTraverseMeasureFragment : BaseMeasureTSFragment
    {
        /// <summary>
        /// Private copy of the shared raw data, taken in OnGetParcelableData and applied to the
        /// view in OnResume only while _FlipDebugFlag is set.
        /// </summary>
        private TsuikaiTSRawData _TraverseTSRawData = new TsuikaiTSRawData();
        /// <summary>
        /// Set only when OnGetParcelableData captured non-empty shared data, and cleared by
        /// OnResume once that data is applied, so the captured data is used at most once.
        /// </summary>
        private bool _FlipDebugFlag = false;

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Returns early if OnCheckConnect fails. On TargetSetClass the press is forwarded only if
        /// the instrument is connected and autofocus is not running. On other comm ways, a reading
        /// missing either angle opens manual entry instead of being recorded.
        /// </summary>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                if (!await OnCheckConnect()) return;

                var instance = Instance as BaseTraverseMeasureView;
                if (instance != null)
                {
                    if (instance.DebugPrmIO.CommWay == CommWay.TargetSetClass)
                    {
                        if (!await GlobalData.CheckConnectedTS()) return;

                        // While autofocus is running the press is refused with the error sound,
                        // and nothing is forwarded to the view.
                        if (instance.TSControl.AutoFocusing)
                        {
                            Sound.Play(Sound.CommonSound.ERROR);
                            return;
                        }
                        else
                        {
                            // OK is disabled before the press is forwarded, so the button is
                            // already off while the view and OnButtonOKClicked handle the record.
                            EnabledButtonOK = false;
                            instance.OnButtonOKClick(sender, e);
                            OnButtonOKClicked(sender, e);
                            return;
                        }
                    }
                    else
                    {
                        // A reading with no horizontal or no vertical angle can't be recorded as
                        // is. The debug data, target height, prism constant and point name are
                        // placed in the shared GlobalData slot for the manual entry fragment to
                        // read.
                        if ((!instance.TraverseTSRawData.HorizontalAngle.HasValue) || (!instance.TraverseTSRawData.VerticalAngle.HasValue))
                        {
                            GlobalData.SelectData.TraverseTSRawData.Copy(instance.TraverseTSRawDataDebug);
                            GlobalData.SelectData.TraverseTSRawData.SetTargetHeight(instance.HeightTarget.Item);
                            GlobalData.SelectData.TraverseTSRawData.SetPrismConst(instance.PrismConst.Item);
                            GlobalData.SelectData.TraverseTSRawData.PointName = instance.PointName.Item;
                            // Bool false marks manual entry opened from OK; OnButtonMsrClick sends
                            // true. The ID lets OnActivityResult recognise the return.
                            var parcelableData = new ParcelableData()
                            {
                                ID = ManualMeasureID,
                                Bool = false
                            };
                            StartFragment(typeof(SurveyTraverseMeasureManualFragment), parcelableData);
                            return;
                        }
                    }
                    // Reached only on non-TargetSetClass comm ways when both angles are present.
                    // The view records first, then the overridable OnButtonOKClicked hook runs.
                    instance.OnButtonOKClick(sender, e);
                    OnButtonOKClicked(sender, e);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Measure press. On TargetSetClass it requires a connected instrument and a passing
        /// CheckFaceDirection. Any other comm way goes straight to manual entry with Bool true.
        /// </summary>
        protected override async void OnButtonMsrClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureView;
                if (instance != null)
                {
                    if (instance.DebugPrmIO.CommWay == CommWay.TargetSetClass)
                    {
                        if (!await GlobalData.CheckConnectedTS()) return;
                        if (!instance.CheckFaceDirection()) return;

                        // The center button and measure controls are locked for the measurement.
                        // They are unlocked here only if the view's OnButtonMsrClick returns
                        // false; otherwise they stay locked.
                        EnabledButtonCenter = false;
                        OnMsrControlsStateChange(false);
                        // PreMeasureEnd(false) runs on a pool thread, and the view's click handler
                        // is then run on the dispatcher.
                        await Task.Run(() =>
                        {
                            instance.PreMeasureEnd(false);
                            this.Dispatcher.Invoke(() => 
                            {
                                if (!instance.OnButtonMsrClick(sender, e))
                                {
                                    EnabledButtonCenter = true;
                                    OnMsrControlsStateChange(true);
                                }
                            });
                        });
                    }
                    else
                    {
                        // Same staging as the OK path, but PreMeasureEnd(true) is called first and
                        // the entry is opened with Bool true.
                        instance.PreMeasureEnd(true);
                        GlobalData.SelectData.TraverseTSRawData.Copy(instance.TraverseTSRawDataDebug);
                        GlobalData.SelectData.TraverseTSRawData.SetTargetHeight(instance.HeightTarget.Item);
                        GlobalData.SelectData.TraverseTSRawData.SetPrismConst(instance.PrismConst.Item);
                        GlobalData.SelectData.TraverseTSRawData.PointName = instance.PointName.Item;
                        var parcelableData = new ParcelableData()
                        {
                            ID = ManualMeasureID,
                            Bool = true
                        };
                        StartFragment(typeof(SurveyTraverseMeasureManualFragment), parcelableData);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// On a ManualMeasureID return, the shared raw data is applied and OK is enabled if
        /// MeasureOK or InitialButtonOKEnabled holds. On a MeasureSettingID return, the view gets
        /// GlobalData.TargetSetData. The top view and pager are rebuilt even when no result data
        /// came back.
        /// </summary>
        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureView;
                if (instance != null)
                {
                    var parcelableData = GetResultExtraEx(data);
                    if (parcelableData != null)
                    {
                        if (parcelableData.ID == ManualMeasureID)
                        { 
                            OnManualMeasureCompleted(GlobalData.SelectData.TraverseTSRawData);
                            // Example: MeasureOK false and InitialButtonOKEnabled true gives an
                            // enabled OK, both on the view's button and on the fragment.
                            instance.ButtonOK.Enabled = instance.MeasureOK || instance.InitialButtonOKEnabled;
                            EnabledButtonOK = instance.MeasureOK || instance.InitialButtonOKEnabled;
                        }
                        else if (parcelableData.ID == MeasureSettingID)
                        {
                            instance.OnMsrSettingsChanged(GlobalData.TargetSetData);
                        }
                    }
                    ReinitializeTopView(instance);
                    ReinitializeViewPager(instance.MeasurePageList);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// Passes the raw data to the view; does nothing if Instance is not a
        /// BaseTraverseMeasureView.
        /// </summary>
        protected override void OnManualMeasureCompleted(TSRawData traverseTSRawData)
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureView;
                if (instance != null)
                    instance.OnManualMeasureCompleted(traverseTSRawData);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance;
                if (instance != null)
                {
                    CustomFragmentAdapter.GetItem(ListView, sender);
                    CustomPopupMenu popup = new CustomPopupMenu(Activity, sender);
                    // The popup is built from the view's PopupMenu items, and the picks arrive in
                    // OnPopupMenu_ItemClick.
                    popup.Show(SetPopupMenuClick(instance.PopupMenu), false);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// After the base handler, only the Flip item is acted on here, by running DoFlip under a
        /// progress dialog.
        /// </summary>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                var menu = SelectItemData.GetMenuItem<BaseTraverseMeasureView.PopupMenuItem>(sender);
                if (menu.ok)
                {
                    if (menu.menu == BaseTraverseMeasureView.PopupMenuItem.Flip)
                    {
                        Progress = new CustomProgressDialog(Activity);
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        Progress.Show(DoFlip);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        protected virtual void OnTargetChangedByAngleChanged(TraversePointData traversePointData)
        {
            try
            {
                var instance = (Instance as BaseMeasureTSView);
                // Refreshes the measure button caption from the new point's target height and
                // prism constant; the cast result is passed on as is.
                OnSetMeasureButtonCaption(instance, traversePointData.TargetHeight, traversePointData.PrismConst);
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// The view's OnAngleChanged runs on the caller's thread, and the button updates run on the
        /// dispatcher.
        /// </summary>
        protected virtual void OnAngleChanged(BaseTraverseMeasureView instance)
        {
            instance.OnAngleChanged();
            this.Dispatcher.Invoke(() =>
            {
                // Button states are synced only while the measurement is not yet OK.
                // OnFocusControl runs only when OK actually changes, e.g. disabled to enabled.
                if (!instance.MeasureOK)
                {
                    if (EnabledButtonOK != instance.ButtonOK.Enabled)
                    {
                        EnabledButtonOK = instance.ButtonOK.Enabled;
                        OnFocusControl();
                    }

                    EnabledButtonCenter = instance.ButtonMSR.Enabled;
                }

                ReinitializeTopView(instance);
                ReinitializeViewPager(instance.MeasurePageList);
            });
        }
        protected override void OnStopMeasure(bool mode)
        {
            // The mode argument is ignored and false is always passed to the base.
            base.OnStopMeasure(false);
        }

        /// <summary>
        /// Reads this fragment's launch extra. The shared raw data is captured only when Bool is
        /// true, the comm way is not TargetSetClass and the shared data is not empty.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtra();

                var instance = Instance as BaseTraverseMeasureView;
                if (ParcelableData != null)
                {
                    if (ParcelableData.Bool)
                    {
                        if (instance != null && instance.DebugPrmIO.CommWay != CommWay.TargetSetClass)
                        {
                            if (!GlobalData.SelectData.TraverseTSRawData.IsEmpty)
                            {
                                _TraverseTSRawData.Copy(GlobalData.SelectData.TraverseTSRawData);
                                _FlipDebugFlag = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                var instance = Instance as BaseTraverseMeasureView;
                // IsFaceChange is set 100 ms later on a pool thread. This is not awaited, so the
                // block below runs before it.
                Task.Run(async () =>
                {
                    await Task.Delay(100);
                    instance.IsFaceChange = true;
                });

                // Applies the captured data once: it is copied into the view's TSRawData and
                // recalculated. Then the view's and the shared traverse raw data are emptied so
                // the staged values are not reused.
                if (_FlipDebugFlag)
                {
                    instance.TSRawData.Copy(_TraverseTSRawData);
                    instance.OnAngleChanged();
                    instance.TraverseTSRawData.Empty();
                    GlobalData.SelectData.TraverseTSRawData.Empty();
                    _FlipDebugFlag = false;
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Runs DoFlipMain on a pool thread, then queues the dialog dismiss on the dispatcher.
        /// </summary>
        protected void DoFlip()
        {
            Task.Run(() =>
            {
                DoFlipMain();
                this.Dispatcher.Invoke(() => Progress?.Dismiss());
            });
        }
        /// <summary>
        /// Prism-locked events are off while the instrument flips and for a 2000 ms pause after,
        /// then turned back on before the debug data is set.
        /// </summary>
        private async void DoFlipMain()
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureView;
                if (instance != null)
                {
                    instance.SetEnablePrismLockedEvent(false);
                    instance.Flip();

                    await Task.Delay(2000);

                    instance.SetEnablePrismLockedEvent(true);
                    instance.SetDebugData();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// Face-2 flip. Step one flips and pauses on a pool thread and is fully awaited; step two
        /// recalculates on the dispatcher, syncs OK for the File comm way and dismisses the dialog.
        /// </summary>
        protected async void DoFlipEx()
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureFace2View;
                //① 鏡体回転
                await Task.Run(async () =>
                {
                    if(instance != null)
                    {
                        instance.SetEnablePrismLockedEvent(false);
                        instance.DoFlipEx();
                        await Task.Delay(2000);
                        instance.SetEnablePrismLockedEvent(true);
                    }
                });

                //② データの再計算
                this.Dispatcher.Invoke(() => 
                {
                    if (instance != null)
                    { 
                        instance.CalcDebug();
                        SetDebugEnabledButtonOK(instance);
                    }
                    Progress?.Dismiss();
                });
            }
            catch (Exception e)
            {
                // The dialog is also dismissed on failure, before the error is shown.
                Progress.Dismiss();

                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Awaits the whole auto-half, including its 2000 ms pause, before dismissing the dialog.
        /// </summary>
        protected void DoAutoHalf()
        {
            Task.Run(async () =>
            {
                await DoAutoHalfMain();
                this.Dispatcher.Invoke(() => Progress?.Dismiss());
            });
        }
        /// <summary>
        /// Catches errors from the core so they are shown and the dismiss in DoAutoHalf still runs.
        /// </summary>
        private async Task DoAutoHalfMain()
        {
            try
            {
                await DoAutoHalfCore();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        private async Task DoAutoHalfCore()
        {
            var instance = Instance as BaseTraverseMeasureView;
            if (instance != null)
            {
                // MeasureOK is cleared before the auto-half starts; prism-locked events are then
                // paused around it as in a flip.
                instance.MeasureOK = false;
                instance.SetEnablePrismLockedEvent(false);
                instance.DoAutoHalf();
                await Task.Delay(2000);
                instance.SetEnablePrismLockedEvent(true);
            }
        }

        /// <summary>
        /// Copies the view's OK state to the fragment only for the File comm way. A null view or
        /// any other comm way leaves OK unchanged.
        /// </summary>
        protected void SetDebugEnabledButtonOK(BaseMeasureTSView instance)
        {
            if ((instance != null) && (instance.DebugPrmIO.CommWay == CommWay.File))
            {
                this.Dispatcher.Invoke(() =>
                {
                    EnabledButtonOK = instance.ButtonOK.Enabled;
                });
            }
        }
    }
}
