/*
 * Map tab of the curve-offset confirmation: the view hands its StakeoutCurveOffsetLogic to the
 * shared drawing routine and removes that routine's layer before the CAD control changes.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 曲線オフセットの確認画面（地図）：入力した曲線を描画します
    /// </summary>
    public class StakeoutCurveOffsetDetailMapView : BaseCoordSelectMapView
    {
        private StakeoutCurveOffsetLogic Data { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">曲線オフセットのデータ</param>
        public StakeoutCurveOffsetDetailMapView(StakeoutCurveOffsetLogic data)
            : base(data?.DataCenter)
        {
            Data = data;
        }

        /// <summary>
        /// 曲線を描画する
        /// </summary>
        /// <param name="cadControl">地図表示するＣＡＤコントロール</param>
        public void DrawMap(CadControl cadControl)
        {
            // Data is passed as given; the constructor gives the base a null DataCenter when data
            // is null.
            CogoCaddraw.DrawMapCurveOffset(cadControl, Data);
        }

        /// <summary>
        /// ＣＡＤコントロールの情報を変更前に呼ばれるイベントハンドラ
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            try
            {
                // Base layers are removed before the curve-offset layer; any exception is shown to
                // the user instead of propagating.
                base.OnDeleteLayer(cadControl);
                CogoCaddraw.DeleteLayer(cadControl);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            // Returns null rather than an empty list: this screen has no option menu.
            get { return null; }
        }
    }
}
