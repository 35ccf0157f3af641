/*
 * Builds the two-tab batter-rail selection screen, with the element map as tab 0 and the detail
 * view as tab 1, and returns to tab 0 on start while no line is selected.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

namespace MelteRex.Droid
{
    public class BatterRailSelectTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Order matters here: the element tab must be added first because OnStart uses
                // index 0 for it.
                TabContent tabContent1 = new TabContent(typeof(BatterRailSelectElementFragment), BatterRailSelectElementView.TabName);
                TabContent tabContent2 = new TabContent(typeof(BatterRailSelectDetailFragment), AppResources.CommonItem_Detail);

                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region AndroidLifeCycle
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // While BatterRailSelectData has no SelectedLine, the screen is forced back to tab
                // 0, the element tab.
                if (GlobalData.BatterRailLogic.BatterRailSelectData.SelectedLine == null) {
                    CurrentTab = 0;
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
