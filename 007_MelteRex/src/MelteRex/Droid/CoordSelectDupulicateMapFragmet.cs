/*
 * Map counterpart of the station list. On each resume it rereads the parcel and draws the point
 * for the station it carries. OK stores the view's CumulativeDist into GlobalData.SelectData and
 * finishes, and tapping a map entity takes the same OK path.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメント標準化線形地図
    /// </summary>
    public class CoordSelectDupulicateMapFragmet : BaseCoordSelectMapFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new CoordSelectDupulicateMapView(dataCenter);
        }

        public override void OnResume()
        {
            try
            {
                //他画面の処理を実行
                base.OnResume();

                // Read on every resume rather than once, so the drawn station follows the parcel
                // attached at that moment.
                this.ParcelableData = this.GetParcelableExtraEx();
                var view = this.Instance as CoordSelectDupulicateMapView;
                if (this.ParcelableData != null && view != null)
                {
                    string station = this.ParcelableData.String;
                    view.DrawPoint(station);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                var view = this.Instance as CoordSelectDupulicateMapView;
                // Without the map view nothing is stored and the screen stays open.
                if (view != null)
                {
                    //共通データに格納
                    GlobalData.SelectData.CumulativeDist = view.CumulativeDist;

                    //前画面に戻る
                    this.FinishEx(this.ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnCacControlEntityClickedCallback()
        {
            // Entity taps reuse the OK handler, so both store the distance the same way.
            this.OnButtonOKClick(this, EventArgs.Empty);
        }
    }
}
