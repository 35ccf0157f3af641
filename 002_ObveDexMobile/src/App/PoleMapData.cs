using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測図の標尺情報
    /// </summary>
    /// <remarks>
    /// A tape-offset pole drawn on the width-survey map with the point entity drawn for it.
    /// </remarks>
    public class PoleMapData
    {
        public PoleMapData()
        {
            this.XMeasureTapeOffset = new XMeasureTapeOffset();
        }

        /// <summary>
        /// テープオフセット
        /// </summary>
        public XMeasureTapeOffset XMeasureTapeOffset { get; set; }

        /// <summary>
        /// 描画した点
        /// </summary>
        public CadPointEntity CadPointEntity { get; set; }

        /// <summary>
        /// 基準TPからのベクトルで記録した点か
        /// </summary>
        public bool Vector { get; set; }
    }
}
