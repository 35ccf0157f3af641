/*
 * Builds a two-tab stakeout point chooser from the list fragment and the map fragment, added in
 * that order in OnCreate. It also sets the coordinate selection caption as its title.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

using Android.OS;

namespace MelteRex.Droid
{
    public class StakeoutCoordPointSelectTabFragment : BaseTabFragment
    {
        #region Override
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Each tab names the fragment type it hosts and takes its caption from
                // AppResources.
                TabContent listTab = new TabContent(typeof(StakeoutCoordPointSelectListFragment), AppResources.CommonItem_List);
                TabContent mapTab = new TabContent(typeof(StakeoutCoordPointSelectMapFragment), AppResources.CommonItem_Map);
                this.TabContentList.Add(listTab);
                this.TabContentList.Add(mapTab);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // The title is set again on every resume, not only at creation.
                this.SetTitle(AppResources.CommonMenuItem_CoordSelect);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
    }
}
