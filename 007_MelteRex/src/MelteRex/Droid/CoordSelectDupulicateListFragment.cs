/*
 * Lists entries for a station received from the calling screen and returns the tapped entry's
 * cumulative distance through GlobalData.SelectData. OnGetParcelableData takes the parcel's String
 * as the station and fills the view's list. A tap reads the distance from the view, stores it and
 * finishes with the same parcel.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント標準化線形リスト
    /// </summary>
    public class CoordSelectDupulicateListFragment : BaseCoordSelectListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectDupulicateListView(GlobalData.DataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                //他画面の処理を実行
                base.OnGetParcelableData();

                // Stays empty when no parcel was passed, so AddList is still called, with an empty
                // station.
                string station = string.Empty;

                this.ParcelableData = this.GetParcelableExtraEx();
                if (this.ParcelableData != null)
                {
                    station = this.ParcelableData.String;
                }
                (this.Instance as CoordSelectDupulicateListView).AddList(station);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

        }
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var view = this.Instance as CoordSelectDupulicateListView;
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;

                // Both the view and the tapped item must be present; otherwise nothing is stored
                // and the screen stays open.
                if (view != null && data != null)
                {
                    //子の親フラグメント呼び出し
                    var diost = view.GetCumulativeDist(data);
                    //共通データに格納
                    GlobalData.SelectData.CumulativeDist = diost;

                    //前画面に戻る
                    FinishEx(this.ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

    }
}
