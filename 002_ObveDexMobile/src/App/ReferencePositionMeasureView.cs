/*
 * Measuring screen for getting a reference position with a total station, built with the given
 * target settings. Its title and its message, built from the input string, match the GNSS screen.
 * The dimension is fixed at 3D and the OK button starts disabled.
 */
using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 拠点位置取得用観測画面(トータルステーション)
    /// 3Dのみ表示
    /// </summary>
    public class ReferencePositionMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReferencePositionMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, string input) : base(dataCenter, tsControl, targetSet)
        {
            this.ViewTitle = Properties.Resources.CommonTitle_Measure;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(input);
        }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }
        public override bool InitialButtonOKEnabled
        {
            get
            {
                return false;
            }
        }
    }
}
