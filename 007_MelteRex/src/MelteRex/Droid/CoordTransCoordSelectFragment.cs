/*
 * Lets the user pick a known point for coordinate transformation, from a list tab or a map tab.
 * Both tab fragments handle a pick the same way. The point must pass TransCoordData.CheckInput, is
 * then stored through SetSurveyCoordinateToGlobalData, and CoordTransMeasureFragment is opened for
 * measuring. The tab host sets the known-point title each time it resumes.
 */
using Android.Views;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using Android.OS;
using Android.Widget;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標変換 - 座標選択画面(タブ)
    /// </summary>
    public class CoordTransCoordSelectFragment : BaseTabFragment
    {
        /// <summary>
        /// 作成時処理
        /// </summary>
        /// <param name="savedInstanceState">保存対象</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // The List tab comes first and the Map tab second, in the order they are added
                // below.
                var tabContentList = new TabContent(typeof(CoordTransSelectListFragment)
                    , AppResources.CommonItem_List);
                var tabMapList = new TabContent(typeof(CoordTransSelectMapFragment)
                    , AppResources.CommonItem_Map);
                TabContentList.Add(tabContentList);
                TabContentList.Add(tabMapList);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再開時処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                // The title is set on each resume, so it is restored when the user comes back from
                // another screen.
                SetTitle(AppResources.CommonItem_KnownPointSelect);
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 座標変換 - 座標選択画面(リスト)
    /// </summary>
    public class CoordTransSelectListFragment : BaseCoordSelectListFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The list view is built from the dataCenter passed in by the base fragment.
            return new CoordSelectListAllView(dataCenter);
        }

        /// <summary>
        /// アイテムクリック処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントオブジェクト</param>
        protected override async void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // async void lets the click handler await navigation. The try/catch around the await
            // still catches exceptions thrown after it resumes.
            try
            {
                // as gives null when the clicked item is not a ViewObject, and that null is still
                // passed to GetSurveyCoordinate.
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                var transMathdata = GetSurveyCoordinate(item);
                // A null coordinate, or one that fails CheckInput, leaves the screen unchanged.
                if (transMathdata != null)
                {
                    if (GlobalData.DataCenter.TransCoordData.CheckInput(transMathdata))
                    {
                        // The coordinate is stored first, because the measure fragment's view
                        // reads GlobalData.SelectData.SurveyCoordinate when it is created.
                        SetSurveyCoordinateToGlobalData(transMathdata);
                        await StartFragmentMeaasureEx(typeof(CoordTransMeasureFragment),
                            typeof(CoordTransMeasureFragment), true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// 座標変換 - 座標選択画面(地図)
    /// </summary>
    public class CoordTransSelectMapFragment : CoordSelectMapFragment
    {
        /// <summary>
        /// ビューインスタンス取得
        /// </summary>
        /// <returns>ビューインスタンス</returns>
        private CoordSelectMapView GetInstance()
        {
            // Returns null when Instance is not a CoordSelectMapView, and the caller checks for
            // that.
            return Instance as CoordSelectMapView;
        }

        /// <summary>
        /// 地図表示コントロールクリック時イベント
        /// </summary>
        protected override async void OnCacControlEntityClickedCallback()
        {
            try
            {
                var iv = GetInstance();
                if (iv != null)
                {
                    // The tapped map entity's coordinate goes through the same CheckInput gate as
                    // a list pick.
                    if (GlobalData.DataCenter.TransCoordData.CheckInput(iv.Coordinate))
                    {
                        // The point is stored before navigation so the measure fragment's view can
                        // read it.
                        SetSurveyCoordinateToGlobalData(iv.Coordinate);
                        await StartFragmentMeaasureEx(typeof(CoordTransMeasureFragment)
                            , typeof(CoordTransMeasureFragment), true);
                    }
                }
            }
            catch(System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
