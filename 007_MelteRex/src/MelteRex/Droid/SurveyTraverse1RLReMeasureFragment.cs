/*
 * Runs the re-measure step of a traverse survey. It builds its view in ReMeasure mode from the
 * shared GlobalData instrument, target-set and traverse-logic objects, and sets the bottom buttons
 * from the view's state. On OK it runs the view's work and then either finishes itself or goes
 * back to the page stored in GlobalData.SurveyTranverseLogic.BackPageType, in one case starting an
 * auto half-measurement on the way. The measure-setting hooks are overridden with empty bodies, so
 * this step ignores them.
 */
using Android.OS;
using Android.Runtime;
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class SurveyTraverse1RLReMeasureFragment : BaseSurveyTraverseMeasureFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new SurveyTraverse1RLReMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.SurveyTranverseLogic, TraverseData.MeasureMode.ReMeasure);
            // Subscribed before the view is returned, so target changes caused by angle changes
            // reach the base handler from the first event on.
            instance.TargetChangedByAngleChanged += OnTargetChangedByAngleChanged;
            return instance;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // Runs after base.OnStart, so this is the left-button state this method leaves in
                // place.
                EnabledButtonLeft = false;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                var view = (Instance as SurveyTraverse1RLReMeasureView);
                // OK is enabled in both branches. Only the center button depends on whether the
                // view reports an SD1R value.
                if (view.IsSD1RHasValue)
                {
                    EnabledButtonCenter = true;
                    EnabledButtonOK     = true;
                }
                else
                {
                    EnabledButtonCenter = false;
                    EnabledButtonOK     = true;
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
                var view = (Instance as SurveyTraverse1RLReMeasureView);
                if (view != null)
                {
                    // DoWork returns the page to go to next. The top view and pager are rebuilt
                    // from the view's updated state before any navigation.
                    var nextPage = view.DoWork();
                    ReinitializeTopView(view);
                    ReinitializeViewPager(view.MeasurePageList);
                    // Case order does not matter in C#. ReMeasure and any unlisted page both go
                    // back to BackPageType, and ExtensionHori closes this fragment.
                    switch (nextPage)
                    {
                        case TraversePage.ExtensionHori:
                            FinishFragmentEx();
                            break;
                        case TraversePage.ReMeasure:
                        default:
                            BackToFragmentEx(GlobalData.SurveyTranverseLogic.BackPageType);
                            break;
                        case TraversePage.AutoMeasure:
                            // The progress dialog that runs DoAutoHalf is built inside a lambda
                            // handed to BackToFragmentEx, so it is opened whenever that method
                            // invokes the callback, not here.
                            BackToFragmentEx(GlobalData.SurveyTranverseLogic.BackPageType, () =>
                            {
                                Progress = new CustomProgressDialog(Activity);
                                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                                Progress.Show(DoAutoHalf);
                            });
                            break;
                    }
                }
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
                var view = (Instance as SurveyTraverse1RLReMeasureView);
                if (view != null)
                {
                    // The view recomputes first and the pager is then rebuilt from its new
                    // MeasurePageList. If the cast fails, the angle change is ignored.
                    view.OnAngleChanged();
                    ReinitializeViewPager(view.MeasurePageList);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        #region OptionMenu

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
