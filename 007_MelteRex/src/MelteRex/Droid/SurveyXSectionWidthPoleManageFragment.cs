/*
 * Manages the pole list on the width-survey map, using the pole-manage view with its skip button
 * shown. Its OK button, captioned Add, opens the pole editor for a new entry. A popup menu on a
 * selected item either opens the same editor for that item or deletes it and re-zooms the map.
 * Data for the editor travels in a ParcelableData whose Int, ID, Pressure and String fields are
 * filled from the view.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
	public class SurveyXSectionWidthPoleManageFragment : BaseXSecWidthMapFragment
	{
		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			return GlobalData.SurveyXSectionEditLogic.GetSurveyXSectionWidthPoleManageView(showSkipButton: true, showUnitCaption: false);
		}

		public override void OnStart()
		{
			try
			{
				base.OnStart();

				VisibleButtonOK = true;
				ButtonOKCaption = AppResources.CommonCaption_Add;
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
				ParcelableData = new ParcelableData();

				if (Instance is SurveyXSectionWidthPoleManageView view)
				{
					// Int is 0 here, whereas the Edit path passes the selected item's
					// XSTapeOffsetID. ID is the view's PrevPointID rather than a selected point's
					// ID.
					ParcelableData.Int = 0;
					ParcelableData.ID = view.PrevPointID;
					// XMeasurePntsID is carried in the Pressure field through a cast, and the Edit
					// path fills it the same way.
					ParcelableData.Pressure = (Pressure)view.XMeasurePntsID;
					ParcelableData.String = view.GetPointName();
					StartFragmentEx(typeof(DataEditXSecWidthDataEditPoleFragment), ParcelableData);
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		protected async override void OnOptionsItemAppCloseSelected(object sender, EventArgs e)
		{
			try
			{
				if (await GlobalData.SurveyXSectionEditLogic.XSecData.EndXSection())
				{
					FinishModule();
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
		{
			try
			{
				BaseXSecWidthMapView.PopupMenuItem result = default;
				if (SelectItemData.GetMenuItem(sender, ref result))
				{
					switch (result)
					{
						case BaseXSecWidthMapView.PopupMenuItem.Edit:
							ItemMenuClick_Edit(this, EventArgs.Empty);
							break;
						case BaseXSecWidthMapView.PopupMenuItem.Delete:
							ItemMenuClick_Delete(this, EventArgs.Empty);
							break;
					}
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		private async void ItemMenuClick_Delete(object sender, EventArgs e)
		{
			try
			{
				if (Instance is SurveyXSectionWidthPoleManageView view)
				{
					// GetCurrentViewport runs before DeletePoleData is awaited. ZoomWindow runs
					// only when the delete returns true; a false result leaves the map as it was.
					GetCurrentViewport();

					if (await view.DeletePoleData())
					{
						ZoomWindow();
					}
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}

		private void ItemMenuClick_Edit(object sender, EventArgs e)
		{
			try
			{
				if (Instance is SurveyXSectionWidthPoleManageView view)
				{
					ParcelableData parcelableData = new ParcelableData();
					// Every field here comes from view.SelectedData, so a selection must exist
					// when Edit is chosen from the popup menu.
					parcelableData.Int = view.SelectedData.XSTapeOffsetID;
					parcelableData.Pressure = (Pressure)view.XMeasurePntsID;
					parcelableData.ID = view.SelectedData.XMeasurePntID;
					parcelableData.String = view.GetPointName(view.SelectedData.XSTapeOffsetID);
					StartFragmentEx(typeof(DataEditXSecWidthDataEditPoleFragment), parcelableData);
				}
			}
			catch (Exception e1)
			{
				MesBox.ShowUnexpected(e1);
			}
		}
	}
}
