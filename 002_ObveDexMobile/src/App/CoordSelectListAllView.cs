/*
 * Shows the coordinate selection list for all point types and checks whether an as-built offset
 * can be computed for a chosen point.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class CoordSelectListAllView : BaseCoordSelectListView
    {
        public CoordSelectListAllView(DataCenter dataCenter)
            : base(dataCenter)
        {
            // The AllPoint search type is set at construction, before any list is read.
            SearchPointType = CoordSelectModule.Type.AllPoint;
        }

        /// <summary>
        /// 全て結果用
        /// </summary>
        protected override string ToStringCoordinate(CoordinateAllList item, CoordinateResources prm)
        {
            // Rows are formatted by the shared base formatter, unchanged.
            return GetStringCoordinate(item, prm); 
        }
       
        /// <summary>
        /// 選択された 座標から、オフセットを求める
        /// </summary>
        public bool IsCalcOK(SurveyCoordinate coordinate)
        {
            ObveDex.Mobile.DBManager.RoadCalc.OffsetHorzLine ret = RoadCalc.CalcAsBuilt(DataCenter, coordinate.Coordinate);
            // A null result means the offset could not be computed, so the user is warned and
            // false marks the selection as unusable; the computed offset is not kept.
            if (ret == null)
            {//計算に失敗した
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed); 
                return false;
            }
            return true;
        }


    }
}
