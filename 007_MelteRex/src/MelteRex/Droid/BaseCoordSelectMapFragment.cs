/*
 * Base map screen for choosing a coordinate, built on the shared map-selection fragment. Options
 * menu items open the station setup, manual input, coordinate-type sorting or deletion screens.
 * CAD control events run the base handling first and then this screen's steps. Entity clicks and
 * popup menu clicks both finish through OnCacControlEntityClickedCallback, so a choice made on the
 * map and one made from its popup end the same way.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Windows.Forms;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択マップ画面の基底フラグメント
    /// </summary>
    public abstract class BaseCoordSelectMapFragment : BaseSelectMapFragment
    {
        #region Override events

        /// <summary>
        /// オプションメニューアイテムのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                // If the instance isn't a BaseCoordSelectMapView, every menu case below does
                // nothing.
                var view = Instance as BaseCoordSelectMapView;
                // TypeChange is only a starting value for the ref argument. The switch runs only
                // when GetMenuItem reports a menu item.
                var id = BaseCoordSelectMapView.OptionMenuItem.TypeChange;
                if (SelectItemData.GetMenuItem(sender, ref id))
                {
                    switch (id)
                    {
                        case BaseCoordSelectMapView.OptionMenuItem.StnSetup:
                            // 現在地へ
                            if (view != null)
                            {
                                ActivityParents.StartActivity(typeof(StationSetupActivity));
                            }
                            break;

                        case BaseCoordSelectMapView.OptionMenuItem.ManualInputCoord:
                            // 座標追加画面
                            if (view != null)
                            {
                                StartFragmentEx(typeof(CoordInputManualFragment));
                            }
                            break;

                        case BaseCoordSelectMapView.OptionMenuItem.TypeChange:
                            // 座標：座標タイプ選択
                            if (view != null)
                            {
                                var parcel = new ParcelableData();
                                // Passes the current search type as an integer, so the sorting map
                                // screen starts from it.
                                parcel.Int = (int)view.SearchPointType;
                                StartFragmentEx(typeof(CoordSelectSortMapTabFragment), parcel);
                            }
                            break;

                        case BaseCoordSelectMapView.OptionMenuItem.CoordDelete:
                            // 座標：座標削除
                            if (view != null && view.CheckDeletableCoordinate())
                            {
                                StartFragmentEx(typeof(CoordDeleteTabFragment));
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// タイマーイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCadControlTimer(object sender, EventArgs e)
        {
            try
            {
                base.OnCadControlTimer(sender, e);
                // The toast is shown on each timer tick, after the base timer handling.
                ShowToast();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 線分、点を選択したときのイベント
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        protected override void OnCadControlEntitySelected(System.Collections.Generic.List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntitySelected(entList, me);
                // After the base selection handling, the selected entity list is passed to
                // ClearSelectData.
                this.ClearSelectData(entList);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 線分、点をクリックしたときのイベント
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        protected override void OnCadControlEntityClicked(System.Collections.Generic.List<CadEntity> entList, MouseEventArgs me)
        {
            try
            {
                base.OnCadControlEntityClicked(entList, me);
                // The callback is what completes a click on a point or line; the popup handler
                // below uses the same one.
                this.CadControlEntityClicked(entList, me, OnCacControlEntityClickedCallback);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// コンテキストメニュのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // The base popup handling is not called here. The click is routed straight to the
                // map popup logic with the same callback used for entity clicks.
                PopupMenuItemClick(sender, e, OnCacControlEntityClickedCallback);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion Override events
    }
}
