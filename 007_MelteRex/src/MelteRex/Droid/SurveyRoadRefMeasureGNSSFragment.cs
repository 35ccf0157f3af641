/*
 * Runs the GNSS measuring screen for a road reference survey. It builds
 * SurveyRoadRefMeasureGNSSView from the shared GNSS control and road-point stakeout logic. On OK
 * the base handling runs first, then the view's DoWork. On success the view's stakeout info and
 * this fragment's type are stored in the shared StakeoutLogic before the road-reference tab screen
 * opens. The option menu's InputOptionMenu1 opens the cross-section span selection screen.
 * Exceptions are shown through MesBox.ShowUnexpected.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyRoadRefMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        //##### メソッド(protected) #####
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRoadRefMeasureGNSSView(dataCenter, this.GlobalData.GNSSControl, this.GlobalData.StakeoutRoadPointLogic);
        }

        //##### イベント #####
        #region ●OnButtonOKClicked

        /***********************************************************************/
        /// <summary>
        ///  OKボタンが押されたときのイベント処理
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected override void OnButtonOKClicked(Object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                SurveyRoadRefMeasureGNSSView view = this.Instance as SurveyRoadRefMeasureGNSSView;
                if (view != null)
                {
                    // When DoWork returns false, the shared StakeoutLogic is left untouched and no
                    // navigation happens.
                    if (view.DoWork())
                    {
                        // Both values are written before navigating, so the following screens find
                        // StakeoutInfo filled in. Screens that call BackToFragmentEx with
                        // BackPageType, such as SurveyAsBuiltResultFragment, then return to this
                        // measuring screen.
                        this.GlobalData.StakeoutLogic.StakeoutInfo = view.Data.StakeoutInfo;
                        this.GlobalData.StakeoutLogic.BackPageType = typeof(SurveyRoadRefMeasureGNSSFragment);
                        this.StartFragmentEx(typeof(SurveyRoadRefTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion

        #region ●OnOptionsItemSelected(オーバーライド)

        /***********************************************************************/
        /// <summary>
        /// オプションボタンが選択された時のイベント処理
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベント情報がページに渡されます。</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                BaseView view = this.Instance;

                base.OnOptionsItemSelected(sender, e);

                // menuItem is read only when GetMenuItem returns true; items other than
                // InputOptionMenu1 have no case and do nothing here.
                SurveyRoadRefMeasureGNSSView.OptionMenuItem menuItem = SurveyRoadRefMeasureGNSSView.OptionMenuItem.InputOptionMenu;

                if (SelectItemData.GetMenuItem<SurveyRoadRefMeasureGNSSView.OptionMenuItem>(sender, ref menuItem))
                {

                    switch (menuItem)
                    {
                        case SurveyRoadRefMeasureGNSSView.OptionMenuItem.InputOptionMenu1:
                            {
                                // Opens the span selection screen; StakeoutLogic is not touched on
                                // this path.
                                this.StartFragmentEx(typeof(XSectionSpanSelectFragment));
                                break;
                            }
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
