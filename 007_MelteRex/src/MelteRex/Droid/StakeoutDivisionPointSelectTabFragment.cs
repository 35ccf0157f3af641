/*
 * Sets up the point-selection screen as two tabs, a list and a map, that show the same division
 * targets. The screen title is set to the coordinate-select text on each resume.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// ターゲット選択Fragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionPointSelectTabFragment")]
    public class StakeoutDivisionPointSelectTabFragment : BaseTabFragment
    {
 
        public override void OnCreate(Bundle savedInstanceState)
        {
           try
            {
                base.OnCreate(savedInstanceState);

                // The list content is added before the map content, so it comes first in
                // TabContentList.
                TabContent content1 = new TabContent(typeof(StakeoutDivisionPointSelectListFragment), AppResources.CommonItem_List);
                TabContent content2 = new TabContent(typeof(StakeoutDivisionPointSelectMapFragment), AppResources.CommonItem_Map);
                this.TabContentList.Add(content1);
                this.TabContentList.Add(content2);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnResume()
        {
            try
            {
                // The title is applied on resume rather than in OnCreate, so it is set again
                // whenever the screen comes back, for example after measurement.
                base.OnResume();

                // 「座標選択」
                this.SetTitle(AppResources.CommonMenuItem_CoordSelect);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
