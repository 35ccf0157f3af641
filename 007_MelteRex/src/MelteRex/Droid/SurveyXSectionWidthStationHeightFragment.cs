/*
 * Shows the station height page of the width survey. When OK is pressed, it runs the view's DoWork
 * to choose the next step: instrument selection through the station BS tabs, or a height
 * measurement in the BM fragment.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthStationHeightFragment : BaseReferencePositionFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			var view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthStationHeightView();

			return view;
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				this.VisibleButtonOK = true;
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
				if (Instance is SurveyXSectionWidthStationHeightView view)
				{
					// Any other result from DoWork starts no fragment, so the page stays open.
					switch (view.DoWork())
					{
						case SurveyXSectionWidthStationHeightView.HeightPageResult.SelectInstrument:
							StartFragmentEx(typeof(SurveyXSectionWidthStationBSTabFragment));
							break;
						case SurveyXSectionWidthStationHeightView.HeightPageResult.HeightMeasure:
							StartFragmentEx(typeof(SurveyXSectionWidthMeasureBMFragment));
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
