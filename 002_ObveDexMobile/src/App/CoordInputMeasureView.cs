/*
 * Measures a point with the total station and turns the observation into an input coordinate.
 * DoWork checks the raw measurement, then computes the point's coordinate from it with an empty
 * point name. If the result has a plane position, DoWork marks it as measured and stores it in
 * InputCoord.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標の測定入力画面：測定した点の座標（器械点から計算）を入力座標にします
    /// </summary>
    public class CoordInputMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordInputMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            this.ViewTitle = Properties.Resources.CommonTitle_Measure;
        }

        /// <summary>
        /// 測定から計算した座標
        /// </summary>
        public SurveyCoordinate InputCoord { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// The OK button starts disabled.
        /// </summary>
        public override bool InitialButtonOKEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// 測定値から座標を計算する
        /// </summary>
        /// <returns>true:計算できた</returns>
        public bool DoWork()
        {
            // An observation that fails CheckMeasurePoint stops here, with no warning shown by
            // this method.
            if (!ReferencePotionTool.CheckMeasurePoint(TSRawDataMeasured))
            {
                return false;
            }
            SurveyCoordinate coord = new SurveyCoordinate();
            // The calculation must succeed and also give a plane position; either failure shows
            // the calculation-failed warning.
            if (!ReferencePotionTool.CalcMeasuredPointCoord(DataCenter, TSRawDataMeasured, string.Empty, ref coord) ||
                !coord.IsExist2D())
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // The Measure source is set here, after the calculation.
            coord.DataSource = SurveyCoordinate.DataSourceT.Measure;
            // Set only on success, so a failed DoWork keeps the previous InputCoord.
            InputCoord = coord;
            return true;
        }
    }
}
