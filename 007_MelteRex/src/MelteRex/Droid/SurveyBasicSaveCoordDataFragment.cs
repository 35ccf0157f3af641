/*
 * Saves a measured point as coordinate data, fed either from GNSS or from total-station raw data
 * in GlobalData.SelectData. The parcel's Bool chooses the source: true loads GNSSRawData, false
 * loads TSRawData. It is kept in IsGNSS so the OK handler knows which measuring screen to return
 * to. After DoWork succeeds, PointNameUpdate is raised so the returning measuring screen resets
 * its point name.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyBasicSaveCoordDataFragment : BaseCoordInputFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyBasicSaveCoordDataView(this.GlobalData.DataCenter);
        }


        /// <summary>
        /// Set only in OnGetParcelableData; it stays false if no parcel or view was available
        /// there.
        /// </summary>
        private bool IsGNSS
        {
            set;
            get;
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                // SurveyBasicMeasureGNSSFragment sends this parcel with Bool = true.
                ParcelableData data = this.GetParcelableExtraEx();
                SurveyBasicSaveCoordDataView view = this.Instance as SurveyBasicSaveCoordDataView;
                // Without a view or a parcel, the view is not initialized and IsGNSS is left
                // unchanged.
                if ((view != null) && (data != null))
                {
                    this.IsGNSS = data.Bool;

                    if (data.Bool)
                    {
                        view.Initialize(this.GlobalData.SelectData.GNSSRawData);
                    }
                    else
                    {
                        view.Initialize(this.GlobalData.SelectData.TSRawData);
                    }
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
            // async void handler: the try covers the awaited DoWork, so its exceptions are still
            // shown by MesBox.
            try
            {
                SurveyBasicSaveCoordDataView view = this.Instance as SurveyBasicSaveCoordDataView;
                if (view != null)
                {
                    if (await view.DoWork())
                    {
                        // Setting the flag before going back lets
                        // SurveyBasicMeasureGNSSFragment.OnResume reset its point name when it
                        // regains focus.
                        GlobalData.PointNameUpdate = true;
                        // Example: a parcel with Bool = true returns to
                        // SurveyBasicMeasureGNSSFragment; Bool = false, or no parcel read, returns
                        // to SurveyBasicMeasureTSFragment.
                        if (IsGNSS)
                            this.BackToFragment(typeof(SurveyBasicMeasureGNSSFragment), null);
                        else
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
    }
}
