/*
 * Represents one list-view row that pairs an element point with the element ending there, shown
 * with a "more" menu icon.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 要素法の一覧の行：要素点と、そこで終わる要素（始点の行は要素なし）
    /// </summary>
    public class ViewGmElemList : ViewDetail
    {
        /// <summary>
        /// 行のデータ
        /// </summary>
        public class GmElemItem
        {
            public DbGmElement GmElem { get; set; }
            public DbElementPnt ElemPnt { get; set; }
        }

        public ViewGmElemList(DbGmElement gmElem, DbElementPnt elemPnt, string textMain, string textSub) : base(string.Empty, string.Empty)
        {
            TextMain = textMain;
            TextSub = textSub;
            // A missing element is replaced by an empty one, so Item.GmElem is never null, even on
            // the start row. ElemPnt is kept as given.
            SetData(new GmElemItem { GmElem = gmElem ?? new DbGmElement(), ElemPnt = elemPnt }, string.Empty);
            ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewControlType = ViewControlType.ListView;
        }

        public GmElemItem Item
        {
            // Null when the selected data is not a GmElemItem.
            get { return SelectItemData.Data as GmElemItem; }
        }
    }
}
