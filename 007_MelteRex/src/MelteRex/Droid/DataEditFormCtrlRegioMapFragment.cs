/*
 * Map screen for picking an area before calculation. The view is initialised on creation, and CAD
 * entity selections are passed to the view's SetEntitySelected after the base handling. OK runs
 * the view's DoWork and opens DataEditFormCtrlRegioMapCalcFragment only when it returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlRegioMapFragment : BaseXSectionMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            var view = GlobalData.DataEditLogic.GetDataEditFormCtrlRegioMapView();
            view.InitializeControl();

            return view;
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

        protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                // The base map fragment handles the selection first, then the view receives the
                // same entity list and mouse event.
                base.OnCadControlEntitySelected(entList, me);

                // 横断内ダイアログ表示前に含まれているかチェック(表台帳）
                if (Instance is DataEditFormCtrlRegioMapView view)
                {
                    // The view does its check here, before any dialog for the selected entity is
                    // shown.
                    view.SetEntitySelected(entList, me);
                }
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
                // The type test and DoWork share one condition, so another instance type or a
                // false DoWork leaves the user on this map.
                if (Instance is DataEditFormCtrlRegioMapView view && view.DoWork())
                {
                    StartFragment(typeof(DataEditFormCtrlRegioMapCalcFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
