/*
 * List row for one DbBrake that shows the given main and sub text with the Icon_More image as its
 * item menu image.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class ViewBrakeList : ViewDetail
    {
        public ViewBrakeList(DbBrake item, string textMain, string textSub)
            : base(string.Empty, string.Empty)
        {
            // With a null item the texts stay empty and no data is attached, but the image and the
            // list control type are still set.
            if (item != null)
            {
                TextMain = textMain;
                TextSub = textSub;

                Item = item;
            }

            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewControlType = ViewControlType.ListView;
        }

        public DbBrake Item
        {
            // Returns null when the attached data is not a DbBrake.
            get { return SelectItemData.Data as DbBrake; }
            set { SetData(value, string.Empty); }
        }
    }
}
