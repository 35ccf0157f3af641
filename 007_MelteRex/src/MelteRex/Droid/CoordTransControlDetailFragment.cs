/*
 * Shows the detail of one control point in the coordinate transformation tool. It uses the shared
 * point-convert view, created with its second argument set to true, and makes the base's buttons
 * visible when it starts.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標変換 - 基準点詳細フラグメント
    /// </summary>
    public class CoordTransControlDetailFragment : BaseDetailFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Passing true here sets this view apart from CoordTransPointConvertSettingFragment,
            // which passes false. Both take Is3DCalc from TransCoordData.
            return new CoordTransPointConvertSettingView(GlobalData.DataEditCoordDetailLogic, true
                , GlobalData.DataCenter.TransCoordData.Is3DCalc);
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                // OnVisibleButton is called after base.OnStart, on every start.
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
