/*
 * Shows the whole-centre-line map and reacts to CAD control events on it. Each handler lets the
 * base class act first and then adds one step. A selection clears the view's selected data. A
 * click, a popup menu choice and the CAD timer tick all end in ShowToast; the click and menu paths
 * do this by handing OnCacControlEntityClickedCallback to a base helper. Any exception is reported
 * through MesBox.ShowUnexpected and does not leave the handler.
 */
namespace MelteRex.Droid
{
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.Common;
    using System;
    using System.Windows.Forms;

    public class CenterLineMapAllFlagment : BaseSelectMapPrevNextFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view comes from the shared road plan data, so clearing a selection here acts on
            // the same object other fragments read.
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLineMapAllView;
        }

        protected override void OnCadControlEntitySelected(System.Collections.Generic.List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);
                // The as-cast gives null when Instance is another view type, and the clear is then
                // skipped.
                RoadPlanCenterLineMapAllView planCenterLineMapAllView = this.Instance as RoadPlanCenterLineMapAllView;
                if (planCenterLineMapAllView != null)
                {
                    planCenterLineMapAllView.OnClearSelectData();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnCadControlEntityClicked(System.Collections.Generic.List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                // The base helper decides when to run the callback, which here only shows the
                // toast.
                base.CadControlEntityClicked(entList, me, new Action(this.OnCacControlEntityClickedCallback));
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.PopupMenuItemClick(sender, e, new Action(this.OnCacControlEntityClickedCallback));
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                base.OnCadControlTimer(sender, e);
                this.ShowToast();
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                ShowToast();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
