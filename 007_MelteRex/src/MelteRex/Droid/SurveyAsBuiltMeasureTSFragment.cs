/*
 * Runs the total-station measuring screen of the as-built survey. It builds a
 * SurveyAsBuiltMeasureTSView from the shared TS control, target settings and road-point stakeout
 * logic. On OK the base handling runs first, and the view's DoWork then decides whether to open
 * the as-built tab screen. In the option menu only InputOptionMenu1 acts: it opens the
 * cross-section span selection screen. Exceptions are shown through MesBox.ShowUnexpected rather
 * than thrown out of the event handlers.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltMeasureTSFragment : BaseMeasureTSFragment
    {
        //##### メソッド(protected) #####
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // All three objects come from GlobalData, so target settings changed elsewhere are the
            // ones this view sees.
            return new SurveyAsBuiltMeasureTSView(dataCenter, this.GlobalData.TSControl, GlobalData.TargetSetData, this.GlobalData.StakeoutRoadPointLogic);
        }

        //##### イベント #####
        #region ●OnButtonOKClicked
        protected override void OnButtonOKClicked(Object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);

                SurveyAsBuiltMeasureTSView view = this.Instance as SurveyAsBuiltMeasureTSView;
                if (view != null)
                {
                    // Only a true result moves on to the tab screen; false leaves the user here to
                    // measure again.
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

                // menuItem is used only when GetMenuItem returns true; an item that maps to
                // anything other than InputOptionMenu1 falls through the switch without effect.
                SurveyAsBuiltMeasureTSView.OptionMenuItem menuItem = SurveyAsBuiltMeasureTSView.OptionMenuItem.InputOptionMenu;

                if (SelectItemData.GetMenuItem<SurveyAsBuiltMeasureTSView.OptionMenuItem>(sender, ref menuItem))
                {

                    switch (menuItem)
                    {
                        case SurveyAsBuiltMeasureTSView.OptionMenuItem.InputOptionMenu1:
                            {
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
