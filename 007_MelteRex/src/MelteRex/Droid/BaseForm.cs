/*
 * Drives picking a user cross section and measuring it, with state shared through GlobalData. A
 * list click becomes a ParcelableData that carries the row index. The user-select fragment opens
 * child screens (duplicate-name choice, coordinate selection, TS or GNSS measurement) and routes
 * their results in OnActivityResult by ParcelableData.ID. Each measurement fragment copies its raw
 * data into GlobalData.SelectData and finishes with its ID. The parent then reads that raw data to
 * set the cross section. Both measurement views take GlobalData.StakeoutRoadPointLogic, which
 * ItemMenuClick_Measure creates when it is missing.
 */
using Android.Widget;
using System;
using Android.Views;
using Android.OS;
using Android.Runtime;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using static MelteRex.Droid.BaseDependOnOSCoreFragment;

namespace MelteRex.Droid
{
	/// <summary>
	/// Base for list screens that return a chosen cross section; subclasses get only the row index,
	/// not the clicked item.
	/// </summary>
	public abstract class BaseFormCtrlXSectionSelectListFragment : BaseRoadPlanListFragment
	{
		#region OnEvent

		protected abstract void OnListView_ItemClickXSection(ParcelableData data);

		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// The result is stored on the fragment before the null check, so a click that
				// resolves to no item also leaves SelectData null.
				SelectData = CustomFragmentAdapter.GetItem(sender, e);
				if (SelectData == null)
				{
					return;
				}

				// The index is looked up in Instance.ViewList, so it refers to the view's list
				// order, not to the adapter position from the event.
				int index = GetSelectedIndex(SelectData, Instance.ViewList);
				ParcelableData data = new ParcelableData();
				data.Index = index;

				OnListView_ItemClickXSection(data);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion

	}

	public abstract class BaseXSectionUserSelectFragment : BaseReferencePositionFragment
	{

		#region Property

		/// <summary>
		/// Hides the base property with a cast; it gives null if the base instance is not a
		/// BaseXSectionUserSelectView, which OnCreateInstance below always supplies.
		/// </summary>
		protected new BaseXSectionUserSelectView Instance
		{
			get { return base.Instance as BaseXSectionUserSelectView; }
		}

		protected abstract void OnDoWork(object sender, EventArgs e);

		#endregion

		#region SurveyPointFragment overlide method

		/// <summary>
		/// The dataCenter argument is ignored; the view is built on GlobalData.DataCenter instead.
		/// </summary>
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return new BaseXSectionUserSelectView(GlobalData.DataCenter);
		}

