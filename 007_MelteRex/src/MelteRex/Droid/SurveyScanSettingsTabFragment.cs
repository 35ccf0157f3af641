/*
 * Hosts the survey scan settings as a tab fragment with two tabs, common settings and range
 * settings, which are added in that order when the fragment is created. On start it reads the
 * parcelable extra it was given, and if that extra's Bool flag is true it switches to the range
 * tab. Exceptions in either step are shown through the unexpected-error message box. The range tab
 * fragment creates its own view and passes work requests on to it.
 */
using System;
using Android.App;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using Android.Widget;
using Android.Views;
using System.Windows.Markup;

namespace MelteRex.Droid {
    /// <summary>
    /// SurveyScan - 設定 ( Tab )
    /// </summary>
    public class SurveyScanSettingsTabFragment : BaseTabFragment {
        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState) {
            try {
                base.OnCreate(savedInstanceState);
                TabContent a = new TabContent(typeof(SurveyScanCommonSettingsFragment), SurveyScanCommonSettingsView.TabName);
                TabContent b = new TabContent(typeof(SurveyScanRangeSettingsFragment), SurveyScanRangeSettingsView.TabName);
                // The order of insertion sets the tab indices: common is 0 and range is 1, which
                // CurrentTab = 1 in OnStart depends on.
                TabContentList.Add(a);
                TabContentList.Add(b);
            } catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// OnStart
        /// </summary>
        public override void OnStart() {
            try {
                base.OnStart();
                ParcelableData = GetParcelableExtraEx();
                // If the extra is null or its flag is false, the current tab stays as it is.
                if(ParcelableData?.Bool == true) {
                    // Rangeタブ表示
                    CurrentTab = 1;
                }
            } catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
    /// <summary>
    /// SurveyScan - Rangeタブ
    /// </summary>
    public class SurveyScanRangeSettingsFragment : BaseInitSettFragment {
        protected override BaseView OnCreateInstance(DataCenter dataCenter) {
            return new SurveyScanRangeSettingsView();
        }
        public override void OnDoWork() {
            // Nothing happens when Instance is not a SurveyScanRangeSettingsView.
            try {
                (Instance as SurveyScanRangeSettingsView)?.DoWork();
            } catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
