/*
 * Shows the known points of the control job's coordinate transformation as a checked list and
 * copies that setting into the current job. The constructor loads the control job's TransCoordData
 * into DataCenter only when it is not already cached there, and the other members read it back
 * through TransCoordControlData. FindSameNameCoord checks a renamed point against this job's
 * coordinates and the other known points. CopyTransCoord records each known point here, saves the
 * new setting and makes it the job's active transformation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基準点現場の座標変換の既知点一覧（コピー元の確認）
    /// </summary>
    public class CoordTransControlPointListView : BaseReferencePositionView
    {
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// コンストラクタ：基準点現場の座標変換の設定を読み込みます
        /// </summary>
        public CoordTransControlPointListView(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.UtilityTransCoord_Title;
            LayoutType = LayoutType.Normal;
            // The data is loaded once and cached on DataCenter, so reopening the view reuses the
            // same object instead of reading the DB again.
            if (dataCenter.TransCoordControlData == null)
            {
                var data = new TransCoordData();
                data.GetDataFromDB(dataCenter, true, false);
                dataCenter.TransCoordControlData = data;
            }
        }

        /// <summary>
        /// 基準点現場の座標変換の設定
        /// </summary>
        public TransCoordData TransCoordControlData
        {
            get { return DataCenter.TransCoordControlData; }
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                // The single Detail item reuses BaseCoordTransPointView's menu enum.
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, BaseCoordTransPointView.PopupMenuItem.Detail, ref list);
                return list;
            }
        }

        /// <summary>
        /// コピーする既知点と同じ点名の座標がこの現場にあるか（ある場合は知らせます）
        /// </summary>
        /// <param name="coordinate">既知点（点名は入力し直したもの）</param>
        /// <param name="index">既知点の番号</param>
        /// <returns>true:同じ点名がある</returns>
        public Task<bool> FindSameNameCoord(SurveyCoordinate coordinate, int index)
        {
            bool exist = CoordinateControl.CheckExistSameNameCoordinateByInput(DataCenter, coordinate, out SurveyCoordinate _);
            // If the job has no match, the other known points are searched by name with the entry
            // at index skipped. For example, giving entry 1 the name held by entry 0 counts as a
            // clash, while entry 1's own name found only at entry 1 does not.
            if (!exist)
            {
                // 他の既知点と同じ点名にもできません。
                exist = TransCoordControlData.CoordList.FindIndex(
                    item => item.Kwn.PointName == coordinate.PointName && TransCoordControlData.CoordList.IndexOf(item) != index) >= 0;
            }
            if (exist)
            {
                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_FailRecordSameName);
            }
            // The check runs synchronously, and the returned Task has already completed.
            return Task.FromResult(exist);
        }

        /// <summary>
        /// 基準点現場の座標変換の設定をこの現場に写す。既知点はこの現場の座標として記録し直し
        /// （点名は重複を避けて変えたもの）、観測座標・使い方はそのまま写して、変換パラメータを計算します。
        /// </summary>
        /// <returns>true:写した</returns>
        public bool CopyTransCoord()
        {
            TransCoordData source = TransCoordControlData;
            // Nothing is copied unless the control job's setting exists and is marked done.
            if (source == null || !source.IsSettingDone)
            {
                return false;
            }
            var copy = new TransCoordData { Enable = source.Enable, Is3DCalc = source.Is3DCalc, IsSettingDone = source.IsSettingDone };
            foreach (TransCoord.KnownCoord point in source.CoordList)
            {
                var known = new SurveyCoordinate(point.Kwn);
                // The ID came from the control job's DB and is cleared before the point is
                // recorded into this job.
                known.CoordID = 0;
                CoordinateControl.RecordToDB_Coordinate(DataCenter, known);
                // Kwn is the coordinate just recorded in this job, while Obs is a new
                // SurveyCoordinate built from the source's observation.
                copy.CoordList.Add(new TransCoord.KnownCoord
                {
                    Kwn = known,
                    Obs = new SurveyCoordinate(point.Obs),
                    Checked = point.Checked,
                    Use = point.Use,
                    GNSSRawData = point.GNSSRawData,
                });
            }
            // DataCenter.TransCoordData is replaced only after the insert succeeds, so on failure
            // the job keeps its previous setting.
            if (!copy.InsetToDB(DataCenter, false))
            {
                return false;
            }
            DataCenter.TransCoordData = copy;
            // Parameters are computed after the copy becomes the active setting. The zoom flag
            // makes the next map display fit the changed coordinates.
            copy.SetCalcParameter();
            DataCenter.IsZoomExtendReqest = true;
            return true;
        }

        public override void OnInitialzeView()
        {
            ViewList.Clear();
            // Created on every rebuild, so the coordinate texts follow the display setting saved
            // at that moment.
            var resources = new CoordinateResources();
            foreach (TransCoord.KnownCoord point in TransCoordControlData.CoordList)
            {
                var vo = new ViewObject();
                vo.ViewControlType = ViewControlType.ListView;
                vo.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
                vo.SelectItemData = new SelectItemData(point, point.Kwn.PointName);
                vo.TextMain = point.Kwn.PointName;
                vo.TextSub = ListTool.GetStringCoordinate(point.Kwn.Coordinate, resources);
                // The icon shows the point's Checked flag in the source setting, which
                // CopyTransCoord carries over unchanged.
                vo.Image = AppResources.GetImage(point.Checked ? DrawableType.CheckOn : DrawableType.CheckOff);
                ViewList.Add(vo);
            }
        }

        public override void OnGetViewData()
        {
        }
    }
}
