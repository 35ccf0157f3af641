/*
 * Map-based coordinate selection. IsCalcOK runs the as-built offset calculation on a picked
 * point's coordinate, warns the user on failure and returns whether a result came back.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class CoordSelectMapView : BaseCoordSelectMapView
    {

        public CoordSelectMapView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// 選択された座標から、オフセットを求める( 画像 Map向け）
        /// </summary>
        public bool IsCalcOK(SurveyCoordinate coordinate)
        {
            ObveDex.Mobile.DBManager.RoadCalc.OffsetHorzLine ret = RoadCalc.CalcAsBuilt(DataCenter, coordinate.Coordinate);
            if (ret == null)
            {//計算に失敗した
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed); 
                return false;
            }
            return true;
        }


    }
      
}
