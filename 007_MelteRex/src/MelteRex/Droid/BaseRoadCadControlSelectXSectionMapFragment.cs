/*
 * Map fragment that, after base handling of a CAD entity selection, passes the entities to the
 * view when it is a BaseRoadCadControlSelectXSectionMapView, with func as callback. When the view
 * calls back, the sender must be a boxed int cross-section index; it is put in
 * ParcelableData.Index and handed to the subclass through OnCadControl_SelectedXSection.
 */
using System;
using System.Collections.Generic;
using SiteMeasure;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System.Windows.Forms;

namespace MelteRex.Droid
{
    public abstract class BaseRoadCadControlSelectXSectionMapFragment : BaseCoordSelectMapFragment
    {
        protected abstract void OnCadControl_SelectedXSection(ParcelableData data);

        protected override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);
                var view = Instance as BaseRoadCadControlSelectXSectionMapView;
                if (view != null)
                {
                    view.OnCadControlEntitySelected(entList, me, func);
                }
            }
            catch (Exception ex) { MesBox.ShowUnexpected(ex); }
        }
        void func(object sender, EventArgs e)
        {
            var sendData = new ParcelableData();
            sendData.Index = (int)sender;
            OnCadControl_SelectedXSection(sendData);
        }
    }
}
