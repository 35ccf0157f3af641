/*
 * Builds a two-tab vision screen. After base creation, an angle tab and a coordinate tab are
 * appended to TabContentList, each pairing a fragment type with its view's TabName.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using Android.OS;

#pragma warning disable 1591

namespace MelteRex.Droid
{
    public class UtilityRotateTabVisionFragment : BaseTabVisionFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Tabs are appended angle first, then coordinate. An exception here is shown by
                // MesBox and leaves any tabs already added.
                var t1 = new TabContent(typeof(UtilityRotateAngleFragment), UtilityRotateAngleView.TabName);
                var t2 = new TabContent(typeof(UtilityRotateCoordinateFragment), UtilityRotateCoordinateView.TabName);

                TabContentList.Add(t1);
                TabContentList.Add(t2);
            }
            catch (System.Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
