/*
 * Shows the detail view for a chosen horizontal entry. It takes the view from
 * GlobalData.JobLogic.GetRoadSelectDetailView() and sets the view's HorizontalID from the incoming
 * parcel.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 道路選択画面 水平線一覧フラグメントクラス
    /// </summary>
    public class RoadSelectDetailFragment : BaseFragment
    {
        #region "オーバーライド メソッド"
        /// <summary>
        /// 画面表示用のクラスのインスタンスを生成する
        /// </summary>
        /// <param name="dataCenter">データセンタークラス</param>
        /// <returns>画面表示用のクラスのインスタンスを返す</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.GetRoadSelectDetailView();
        }

        /// <summary>
        /// パラメータを取得して、初期設定を取得する
        /// </summary>
        protected override void OnGetParcelableData()
        {
            try
            {
                // 基底クラスの処理を呼び出す
                base.OnGetParcelableData();
                // Base parcel handling runs first. HorizontalID is then taken from the ID returned
                // by GetParcelableExtra, falling back to 0 when no parcel is present.
                this.ParcelableData = GetParcelableExtra();

                if ((Instance as RoadSelectDetailView) is RoadSelectDetailView instance)
                {
                    instance.HorizontalID = this.ParcelableData != null ? this.ParcelableData.ID : 0;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
