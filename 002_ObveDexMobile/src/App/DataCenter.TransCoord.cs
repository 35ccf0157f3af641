/*
 * Holds the job's active coordinate transformation setting, which ClearTransCoord, run by Clear,
 * sets to null.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ジョブの座標変換
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// 座標変換の設定（設定が無い場合は null）
        /// </summary>
        public TransCoordData TransCoordData { get; set; }

        partial void ClearTransCoord()
        {
            this.TransCoordData = null;
        }
    }
}
