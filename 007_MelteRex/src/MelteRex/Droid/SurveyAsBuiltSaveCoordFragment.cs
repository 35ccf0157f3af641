/*
 * Provides the Record page of the as-built results, a coordinate input screen backed by
 * SurveyAsBuiltSaveCoordView and the shared road-point logic. When the parcel data is read, the
 * view is filled from StakeoutLogic.StakeoutInfo. The OK button, relabeled Record, awaits the
 * view's DoWork; on success the user returns to StakeoutLogic.BackPageType.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltSaveCoordFragment : BaseCoordInputFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyAsBuiltSaveCoordView(dataCenter, this.GlobalData.StakeoutRoadPointLogic);
        }

        /// <summary>
        /// The view is initialized here from the shared stakeout info rather than from a parcel, so
        /// StakeoutInfo must already be set when this step runs.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                SurveyAsBuiltSaveCoordView view = this.Instance as SurveyAsBuiltSaveCoordView;
                if (view != null)
                {
                    view.Initialize(this.GlobalData.StakeoutLogic.StakeoutInfo);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        //##### イベント #####
        #region ●OnStart(オーバーライド)

        /***********************************************************************/
        /// <summary>
        /// 画面表示開始時のイベント
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Record;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        #region ●OnButtonOKClick

        /***********************************************************************/
        /// <summary>
        ///  OKボタンが押されたときのイベント処理
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected async override void OnButtonOKClick(Object sender, EventArgs e)
        {
            // OnButtonOKClick is async void, so callers do not wait for it. An exception thrown
            // after the await still lands in this catch, because the try block covers the awaited
            // call.
            try
            {
                base.OnButtonOKClick(sender, e);

                SurveyAsBuiltSaveCoordView view = this.Instance as SurveyAsBuiltSaveCoordView;
                if (view != null)
                {
                    // A false result leaves the screen open with its entered values.
                    if (await view.DoWork())
                    {
                        // Shares its return rule with SurveyAsBuiltResultFragment: both go back to
                        // the page stored in BackPageType.
                        this.BackToFragmentEx(this.GlobalData.StakeoutLogic.BackPageType);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
