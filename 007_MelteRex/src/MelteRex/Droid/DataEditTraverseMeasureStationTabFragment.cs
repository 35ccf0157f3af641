/*
 * Three-tab container for editing one traverse station: instrument station, weather information
 * and operation information. Each tab is a BaseInitSettFragment subclass that reads the station ID
 * from its parcel data.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationTabFragment : BaseTabFragment
    {
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // These captions are literal strings, while the other tab containers take theirs
                // from AppResources.
                TabContent tabContent1 = new TabContent(typeof(DataEditTraverseMeasureStationInfoFragment), "器械点");
                TabContent tabContent2 = new TabContent(typeof(DataEditTraverseMeasureStationWeatherFragment), "気象情報");
                TabContent tabContent3 = new TabContent(typeof(DataEditTraverseMeasureStationOperationFragment), "作業情報");
                this.TabContentList.Add(tabContent1);
                this.TabContentList.Add(tabContent2);
                this.TabContentList.Add(tabContent3);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
