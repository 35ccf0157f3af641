/*
 * Measuring screen for getting a reference position by GNSS. The title is the common measure title
 * and the message is built from the input string. The OK button starts disabled.
 */
using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 拠点位置取得用観測画面(GNSS)
    /// 3Dのみ表示
    /// </summary>
    public class ReferencePositionMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReferencePositionMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, string input) : base(dataCenter, gnssControl)
        {
            this.ViewTitle = Properties.Resources.CommonTitle_Measure;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(input);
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
