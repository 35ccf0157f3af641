/*
 * Map tab of coordinate editing: it reuses the coordinate selection map with an
 * EditCoordSelectMapView built from the given data center, and captions the OK button for creating
 * a new coordinate.
 */
using System;
using System.Windows.Forms;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標編集地図フラグメント
    /// </summary>
    public class CoordEditMapFragment : CoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new EditCoordSelectMapView(dataCenter);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_New;
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnCacControlEntityClickedCallback()
        {
            try
            {
                // Clicking a map entity here only shows the base class's toast; nothing is
                // selected or refreshed by this fragment.
                base.ShowToast();
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
