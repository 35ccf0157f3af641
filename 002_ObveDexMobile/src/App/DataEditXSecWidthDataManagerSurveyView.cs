/*
 * Builds the list of survey entries for one cross section and lets the user delete them. GetData
 * reads every entry of the section's XMeasurePnts through a new XSecWidthEditParts and keeps that
 * parts object for Delete. It then hands the entries to AddListMain, which loads them into the
 * edit data and makes one row per entry. Each entry becomes a backsight row, a foresight row or a
 * pole row. The non-backsight point with the highest ID gets a yellow icon. Delete works only
 * after GetData has run once, because it goes through the stored parts object.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測量元データ一覧画面 表示データ生成。
    /// </summary>
    public class DataEditXSecWidthDataManagerSurveyView : BaseListView
    {
        /// <summary>
        /// -
        /// </summary>
        /// <param name="dataCenter">基本データクラス。構築時に使用。</param>
        /// <param name="data">画面情報。</param>
        public DataEditXSecWidthDataManagerSurveyView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            // Same layout as the result list, except that LayoutType is not set here.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.DataEditSubMenuXSection_WLData;
            ViewListTop = new List<BaseViewObject>();
            this.ViewXSectionName = new ViewDetail()
            {
                TextMain = Properties.Resources.CommonRoad_XSectionName,
            };
            ViewListTop.Add(ViewXSectionName);
        }

        /// <summary>
        /// 幅計算部品。 
        /// </summary>
        private XSecWidthEditParts XSecWidthEditParts { get; set; }

        /// <summary>
        /// xsectionの名前
        /// </summary>
        public ViewDetail ViewXSectionName { get; private set; }

        /// <summary>
        /// ポップアップメニュー。
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on every get, in the order Detail, Edit, Delete. Each item
                // carries the matching PopupMenuItem value.
                var list = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);

                return list;
            }
        }

        /// <summary>
        /// バックスライトテーブルの設定。
        /// データをセットする。。
        /// </summary>
        /// <param name="data">画面情報へのポインタ</param>
        /// <param name="viewList">保存先へのポインタ</param>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var pXSecWidthEditData = XSecWidthEditData.GetInstance(data);
            if ((pXSecWidthEditData != null) && (viewList != null))
            {
                viewList.Clear();
                // A fresh parts object is made on each call, so every refresh reads the stored
                // data again.
                var xSecWidthEditParts = new XSecWidthEditParts(pXSecWidthEditData.DataCenter);

                List<XSecAllData> xSectionList = xSecWidthEditParts.ReadAllData(pXSecWidthEditData.XMeasurePnts);
                // Kept for Delete. Until this line has run, Delete returns false.
                XSecWidthEditParts = xSecWidthEditParts;

                // データ生成
                AddListMain(pXSecWidthEditData, xSectionList, ref viewList);
                ViewXSectionName.TextData = pXSecWidthEditData.XMeasurePnts.Name;


                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 一覧データのトップ部分
        /// </summary>
        private static bool AddListMain(XSecWidthEditData instance, List<XSecAllData> listAllData, ref List<BaseViewObject> viewList)
        {
            if (listAllData != null)
            {
                // After Initialize, the loop walks instance.ListAllData, not the listAllData
                // argument.
                instance.Initialize(listAllData);
                // Computed once before the loop, so every foresight row is compared against the
                // same ID.
                int prevPntID = GetPrevPointID(instance.ListAllData);
                foreach (XSecAllData xSecAllData in instance.ListAllData)
                {
                    // An entry with no XMeasurePnt is treated as a pole and read from its
                    // XMeasureTapeOffset.
                    if (xSecAllData.XMeasurePnt != null)
                    {
                        // The backsight test comes first, so a backsight point with PointType 32
                        // still gets a backsight row.
                        if (xSecAllData.XMeasurePnt.BackSight)
                        {
                            ViewObject view = AddList_XMsrSurvey_BS(xSecAllData.XMeasurePnt, instance);
                            viewList.Add(view);
                        }
                        else if (xSecAllData.XMeasurePnt.PointType == 32)
                        {
                            // For PointType 32 the row name is the PointName of the TS raw record
                            // found by TSRawID. TSRawID.Value is read directly, so such points
                            // need a TSRawID.
                            RawDataControl rawDataControl = new RawDataControl(instance.DataCenter);
                            TSRawData staRawData = rawDataControl.SearchDB(xSecAllData.XMeasurePnt.TSRawID.Value);
                            ViewObject view = AddList_XMsrSurvey_FW(xSecAllData.XMeasurePnt, instance, staRawData.PointName, prevPntID);
                            viewList.Add(view);
                        }
                        else
                        {
                            // All other foresight points are named by ToStringFW from their
                            // XMeasurePntID.
                            string pointName = instance.ToStringFW(xSecAllData.XMeasurePnt.XMeasurePntID);
                            ViewObject view = AddList_XMsrSurvey_FW(xSecAllData.XMeasurePnt, instance, pointName, prevPntID);
                            viewList.Add(view);
                        }
                    }
                    else
                    {
                        string pointName = instance.ToStringPole(xSecAllData.XMeasureTapeOffset.XSTapeOffsetID);
                        ViewObject view = AddList_XMsrSurvey_Pole(xSecAllData.XMeasureTapeOffset, pointName);
                        viewList.Add(view);
                    }
                }
            }

            // Returns true even when listAllData is null, which leaves viewList empty.
            return true;
        }

        /// <summary>
        /// 直前に登録された、PointTypeが不整合品出ない点のXMeasurePntsIDを取得
        /// </summary>
        private static int GetPrevPointID(List<XSecAllData> listAllData)
        {
            // 0 means no candidate was found. A point whose ID is 0 or less never replaces it.
            int prevID = 0;//前回値なしを示すため0とする
            if (listAllData != null)
            {
                foreach (XSecAllData xSecAllData in listAllData)
                {
                    if (xSecAllData.XMeasurePnt != null)
                    {
                        // Example: IDs 3 (backsight), 5 and 7 give 7. If only backsight points
                        // exist, the result is 0.
                        if ((xSecAllData.XMeasurePnt.XMeasurePntID > prevID) && (!xSecAllData.XMeasurePnt.BackSight))
                        {//ID比較
                            prevID = xSecAllData.XMeasurePnt.XMeasurePntID;
                        }
                    }
                }
            }

            return prevID;
        }

        /// <summary>
        /// BSが設定された場合に表示するデータを追加
        /// </summary>
        private static ViewObject AddList_XMsrSurvey_BS(XMeasurePnt pnt, XSecWidthEditData xSecEditData)
        {
            ViewObject view = new ViewObject()
            {
                ViewControlType = ViewControlType.ListView
            };
            view.SetData(pnt, string.Empty);

            view.TextMain = xSecEditData.ToStringBSRefPoint(pnt, false);
            view.TextSub = string.Format("{0}:{1}:{2}", Properties.Resources.CommonCaption_BS, Properties.Resources.SurveyXSectionWidth_PointType, xSecEditData.ToStringBSRefPoint(pnt, true));
            view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            // The benchmark icon appears only when ParentID is null; otherwise the row has no
            // image.
            view.Image = pnt.ParentID == null ? AppResources.GetImage(DrawableType.Icon_CoordBM) : null;
            view.IsGoneIcon = false;

            return view;
        }

        /// <summary>
        /// FWが設定された場合に表示するデータを追加
        /// </summary>
        private static ViewObject AddList_XMsrSurvey_FW(XMeasurePnt pnt, XSecWidthEditData xSecEditData, string pointName, int prevID)
        {
            ViewObject view = new ViewObject()
            {
                ViewControlType = ViewControlType.ListView
            };
            view.SetData(pnt, pointName);

            view.TextMain = pointName;
            view.TextSub = string.Format("{0}:{1}:{2}", Properties.Resources.CommonCoordType_SS, Properties.Resources.SurveyXSectionWidth_PointType, xSecEditData.ToStringFW(pnt));
            view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            DrawableType iconType;
            // PointType 16 gets the field-check setting icon, and every other type gets the
            // observe icon.
            if (pnt.PointType == 16/*検測*/)
            {
                iconType = DrawableType.Icon_CoordFieldCheckSetting;
            }
            else
            {
                iconType = DrawableType.Icon_CoordObserve;
            }

            // Checked after the type choice, so the yellow marker replaces either icon for the
            // most recent point.
            if (prevID == pnt.XMeasurePntID)
            {//直前に登録された点
                iconType = DrawableType.PointYellow;
            }

            view.Image = AppResources.GetImage(iconType);

            return view;
        }

        /// <summary>
        /// ポールが設定された場合に表示するデータを追加
        /// </summary>
        private static ViewObject AddList_XMsrSurvey_Pole(XMeasureTapeOffset pole, string pointName)
        {
            ViewObject view = new ViewObject()
            {
                ViewControlType = ViewControlType.ListView
            };
            view.SetData(pole, pointName);

            view.TextMain = pointName;
            // Pole rows have a fixed sub text; only the name differs from row to row.
            view.TextSub = string.Format("{0}:{1}", Properties.Resources.SurveyXSectionWidth_PointType, Properties.Resources.SurveyXSectionWidth_PointTypePole);
            view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            view.Image =  AppResources.GetImage(DrawableType.Icon_CoordObserve);

            return view;
        }

        public bool ReInitializeListView()
        {
            // Same refresh pattern as the result list: GetData clears and refills the current
            // ViewList, then stores it back.
            List<BaseViewObject> viewList = ViewList;
            if (GetData(LogicData, ref viewList))
            {
                ViewList = viewList;
                return true;
            }

            return false;
        }

        /// <summary>
        /// データを削除。
        /// </summary>
        public async Task<bool> Delete(int index, XMeasurePnts xMeasurePnts)
        {
            // The parts object is set only by GetData, so deleting before the first load does
            // nothing.
            if (XSecWidthEditParts == null)
            {
                return false;
            }

            // index and xMeasurePnts go to the parts object unchanged. The rows are not rebuilt
            // here.
            return await XSecWidthEditParts.Delete(index, xMeasurePnts);
        }

        /// <summary>
        /// ポップアップメニュー名。
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// Same order as the items in PopupMenu.
            /// </summary>
            Detail,//詳細
            Edit,//修正
            Delete//削除
        }
    }
}
