/*
 * Map coordinate selection with deletion of selected items switched on at construction.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class EditCoordSelectMapView : CoordSelectMapView 
    {
        public EditCoordSelectMapView(DataCenter dataCenter)
            : base(dataCenter)
        {
            UseSelectDelete = true;
        }
    }
}
