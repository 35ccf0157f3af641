/*
 * Covers the measure-and-record chain of the user form-control path. The TS and GNSS measure
 * fragments differ only in their view and in which raw-data property they read. After a successful
 * measurement, each stores that raw data as the shared FormCtrlData.RawData and opens the user
 * record tab. The tab pairs a user record fragment with the common detail fragment. The record
 * fragment saves with the point name and the shared TargetDataList, then finishes.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	/// <summary>
	/// Total-station variant: its view is built from the shared logic with the global TS control
	/// and target settings.
	/// </summary>
	public class SurveyFormCtrlUserMeasureTSFragment : BaseMeasureTSFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			return setup.GetSurveyFormCtrlUserMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				// The base OK handling runs before this fragment reads the measurement from its
				// view.
				base.OnButtonOKClicked(sender, e);
				SurveyFormCtrlUserMeasureTSView instance = this.Instance as SurveyFormCtrlUserMeasureTSView;
				if (instance != null)
				{
					if (instance.DoWork() == true)
					{
						// Only when the view's DoWork succeeds is the measured raw data stored as
						// a new instance on the shared FormCtrlData and the record tab opened. The
						// Detail tab later reads that data.
						GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = RawDataTool.GetNewInstance(instance.TSRawDataMeasured);
						StartFragment(typeof(SurveyFormCtrlUserRecordTabFragment), null);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}


	}

	/// <summary>
	/// GNSS variant: it follows the same order as the TS fragment but builds its view with the GNSS
	/// control and reads GNSSRawDataMeasured.
	/// </summary>
	public class SurveyFormCtrlUserMeasureGNSSFragment : BaseMeasureGNSSFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			return setup.GetSurveyFormCtrlUserMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClicked(sender, e);
				SurveyFormCtrlUserMeasureGNSSView instance = this.Instance as SurveyFormCtrlUserMeasureGNSSView;
				if (instance != null)
				{
					if (instance.DoWork() == true)
					{
						GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = RawDataTool.GetNewInstance(instance.GNSSRawDataMeasured);
						StartFragment(typeof(SurveyFormCtrlUserRecordTabFragment), null);
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

	}




	/// <summary>
	/// Same layout as the standard record tab, but the first tab holds the user record fragment.
	/// The detail tab is shared.
	/// </summary>
	public class SurveyFormCtrlUserRecordTabFragment : BaseTabFragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				TabContent tab1 = new TabContent(typeof(SurveyFormCtrlUserRecordFragment), AppResources.CommonItem_Input);
				TabContent tab2 = new TabContent(typeof(SurveyFormCtrlRecordDetailFragment), AppResources.CommonItem_Detail);
				TabContentList.Add(tab1);
				TabContentList.Add(tab2);
			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}
	}

	public class SurveyFormCtrlUserRecordFragment : BaseFragment
	{
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{

			SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
			SurveyFormCtrlUserRecordView instance = setup.GetSurveyFormCtrlUserRecordView();
			// The view's Invalidate event refreshes this fragment's display.
			instance.Invalidate += () =>
			{
				UpdateDisplay(false);
			};
			return instance;
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();


				VisibleButtonOK = true;
				ButtonOKCaption = AppResources.CommonCaption_Record;

			}
			catch (Exception e)
			{
				MesBox.ShowUnexpected(e);
			}
		}

		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				SurveyFormCtrlUserRecordView instance = this.Instance as SurveyFormCtrlUserRecordView;
				if (instance != null)
				{
					// Saves under the point name, passing the TargetDataList held on the shared
					// logic.
					var resultData = await instance.DoWork(instance.ViewPointName.Item, GlobalData.SurveyFormCtrlLogic.TargetDataList);
					if (resultData.Result == true)
					{
						// On success this record screen finishes. It does not navigate back to a
						// particular input fragment as the standard record screen does.
						FinishFragmentEx();
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}





	}


}
