/*
 * Saves raw total-station data against a dummy station. The view is built from the DataCenter and
 * the shared SelectData.TSRawData. On OK, DoWork is awaited with the same raw data and the TS
 * control. On success the user moves on to SurveyBasicSaveRawDataFragment to finish the save.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicSaveRawDumyStationFragment : BaseFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view receives the raw data object held in SelectData at creation time; DoWork
            // later receives SelectData.TSRawData again, as read at OK time.
            return new SurveyBasicSaveRawDumyStationView(this.GlobalData.DataCenter, this.GlobalData.SelectData.TSRawData);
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
            try
            {
                SurveyBasicSaveRawDumyStationView view = this.Instance as SurveyBasicSaveRawDumyStationView;
                if (view != null)
                {
                    // Only a true result opens the raw-data save screen; false keeps the user
                    // here.
                    if (await view.DoWork(this.GlobalData.SelectData.TSRawData, GlobalData.TSControl))
                    {
                        this.StartFragment(typeof(SurveyBasicSaveRawDataFragment));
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
