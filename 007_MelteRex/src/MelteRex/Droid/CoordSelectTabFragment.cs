/*
 * Builds the coordinate selection tab screen according to the search point type in the parcel's
 * Int. Line, mark and instrument types get the Ex list and map fragments, which add a New button.
 * Center gets a centre line list with the plain map. Standard section, control point, section
 * break and unknown values add no tabs at all. With no parcel the type defaults to LineButBve, so
 * the Ex pair is shown.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標選択フラグメントのタブフラグメント
    /// </summary>
    public class CoordSelectTabFragment : BaseTabFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                //他画面の処理を実行
                base.OnCreate(savedInstanceState);

                // Also stores the parcel in ParcelableData.
                var type = this.GetSearchPointType();

                switch (type)
                {
                    case CoordSelectModule.Type.LineButBve:
                    case CoordSelectModule.Type.LineButMin:
                    case CoordSelectModule.Type.Mark:
                    case CoordSelectModule.Type.Instrument:
                    // Together with Center below, these are the six types for which
                    // CoordSelectModuleFragment opens this screen.
                    case CoordSelectModule.Type.InstrumentNoOffset:
                        {
                            //リスト表示
                            var listFragment = new TabContent(
                                typeof(CoordSelectListExFragment),
                                AppResources.CommonItem_List);

                            //地図表示
                            var mapFragment = new TabContent(
                                typeof(CoordSelectMapExFragment),
                                AppResources.CommonItem_Map);

                            //設定
                            this.TabContentList.Add(listFragment);
                            this.TabContentList.Add(mapFragment);
                        }
                        break;

                    // Center uses a centre line list and the map without the New button.
                    case CoordSelectModule.Type.Center:
                        {
                            //センターラインリスト表示
                            var listFragment = new TabContent(
                                typeof(CoordSelectCenterLineListFragment),
                                AppResources.CommonItem_List
                                );

                            //地図表示
                            var mapFragment = new TabContent(
                                typeof(CoordSelectMapFragment),
                                AppResources.CommonItem_Map);

                            //設定
                            this.TabContentList.Add(listFragment);
                            this.TabContentList.Add(mapFragment);
                        }
                        break;
                    // These types leave TabContentList empty; CoordSelectModuleFragment does not
                    // open this screen for them.
                    case CoordSelectModule.Type.StandardSection:
                        break;
                    case CoordSelectModule.Type.ControlPoint:
                        break;
                    case CoordSelectModule.Type.SectionBreak:
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private CoordSelectModule.Type GetSearchPointType()
        {
            this.ParcelableData = this.GetParcelableExtraEx();
            if (this.ParcelableData != null)
            {
                return (CoordSelectModule.Type)this.ParcelableData.Int;
            }
            //該当なしの場合は計算無しとするようにしていたが排桁計算を行うよう対応
            return CoordSelectModule.Type.LineButBve;
        }
    }
}
