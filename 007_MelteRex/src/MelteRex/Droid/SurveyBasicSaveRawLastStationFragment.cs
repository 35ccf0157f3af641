/*
 * Saves raw total-station data against the last station. The view is built from the DataCenter and
 * the shared SelectData.TSRawData. On OK, DoWork is called synchronously with that raw data and
 * the TS control. On success the user moves on to SurveyBasicSaveRawDataFragment, just as the
 * dummy-station path does.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicSaveRawLastStationFragment : BaseFragment
    {
        //##### メソッド(protected) #####


        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Uses the TS raw data in SelectData as it stands when the view is created.
            return new SurveyBasicSaveRawLastStationView(this.GlobalData.DataCenter, this.GlobalData.SelectData.TSRawData);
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
        protected override void OnButtonOKClick(Object sender, EventArgs e)
        {
            try
            {
                SurveyBasicSaveRawLastStationView view = this.Instance as SurveyBasicSaveRawLastStationView;
                if (view != null)
                {
                    // Unlike the dummy-station screen, DoWork here returns a plain bool, so the
                    // handler is not async and navigation happens within the click.
                    if (view.DoWork(this.GlobalData.SelectData.TSRawData, GlobalData.TSControl))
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
