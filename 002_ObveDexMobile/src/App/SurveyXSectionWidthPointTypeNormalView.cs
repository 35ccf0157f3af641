/*
 * Shows the same foresight settings form for later points of a setup. It passes IsFirstPoint false
 * and always offers next section, setup change and pole management. NextXSecMain closes the
 * current cross section and prepares the data for measuring the next one from the same setup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 据付の途中の前視点の点種・測定方向・杭高の画面
    /// </summary>
    public class SurveyXSectionWidthPointTypeNormalView : SurveyXSectionWidthPointTypeFirstView
    {
        /// <summary>
        /// オプションメニューの項目
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// 次の測点へ
            /// </summary>
            Return,
            /// <summary>
            /// 据付の変更
            /// </summary>
            StationSetup,
            /// <summary>
            /// ポールの管理
            /// </summary>
            PoleLine,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthPointTypeNormalView(DataCenter dataCenter, XSecWidthData xSecData)
            : base(dataCenter, xSecData)
        {
        }

        protected override bool IsFirstPoint
        {
            get { return false; }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // A new list is built here instead of extending the base options.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_StationNextXSection, OptionMenuItem.Return, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_StationChange, OptionMenuItem.StationSetup, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_PoleManage, OptionMenuItem.PoleLine, ref list);
                return list;
            }
        }

        /// <summary>
        /// 今の測点の観測を終えて、次の測点を同じ据付から続けて測るようにする
        /// </summary>
        /// <returns>true:次の測点に進める</returns>
        public static async Task<bool> NextXSecMain(XSecWidthData xSecData)
        {
            // A null data object returns false without calling EndXSection; a false EndXSection
            // also returns false and leaves the data unchanged.
            if (xSecData == null || !await xSecData.EndXSection())
            {
                return false;
            }
            // Continue is set, and XMeasurePnts is replaced by a new empty instance, only after
            // the section ended successfully.
            xSecData.Continue = true;
            xSecData.XMeasurePnts = new XMeasurePnts();
            return true;
        }
    }
}