		protected override void OnGetParcelableData()
		{
			try
			{
				base.OnGetParcelableData();

				// Runs after base.OnGetParcelableData, so the cross-section name is read only once
				// the base fragment has loaded its data.
				Instance.ViewXSectionName.ReadStack();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
		{
			try
			{
				CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
				if (Instance != null)
				{
					popupMenu.Show(base.SetPopupMenuClick(Instance.PopupMenu), false);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// Results with no parcelable data are ignored. In the three named cases a null cross
		/// section or center name returns early, with no redraw and no OnDoWork. Only the calc case
		/// goes on to OnDoWork; the measurement cases just redraw.
		/// </summary>
		public override void OnActivityResult(ResultData data)
		{
			try
			{
				var parcelableData = GetResultExtraEx(data);
				if (parcelableData != null)
				{
					switch (parcelableData.ID)
					{
						case ObveDex.Mobile.App.AppResources.ID_XSectionNameCalc:
							{
								// Uses the cumulative distance left in GlobalData.SelectData by
								// the screen that produced this result.
								XSection calcXSection = Instance.GetXSectionUserFromCumulativeDist(GlobalData.SelectData.CumulativeDist);
								if (calcXSection == null)
								{
									return;
								}
								Instance.SetUserXSection(calcXSection);
								OnDoWork(this, EventArgs.Empty);
							}
							break;
						case ObveDex.Mobile.App.AppResources.ID_MeasurementTS:
							{
								var centerName = Instance.GetCenterNameFromRawData(GlobalData.SelectData.TSRawData);
								if (centerName == null)
								{
									return;
								}
								Instance.SetUserXSection(centerName);
								Invalidate();
							}                            
							break;
						case ObveDex.Mobile.App.AppResources.ID_MeasurementGNSS:
							{
								var centerName = Instance.GetCenterNameFromRawData(GlobalData.SelectData.GNSSRawData);
								if (centerName == null)
								{
									return;
								}
								Instance.SetUserXSection(centerName);
								Invalidate();
							}
							break;
						default:
							{
								// Any other result ID is treated as a coordinate pick: the TS
								// slope distance is cleared before the survey coordinate is
								// applied to the view.
								GlobalData.SelectData.TSRawData.SetSlopeDistance(Distance.DataEmpty);
								Instance.SetCoordinate(GlobalData.SelectData.SurveyCoordinate);
								Invalidate();
							}
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#region OnMenuOption

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				base.OnOptionsItemSelected(sender, e);

				BaseXSectionUserSelectView.OptionMenuItem optionmenu = BaseXSectionUserSelectView.OptionMenuItem.Unknown;
				// GetMenuItem fills the enum through ref and returns true only when the sender
				// maps to a menu item; the Unknown start value stays otherwise.
				if (SelectItemData.GetMenuItem(sender, ref optionmenu))
				{
					if (optionmenu == BaseXSectionUserSelectView.OptionMenuItem.Read_File)
					{
						ActivityParents.StartActivityModule(typeof(RoadSelectActivity));
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion

		#region OnMenuPopup

		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				base.OnPopupMenu_ItemClick(sender, e);

				BaseXSectionUserSelectView.PopupMenuItem popupMenuItem = BaseXSectionUserSelectView.PopupMenuItem.Unknown;
				if (SelectItemData.GetMenuItem(sender, ref popupMenuItem))
				{
					switch (popupMenuItem)
					{
						case BaseXSectionUserSelectView.PopupMenuItem.edit:
							ItemMenuClick_Select(sender, EventArgs.Empty);
							break;
						case BaseXSectionUserSelectView.PopupMenuItem.measure:
							ItemMenuClick_Measure(sender, EventArgs.Empty);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// CheckInputData gives a nullable bool. True runs OnDoWork and returns true. Null opens
		/// the duplicate-selection screen and returns false, and the work finishes later in
		/// OnActivityResult. False, or an exception, falls through to return false.
		/// </summary>
		protected bool CalcUserXSection()
		{
			try
			{
				//入力データの検証
				Instance.ViewXSectionName.WriteStack();
				Instance.ViewXSectionName.ReadStack();
				var bRet = Instance.CheckInputData();
				if (true == bRet)
				{
					OnDoWork(this, EventArgs.Empty);
					return true;
				}
				else if (bRet == null)
				{
					ParcelableData data = new ParcelableData();
					// Tags the request with ID_XSectionNameCalc, the ID that OnActivityResult
					// matches to compute the cross section from cumulative distance.
					data.ID = AppResources.ID_XSectionNameCalc;
					data.String = Instance.ViewXSectionName.Item;
					StartFragmentEx(typeof(CoordSelectDupulicateTabFragment), data, null);
					return false;
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
			return false;
		}

		protected void ItemMenuClick_Select(object sender, EventArgs e)
		{
			try
			{
				ParcelableData data = new ParcelableData();
				// The request carries the name control's ID, and Int is set to 0, for the
				// coordinate selection tab screen.
				data.ID = Instance.ViewXSectionName.ID;
				data.Int = 0;
				StartFragmentEx(typeof(CoordSelectTabFragment), data, null);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		/// <summary>
		/// async void, so the try/catch here is the only place failures from the awaited start are
		/// caught.
		/// </summary>
		private async void ItemMenuClick_Measure(object sender, EventArgs e)
		{
			try
			{
				if (GlobalData.StakeoutRoadPointLogic == null)
				{
					// Created on first use and kept in GlobalData, so later measurements reuse the
					// same logic object with the FlexForm stakeout type.
					GlobalData.StakeoutRoadPointLogic = new StakeoutRoadPointLogic(GlobalData.DataCenter, CoordinateControl.StakeoutType.FlexForm);
				}
				// StartFragmentMeaasureEx
				await StartFragmentMeaasureEx(typeof(UserXSectionMeasureTSFragment), typeof(UserXSectionMeasureGNSSFragment));

			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion

		#endregion

	}

	/// <summary>
	/// TS measurement screen opened from the user-select fragment; its result is read there under
	/// ID_MeasurementTS.
	/// </summary>
	internal class UserXSectionMeasureTSFragment : BaseMeasureTSFragment
	{
		#region SurveyPointTSFragment overlide method

		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new UserXSectionMeasureTSView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData, GlobalData.StakeoutRoadPointLogic);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClicked(sender, e);

				SelectData selcetData = GlobalData.SelectData;
				var instance = Instance as UserXSectionMeasureTSView;
				// The view's DoWork must succeed before anything is copied, so a failed
				// measurement leaves SelectData.TSRawData unchanged and the screen open.
				if(instance != null && selcetData != null && instance.DoWork())
				{
					selcetData.TSRawData.Copy(instance.TSRawDataMeasured);
					ParcelableData Data = new ParcelableData();
					Data.ID = AppResources.ID_MeasurementTS;
					Finish(Data);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#region OnMenuOption

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				var instance = Instance;

				base.OnOptionsItemSelected(sender, e);

				// TargetReset is only the default value for the ref call; ChangeSpan is the only
				// item handled here, and it opens span selection.
				SurveyRoadRefMeasureTSView.OptionMenuItem optionmenu = SurveyRoadRefMeasureTSView.OptionMenuItem.TargetReset;								
				if (SelectItemData.GetMenuItem(sender, ref optionmenu))
				{
					// スパン切替え
					if (optionmenu == SurveyRoadRefMeasureTSView.OptionMenuItem.ChangeSpan)
					{
						base.StartFragmentEx(typeof(XSectionSpanSelectFragment), null);
						return;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
		#endregion

	}

	/// <summary>
	/// GNSS counterpart of the TS fragment; it returns ID_MeasurementGNSS and fills
	/// SelectData.GNSSRawData.
	/// </summary>
	internal class UserXSectionMeasureGNSSFragment : BaseMeasureGNSSFragment
	{
		#region SurveyPointGNSSFragment overlide method
		protected override BaseView OnCreateInstance(DataCenter dataCenter)
		{
			return new UserXSectionMeasureGNSSView(dataCenter, GlobalData.GNSSControl, GlobalData.StakeoutRoadPointLogic);
		}

		protected override void OnButtonOKClicked(object sender, EventArgs e)
		{
			try
			{
				base.OnButtonOKClicked(sender, e);

				SelectData selcetData = GlobalData.SelectData;
				var instance = Instance as UserXSectionMeasureGNSSView;
				// Unlike the TS fragment, no view DoWork check comes first: the measured GNSS data
				// is copied and the screen finishes whenever the view and SelectData exist.
				if (instance != null && selcetData != null)
				{
					selcetData.GNSSRawData.Copy(instance.GNSSRawDataMeasured);
					ParcelableData Data = new ParcelableData();
					Data.ID = AppResources.ID_MeasurementGNSS;
					Finish(Data);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#region OnMenuOption

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				var instance = Instance;

				base.OnOptionsItemSelected(sender, e);

				SurveyRoadRefMeasureGNSSView.OptionMenuItem optionmenu = SurveyRoadRefMeasureGNSSView.OptionMenuItem.TargetReset;
				if (SelectItemData.GetMenuItem(sender, ref optionmenu))
				{
					// スパン切替え
					if (optionmenu == SurveyRoadRefMeasureGNSSView.OptionMenuItem.ChangeSpan)
					{
						base.StartFragmentEx(typeof(XSectionSpanSelectFragment), null);
						return;
					}
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		#endregion
		#endregion
	}
}
