/*
 * List row for one DbPI with main and sub text supplied by the caller and the Icon_More image as
 * its item menu image.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class ViewIPList : ViewDetail
    {
        public ViewIPList(DbPI item, string textMain, string textSub) : base(string.Empty, string.Empty)
        {
            // A null item leaves the texts empty and attaches no data.
            if (item != null)
            {
                TextMain = textMain;
                TextSub = textSub;

                Item = item;
            }

            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewControlType = ViewControlType.ListView;
        }

        public DbPI Item
        {
            // Null when the attached data is missing or of another type.
            get { return SelectItemData.Data as DbPI; }
            set { SetData(value, string.Empty); }
        }
    }
}
