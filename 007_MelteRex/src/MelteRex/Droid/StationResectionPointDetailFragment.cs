/*
 * Detail screen for one entry of the resection list. It builds a StationResectionPointDetailView
 * over the shared resection logic data and copies the list index passed by the previous screen
 * into the view's SelectedIndex. OnStart shows the option buttons.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// プロジェクト：「測量計算(TS搭載)」：「点選択」画面「詳細」押下後画面フラグメント
    /// </summary>
    public class StationResectionPointDetailFragment : BaseDetailFragment
    {
        /// <summary>
        /// ビューのインスタンスを生成する。
        /// </summary>
        /// <param name="dataCenter">計算データ</param>
        /// <returns>ビューのインスタンス</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new StationResectionPointDetailView(GlobalData.StationResectionPointLogicData);
        }

        /// <summary>
        /// 前画面からのパラメーターを取得します。
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // The view is taken before base.OnGetParcelableData runs, so this handler uses
                // whatever Instance held at that point.
                var instance = Instance as StationResectionPointDetailView;

                base.OnGetParcelableData();

                ParcelableData = GetParcelableExtra();
                if (ParcelableData != null && instance != null)
                {
                    // The index comes from ResectionArray.FindIndex in the list tab, so it can be
                    // -1 when no element matched; it is handed to the view as is.
                    instance.SelectedIndex = ParcelableData.Index;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
		/// 表示中に呼ばれる
		/// </summary>
		public override void OnStart()
        {
            try
            {
                base.OnStart();

                //オプションメニュー表示
                OnVisibleButton();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
