/*
 * Runs the form-control input screen over a cross-section map and leads into either control
 * measuring or stakeout measuring. Both bottom buttons run the same CheckInputData gate. That gate
 * copies the view's values into the shared GlobalData.SurveyFormCtrlLogic, validates them,
 * requires a station setup, and rebuilds the logic's TargetDataList, which the record screens
 * later read. Option-menu commands can open station setup or step to the previous or next
 * cross-section. When the section changes, the shared logic's XSection is kept in line with the
 * view before the map is redrawn.
 */
namespace MelteRex.Droid
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using Android.Content;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;
	using ObveDex.Mobile.Cad;
	using static ObveDex.Mobile.App.FormCtrlSetup;


	public class SurveyFormCtrlInputFragment : BaseXSectionMapFragment
	{

		/// <summary>
		/// Yields null when Instance is not the input view, so every caller checks the result
		/// before using it.
		/// </summary>
		private SurveyFormCtrlInputView GetInstance()
		{
			return this.Instance as SurveyFormCtrlInputView;
		}

		/// <summary>
		/// Survey button: after input passes, it opens the control-measure screen, using the TS or
		/// GNSS fragment type from the pair. Because the handler is async void, failures are caught
		/// here and shown rather than propagated.
		/// </summary>
		protected override async void OnButtonOKClick(object sender, EventArgs e)
		{
			try
			{
				if (await CheckInputData()==true)
				{
					await StartFragmentMeaasureEx(typeof(SurveyFormCtrlControlMeasureTSFragment), typeof(SurveyFormCtrlControlMeasureGNSSFragment), false, true);
				}
			}
			catch (Exception ex) 
			{
				MesBox.ShowUnexpected(ex);
			}
		}



		/// <summary>
		/// Gives true only when the view exists, its input validates, and a station is set up. On
		/// each false path nothing is measured, and the missing-station case also opens
		/// StationSetupActivity.
		/// </summary>
		private async Task<bool> CheckInputData()
		{
			SurveyFormCtrlInputView instance = GetInstance();
			if (instance != null)
			{
				SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;
				// Writes the view's current entries back into the shared FormCtrlData before
				// validation, so the check and later screens see what the user typed.
				setup.FormCtrlData = instance.SetupData(setup.FormCtrlData);
				AsyncData data = new AsyncData(setup.FormCtrlData);
				AsyncData resultData = await instance.CheckInputData(setup.FormCtrlData, instance.ViewCtlItems.Item);
				if (resultData.Result==true)
				{
					// With no station set up, this opens the station setup screen with its Bool
					// flag set and returns false so the caller does not start measuring.
					if (await instance.CheckStationSetup() == false)
					{
						ParcelableData transData = new ParcelableData();
						transData.Bool = true;
						Intent intentStation = new Intent(Context, typeof(StationSetupActivity));
						intentStation.PutExtra(typeof(ParcelableData).ToString(), transData);
						this.StartActivity(intentStation);
						return false;
					}

					// Replaces the list instead of appending to it, so targets from an earlier
					// pass don't remain. Stack items whose Data is not a TargetData are skipped.
					setup.TargetDataList = new List<TargetData>();
					foreach (SelectItemData itemData in instance.ViewCtlItems.StackList)
					{
						TargetData targetData = itemData.Data as TargetData;
						if (targetData != null)
						{
							setup.TargetDataList.Add(targetData);
						}
					}
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Stakeout button: it passes through the same validation gate, then opens the
		/// stakeout-measure fragment pair instead of the control-measure pair.
		/// </summary>
		protected override async void OnButtonLeftClick(object sender, EventArgs e)
		{
			try
			{
				if (await CheckInputData() == true)
				{
					await StartFragmentMeaasureEx(typeof(SurveyFormCtrlStakeoutMeasureTSFragment), typeof(SurveyFormCtrlStakeoutMeasureGNSSFragment), false, true);
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}



		protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
		{
			SurveyFormCtrlInputView instance = GlobalData.SurveyFormCtrlLogic.GetSurveyFormCtrlInputView();
            // Forwards the view's Invalidate event to this fragment's redraw, so changes made in
            // the view appear on the map.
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



                // Both buttons are shown: OK is captioned as survey and the left button as
                // stakeout, matching the two measure paths.
                VisibleButtonOK = true;
                VisibleButtonLeft = true;
                ButtonOKCaption = AppResources.CommonCaption_Survey;
                ButtonLeftCaption = AppResources.CommonCaption_Stakeout;

            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }


		
        protected override void OnCadControlEntityClicked(List<CadEntity> entList, global::System.Windows.Forms.MouseEventArgs me)
        {
			try
			{
				base.OnCadControlEntityClicked(entList, me);
				SurveyFormCtrlInputView instance = GetInstance();
				if (instance != null)
				{
					// The delegate builds a popup menu from the clicked CAD entities, converted to
					// select items by the view. The tap position is recorded on the image view
					// before the menu is shown over it.
					BaseSelectMapFragment.CadControlEntityClicked(instance, entList, me, OnCacControlEntityClickedCallback, this.IsTimered, delegate(List<CadEntity> cadEntityList)
					{
						CustomPopupMenu cadPopupMenu = new CustomPopupMenu(this.Activity, this.PopView);
						base.CadControlImageView.SetClickPoint(me);
						cadPopupMenu.Show(this.SetPopupMenuClick(instance.OnConvertToSelectItemDatas(cadEntityList)), this.CadControlImageView, false);
					});
				}
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}

        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
			try
			{
				// Popup selections go through the base handler and receive the redraw callback, so
				// the map refreshes after a pick.
				base.PopupMenuItemClick(sender, e, this.OnCacControlEntityClickedCallback);
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
        }

		protected override void OnCacControlEntityClickedCallback()
		{
			try
			{
                Invalidate();
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

		protected override void OnOptionsItemSelected(object sender, EventArgs e)
		{
			try
			{
				SurveyFormCtrlInputView instance = GetInstance();
				SurveyFormCtrlLogic setup = GlobalData.SurveyFormCtrlLogic;

				base.OnOptionsItemSelected(sender, e);
				// Station is only the initial value for the ref argument; the switch runs only
				// when GetMenuItem reports a menu item.
				SurveyFormCtrlInputView.OptionMenuItem item = SurveyFormCtrlInputView.OptionMenuItem.Station;
				if (SelectItemData.GetMenuItem(sender, ref item))
				{
					switch (item)
					{
						case SurveyFormCtrlInputView.OptionMenuItem.Station:
                            {
								ParcelableData transData = new ParcelableData();
								transData.Bool = true;
								Intent intentStation = new Intent(Context, typeof(StationSetupActivity));
								intentStation.PutExtra(typeof(ParcelableData).ToString(), transData);
								this.StartActivity(intentStation);
							}
							break;
						case SurveyFormCtrlInputView.OptionMenuItem.PrevXS:
							// Previous and next act only when the view actually moved to another
							// section. The shared logic's XSection is then updated before the
							// redraw.
							if (instance.GetPrevData() == true)
							{
								setup.XSection = instance.XSection;
								ReDrawXSection();
							}
							break;
						case SurveyFormCtrlInputView.OptionMenuItem.NextXS:
							if (instance.GetNextData() == true)
							{
								setup.XSection = instance.XSection;
								ReDrawXSection();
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
		/// <summary>
		/// Stores the view's current Index, redraws the cross-section CAD control from the view,
		/// then invalidates the fragment so the new section is shown.
		/// </summary>
		private void ReDrawXSection()
		{
			SurveyFormCtrlInputView instance = GetInstance();
			ParcelableData.Index = instance.Index;
			instance.OnCadControlDrawBase(CadControlImageView.XSectionCadControl);
			Invalidate();
		}



	}
}
