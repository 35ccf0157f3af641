/*
 * Base for map views that search for a cross section on the Road CAD drawing and hold the selected
 * XSection. Their map menu is Rotate, Scale and PointName. The background entry is added only if
 * CadControlType is later changed to Default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 線表面中で横断を検索するビューが継承する抽象クラス
    /// </summary>
    public abstract class BaseRoadCadControlSelectXSectionMapView : BaseDetailMapView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseRoadCadControlSelectXSectionMapView(DataCenter dataCenter, BaseLogicData data) : base(dataCenter, data, CadControl.Type.Road) { }

        /// <summary>
        /// 選択される横断
        /// </summary>
        protected XSection XSection { get; set; }

        public override List<SelectItemData> PopupMenuMap
        {
            get
            {
                return this.GetPopupMenuMap_RotateScalePointName();
            }
        }
    }
}
