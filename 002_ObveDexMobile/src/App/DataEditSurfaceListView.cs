/*
 * Reuses the surface selection view as it is, only retitling it for the data-edit surface submenu.
 */
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	public class DataEditSurfaceListView : SurfaceSelectView
	{
		public DataEditSurfaceListView(DataCenter dataCenter) : base(dataCenter)
		{
			ViewTitle = Resources.DataEditSubMenu_Surface;
		}
	}
}
