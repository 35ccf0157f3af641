/*
 * Builds the two tabs for choosing a batter-rail cross-section: the stored cross-section list as
 * tab 0 and the user-entered cross-section as tab 1.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class BatterRailXSectionSelectTabFragment1 : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                TabContent tabContent1 = new TabContent(typeof(BatterRailXSectionSelectFragment), ObveDex.Mobile.App.AppResources.CommonItem_XSection);
                TabContent tabContent2 = new TabContent(typeof(BatterRailUserXSectionSelectFragment), ObveDex.Mobile.App.AppResources.CommonItem_XSectionUser);

                TabContentList.Add(tabContent1);
                TabContentList.Add(tabContent2);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
