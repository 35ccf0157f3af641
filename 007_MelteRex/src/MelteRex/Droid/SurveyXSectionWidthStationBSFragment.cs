/*
 * Hosts the station BS setup page of the width survey. The view's events are attached in OnResume
 * and detached in OnStop, and OnPause writes ViewHeightInstWay back through WriteReg. On OK, the
 * result of the view's DoWork picks the next page: the TP selection tabs, the BS measurement, or
 * manual input through the first-point settings tabs.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthStationBSFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			var view = GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthStationBSView();

			return view;
		}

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

		public override void OnStop()
		{
			try
			{
				base.OnStop();
				if (Instance is SurveyXSectionWidthStationBSView view)
				{
					view.UnSetEvent();
				}
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		public override void OnPause()
		{
			try
			{
				base.OnPause();

				(Instance as SurveyXSectionWidthStationBSView).ViewHeightInstWay.WriteReg();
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
				if (Instance is SurveyXSectionWidthStationBSView view)
				{
					// A DoWork result that matches none of these cases leaves the page where it
					// is.
					switch (view.DoWork())
					{
						case SurveyXSectionWidthStationBSView.InstrumentPageResult.Settings:
							StartFragmentEx(typeof(SurveyXSectionWidthTPSelectTabFragment));
							break;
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

		public override void OnResume()
		{
			try
			{
				base.OnResume();
				
				if (Instance is SurveyXSectionWidthStationBSView view)
				{
					// SetEvent here pairs with UnSetEvent in OnStop, so the view's handlers are
					// attached only between resume and stop. ReinitializeControls then runs on the
					// instance.
					view.SetEvent();
				}

				ReinitializeControls(Instance);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}
}
