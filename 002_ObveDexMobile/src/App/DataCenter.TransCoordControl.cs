using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基準点現場の座標変換（コピー元）と地図の全体表示の要求
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// 基準点現場の座標変換の設定（読み込んでいない場合は null）
        /// </summary>
        public TransCoordData TransCoordControlData { get; set; }

        /// <summary>
        /// 座標変換の設定を基準点現場からコピーした直後か
        /// </summary>
        public bool IsTransCoordCopy { get; set; }

        /// <summary>
        /// 基準点現場が選択されているか（基準点現場を止めると接続は閉じられる）
        /// </summary>
        public bool IsSettedControlJob
        {
            get { return this.ControlJobDBConnection != null && this.ControlJobDBConnection.IsOpen; }
        }

        /// <summary>
        /// 次に地図を表示するときに全体表示するか（座標が変わったとき）
        /// </summary>
        public bool IsZoomExtendReqest { get; set; }
    }
}
