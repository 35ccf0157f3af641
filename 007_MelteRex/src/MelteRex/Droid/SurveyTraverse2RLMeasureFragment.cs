/*
 * Runs a traverse measuring screen built on SurveyTraverse2RLMeasureView, keeping the fragment's
 * OK and center buttons in step with the view's ButtonOK and ButtonMSR. Face changes update the
 * title, angle changes go to the base OnAngleChanged(view) overload, and target changes caused by
 * angles go to the base handler. On OK the view's DoWork picks the next step: the Kakusa fragment,
 * an auto half-measurement under a progress dialog, a return to the result fragment, or a DoFlipEx
 * run under a progress dialog. The options menu matches the 1R screen plus a measurement-results
 * entry, and the measure-setting hooks are empty.
 */
using Android.OS;
using Android.Runtime;
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class SurveyTraverse2RLMeasureFragment : BaseSurveyTraverseMeasureFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new SurveyTraverse2RLMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.SurveyTranverseLogic);
            instance.FaceChanged += OnFaceChanged;
            instance.TargetChangedByAngleChanged += OnTargetChangedByAngleChanged;
            return instance;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                var view = (Instance as SurveyTraverse2RLMeasureView);
                EnabledButtonLeft = false;
                // If the cast fails, only the left button and back key are set. Otherwise the
                // fragment mirrors the view's current button states.
                if (view != null)
                {
                    EnabledButtonOK = view.ButtonOK.Enabled;
                    EnabledButtonCenter = view.ButtonMSR.Enabled;
                }
                // The back key is disabled on every start, not only after OK.
                BackKeyMode = BackKeyType.None;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var view = (Instance as SurveyTraverse2RLMeasureView);
                if (view != null)
                {
                    // Passes the typed view to the base overload, which does the view-specific
                    // refresh instead of this fragment calling OnAngleChanged and
                    // ReinitializeViewPager itself.
                    OnAngleChanged(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void OnFaceChanged()
        {
            try
            {
                var view = (Instance as SurveyTraverse2RLMeasureView);
                if (view != null)
                {
                    // The title is read from the view and applied through Dispatcher.Invoke rather
                    // than by calling SetTitle directly.
                    Dispatcher.Invoke(() =>
                    {
                        SetTitle(view.Title);
                    });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ButtonOK click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                var view = (Instance as SurveyTraverse2RLMeasureView);
                if (view != null)
                {
                    var nextPage = view.DoWork();

                    // OK is cleared first so that SetDebugEnabledButtonOK, which runs after it,
                    // decides the final OK state. The center button then copies the view's
                    // ButtonMSR.
                    EnabledButtonOK     = false;
                    SetDebugEnabledButtonOK(view);
                    EnabledButtonCenter = view.ButtonMSR.Enabled;

                    ReinitializeTopView(view);
                    ReinitializeViewPager(view.MeasurePageList);
                    // ExtensionHori, AutoMeasure, Inverse and ErrorPrism lead elsewhere. Any other
                    // page keeps this screen with the buttons as just set.
                    switch (nextPage)
                    {
                        case TraversePage.ExtensionHori:
                            StartFragmentEx(typeof(SurveyTraverseKakusaFragment));
                            break;

                        case TraversePage.AutoMeasure:
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            Progress.Show(DoAutoHalf);
                            break;

                        case TraversePage.Inverse:
                            // Inverse goes back to the existing SurveyTraverseResultFragment
                            // rather than starting a new one, unlike the MeasurementResults menu
                            // entry below.
                            BackToFragmentEx(typeof(SurveyTraverseResultFragment));
                            break;

                        case TraversePage.ErrorPrism:
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            // ErrorPrism runs DoFlipEx rather than the DoFlip used by the Dual
                            // menu item.
                            Progress.Show(DoFlipEx);
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region OptionMenu
        /// <summary>
        /// OperationItemSelected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected async override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // Measurement is the starting value here, where the 1R screen starts with
                // Distance. It is replaced through ref whenever GetMenuItem succeeds.
                BaseTraverseMeasureView.OptionMenuItem menu = BaseTraverseMeasureView.OptionMenuItem.Measurement;
                var view = (Instance as SurveyTraverse2RLMeasureView);
                if (SelectItemData.GetMenuItem(sender, ref menu) && view != null)
                {
                    switch (menu)
                    {
                        case BaseTraverseMeasureView.OptionMenuItem.Dual:
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            Progress.Show(DoFlip);
                            break;
                        case BaseTraverseMeasureView.OptionMenuItem.Distance:
                            // The horizontal-angle setup opens only if the awaited connection
                            // check returns true. Exceptions after the await are still caught
                            // below.
                            if (await OnCheckConnect())
                            {
                                StartFragment(typeof(SetupHorizontalAngleFragment));
                            }
                            break;
                        case BaseTraverseMeasureView.OptionMenuItem.Measurement:
                            view.DoAutoSetMode(TraverseData.AutoModeType.Auto);  //Auto mode
                            InvalidateOptionsMenu();
                            break;
                        case BaseTraverseMeasureView.OptionMenuItem.AutomaticChoice:
                            StartFragmentEx(typeof(SurveyTraverseAutoMeasureSubMenuFragment));
                            break;
                        // This entry exists only on this screen. It opens the result fragment with
                        // StartFragmentEx.
                        case BaseTraverseMeasureView.OptionMenuItem.MeasurementResults:
                            StartFragmentEx(typeof(SurveyTraverseResultFragment));
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion --OptionMenu

        #region MeasureSetting
        /// <summary>
        /// OnMeasureSettingClick
        /// </summary>
        /// <param name="parcelableData"></param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
        }

        /// <summary>
        /// OnMeasureSettingCaption
        /// </summary>
        /// <param name="instance"></param>
        protected override void OnMeasureSettingCaption(BaseMeasureTSView instance)
        {
        }
        #endregion
    }
}
