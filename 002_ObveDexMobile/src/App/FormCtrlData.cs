/*
 * Holds the working state of one form-control measurement, plus small value types around it.
 * FormCtrlData is built with a data center and pre-filled with empty point and coordinate objects.
 * Initialize then sets the cross-section, section type, worker type and item type, and copies a
 * composed point into ComposedPoint. RoadPositionEx expresses a measured coordinate as an offset
 * from the centre line and a cumulative distance along the route, using FromXSection.
 * ComposedPointEx keeps a value snapshot of a ComposedPoint together with the point itself.
 * RefMeasureCalcData holds plan and measured values copied from a view for comparison display.
 */
namespace ObveDex.Mobile.App
{
    using System.Collections.Generic;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.DBManager;

    public partial class FormCtrlData
    {
        /// <summary>
        /// Private, so callers must supply a DataCenter; an instance built here would have all
        /// reference members null.
        /// </summary>
        private FormCtrlData()
        {

        }
        
        public FormCtrlData(DataCenter dataCenter)
        {
            // Point and coordinate members start as fresh empty objects so they can be used before
            // Initialize; XSection, RawData and MeasurePointList stay null, and ItemUserType
            // starts as Unknown.
            this.DataCenter = dataCenter;
            this.FormCtrlControl = new FormCtrlControl(dataCenter);
            this.ComposedPoint = new ComposedPointEx();
            this.ComposedPointRef = new ComposedPointEx();
            this.FormControlMeasurePoint = new FormControlMeasurePoint();
            this.CoordRec = new SurveyCoordinate();
            this.CoordRecRef = new SurveyCoordinate();
            this.CoordWorkerRef = new SurveyCoordinate();
            this.WorkInfo = new FormCtrlControl.WorkInfo();
            this.ItemUserType = FormCtrlItemUserType.Unknown;
        }
        public DataCenter DataCenter { get; private set; }

        public FormCtrlControl FormCtrlControl { get; private set; }

        public XSection XSection { get; set; }

        public FormCtrlSetup.FormCtrlXSectionType XSectionType { get; set; }

        public FormControlMeasurePoint.MeasureSectionType WorkerType
        {
            get
            {
                // Stored in WorkInfo rather than in its own field, so replacing WorkInfo also
                // changes WorkerType, and a null WorkInfo makes both accessors throw.
                return this.WorkInfo.WorkerType;
            }
            set
            {
                this.WorkInfo.WorkerType = value;
            }
        }


        /// <summary>
        /// 出来形項目タイプ
        /// </summary>
        public FormCtrlItemType ItemType { get; set; }

        /// <summary>
        /// 出来形ユーザー設定項目タイプ
        /// </summary>
        public FormCtrlItemUserType ItemUserType { get; set; }



        /// <summary>
        /// 路線・座標指定情報
        /// </summary>
        public FormCtrlControl.WorkInfo WorkInfo { get; set; }

        /// <summary>
        /// 計測生データ
        /// </summary>
        public BaseRawData RawData { get; set; }

        /// <summary>
        /// 計測データビュー設定フラグ
        /// </summary>
        public bool DataSetFlag { get; set; }

        #region 専用ポイントDB情報
        /// <summary>
        /// 設置点
        /// </summary>
        public ComposedPointEx ComposedPoint { get; set; }

        /// <summary>
        /// 基準点
        /// </summary>
        public ComposedPointEx ComposedPointRef { get; set; }
        #endregion

        #region 計測点DB情報
        /// <summary>
        /// 計測点
        /// </summary>
        public FormControlMeasurePoint FormControlMeasurePoint { get; set; }
        #endregion

        #region 座標生値情報
        /// <summary>
        /// 計測点
        /// </summary>
        public SurveyCoordinate CoordRec { get; set; }
        /// <summary>
        /// 基準点
        /// </summary>
        public SurveyCoordinate CoordRecRef { get; set; }
        /// <summary>
        /// 基準面
        /// </summary>
        public SurveyCoordinate CoordWorkerRef { get; set; }
        #endregion

        /// <summary>
        /// 工事計測点リスト
        /// </summary>
        public List<FormControlMeasurePoint> MeasurePointList { get; set; }

        /// <summary>
        /// Overwrites only these five values; coordinates, raw data and ComposedPointRef are kept.
        /// A null composedPoint throws inside SetComposedPoint after the first four values are
        /// already set.
        /// </summary>
        public void Initialize(XSection xSection, FormCtrlSetup.FormCtrlXSectionType xSectionType, FormControlMeasurePoint.MeasureSectionType workerType, FormCtrlItemType itemType, ComposedPoint composedPoint)
        {
            this.XSection = xSection;
            this.XSectionType = xSectionType;
            this.WorkerType = workerType;
            this.ItemType = itemType;
            this.ComposedPoint.SetComposedPoint(composedPoint);
        }
    }

    /// <summary>
    /// Members a constructor does not set stay Distance.DataEmpty; ReflectPoint is only filled from
    /// a FromXSectionResult.
    /// </summary>
    public class RoadPositionEx
    {
        public RoadPositionEx(FromXSectionResult input)
        {
            this.Initialize();

            // The cumulative distance stays empty here unless Calculate fills it in afterwards.
            this.CLLength = input.FromCenterLine;
            this.CumulativeDistDiff = input.FromXSection;
            this.ReflectPoint = input.ReflectPoint;
        }

        public RoadPositionEx(RoadPosition input)
        {
            this.Initialize();

            // With a RoadPosition the difference to the cross-section is unknown and stays empty.
            this.CumulativeDist = input.CumulativeDist;
            this.CLLength = input.OffsetDist;
        }

        public RoadPositionEx()
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.CLLength = Distance.DataEmpty;
            this.CumulativeDist = Distance.DataEmpty;
            this.CumulativeDistDiff = Distance.DataEmpty;
        }

