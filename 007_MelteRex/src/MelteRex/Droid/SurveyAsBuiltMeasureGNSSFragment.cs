/*
 * Runs the GNSS measuring screen of the as-built survey. It builds a SurveyAsBuiltMeasureGNSSView
 * from the shared GNSS control and road-point stakeout logic, then handles the screen's OK button
 * and option menu. On OK the base handling runs first. The view's DoWork then decides whether the
 * user moves on to the as-built tab screen; a false result keeps them on this screen. Exceptions
 * from either handler are caught and shown through MesBox.ShowUnexpected instead of propagating.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        //##### メソッド(protected) #####
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The GNSS control and the road-point logic come from GlobalData, so this view works
            // on the same objects as the other survey screens that read them from there.
            return new SurveyAsBuiltMeasureGNSSView(dataCenter, this.GlobalData.GNSSControl, this.GlobalData.StakeoutRoadPointLogic);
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

                SurveyAsBuiltMeasureGNSSView view = this.Instance as SurveyAsBuiltMeasureGNSSView;
                if (view != null)
                {
                    // Navigation happens only when DoWork returns true; on false the screen stays
                    // open and keeps its current state.
                    if (view.DoWork())
                    {
                        this.StartFragmentEx(typeof(SurveyAsBuiltTabFragment));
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

                // InputOptionMenu is just a starting value. menuItem is read only when GetMenuItem
                // returns true, and only InputOptionMenu1 has a case, so any other item selected
                // here does nothing beyond the base handling.
                SurveyAsBuiltMeasureGNSSView.OptionMenuItem menuItem = SurveyAsBuiltMeasureGNSSView.OptionMenuItem.InputOptionMenu;

                if (SelectItemData.GetMenuItem<SurveyAsBuiltMeasureGNSSView.OptionMenuItem>(sender, ref menuItem))
                {

                    switch (menuItem)
                    {
                        case SurveyAsBuiltMeasureGNSSView.OptionMenuItem.InputOptionMenu1:
                            {
                                // Opens the cross-section span selection screen on top of the
                                // measuring screen.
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
