/*
 * Lets the user pick resection points on a CAD map, working on the StationResectionPointLogicData
 * object held in GlobalData. The parcel from GetParcelableExtra decides the button layout on
 * start. After each resume or map selection, the controls are rebuilt and OK is enabled from the
 * view's IsCalc flag. OK runs the view's calculation and opens the results screen when it
 * succeeds. The center button opens coordinate selection to add a point, and the options menu
 * opens the resection settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brimeto.Ssi.Interfaces.Scanner;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using SiteMeasure;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace MelteRex.Droid
{
    public class StationResectionPointSelectMapFragment : BaseSelectMapFragment
    {
        protected override bool SaveZoomRange
        {
            get
            {
                return false;
            }
        }

        protected override ObveDex.Mobile.App.BaseReferencePositionView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.StationResectionPointSelectMapView(GlobalData.StationResectionPointLogicData);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                base.OnGetParcelableData();

                // The parcel is stored after the base call, and OnStart checks it for null to
                // choose the button layout.
                this.ParcelableData = this.GetParcelableExtra();
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Without a parcel, OK is shown but disabled until IsCalc allows it, and the
                // center button is captioned Add. With a parcel, these buttons keep the base
                // setup.
                if (this.ParcelableData == null)
                {
                    VisibleButtonOK = true;
                    EnabledButtonOK = false;
                    VisibleButtonCenter = true;
                    ButtonCenterCaption = AppResources.CommonCaption_Add;
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var instance = Instance as ObveDex.Mobile.App.StationResectionPointSelectMapView;
                if (instance != null)
                {
                    //リストを再描画する
                    instance.ReinitializeListView();

                    // Controls are rebuilt after the list so they match the current point data. OK
                    // follows IsCalc so it cannot be pressed before the view can calculate.
                    this.ReinitializeControls(this.Instance);

                    this.EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var instance = Instance as ObveDex.Mobile.App.StationResectionPointSelectMapView;
                if (instance != null)
                {
                    // If DoWork returns false, the map stays open with the current selection.
                    if (instance.DoWork())
                    {

                        base.StartFragmentEx(typeof(MelteRex.Droid.StationResectionPointResultsFragment), null);
                    }
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        protected override void OnButtonCenterClick(object sender, EventArgs e)
        {
            try
            {
                ParcelableData parcel = new ParcelableData();
                // The select type sent to the coordinate screen follows IsFormCtrl of the shared
                // logic data: FormDrugDrop when it is set, ManualInput otherwise. The value
                // travels as the parcel's Int.
                parcel.Int = GlobalData.StationResectionPointLogicData.IsFormCtrl
                                ? (int)BaseStationResectionPointView.TargetSelectType.FormDrugDrop
                                : (int)BaseStationResectionPointView.TargetSelectType.ManualInput;
                this.StartFragmentEx(typeof(MelteRex.Droid.StationResectionPointCoordSelectFragment), parcel, null);
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);

                //OptionMenu Setting
                BaseStationResectionPointView.OptionMenuItem item = 0;
                // An unrecognised sender returns early. Only Setting is handled, and any other
                // item falls through the switch.
                if (SelectItemData.GetMenuItem<BaseStationResectionPointView.OptionMenuItem>(sender, ref item) == false)
                {
                    return;
                }

                switch (item)
                {
                    case BaseStationResectionPointView.OptionMenuItem.Setting:
                        this.StartFragmentEx(typeof(MelteRex.Droid.StationResectionPointSettingsFragment), null);
                        break;
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }

        protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);

                var instance = Instance as ObveDex.Mobile.App.StationResectionPointSelectMapView;
                if (instance != null)
                {
                    // The view takes the picked entities first; then the controls and display are
                    // refreshed and OK is re-evaluated from IsCalc. So a selection that completes
                    // the point set enables the calculation.
                    instance.SetEntitySelected(entList, me);

                    this.ReinitializeControls(this.Instance);

                    this.UpdateDisplay(false);

                    this.EnabledButtonOK = instance.IsCalc;
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }
    }
}
