/*
 * Sets up the normal scan settings page on BaseSurveyScanVideoView and fills its entries from the
 * stored scan parameters, later writing them back. OnInitialzeView also reads the scan range
 * parameters to show whether a range limit is in use. OnWriteData writes frame type, density, ring
 * range, panorama type, length and slope to the parameters, and also copies frame type, density
 * and panorama type into ScanData.
 */
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.Scanner;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ターゲットを使用した通常スキャンの設定ビュー
    /// </summary>
    public class SurveyScanNromalVideoView : BaseSurveyScanVideoView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyScanNromalVideoView(ScanData data, Communications.TSControl tsControl, TargetSetData targetSet)
           : base(data, tsControl, targetSet)
        {
            ViewTitle = Properties.Resources.MainMenu_Scan_Normal;
        }

        #region 仮想関数（オーバーライド

        /// <summary>
        /// ビューの初期化時に呼ばれます
        /// </summary>
        public override void OnInitialzeView()
        {
            ScanConformPrmIO Scan = new ScanConformPrmIO();
            Scan.ReadParam();
            ScanRangePrmIO ScanRange = new ScanRangePrmIO();
            ScanRange.Read();

            ViewFrameType.Item = Scan.FrameType;
            ViewDensityType.Item = Scan.DensityType;
            // The enum's values are degrees, so the entry receives 360, 270, 180 or 90.
            ViewRingRangeType.Item = (int)Scan.RingRangeType;
            ViewPanoramaType.Item = Scan.PanoramaType;
            ViewLength.Item = Scan.Length;
            ViewSlope.Item = Scan.Slope;
            // Enable is read from the range parameters only for display; this page does not write
            // it back.
            ViewScanRangeIsUse.Item = ScanRange.Enable;
            return;
        }


        /// <summary>
        /// ビューの情報をデータにセットする
        /// </summary>
        public override void OnWriteData()
        {
            // Nothing is saved when the view has no ScanData.
            ScanData  Scan = this.Data;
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
                // Reading first lets overlap, thumbnail check and fixed exposure, which this page
                // does not show, keep their stored values through WriteParam.
                Scan.ReadParam();

                // 値の取得
                Scan.FrameType = scanData.FrameType = ViewFrameType.Item;
                Scan.DensityType = scanData.DensityType = ViewDensityType.Item;                
                // Ring range, length and slope go only to the parameters, because ScanData has no
                // properties for them; an entry value of 180 becomes Degree180.
                Scan.RingRangeType = (ScanData.RingRange_Type)ViewRingRangeType.Item;
                Scan.PanoramaType = scanData.PanoramaType = ViewPanoramaType.Item;
                Scan.Length = ViewLength.Item;
                Scan.Slope = ViewSlope.Item;
                // 値の書きこみ
                Scan.WriteParam();
            }
        }
        #endregion
    }
}
