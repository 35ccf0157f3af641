/*
 * Shows the as-built measurement result in a view built only from the shared road-point stakeout
 * logic. It relabels the OK button as Record. Pressing it runs the view's DoWork and, when that
 * succeeds, returns to the page type stored in StakeoutLogic.BackPageType.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltResultFragment : BaseFragment
    {
        //##### メソッド(protected) #####


        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyAsBuiltResultView(this.GlobalData.StakeoutRoadPointLogic);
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

                // Both settings are applied after base.OnStart, so they are the values in effect
                // when OnStart returns.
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
        protected override void OnButtonOKClick(Object sender, EventArgs e)
        {
            try
            {
                SurveyAsBuiltResultView view = this.Instance as SurveyAsBuiltResultView;
                if (view != null)
                {
                    // DoWork returning false keeps the result screen open.
                    if (view.DoWork())
                    {
                        // The return target is read from the shared StakeoutLogic, so this screen
                        // goes back to whichever page last stored itself there; the road-reference
                        // measure fragments store their own type just before opening their tab
                        // screen.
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
