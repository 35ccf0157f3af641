/*
 * Final known-line screen: it shows the computed result on a map and passes map selections to the
 * view. On OK it runs the view's DoWork under a progress dialog, with a callback that stores the
 * station through ProjectSallyStationTools. After a successful run, the station setup settings
 * decide the next step: recording the instrument coordinate, the lock-and-go start-up screen, or
 * closing the module.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
	public class StationKnownLineResultsFragment : BaseSelectMapFragment
	{

		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			var instance = new StationKnownLineResultsView(GlobalData.StationknownLineLogicData);
			// Lets the view ask the fragment to redraw.
			instance.Invalidate += () =>
			{
				Invalidate();
			};
			return instance;
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();
				VisibleButtonOK = true;
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				Progress = new CustomProgressDialog(Activity);
				Progress.Message = AppResources.CommonMessage_ProgressDoing;
				Progress.Show(DoWork);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		private async void DoWork()
		{
			try
			{
				var prm = new StationSetupPrmIO();
				prm.Read();

				// Settings are read before DoWork, and CreateStation is passed as the callback
				// through which the view writes the station and its resection rows.
				if (Instance is StationKnownLineResultsView instance && await instance.DoWork(GlobalData.TSControl, CreateStation))
				{
					// When the instrument coordinate is to be saved, the result is copied into the
					// resection-point data with IsResection false, and the record screen opens.
					if( prm.KnownLineSaveInstCoord == RecordType.Use )
					{
						GlobalData.StationResectionPointLogicData.Dimention = instance.Data.Dimention;
						GlobalData.StationResectionPointLogicData.CoordInst = new SurveyCoordinate(instance.Data.KnownLineResult.tsPos);
						GlobalData.StationResectionPointLogicData.InstrumnetHeightData.Copy(instance.Data.InstrumnetHeightData);
						GlobalData.StationResectionPointLogicData.ResectionArray = instance.Data.ResectionArray;
						GlobalData.StationResectionPointLogicData.IsResection = false;
						StartFragment(typeof(StationResectionPointRecordFragment));
					}
					else if ( await Utility.EnableLockAndGoInit(GlobalData.TSControl))
					{
						ParcelableData arguments = new ParcelableData();
						arguments.Bool = true;
						StartFragment(typeof(UtilityLockAndGoFragment), arguments);
					}
					else
					{
						FinishModule();
					}
				}
				// The dialog is dismissed whether or not DoWork succeeded, and also in the catch
				// block.
				Progress.Dismiss();

			}
			catch (Exception ex)
			{
				Progress.Dismiss();
				MesBox.ShowUnexpected(ex);
			}
		}

		private void CreateStation(Station station, List<ResectionArray> resectionArray)
		{
			ProjectSallyStationTools.CreateStation(station, resectionArray);
		}

		/// <summary>
		/// After the entity has been fully processed
		/// Select Entity event.
		/// </summary>
		protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
		{
			try
			{
				base.OnCadControlEntitySelected(entList, me);

				if (Instance is StationKnownLineResultsView instance)
				{
					instance.SetEntitySelected(entList, me);
					ReinitializeControls(Instance);
					UpdateDisplay(false);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

	}
}
