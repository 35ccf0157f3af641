/*
 * Drives the 1L traverse measurement screen on top of BaseSurveyTraverseMeasureFragment. It builds
 * a SurveyTraverse1LMeasureView wired to face changes, OK presses and angle-driven target changes.
 * After each recorded OK, the view's DoWork picks the next step: the Kakusa screen, an automatic
 * half-measure, the results screen, or a return to SurveyTraverse1RMeasureFragment followed by a
 * rotate. Face changes to Face1 also go back to the 1R screen. The option menu starts or stops
 * auto mode, flips, or lists results.
 */
using System;
using System.Threading;

namespace MelteRex.Droid
{
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.App;

    public class SurveyTraverse1LMeasureFragment : BaseSurveyTraverseMeasureFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view takes the instrument control, target set data and traverse logic from
            // GlobalData.
            var instance = new SurveyTraverse1LMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.SurveyTranverseLogic);
            instance.FaceChanged += OnFaceChanged;
            // The view's OK event is routed back through the base OnButtonOKClick, with its
            // connection and angle checks.
            instance.ButtonOKClick += OnButtonOKClick;
            instance.TargetChangedByAngleChanged += OnTargetChangedByAngleChanged;
            return instance;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                var instance = Instance as SurveyTraverse1LMeasureView;
                // The left button is always disabled here, and the back key is turned off below.
                EnabledButtonLeft = false;
                if (instance != null)
                {
                    EnabledButtonOK = instance.ButtonOK.Enabled;
                    EnabledButtonCenter = instance.ButtonMSR.Enabled;
                }

                // With the back key set to None, this screen is left only through its own
                // navigation.
                BackKeyMode = BackKeyType.None;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Order matters here. The base hook runs first, then the view's DoWork records and returns
        /// the next page. OK is turned off and may be turned back on for the File comm way.
        /// BackPageType is set to this fragment before any navigation.
        /// </summary>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                var instance = Instance as SurveyTraverse1LMeasureView;
                if (instance != null)
                {
                    var nextPage = instance.DoWork();
                    EnabledButtonOK = false;
                    SetDebugEnabledButtonOK(instance);
                    EnabledButtonCenter = instance.ButtonMSR.Enabled;
                    ReinitializeTopView(instance);
                    ReinitializeViewPager(instance.MeasurePageList);
                    GlobalData.SurveyTranverseLogic.BackPageType = typeof(SurveyTraverse1LMeasureFragment);
                    // A next page outside these four cases leaves the screen where it is.
                    switch (nextPage)
                    {
                        case TraversePage.Kakutou:
                            StartFragmentEx(typeof(SurveyTraverseKakusaFragment));
                            break;

                        case TraversePage.Half:
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            Progress.Show(DoAutoHalf);
                            break;

                        case TraversePage.Result:
                            StartFragmentEx(typeof(SurveyTraverseResultFragment));
                            break;

                        case TraversePage.Rotate:
                            // Goes back to the 1R fragment, passing an action that shows a
                            // progress dialog running DoRotate.
                            BackToFragmentEx(typeof(SurveyTraverse1RMeasureFragment), () =>
                            {
                                Progress = new CustomProgressDialog(Activity);
                                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                                Progress.Show(DoRotate);
                            });
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override void OnActivityResult(BaseDependOnOSCoreFragment.ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                var instance = Instance as SurveyTraverse1LMeasureView;
                var parcelableData = GetResultExtraEx(data);
                // Reacts only to a result with ID 100, and only when the view reports Half as its
                // next page. The dialog is then shown on the dispatcher.
                if (parcelableData != null && parcelableData.ID == 100)
                {
                    if ((instance != null) && (instance.GetNexPage() == TraversePage.Half))
                    {
                        Progress = new CustomProgressDialog(Activity);
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        this.Dispatcher.Invoke(() => Progress.Show(DoAutoHalf));
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        /// <summary>
        /// Event overload; it casts to the 1L view and reuses the base OnAngleChanged helper.
        /// </summary>
        protected override void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as SurveyTraverse1LMeasureView;
                if (instance != null)
                {
                    OnAngleChanged(instance);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Unlike DoFlipMain, this blocks its thread with Thread.Sleep for 2000 ms and then
        /// dismisses the progress dialog itself.
        /// </summary>
        private async void DoRotate()
        {
            try
            {
                var instance = Instance as SurveyTraverse1LMeasureView;
                if (instance != null)
                {
                    instance.SetEnablePrismLockedEvent(false);
                    instance.Flip();

                    Thread.Sleep(2000);

                    instance.SetEnablePrismLockedEvent(true);
                    instance.SetDebugData();
                }
                Progress?.Dismiss();

            }
            catch (Exception e)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Only a change to Face1 goes back to SurveyTraverse1RMeasureFragment, after
        /// GlobalData.IsAlreadyStartVideo is set. Other faces do nothing.
        /// </summary>
        private void OnFaceChanged()
        {
            try
            {
                var instance = Instance as BaseTraverseMeasureView;
                if(instance!= null)
                {
                    if (instance.TkFaceDirectionType == TraverseData.FaceDirectionType.Face1)
                    {
                        GlobalData.IsAlreadyStartVideo = true;
                        BackToFragmentEx(typeof(SurveyTraverse1RMeasureFragment));
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        // オプションメニュー選択
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                var menu = SelectItemData.GetMenuItem<BaseTraverseMeasureView.OptionMenuItem>(sender);
                var view = (Instance as SurveyTraverse1LMeasureView);
                // Menu picks are handled only when Instance is a SurveyTraverse1LMeasureView.
                if (menu.ok && view != null)
                {
                    if (menu.menu == BaseTraverseMeasureView.OptionMenuItem.AutoSetStop)
                    {
                        view.DoAutoSetMode(TraverseData.AutoModeType.NotSet);

                        // The options menu is rebuilt so it shows the stopped auto mode.
                        InvalidateOptionsMenu();
                    }
                    else if (menu.menu == BaseTraverseMeasureView.OptionMenuItem.AutoSet)
                    {
                        StartFragmentEx(typeof(SurveyTraverseAutoMeasureSubMenuFragment));
                    }
                    else if (menu.menu == BaseTraverseMeasureView.OptionMenuItem.Flip)
                    {
                        Progress = new CustomProgressDialog(Activity);
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        Progress.Show(DoFlip);
                    }
                    else if (menu.menu == BaseTraverseMeasureView.OptionMenuItem.ListView)
                    {
                        StartFragmentEx(typeof(SurveyTraverseResultFragment));
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        /// <summary>
        /// Both are overridden with empty bodies, so a measure-setting click or caption refresh
        /// does nothing on this screen.
        /// </summary>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData) { }
        protected override void OnMeasureSettingCaption(BaseMeasureTSView instance) { }
    }
}
