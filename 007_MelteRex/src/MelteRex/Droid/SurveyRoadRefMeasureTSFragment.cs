/*
 * Runs the total-station measuring screen for a road reference survey. It builds
 * SurveyRoadRefMeasureTSView from the shared TS control, target settings and road-point stakeout
 * logic. On OK the base handling runs, then the view's DoWork. On success the view's stakeout info
 * and this fragment's type are stored in StakeoutLogic, and the road-reference tab screen opens.
 * InputOptionMenu1 in the option menu opens the cross-section span selection screen. Exceptions
 * are shown through MesBox.ShowUnexpected.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyRoadRefMeasureTSFragment : BaseMeasureTSFragment
    {
        //##### メソッド(protected) #####

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Target settings come from GlobalData, so this screen sees the same target
            // configuration as the other TS measuring screens.
            return new SurveyRoadRefMeasureTSView(dataCenter, this.GlobalData.TSControl, GlobalData.TargetSetData, this.GlobalData.StakeoutRoadPointLogic);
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

                SurveyRoadRefMeasureTSView view = this.Instance as SurveyRoadRefMeasureTSView;
                if (view != null)
                {
                    // A false result leaves both the shared StakeoutLogic and the current screen
                    // unchanged.
                    if (view.DoWork())
                    {
                        // StakeoutInfo and BackPageType are written before StartFragmentEx, so
                        // later screens read this survey's info and can return here through
                        // BackToFragmentEx, as the as-built result and save screens do.
                        this.GlobalData.StakeoutLogic.StakeoutInfo = view.Data.StakeoutInfo;
                        this.GlobalData.StakeoutLogic.BackPageType = typeof(SurveyRoadRefMeasureTSFragment);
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

                // The starting value is overwritten only when GetMenuItem returns true; only
                // InputOptionMenu1 triggers navigation.
                SurveyRoadRefMeasureTSView.OptionMenuItem menuItem = SurveyRoadRefMeasureTSView.OptionMenuItem.InputOptionMenu;

                if (SelectItemData.GetMenuItem<SurveyRoadRefMeasureTSView.OptionMenuItem>(sender, ref menuItem))
                {

                    switch (menuItem)
                    {
                        case SurveyRoadRefMeasureTSView.OptionMenuItem.InputOptionMenu1:
                            {
                                // Opens the span selection screen without changing any shared
                                // stakeout state.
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
