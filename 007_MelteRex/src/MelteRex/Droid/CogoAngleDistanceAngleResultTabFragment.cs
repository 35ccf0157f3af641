/*
 * Builds the angle-distance result screen from two tabs: the record tab first and the shared
 * CogoResultMapFragment map second.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;

namespace MelteRex.Droid
{
    public class CogoAngleDistanceAngleResultTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                TabContent tabContent1 = new TabContent(typeof(CogoAngleDistanceAngleResultFragment), AppResources.CommonCaption_Record);
                TabContent tabContent2 = new TabContent(typeof(CogoResultMapFragment), AppResources.CommonItem_Map);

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
