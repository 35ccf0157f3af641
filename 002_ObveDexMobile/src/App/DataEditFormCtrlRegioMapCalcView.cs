/*
 * Computes and shows the area or length result for the points chosen on the form control map
 * screen. The constructor keeps only the measured points and composed design points that have a 2D
 * position. Calc fills ViewListTop and sets CalcResult, which LogWrite requires before it writes
 * anything. In area mode the measured points go to CogoCalcAreaData; in length mode both lists are
 * summed as open polylines and their difference is shown. OnCadControlDrawBase redraws the design
 * points and the measured outline on its own layer every time the map is drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理 面積・延長の計算結果画面
    /// </summary>
    /// <remarks>
    /// Works on the points chosen in DataEditFormCtrlRegioMapView (RegioData): for an area the
    /// slope and plane areas and the perimeter of the measured points, for a length the design
    /// length (composed points of the scope), the measured length and their difference. Lengths
    /// are horizontal lengths along the points in their order. The result is drawn on the map and
    /// written to the log by LogWrite.
    /// </remarks>
    public class DataEditFormCtrlRegioMapCalcView : BaseDetailMapView
    {
        /// <summary>
        /// この画面の描画レイヤー (描画のたびに作り直す)
        /// </summary>
        private static string LayerName = "FormCtrlRegioCalcResult";

        /// <summary>
        /// CalcResult starts false, so LogWrite only warns until Calc has succeeded. Both lengths
        /// start as DataEmpty and count as not computed.
        /// </summary>
        public DataEditFormCtrlRegioMapCalcView(DataCenter dataCenter, RegioData regioData)
        {
            ViewListTop = new List<BaseViewObject>();
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.CommonDetail_CalcResult;
            this.DataCenter = dataCenter;
            this.RegioData = regioData;
            this.CalcAreaData = new CogoCalcAreaData();
            // The coordinate lists are built once here, so later changes to the point lists of
            // regioData do not reach this view.
            this.MeasureCoordList = GetMeasureCoordList(regioData);
            this.PlanCoordList = GetPlanCoordList(regioData);
            this.PlanLength = Distance.DataEmpty;
            this.MeasureLength = Distance.DataEmpty;
        }

        private RegioData RegioData { get; set; }

        private CadDraw CadDraw { get; set; }

        private CogoCalcAreaData CalcAreaData { get; set; }

        /// <summary>
        /// 計測点の座標 (座標の無い計測点は除く)
        /// </summary>
        private List<SurveyCoordinate> MeasureCoordList { get; set; }

        /// <summary>
        /// 設計点の座標 (座標の無い構成点は除く)
        /// </summary>
        private List<SurveyCoordinate> PlanCoordList { get; set; }

        /// <summary>
        /// 設計延長
        /// </summary>
        public Distance PlanLength { get; private set; }

        /// <summary>
        /// 計測延長
        /// </summary>
        public Distance MeasureLength { get; private set; }

        private bool CalcResult { get; set; }

        /// <summary>
        /// Area and AreaAll both count as area; every other method type is treated as a length
        /// check.
        /// </summary>
        private bool IsArea
        {
            get
            {
                return this.RegioData != null
                    && (this.RegioData.MethodType == DataEditFormCtrlRegioMapView.MethodType.Area || this.RegioData.MethodType == DataEditFormCtrlRegioMapView.MethodType.AreaAll);
            }
        }

        private static List<SurveyCoordinate> GetMeasureCoordList(RegioData regioData)
        {
            var list = new List<SurveyCoordinate>();
            if (regioData != null && regioData.MeasurePointList != null)
            {
                foreach (FormControlMeasurePoint point in regioData.MeasurePointList)
                {
                    // Points without a coordinate or a 2D position are dropped. The vertex count
                    // used by Calc and by the drawing is therefore the count after this filtering.
                    if (point != null && point.SurveyCoordinate != null && point.SurveyCoordinate.IsExist2D())
                    {
                        list.Add(point.SurveyCoordinate);
                    }
                }
            }
            return list;
        }

        private static List<SurveyCoordinate> GetPlanCoordList(RegioData regioData)
        {
            var list = new List<SurveyCoordinate>();
            if (regioData != null && regioData.RegioPointList != null)
            {
                foreach (DataEditFormCtrlRegioMapView.ComposedPointRegio point in regioData.RegioPointList)
                {
                    if (point != null && point.Coordinate.IsExist2D())
                    {
                        // The code of the composed point becomes the point name, so the design
                        // points can be passed to DrawPoint like the measured ones.
                        var coordinate = new SurveyCoordinate(point.Coordinate);
                        coordinate.PointName = point.Code;
                        list.Add(coordinate);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 点を順に結んだ水平延長 (2点未満はDataEmpty)
        /// </summary>
        public static Distance CalcLength(List<SurveyCoordinate> coordList)
        {
            // With fewer than two points there is no segment, so the length is DataEmpty rather
            // than 0.
            if (coordList == null || coordList.Count < 2)
            {
                return Distance.DataEmpty;
            }
            double length = 0.0;
            for (int i = 1; i < coordList.Count; i++)
            {
                // The distances between consecutive points are added in list order, and the path
                // is not closed. For example, three points 5 m and then 6 m apart give 11 m.
                length += coordList[i - 1].Coordinate.CalcHorizontalDistance(coordList[i].Coordinate);
            }
            // Rounding is applied once to the total, not to each segment.
            return RoundCalc.Round((Distance)length);
        }

        /// <summary>
        /// 計算処理
        /// </summary>
        public bool Calc()
        {
            // ViewListTop is cleared and refilled on every call, so calling Calc again replaces
            // the result rows.
            List<BaseViewObject> list = ViewListTop;
            list.Clear();
            if (this.IsArea)
            {
                // With fewer than three points the && skips CalcAreaData.Calc and the result is
                // false. The area rows below are still added from whatever values CalcAreaData
                // holds.
                this.CalcResult = this.MeasureCoordList.Count >= 3 && this.CalcAreaData.Calc(this.MeasureCoordList);
                // A slope area of DataEmpty is shown with the uncalculated label; the plane area
                // and perimeter are shown as they are.
                ListTool.AddList(Resources.DataEditFormCtrlView_Areas3D, this.CalcAreaData.Areas3D == Distance.DataEmpty ?
                    Resources.BatterRailLabel_Uncalculation : AppResources.ToStringArea(this.CalcAreaData.Areas3D), ref list);
                ListTool.AddList(Resources.DataEditFormCtrlView_Areas2D, AppResources.ToStringArea(this.CalcAreaData.Areas2D), ref list);
                ListTool.AddList(Resources.CogoArea_SurroundLength, this.CalcAreaData.Length, ref list);
            }
            else
            {
                this.PlanLength = CalcLength(this.PlanCoordList);
                this.MeasureLength = CalcLength(this.MeasureCoordList);
                // Success depends only on the measured length. A missing design length still
                // counts as success, with the design and difference rows left empty.
                this.CalcResult = this.MeasureLength != Distance.DataEmpty;
                ListTool.AddList(Resources.DataEditFormCtrlList_Plan, this.PlanLength, ref list);
                ListTool.AddList(Resources.DataEditFormCtrlList_Measure, this.MeasureLength, ref list);
                // The difference is measured minus design: for example, 25.03 m measured against
                // 25.00 m designed gives +0.03 m. It is computed only when both lengths exist.
                Distance diff = (this.PlanLength != Distance.DataEmpty && this.MeasureLength != Distance.DataEmpty)
                    ? RoundCalc.Subtract(this.MeasureLength, this.PlanLength) : Distance.DataEmpty;
                ListTool.AddList(Resources.FormCtrlView_DistanceDiff, diff, ref list);
            }
            return this.CalcResult;
        }

        /// <summary>
        /// 計算結果をログに記録する (計算できなかったときは警告のみ)
        /// </summary>
        public bool LogWrite()
        {
            // Calc must have succeeded first. Otherwise only a warning is shown and nothing is
            // logged.
            if (!this.CalcResult || this.DataCenter == null)
            {
                MesBox.ShowWarning(Resources.CommonMessage_CalculationFailed);
                return false;
            }
            // The area or length tag opened by LogStart stays open while each measured point
            // writes its own Apex tag with a matching LogEnd. The final LogEnd then closes the
            // outer tag, so this order has to be kept.
            LogRecord logRecord = new LogRecord(this.DataCenter.LogWriter, this.DataCenter.CurrentStation);
            if (this.IsArea)
            {
                logRecord.LogStart(TagNo.SvdFormCtrlAreaEdit);
                if (this.CalcAreaData.Areas3D != Distance.DataEmpty)
                {
                    logRecord.LogOutValue(AtrNo.SvFrm_SlopeAera, AppResources.ToStringArea(this.CalcAreaData.Areas3D));
                }
                logRecord.LogOutValue(AtrNo.SvFrm_PlaneArea, AppResources.ToStringArea(this.CalcAreaData.Areas2D));
            }
            else
            {
                logRecord.LogStart(TagNo.SvdFormCtrlLengthEdit);
                // The design length and the difference are written only when a design length
                // exists; the measured length is always written.
                if (this.PlanLength != Distance.DataEmpty)
                {
                    logRecord.LogOutValue(AtrNo.SvFrm_PlnLength, this.PlanLength);
                    logRecord.LogOutValue(AtrNo.SvFrm_DiffLength, RoundCalc.Subtract(this.MeasureLength, this.PlanLength));
                }
                logRecord.LogOutValue(AtrNo.SvFrm_MsrLength, this.MeasureLength);
            }
            // Only the measured points are logged as apexes; the design points are not written.
            foreach (SurveyCoordinate coord in this.MeasureCoordList)
            {
                logRecord.LogStart(TagNo.Apex);
                logRecord.LogChildCalArea(coord.PointName, coord.Coordinate);
                logRecord.LogEnd();
            }
            logRecord.LogEnd();
            MesBox.ShowRecordLogMessage();
            return true;
        }

        /// <summary>
        /// 地図オプションメニューデータリストを取得する。
        /// </summary>
        public override List<SelectItemData> PopupMenuMap
        {
            get { return GetPopupMenuMap_RotateScalePointName(); }
        }

        /// <summary>
        /// This view does not build its rows through GetData; Calc fills ViewListTop instead.
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            return false;
        }

        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // For a control that is not a RoadCadControl, nothing is drawn and the previous
                // CadDraw is kept.
                RoadCadControl roadCad = cadcontrol as RoadCadControl;
                if (roadCad != null)
                {
                    RoadCadControl = roadCad;
                    CadDraw = new CadDraw(roadCad);
                    // Deleting and then re-creating the layer gives a fresh layer, so repeated
                    // draws do not stack old entities.
                    CadDraw.DeleteLayer(LayerName);
                    CadDraw.CreateLayer(LayerName);
                    // 設計点は灰色の点、計測点は線で結ぶ (面積は閉じる)
                    foreach (SurveyCoordinate coord in this.PlanCoordList)
                    {
                        CadDraw.DrawPoint(coord, AppResources.GetImage(DrawableType.PointGray));
                    }
                    int count = this.MeasureCoordList.Count;
                    int lineCount = (this.IsArea && count >= 3) ? count : count - 1;
                    for (int i = 0; i < lineCount; i++)
                    {
                        CadDraw.DrawLine(this.MeasureCoordList[i].Coordinate, this.MeasureCoordList[(i + 1) % count].Coordinate).ColorNumber = 1;
                    }
                    foreach (SurveyCoordinate coord in this.MeasureCoordList)
                    {
                        CadDraw.DrawPoint(coord, AppResources.GetImage(DrawableType.PointGreen));
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception while drawing is shown to the user instead of propagating out of
                // the draw callback.
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Nothing is removed here; the result layer is replaced at the start of each
        /// OnCadControlDrawBase.
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
        }

        /// <summary>
        /// Selecting entities on this map has no effect.
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
        }
    }
}
