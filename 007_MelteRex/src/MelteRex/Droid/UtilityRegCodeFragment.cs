/*
 * Fragment that shows UtilityRegCodeView and, when a list item is clicked, returns that item's
 * selected data as text. The text goes back through Finish, carried in the String field of a new
 * ParcelableData. Clicks within the first second after OnStart are ignored.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ProjectSally;
using ProjectSally.ViewModel;

namespace MelteRex.Droid
{
    public class UtilityRegCodeFragment : BaseFragment
    {
        private Stopwatch _Stopwatch = new Stopwatch();

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityRegCodeView();
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // _Stopwatch is never stopped or reset here, so the one-second guard counts from
                // the first OnStart only.
                _Stopwatch.Start();
            }
            catch (Exception e)
            {
                // Errors during start are shown through MesBox instead of being rethrown.
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Drops clicks that come less than 1000 ms after the stopwatch started.
                if (_Stopwatch.ElapsedMilliseconds < 1000)
                    return;
                var selectedViewDetail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                if (selectedViewDetail != null)
                {
                    // The selected data is sent back as its ToString text.
                    var regCode = selectedViewDetail.SelectItemData.Data.ToString();

                    this.ParcelableData = new ParcelableData();
                    this.ParcelableData.String = regCode;
                    Finish(this.ParcelableData);
                }
                
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

    }
}
