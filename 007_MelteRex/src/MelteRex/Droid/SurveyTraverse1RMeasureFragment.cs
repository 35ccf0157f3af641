/*
 * Runs a traverse measuring screen built on SurveyTraverse1RMeasureView, whose FaceChanged and
 * ButtonOKClick events are wired when it is created. When the view reports face F2, control moves
 * on to SurveyTraverse1LMeasureFragment. Pressing OK runs the view's work, locks the OK button and
 * back key, and records this fragment in GlobalData.SurveyTranverseLogic.BackPageType, which the
 * re-measure fragment later goes back to. The options menu can start a flip, horizontal-angle
 * setup, auto mode or the auto-measure submenu. A returning result with a CoordID of 1 or more
 * makes the view set its last point name.
 */
using Android.OS;
using Android.Runtime;
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class SurveyTraverse1RMeasureFragment : BaseSurveyTraverseMeasureFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new SurveyTraverse1RMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.SurveyTranverseLogic);
            instance.FaceChanged += OnFaceChanged;
            // The view's own OK event is routed to the base OnButtonOKClick handler, separate from
            // the OnButtonOKClicked override below.
            instance.ButtonOKClick += OnButtonOKClick;
            return instance;
        }

        protected override void OnAngleChanged(object sender, EventArgs e)
        {
            try
            {
                var view = (Instance as SurveyTraverse1RMeasureView);
                if (view != null)
                {
                    view.OnAngleChanged();
                    ReinitializeViewPager(view.MeasurePageList);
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
                // Only TkFaceDirectionType is read, so the base view type is enough for the cast.
                var view = (Instance as BaseTraverseMeasureView);
                if (view != null)
                {
                    var faceDirectionType = view.TkFaceDirectionType;
                    switch (faceDirectionType)
                    {
                        // F1 means this page keeps going.
                        case TraverseData.FaceDirectionType.F1:
                            break;
                        // F2 marks the video as already started and opens
                        // SurveyTraverse1LMeasureFragment with Bool set to true in its parcel.
                        case TraverseData.FaceDirectionType.F2:
                            GlobalData.IsAlreadyStartVideo = true;
                            ParcelableData parcelableData = new ParcelableData();
                            parcelableData.Bool = true;
                            StartFragmentEx(typeof(SurveyTraverse1LMeasureFragment), parcelableData);
                            break;
                    }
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
                var view = (Instance as SurveyTraverse1RMeasureView);
                if (view != null)
                {
                    var nextPage = view.DoWork();
                    ReinitializeTopView(view);
                    ReinitializeViewPager(view.MeasurePageList);

                    // After the work is done, the menu is rebuilt and the back key is disabled. OK
                    // is switched off both in the fragment's flag and on the view's own button, so
                    // neither can repeat the step.
                    InvalidateOptionsMenu();
                    BackKeyMode              = BackKeyType.None;
                    EnabledButtonOK          = false;
                    view.ButtonOK.Enabled    = false;

                    // Stored before any navigation, so pages that call
                    // BackToFragmentEx(BackPageType), such as the re-measure fragment, return
                    // here.
                    GlobalData.SurveyTranverseLogic.BackPageType = typeof(SurveyTraverse1RMeasureFragment);

                    // Only ExtensionHori leaves the page, for SurveyTraverseKakusaFragment. Kakusa
                    // and any other value stay on this screen with OK disabled.
                    switch (nextPage)
                    {
                        case TraversePage.ExtensionHori:
                            StartFragmentEx(typeof(SurveyTraverseKakusaFragment));
                            break;
                        case TraversePage.Kakusa:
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

                // Distance is only the starting value. GetMenuItem overwrites it through ref, and
                // nothing is handled unless it returns true and the view cast succeeds.
                BaseTraverseMeasureView.OptionMenuItem menu = BaseTraverseMeasureView.OptionMenuItem.Distance;
                var view = (Instance as SurveyTraverse1RMeasureView);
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
                            // The method is async void, but the awaited connection check stays
                            // inside the try, so a failure after the await is still shown by
                            // MesBox. The setup fragment opens only when the check returns true.
                            if (await OnCheckConnect())
                            {
                                StartFragment(typeof(SetupHorizontalAngleFragment));
                            }
                            break;
                        case BaseTraverseMeasureView.OptionMenuItem.Measurement:
                            view.DoAutoSetMode(TraverseData.AutoModeType.Auto);  //Auto mode
                            // The menu is rebuilt so its items reflect the auto mode just set on
                            // the view.
                            InvalidateOptionsMenu();
                            break;
                        case BaseTraverseMeasureView.OptionMenuItem.AutomaticChoice:
                            StartFragmentEx(typeof(SurveyTraverseAutoMeasureSubMenuFragment));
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
        /// <summary>
        /// OnMeasureSettingClick
        /// </summary>
        /// <param name="parcelableData"></param>
        protected override void OnMeasureSettingClick(ParcelableData parcelableData)
        {
            // Unlike the other two fragments, which leave this hook empty, this one forwards the
            // parcel to the measure-setting fragment.
            StartFragment(typeof(SurveyTraverseMeasureSettingFragment), parcelableData);
        }

        #region OnActivityResult
        /// <summary>
        /// OnActivityResult
        /// </summary>
        /// <param name="data"></param>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);
                var view = (Instance as SurveyTraverse1RMeasureView);
                ParcelableData parcelableData = GetParcelableExtra();
                // A null parcel, a CoordID of 0 or below, or a failed view cast all leave the view
                // unchanged.
                if (parcelableData != null)
                {
                    if (parcelableData.CoordID >= 1 && view != null)
                    {
                        view.SetLastPointName();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion --OnActivityResult
    }
}
