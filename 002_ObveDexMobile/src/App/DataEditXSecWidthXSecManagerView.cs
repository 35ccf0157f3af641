/*
 * Lists every cross section stored in the database, sorted by cumulative distance. A popup menu
 * offers drawing, section editing, height editing and deletion. GetData loads all XMeasurePnts
 * into the shared XSecWidthManageData, keeps that object, and builds one row per record. Delete
 * and ReInitializeListView both rely on the object kept by GetData, so GetData has to run first.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断測量データ管理画面 表示データ。
    /// </summary>
    public class DataEditXSecWidthXSecManagerView : BaseRoadPlanListView
    {
        /// <summary>
        /// The menu shows the items in a different order from the enum. Each item carries its own
        /// value, so the order of the values does not matter.
        /// </summary>
        public enum PopupMenuItem
        {
            EditXSec,
            Delete,
            Map,//図面表示
            EditHeight,//横断情報編集
        }

        /// <summary>
        /// 引数付きコンストラクタ。
        /// </summary>
        /// <param name="dataCenter">基本データクラス。構築時に使用。</param>
        /// <param name="data">画面情報。</param>
        public DataEditXSecWidthXSecManagerView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.RoadManagerXSection_Select;
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.DataEditXSecWidth_MenuItemDrawing, PopupMenuItem.Map, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.DataEditXSecWidth_MenuItemEditXSection, PopupMenuItem.EditXSec, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.DataEditXSecWidth_MenuItemEditHeight, PopupMenuItem.EditHeight, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);

                return list;
            }
        }


        #region プロパティ


        /// <summary>
        /// XMeasurePntsをListで保持するクラス
        /// </summary>
        private XSecWidthManageData XSecManageData { get; set; }
        #endregion


        #region メソッド

        /// <summary>
        /// バックスライトテーブルの設定。
        /// データをセットする。。
        /// </summary>
        /// <param name="data">画面情報へのポインタ</param>
        /// <param name="viewList">保存先へのポインタ</param>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var pXSecWidthManageData = XSecWidthManageData.GetInstance(data);
            var xMeasureControl = new XMeasureControl(DataCenter);

            if (pXSecWidthManageData != null &&
                xMeasureControl != null)
            {
                // Kept before the database read, so Delete and ReInitializeListView use this
                // instance.
                XSecManageData = pXSecWidthManageData;

                pXSecWidthManageData.ListPnts = xMeasureControl.GetXMeasurePntsListFromDB();
                if (pXSecWidthManageData.ListPnts != null)
                {
                    // Sorted ascending by cumulative distance as a double. For example, 120.5,
                    // 20.0 and 75.0 become 20.0, 75.0, 120.5. Rows follow ListPnts in this order,
                    // and Delete searches the same list.
                    pXSecWidthManageData.ListPnts.Sort((x, y) => ((double)x.CumulativeDist).CompareTo((double)y.CumulativeDist));

                    if (viewList != null)
                    {
                        viewList.Clear();

                        foreach (XMeasurePnts xMeasurePnts in pXSecWidthManageData.ListPnts)
                        {
                            // データ生成
                            ViewDetail view = AddListMain(xMeasurePnts);
                            viewList.Add(view);
                        }
                    }
                }
            }

            // Always returns true, even with no data instance or nothing loaded, so
            // ReInitializeListView always reassigns ViewList.
            return true;
        }

        /// <summary>
        /// 一覧データ生成。
        /// </summary>
        /// <param name="xMeasurePnts">表示を生成する横断データ。</param>
        /// <returns>一覧表示データ。</returns>
        private static ViewDetail AddListMain(XMeasurePnts xMeasurePnts)
        {
            // A null record gives a null row.
            if (xMeasurePnts != null)
            {
                ViewDetail view = new ViewDetail()
                {
                    IsGoneImageLeftList = false,
                    ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More),
                    TextMain = xMeasurePnts.Name,//データ
                    TextSub = string.Format("{0}:{1}", Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(xMeasurePnts.CumulativeDist)),//蓄積
                    ViewControlType = ViewControlType.ListView,
                    Image = AppResources.GetImage(DrawableType.ChangedPoint),
                };

                return view;
            }

            return null;
        }

        /// <summary>
        /// データを削除。
        /// </summary>
        /// <param name="index">DB上のID値。</param>
        public async Task<bool> Delete(int index)
        {
            // Looks up the record in ListPnts with Util.Find. A non-empty name is required because
            // it appears in the confirmation message.
            XMeasurePnts pntsData = Util.Find(XSecManageData.ListPnts, index);

            if (pntsData != null &&
                !string.IsNullOrEmpty(pntsData.Name))
            {
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, pntsData.Name)))
                {
                    XMeasureControl xMeasureControl = new XMeasureControl(DataCenter);
                    // Deletes by XMeasurePntsID. The row list is not rebuilt here.
                    xMeasureControl.DeleteFromDBXMeasurePnts(pntsData.XMeasurePntsID);
                    
                    return true;
                }
            }

            return false;
        }

        public bool ReInitializeListView()
        {
            List<BaseViewObject> viewList = ViewList;
            // Passes the XSecManageData kept by the earlier GetData call as the logic data to read
            // again.
            if (GetData(this.XSecManageData, ref viewList))
            {
                ViewList = viewList;
                return true;
            }

            return false;
        }
        #endregion
    }
}
