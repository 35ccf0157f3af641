/*
 * Builds the record tabs for a FormCtrl measurement, adding the input tab before the detail tab,
 * and on each resume selects tab 0 again.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Android.OS;

namespace MelteRex.Droid
{
    /// <summary>
    /// 観測データ編集法面計測記録タブフラグメント
    /// </summary>
    public class DataEditFormCtrlRecordTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var content1 = new TabContent(typeof(DataEditFormCtrlRecordFragment), AppResources.CommonItem_Input);
                var content2 = new TabContent(typeof(DataEditFormCtrlDetailFragment), AppResources.CommonItem_Detail);

                this.TabContentList.Add(content1);
                this.TabContentList.Add(content2);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Reset on every resume, so coming back to these tabs shows tab 0 rather than the
                // tab viewed last.
                this.CurrentTab = 0;
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
