/*
 * Lets the user edit the currently selected GNSS raw data by hand. On arrival the view is filled
 * from GlobalData.SelectData.GNSSRawData. Pressing OK writes the view's values back into that same
 * object and finishes with the parcel received at the start.
 */
using System;


using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Communications;

namespace MelteRex.Droid
{
    /// <summary>
    /// 測定データ手動入力[GNSS]?Fragmentを表す
    /// </summary>
    /// <seealso cref="MelteRex.Droid.BaseFragment" />
    public class ManualMeasureGNSSFragment : BaseFragment
    {
        /// <summary>
        /// Called when [create instanse].
        /// </summary>
        /// <param name="dataCenter">The data center.</param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The dataCenter argument is ignored; the view is always built on
            // GlobalData.DataCenter.
            return new ManualMeasureGNSSView(GlobalData.DataCenter);
        }

        /// <summary>
        /// Called when [get parcelable data].
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                // Keeps the incoming parcel so that OnButtonOKClick can hand it back through
                // Finish.
                this.ParcelableData = GetParcelableExtra();
                var _data = Instance as ManualMeasureGNSSView;

                if (_data != null)
                {
                    // The view reads from the shared selection object, the same one that
                    // OnButtonOKClick later writes into.
                    _data.SetupData(GlobalData.SelectData.GNSSRawData);
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Called when the Fragment is visible to the user.  This is generally
        /// tied to <see cref="Activity.OnStart" /> of the containing
        /// Activity's lifecycle.
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var _instance = Instance as ManualMeasureGNSSView;

                if (_instance != null)
                {
                    // When DoWork reports failure, the screen stays open and the shared GNSS data
                    // is left untouched. Only a successful DoWork copies the data and finishes.
                    if (!_instance.DoWork())
                    {
                        return;
                    }
                    GlobalData.SelectData.GNSSRawData.Copy(_instance.GNSSRawData);
                    Finish(ParcelableData);
                }
            }
            catch (Exception e1)
            {
                MesBox.ShowUnexpected(e1);
            }
        }
    }
}
