/*
 * TS measure screen for remote REM, opened directly from the remote submenu. The _isFirst flag
 * splits OnResume into two paths. The first resume moves the pager to the point page. Later
 * resumes rebuild the pages and enable OK only when the backup TS raw data has a slope distance.
 * When a remote measurement ends, or a manual measurement returns a slope distance, the pager
 * moves to the EDM information page. Both page changes use SetCurrentItem without smooth
 * scrolling.
 */
using System;

using Android.App;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App;
using static ObveDex.Mobile.App.MeasureDataTool;

namespace MelteRex.Droid
{
    /// <summary>
    /// TSリモートREM観測画面
    /// </summary>
    public class SurveyRemoteREMMeasureFragment : BaseMeasureTSFragment
    {
        /// <summary>
        /// True until the first OnResume has run, and never set back to true for this fragment
        /// instance.
        /// </summary>
        bool _isFirst = true;


        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRemoteREMMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                if (_isFirst)
                {
                    if (this.Instance is SurveyRemoteREMMeasureView view)
                    {
                        // The index is looked up from the view by page type, not hard-coded.
                        int index = view.GetPageIndexFromPageType(MeasurePageIndexType.Point);
                        ViewPager.SetCurrentItem(index, false);
                    }
                    _isFirst = false;
                }
                else
                {
                    if (this.Instance is SurveyRemoteREMMeasureView view)
                    {
                        ReinitializeViewPager(view.MeasurePageList);
                        // Example: if the backup SlopeDistance equals Distance.DataEmpty, OK is
                        // disabled; any other value enables it.
                        EnabledButtonOK = view.BackupTSRawData.SlopeDistance != Distance.DataEmpty ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnEdmDataReceived(object sender, MsrDistEventArgs e)
        {
            try
            {
                if (this.Instance is SurveyRemoteREMMeasureView view)
                {
                    // Only EndOfRemoteMeasure moves the pager. Every event that arrives while the
                    // instance is this view still goes to the base handler and rebuilds the top
                    // view.
                    if (e.EventType == MsrDistEventType.EndOfRemoteMeasure)
                    {
                        //距離測定が完了したら距離ページに移動する
                        int index = view.GetPageIndexFromPageType(MeasurePageIndexType.EdmInformation);
                        ViewPager.SetCurrentItem(index, false);
                    }

                    // The base handler is reached only inside the view type check, so no event is
                    // forwarded if the instance is another type.
                    base.OnEdmDataReceived(sender, e);
                    ReinitializeTopView(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        protected override void OnManualMeasureCompleted(TSRawData data)
        {
            try
            {
                base.OnManualMeasureCompleted(data);

                if (this.Instance is SurveyRemoteREMMeasureView view)
                {
                    // A manual measurement without a slope distance leaves the pager on its
                    // current page.
                    if (data.SlopeDistance != Distance.DataEmpty)
                    {
                        //距離測定が完了したら距離ページに移動する
                        int index = view.GetPageIndexFromPageType(MeasurePageIndexType.EdmInformation);
                        ViewPager.SetCurrentItem(index, false);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

    }
}
