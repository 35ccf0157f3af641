/*
 * Sets up the road surface scan settings page on BaseSurveyScanVideoView, with the frame type
 * fixed to FrameTypeAll and the ring range shown as 360 degrees. OnInitialzeView fills density,
 * panorama type, length and slope from the stored parameters. OnWriteData saves those four back
 * and also copies density and panorama type into ScanData.
 */
using Brimeto.Ssi.Interfaces.Scanner;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ターゲットレスを使用した道路面測量スキャンの設定ビュー
    /// </summary>
    public class SurveyScanRoadVideoView : BaseSurveyScanVideoView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyScanRoadVideoView(ScanData data, Communications.TSControl tsControl, TargetSetData targetSet)
           : base(data, tsControl, targetSet)
        {
            ViewTitle = Properties.Resources.MainMenu_Scan_Road;
        }

        #region 仮想関数（オーバーライド

        /// <summary>
        /// ビューの初期化時に呼ばれます
        /// </summary>
        public override void OnInitialzeView()
        {
            // PRMファイル取り出し
            ScanConformPrmIO Scan = new ScanConformPrmIO();
            Scan.ReadParam();

            // 取り込み方法は３In１を指定する
            ViewFrameType.Item = Brimeto.Ssi.Interfaces.Utilities.Types.FrameType.FrameTypeAll;
            // Set to read-only so the forced frame type cannot be changed on this page; the stored
            // frame type is not shown.
            ViewFrameType.ReadOnly = true;

            ViewDensityType.Item = Scan.DensityType;
            ViewPanoramaType.Item = Scan.PanoramaType;
            ViewLength.Item = Scan.Length;
            ViewSlope.Item = Scan.Slope;
            // Shows 360 whatever is stored, and GetViewData never writes the ring range, so the
            // stored ring range stays unchanged.
            ViewRingRangeType.Item = (int)ScanData.RingRange_Type.Degree360;

            return;
        }


        /// <summary>
        /// ビューの情報をデータにセットする
        /// </summary>
        public override void OnWriteData()
        {
            ScanData Scan = this.Data;
            // Nothing is saved without a ScanData.
            if (Scan != null)
            {
                // データ
                GetViewData(ref Scan);
            }

            return;
        }

        /// <summary>
        /// 情報を取得します
        /// </summary>
        /// <param name="scanData"></param>
        private void GetViewData(ref ScanData scanData)
        {
            if (scanData != null)
            {
                // PRMファイル取り出し
                ScanConformPrmIO Scan = new ScanConformPrmIO();
                // Reading first lets frame type, ring range and the common settings keep their
                // stored values when WriteParam rewrites all nine.
                Scan.ReadParam();

                // 値の取得
                scanData.FrameType = Brimeto.Ssi.Interfaces.Utilities.Types.FrameType.FrameTypeAll; //強制的に3in1
                Scan.DensityType = scanData.DensityType = ViewDensityType.Item;
                Scan.PanoramaType = scanData.PanoramaType = ViewPanoramaType.Item;
                Scan.Length = ViewLength.Item;
                Scan.Slope = ViewSlope.Item;
                // 値の書きこみ
                Scan.WriteParam();

            }

            return;
        }

        #endregion
    }
}