        /// <summary>
        /// ｽﾄﾗｲﾄ
        /// </summary>
        public Distance CLLength { get; private set; }

        /// <summary>
        /// Xｽｾｸｼｮﾝ側標準幅
        /// </summary>
        public Distance CumulativeDistDiff { get; private set; }

        /// <summary>
        /// 累積距離
        /// </summary>
        public Distance CumulativeDist { get; private set; }

        /// <summary>
        /// 反映点座標
        /// </summary>
        public Coordinate ReflectPoint { get; private set; }

        public static RoadPositionEx Calculate(XSection xSection, Coordinate measurePoint)
        {
            // Needs a section and a point with 2D coordinates, otherwise it returns null. The
            // distance from the section is added to the section's own cumulative distance.
            // Example: a section at 120.0 and FromXSection 3.5 give 123.5.
            if (xSection != null && new SurveyCoordinate(measurePoint).IsExist2D())
            {
                FromXSectionResult result = FromXSection.Calculate(xSection, measurePoint);
                RoadPositionEx roadPosition = new RoadPositionEx(result);

                if (roadPosition != null)
                {
                    roadPosition.CumulativeDist = xSection.CumulativDist + result.FromXSection;

                    return roadPosition;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Values are copied when a point is set, so later reassignments of the source point's
    /// properties do not show here, while GetComposedPoint returns the stored point itself.
    /// </summary>
    public class ComposedPointEx
    {
        public ComposedPointEx()
        {
            this.Initialize();
        }

        public ComposedPointEx(ComposedPoint input)
        {
            this.Initialize();

            this.SetComposedPoint(input);
        }

        private ComposedPoint ComposedPoint { get; set; }

        private void Initialize()
        {
            // MeasuredFormCtrl keeps its default false and the stored point stays null; Empty
            // resets those as well.
            this.CLLength = Distance.DataEmpty;
            this.Code = string.Empty;
            this.Control = false;
            this.Coordinate = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.Height = Distance.DataEmpty;
        }

        /// <summary>
        /// ｽﾄﾗｲﾄ
        /// </summary>
        public Distance CLLength { get; private set; }

        /// <summary>
        /// 計測Code
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// 管理点ﾌﾗｸﾞ
        /// </summary>
        private bool Control { get; set; }

        /// <summary>
        /// 座標
        /// </summary>
        public Coordinate Coordinate { get; private set; }

        /// <summary>
        /// 標高
        /// </summary>
        public Distance Height { get; private set; }

        /// <summary>
        /// 施工管理計測済みフラグ
        /// </summary>
        public bool MeasuredFormCtrl { get; private set; }

        public void Empty()
        {
            // Returns the object to its constructed empty state and drops the stored point, so
            // GetComposedPoint returns null afterwards.
            this.CLLength = Distance.DataEmpty;
            this.Code = string.Empty;
            this.Control = false;
            this.Coordinate = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            this.Height = Distance.DataEmpty;
            this.MeasuredFormCtrl = false;

            this.ComposedPoint = null;
        }

        public void SetComposedPoint(ComposedPoint input)
        {
            // A null input throws on this first read, before any value changes.
            this.CLLength = input.CLLength;
            this.Code = input.Code;
            this.Control = input.Control;
            this.Coordinate = input.Coordinate;
            this.Height = input.Height;
            this.MeasuredFormCtrl = input.MeasuredFormCtrl;

            this.ComposedPoint = input;
        }

        public ComposedPoint GetComposedPoint()
        {
            return this.ComposedPoint;
        }
    }
    /// <summary>
    /// 比較計測表示クラス
    /// </summary>
    public class RefMeasureCalcData
    {
        public RefMeasureCalcData()
        {
            // All six values stay Distance.DataEmpty until GetViewData copies them from a view.
            this.CLDiffHeightMeasure = Distance.DataEmpty;
            this.CLDiffHeightPlan = Distance.DataEmpty;
            this.CLLengthMeasure = Distance.DataEmpty;
            this.CLLengthPlan = Distance.DataEmpty;
            this.HeightMeasure = Distance.DataEmpty;
            this.HeightPlan = Distance.DataEmpty;

        }

        /// <summary>
        /// 設計標高
        /// </summary>
        public Distance HeightPlan { get; private set; }

        /// <summary>
        /// 計測標高
        /// </summary>
        public Distance HeightMeasure { get; private set; }

        /// <summary>
        /// 設計ｽﾄﾗｲﾄ
        /// </summary>
        public Distance CLLengthPlan { get; private set; }

        /// <summary>
        /// 計測ｽﾄﾗｲﾄ
        /// </summary>
        public Distance CLLengthMeasure { get; private set; }

        /// <summary>
        /// 設計出来形管理標高
        /// </summary>
        public Distance CLDiffHeightPlan { get; private set; }

        /// <summary>
        /// 計測出来形管理標高(CL + L ｰ CL)
        /// </summary>
        public Distance CLDiffHeightMeasure { get; private set; }

        /// <summary>
        /// 比較表示データ格納
        /// </summary>
        /// <param name="viewData"></param>
        public void GetViewData(FormCtrlView viewData)
        {
            // Despite the name, this stores the six plan and measure values taken from viewData
            // into this object; a null viewData throws before anything changes.
            this.HeightPlan = viewData.HeightPlan;
            this.HeightMeasure = viewData.HeightMeasure;
            this.CLLengthPlan = viewData.CLLengthPlan;
            this.CLLengthMeasure = viewData.CLLengthMeasure;
            this.CLDiffHeightPlan = viewData.CLDiffHeightPlan;
            this.CLDiffHeightMeasure = viewData.CLDiffHeightMeasure;
        }
    }
}
