/*
 * Shows the convert settings for one point in the coordinate transformation tool. It creates the
 * shared point-convert view with its second argument set to false and turns on the base's buttons
 * when it starts.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標変換 - ポイント変換設定フラグメント
    /// </summary>
    public class CoordTransPointConvertSettingFragment : BaseDetailFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // false here sets this view apart from the control detail fragment, which passes true.
            // Is3DCalc comes from TransCoordData.
            return new CoordTransPointConvertSettingView(GlobalData.DataEditCoordDetailLogic, false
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
                // The buttons are made visible after base.OnStart on every start, including a
                // return to this screen.
                OnVisibleButton();
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
