/*
 * List row for one intermediate point; its main text is the point name and its sub text is
 * supplied by the caller.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class ViewPrimList : ViewDetail
    {
        public ViewPrimList(DbIntermediatePnt item, string textSub)
            : base(string.Empty, string.Empty)
        {
            if(item != null)
            {
                // item.PointCtrl must not be null, since its name is read here and again in the
                // Item setter.
                TextMain = item.PointCtrl.PointName;
                TextSub = textSub;
                Item = item;
            }

            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewControlType = ViewControlType.ListView;
        }

        public DbIntermediatePnt Item
        {
            get { return SelectItemData.Data as DbIntermediatePnt; }
            // The setter reads value.PointCtrl, so it needs a non-null point whose PointCtrl is
            // set.
            set { SetData(value, value.PointCtrl.PointName); }
        }
    }
}
