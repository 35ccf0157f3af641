/*
 * The final step of saving total-station raw data. The screen is reached from the dummy-station or
 * last-station screens once their DoWork succeeds. Its view takes the measurement from
 * GlobalData.SelectData.TSRawData when parcel data is read. A list item's menu opens
 * UtilityRegCodeFragment, and the code returned from it fills the view's ViewCode. On OK, a
 * successful DoWork raises PointNameUpdate and goes back to SurveyBasicMeasureTSFragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicSaveRawDataFragment : BaseFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyBasicSaveRawDataView(this.GlobalData.DataCenter);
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

        /// <summary>
        /// The base parcel handling runs first; after it, the view is given the shared TS raw data
        /// regardless of what any parcel contains.
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                SurveyBasicSaveRawDataView view = this.Instance as SurveyBasicSaveRawDataView;
                if(view != null)
                {
                    view.SetTSRawData(this.GlobalData.SelectData.TSRawData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #region ●OnButtonOKClick

        /***********************************************************************/
        /// <summary>
        ///  OKボタンが押されたときのイベント処理
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected override async void OnButtonOKClick(Object sender, EventArgs e)
        {
            try
            {
                SurveyBasicSaveRawDataView view = this.Instance as SurveyBasicSaveRawDataView;
                if (view != null)
                {
                    // On false the user stays here and can correct the input.
                    if(await view.DoWork())
                    {
                        // Raising the flag makes the measuring screen refresh its point name when
                        // the user returns.
                        GlobalData.PointNameUpdate = true;
                        this.BackToFragment(typeof(SurveyBasicMeasureTSFragment), null);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
        #region ●OnListView_ItemClick(オーバーライド)

        /***********************************************************************/
        /// <summary>
        /// ListViewでアイテムがクリックされたときのイベント
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected override void OnListView_ItemMenuClick(Object sender, EventArgs e)
        {
            try
            {
                base.OnListView_ItemMenuClick(sender, e);

                this.StartFragment(typeof(UtilityRegCodeFragment));

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Takes the result of the code registration screen. Only a non-empty string replaces
        /// ViewCode.Item; a missing result, null or an empty string leaves the current code as it
        /// is.
        /// </summary>
        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                SurveyBasicSaveRawDataView view = this.Instance as SurveyBasicSaveRawDataView;
                if (view != null)
                {
                    ParcelableData result = GetResultExtra(data);
                    if ((result != null) && (!string.IsNullOrEmpty(result.String)))
                    {
                        view.ViewCode.Item = result.String;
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
