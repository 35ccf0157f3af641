/*
 * Lists TPs for the width survey. When an item is tapped, it passes that item's data to the view's
 * DoWork and opens the BS measurement or the manual input tabs, depending on the result.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthTPSelectListFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			var view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthTPSelectListView();

			return view;
		}

		protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				if (Instance is SurveyXSectionWidthTPSelectListView view)
				{
					BaseViewObject item = CustomFragmentAdapter.GetItem(sender, e);

					// The item's SelectItemData.Data is cast to int for DoWork, whose result type
					// is shared with the station BS page. A Settings result has no case here, so
					// nothing opens for it.
					switch (view.DoWork((int)item.SelectItemData.Data))
					{
						case SurveyXSectionWidthStationBSView.InstrumentPageResult.StationMeasure:
							StartFragmentEx(typeof(SurveyXSectionWidthMeasureBSFragment));
							break;
						case SurveyXSectionWidthStationBSView.InstrumentPageResult.ManualInput:
							StartFragmentEx(typeof(SurveyXSectionWidthFirstPrmTabFragment));
							break;
					}
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}
	}
}
