/*
 * Coordinate picker in list form for the road reference point calculation. It keeps all of
 * CoordSelectListAllView except the option menu, which is replaced by a single entry for
 * cross-section span settings.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路参照点計算（計算メニュー）の座標選択（一覧）
    /// </summary>
    public class CogoRoadRefCoordPointSelectListView : CoordSelectListAllView
    {
        /// <summary>
        /// オプションメニュー
        /// </summary>
        public new enum OptionMenuItem
        {
            /// <summary>
            /// The new modifier hides the base class's OptionMenuItem enum, so XSectionSpan here is
            /// a separate type from any base option values.
            /// </summary>
            XSectionSpan,
        }

        public CogoRoadRefCoordPointSelectListView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A fresh list is built on every read, without calling the base getter, so the
                // base options do not appear.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonDetail_XSectionSpanSettings, OptionMenuItem.XSectionSpan, ref list);
                return list;
            }
        }
    }
}
