/*
 * Holds the data of an offset from a straight reference line between two points, adding only a
 * LineOffsetResult to the base offset logic; ClearResult replaces it with a new, empty one.
 */
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 直線（2点を結ぶ基準線）からのオフセットのデータ
    /// </summary>
    public class StakeoutLineOffsetLogic : BaseStakeoutOffsetLogic
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public StakeoutLineOffsetLogic(DataCenter dataCenter)
            : base(dataCenter, Data_Type.Line)
        {
            LineOffsetResult = new LineOffsetResult();
        }

        /// <summary>
        /// 直線オフセットの計算結果
        /// </summary>
        public LineOffsetResult LineOffsetResult { get; set; }

        /// <summary>
        /// 計算結果をクリアする
        /// </summary>
        protected override void ClearResult()
        {
            LineOffsetResult = new LineOffsetResult();
        }
    }
}
