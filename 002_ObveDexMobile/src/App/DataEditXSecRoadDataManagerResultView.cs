/*
 * Builds the result list for the selected road cross-section, with one row per point showing its
 * width from the centre line and its elevation. ReInitializeListView passes LogicData and the
 * current ViewList to GetData. GetData takes the selected road's cross-section, writes its name
 * into the header item and lets AddListMain fill the list in place. The width sign is flipped for
 * river structures.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

using BaseApp = ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 結果表示View
    /// </summary>
    public class DataEditXSecRoadDataManagerResultView : BaseListView
    {
        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">内部データ管理</param>
        /// <param name="data">ロジックデータ</param>
        public DataEditXSecRoadDataManagerResultView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            Initialize();
        }

        /// <summary>
        /// 初期
        /// </summary>
        private void Initialize()
        {
            // GetData refuses a null list, so ViewList must start non-null for
            // ReInitializeListView to work.
            ViewList = new List<BaseViewObject>();

            ViewTitle = BaseApp.Resources.DataEditSubMenuXSection_WLData;
            LayoutType = LayoutType.Setting;

            // 上部に表示する項目詳細一覧
            ViewListTop = new List<BaseViewObject>();
            // GetData writes the section name into this header item, so Initialize must have run
            // before any refresh.
            ViewXSectionName = new ViewDetail();
            ViewXSectionName.TextMain = BaseApp.Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewXSectionName);
        }
        #endregion Constructor

        #region public プロパティ
        /// <summary>
        /// 上部の X断面名を表示する項目情報
        /// </summary>
        public ViewDetail ViewXSectionName { get; private set; }
        #endregion public プロパティ

        #region override メソッド
        /// <summary>
        /// 結果一覧の取得
        /// </summary>
        /// <param name="data">ロジックデータ</param>
        /// <param name="viewList">解析結果一覧</param>
        /// <returns>true : 成功</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            DataEditXSecionData dataEditXSecionData = data as DataEditXSecionData;
            if (dataEditXSecionData != null && dataEditXSecionData.SelectedRoadData != null && viewList != null)
            {
                DataCenter dataCenter = dataEditXSecionData.SelectedRoadData.DataCenter;
                XSection xSection = dataEditXSecionData.SelectedRoadData.GetXSection();
                if (xSection != null)
                {
                    // Clearing only after a cross-section is found keeps the old rows on failure.
                    // The result of AddListMain is ignored, so true is returned even if it built
                    // nothing.
                    viewList.Clear();
                    ViewXSectionName.TextData = xSection.Name;
                    AddListMain(dataCenter, xSection, ref viewList);
                    return true;
                }
            }
            // Returned when the data is not DataEditXSecionData, no road is selected, the list is
            // null or the road has no cross-section. The list is then left as it was.
            return false;
        }
        /// <summary>
        /// 一覧の作成
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="xSection">X 断面</param>
        /// <param name="viewList">View に表示するリスト</param>
        private static bool AddListMain(DataCenter dataCenter, XSection xSection, ref List<BaseViewObject> viewList)
        {
            if (dataCenter != null && xSection != null)
            {
                List<XSecRoadDispData> listData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, xSection);
                if (listData != null)
                {
                    // 河川の場合は幅の符号を反転する
                    double roadWidthSend = XSecRoadCadDrawTool.IsStructureTypeRiver(dataCenter) ? -1 : 1;

                    // 一覧に表示するリストを作成
                    XSecRoadViewData xSecRoadViewData = new XSecRoadViewData();
                    foreach (XSecRoadDispData item in listData)
                    {
                        // Points whose width calculation fails are left out. For a river,
                        // roadWidthSend is -1, so a FromCenterLine of 3.5 is shown as -3.5;
                        // otherwise it shows as 3.5.
                        if (xSecRoadViewData.Calc(dataCenter, xSection, item.SurveyCoordinate.Coordinate))
                        {
                            // 表示する情報を準備
                            string subMessage = string.Format("{0}:{1}\r\n{2}:{3}",
                                BaseApp.Resources.RoadRef_Width, AppResources.ToString((Distance)roadWidthSend * xSecRoadViewData.FromCenterLine),
                                BaseApp.Resources.CommonDetail_Elevation, AppResources.ToString(item.SurveyCoordinate.Coordinate.Z));
                            ViewDetail viewItem = new ViewDetail(item.SurveyCoordinate.PointName, subMessage);
                            viewItem.TextMainWeight = 2.0f;
                            viewItem.TextDataWeight = 4.0f;
                            viewList.Add(viewItem);
                        }
                    }

                    // True even when no point produced a row.
                    return true;
                }
            }
            return false;
        }
        #endregion override メソッド

        #region public メソッド
        /// <summary>
        /// リストビューを再描画
        /// </summary>
        /// <returns>true : 更新成功</returns>
        public bool ReInitializeListView()
        {
            // GetData clears and refills this same list object, and it is assigned back to
            // ViewList only when GetData reports success.
            List<BaseViewObject> viewPole = ViewList;
            if (GetData(LogicData, ref viewPole))
            {
                ViewList = viewPole;
                return true;
            }
            return false;
        }
        #endregion public メソッド
    }
}
