/*
 * Base for views that can supply a reference position, adding the list-refresh hook OnGetViewData
 * and a popup menu chosen by the kind of row selected. Raw observation rows offer measuring. GNSS
 * coordinate rows offer selecting a known coordinate and, when a debug setting allows it,
 * stand-alone positioning. Survey coordinate rows offer selecting a known coordinate, and any
 * other row gets the view's default PopupMenu.
 */
using System.Collections.Generic;
using System.Windows;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 拠点位置取得に使用可能なビューの抽象クラス
    /// 拠点位置を取得する場合、本クラスから派生する必要がある
    /// </summary>
    public abstract class BaseReferencePositionView : BaseView
    {
        /// <summary>
        /// ビューに関連するデータを更新する
        /// </summary>
        public abstract void OnGetViewData();

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            Measure,                    // 測定
            CoordNew,                   // 新規作成
            CoordSelect,                // 既知座標から選択
            AlonePositioning,           // 単独測位
            /// <summary>
            /// An alias shares the value of the member it names, so both names select the same menu
            /// choice.
            /// </summary>
            GNSSAlonePositioning = AlonePositioning,
            MeasureWidthStationSetup,   // 後方交会測定
            Measure_StationSetUP = MeasureWidthStationSetup,
        }

        /// <summary>
        /// デフォルトのポップアップメニューを返す
        /// </summary>
        public virtual List<SelectItemData> GetPopupMenu(BaseViewObject input, ref bool is3DChecked)
        {
            List<SelectItemData> itemList = new List<SelectItemData>();
            // Reset on every call; only the GNSS branch sets it to true.
            is3DChecked = false;

            // The type tests run in this order and the first match decides the menu.
            if (input is ViewRawData)
            {
                SelectItemData.AddMenuItem(Properties.Resources.CommonTitle_Measure, PopupMenuItem.Measure, ref itemList);
                return itemList;
            }
            else if (input is ViewGNSSCoordinate)
            {
                // デバッグビューを使用可能とする
                DebugPrmIO debugPrmIO = new DebugPrmIO();
                debugPrmIO.Read();

                // The stand-alone positioning entry appears only when the debug setting is true,
                // and it is listed before CoordSelect.
                if (debugPrmIO.IsAlonePositioning == true)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_AlonePositioning, PopupMenuItem.AlonePositioning, ref itemList);
                }
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_CoordSelect, PopupMenuItem.CoordSelect, ref itemList);
                is3DChecked = true;
                return itemList;
            }
            else if (input is ViewSurveyCoordinate)
            {
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_CoordSelect, PopupMenuItem.CoordSelect, ref itemList);
                return itemList;
            }
            else
            {
                // 上記以外はデフォルトのポップアップメニューとする
                return this.PopupMenu;
            }
        }
    }
}
