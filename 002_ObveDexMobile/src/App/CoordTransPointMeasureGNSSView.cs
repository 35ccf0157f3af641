/*
 * Measures a known point of the coordinate transformation with GNSS and stores the result as that
 * point's observed coordinate. The constructor clears the shared transformation setting so that
 * measured positions stay untransformed. DoWork adds a new known point and DoEdit re-measures an
 * existing one, both through SetObserved. SettingRevert recomputes the parameters afterwards.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標変換の既知点の観測（GNSS）。観測中は座標変換を外し、変換前の座標を観測座標にします。
    /// </summary>
    public class CoordTransPointMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="knownCoordinate">既知点</param>
        public CoordTransPointMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, SurveyCoordinate knownCoordinate)
            : base(dataCenter, gnssControl)
        {
            KnownCoordinate = knownCoordinate;
            ViewTitle = Properties.Resources.CommonTitle_Measure;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(knownCoordinate?.PointName);
            // The TransCoord instance is shared through GetInstance, so clearing it is not limited
            // to this view.
            TransCoord.GetInstance().ClearTransSetting();
        }

        private SurveyCoordinate KnownCoordinate { get; set; }

        public override bool InitialButtonOKEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// 観測を既知点の観測座標として一覧に加える
        /// </summary>
        public bool DoWork()
        {
            TransCoord.KnownCoord point = new TransCoord.KnownCoord();
            point.Kwn = KnownCoordinate;
            // The point is added only after a valid observation, so a failed measurement leaves
            // the list unchanged.
            if (!SetObserved(point))
            {
                return false;
            }
            DataCenter.TransCoordData.CoordList.Add(point);
            return true;
        }

        /// <summary>
        /// 観測で一覧の index 番目の既知点の観測座標を置き換える（再観測）
        /// </summary>
        public bool DoEdit(int index)
        {
            TransCoord.KnownCoord point = Util.Find(DataCenter.TransCoordData.CoordList, index);
            // A null from Util.Find short-circuits to false without measuring.
            return point != null && SetObserved(point);
        }

        private bool SetObserved(TransCoord.KnownCoord point)
        {
            if (!ReferencePotionTool.CheckMeasurePoint(GNSSRawDataMeasured))
            {
                return false;
            }
            // isRound is false, so the observation keeps full precision for the transformation
            // calculation.
            Coordinate obs = DataCenter.GetTargetCoordinate(GNSSRawDataMeasured, false);
            if (!obs.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            var raw = new GNSSRawData();
            // The stored point gets its own GNSSRawData instance rather than GNSSRawDataMeasured
            // itself.
            raw.Copy(GNSSRawDataMeasured);
            point.Obs = new SurveyCoordinate(obs);
            point.Obs.PointName = KnownCoordinate.PointName;
            point.GNSSRawData = raw;
            // A newly observed point is marked as used in the calculation.
            point.Checked = true;
            return true;
        }

        /// <summary>
        /// 観測のために外した座標変換を元に戻す
        /// </summary>
        public void SettingRevert()
        {
            DataCenter.TransCoordData?.SetCalcParameter();
        }
    }
}
