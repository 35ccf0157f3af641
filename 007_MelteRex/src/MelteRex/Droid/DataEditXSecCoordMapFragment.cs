/*
 * Map tab for cross-section coordinates that builds a DataEditXSectionMapView and shows a toast
 * when a drawing entity is clicked.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using System.Windows.Forms;

namespace MelteRex.Droid
{
    public class DataEditXSecCoordMapFragment : BaseCoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            DataEditXSectionMapView view = new DataEditXSectionMapView(dataCenter);
            return view;
        }

        /// <summary>
        /// The empty override means this tab reads no parcelable data.
        /// </summary>
        protected override void OnGetParcelableData() { }

        protected override void OnCacControlEntityClickedCallback()
        {
            ShowToast();
        }
    }
}
