/*
 * Works out the plan and measured values of one form-control observation across the current cross
 * section. GetMeasureCoordinate turns raw data into a coordinate through DataCenter. CalcFormCtrl
 * takes plan height and offset from the targeted composed point and measured height and offset
 * from that coordinate, and measures both heights from the section centre. In user cross section
 * mode the section is first calculated at the measured position and stored in FormCtrlData. Every
 * calculation starts from Clear, so nothing from an earlier observation is left over.
 * AddListForDataEdit turns the results into label and value rows.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理 計測結果の算出と表示
    /// </summary>
    /// <remarks>
    /// Works out, for one observation, the measured coordinate and its place across the cross
    /// section of FormCtrlData, and compares it with the design of the targeted composed point:
    /// height, offset from the centre line (ｽﾄﾗｲﾄ) and height above the centre line, each as
    /// plan and measured value. The measured values also go into FormCtrlData's measure point so
    /// that FormCtrlRecord stores what was shown. A value that cannot be worked out stays DataEmpty.
    /// </remarks>
    public class FormCtrlView
    {
        /// <summary>
        /// Clear runs here so every distance starts as DataEmpty rather than a default value.
        /// </summary>
        public FormCtrlView(FormCtrlData formCtrlData)
        {
            this.FormCtrlData = formCtrlData;
            this.Clear();
        }

        /// <summary>
        /// 出来形管理データ
        /// </summary>
        public FormCtrlData FormCtrlData { get; private set; }

        /// <summary>
        /// 計測座標
        /// </summary>
        public SurveyCoordinate MeasureCoordinate { get; private set; }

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
        /// 設計出来形管理標高 (計画高 - 中心の計画高)
        /// </summary>
        public Distance CLDiffHeightPlan { get; private set; }

        /// <summary>
        /// 計測出来形管理標高 (計測標高 - 中心の計画高)
        /// </summary>
        public Distance CLDiffHeightMeasure { get; private set; }

        /// <summary>
        /// 横断面からの離れ (進行方向)
        /// </summary>
        public Distance XSectionDiff { get; private set; }

        /// <summary>
        /// 計測累加距離
        /// </summary>
        public Distance MeasureCumulative { get; private set; }

        /// <summary>
        /// 設計との標高差 (計測 - 設計)
        /// </summary>
        public Distance HeightDiff { get { return Diff(this.HeightMeasure, this.HeightPlan); } }

        /// <summary>
        /// 設計とのｽﾄﾗｲﾄ差 (計測 - 設計)
        /// </summary>
        public Distance CLLengthDiff { get { return Diff(this.CLLengthMeasure, this.CLLengthPlan); } }

        /// <summary>
        /// "括弧　[ ]　"を付ける
        /// </summary>
        public static string AddBrakets(string input)
        {
            return Util.AddBrackets(input);
        }

        /// <summary>
        /// Called at the start of each calculation; a calculation that fails part way leaves the
        /// values it never reached as DataEmpty.
        /// </summary>
        private void Clear()
        {
            this.MeasureCoordinate = null;
            this.HeightPlan = Distance.DataEmpty;
            this.HeightMeasure = Distance.DataEmpty;
            this.CLLengthPlan = Distance.DataEmpty;
            this.CLLengthMeasure = Distance.DataEmpty;
            this.CLDiffHeightPlan = Distance.DataEmpty;
            this.CLDiffHeightMeasure = Distance.DataEmpty;
            this.XSectionDiff = Distance.DataEmpty;
            this.MeasureCumulative = Distance.DataEmpty;
        }

        /// <summary>
        /// 計測座標を求める (求められないときはnull)
        /// </summary>
        private static SurveyCoordinate GetMeasureCoordinate(DataCenter dataCenter, BaseRawData rawData)
        {
            // A station must be set, and a result without a 2D position is treated as no
            // coordinate.
            if (dataCenter == null || rawData == null || dataCenter.CurrentStation == null)
            {
                return null;
            }
            SurveyCoordinate coordinate = new SurveyCoordinate(dataCenter.GetTargetCoordinate(rawData, false));
            return coordinate.IsExist2D() ? coordinate : null;
        }

        /// <summary>
        /// 任意断面の横断面を計測点の位置で求めて設定する (求められないときは変更しない)
        /// </summary>
        public static void CalcUserXSectionPrm(ref FormCtrlData formCtrlData)
        {
            // Only the XSection of the passed data changes, and only on success; failure leaves
            // the data as it was.
            if (formCtrlData == null)
            {
                return;
            }
            SurveyCoordinate coordinate = GetMeasureCoordinate(formCtrlData.DataCenter, formCtrlData.RawData);
            XSection xSection = CalcUserXSection(formCtrlData.DataCenter, coordinate);
            if (xSection != null)
            {
                formCtrlData.XSection = xSection;
            }
        }

        /// <summary>
        /// 座標の位置の横断面 (道路外・算出失敗・構成点の無い横断はnull)
        /// </summary>
        private static XSection CalcUserXSection(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter == null || coordinate == null)
            {
                return null;
            }
            // The as-built position gives the cumulative distance at which the section is
            // calculated; no position means no section.
            RoadPosition position = RoadCalc.CalcAsBuilt(dataCenter, coordinate.Coordinate);
            if (position == null)
            {
                return null;
            }
            XSection xSection = new XSection();
            // The section is built at that distance with the data center's section type, and one
            // with no composed point found is not used.
            if (XSectionControlEx.CalcXSection(dataCenter, position.CumulativeDist, xSection, dataCenter.XSectType) != CalcResultStatus.Success ||
                Util.Find(xSection.ComposedPoints, 0) == null)
            {
                return null;
            }
            return xSection;
        }

        /// <summary>
        /// 任意断面の計測：計測点の位置で横断面を求め、計測値を算出する
        /// </summary>
        /// <returns>算出できたらtrue</returns>
        public bool CalcFormCtrlUserXSection(BaseRawData rawData)
        {
            // On failure FormCtrlData is left untouched; on success the new section and the raw
            // data are stored before the values are worked out against them.
            this.Clear();
            if (this.FormCtrlData == null)
            {
                return false;
            }
            SurveyCoordinate coordinate = GetMeasureCoordinate(this.FormCtrlData.DataCenter, rawData);
            XSection xSection = CalcUserXSection(this.FormCtrlData.DataCenter, coordinate);
            if (xSection == null)
            {
                return false;
            }
            this.FormCtrlData.XSection = xSection;
            this.FormCtrlData.RawData = rawData;
            return this.CalcFormCtrl(rawData);
        }

        /// <summary>
        /// 計測値と設計値を算出する
        /// </summary>
        /// <returns>計測点の横断位置が求められたらtrue</returns>
        public bool CalcFormCtrl(BaseRawData rawData)
        {
            this.Clear();
            if (this.FormCtrlData == null)
            {
                return false;
            }
            XSection xSection = this.FormCtrlData.XSection;
            // Without a section the centre height is DataEmpty, so both heights above the centre
            // line stay DataEmpty.
            Distance centerHeight = (xSection != null) ? xSection.CenterCoordinate.Z : Distance.DataEmpty;

            // 設計値 (対象の構成点)
            ComposedPointEx plan = this.FormCtrlData.ComposedPoint;
            // Plan values are set only when the targeted point resolves to a composed point. For
            // example, height 12.500 with centre 12.300 gives a plan height above centre of 0.200.
            if (plan != null && plan.GetComposedPoint() != null)
            {
                this.HeightPlan = plan.Height;
                this.CLLengthPlan = plan.CLLength;
                this.CLDiffHeightPlan = Diff(plan.Height, centerHeight);
            }

            // 計測値
            SurveyCoordinate coordinate = GetMeasureCoordinate(this.FormCtrlData.DataCenter, rawData);
            // Without a coordinate the method returns false, but any plan values already set are
            // kept.
            if (coordinate == null)
            {
                return false;
            }
            this.MeasureCoordinate = coordinate;
            this.HeightMeasure = coordinate.Coordinate.Z;
            this.CLDiffHeightMeasure = Diff(coordinate.Coordinate.Z, centerHeight);

            // When no position comes back, offset, section distance and cumulative stay DataEmpty,
            // and the method returns false even though heights are set.
            RoadPositionEx position = RoadPositionEx.Calculate(xSection, coordinate.Coordinate);
            if (position != null)
            {
                this.CLLengthMeasure = position.CLLength;
                this.XSectionDiff = position.CumulativeDistDiff;
                this.MeasureCumulative = position.CumulativeDist;
            }

            FormControlMeasurePoint measurePoint = this.FormCtrlData.FormControlMeasurePoint;
            if (measurePoint != null)
            {
                // The name already on the measure point, or empty, is put on the new coordinate,
                // so a typed name survives each recalculation.
                string pointName = (measurePoint.SurveyCoordinate != null) ? measurePoint.SurveyCoordinate.PointName : string.Empty;
                measurePoint.SurveyCoordinate = new SurveyCoordinate(coordinate);
                measurePoint.SurveyCoordinate.PointName = pointName;
                measurePoint.CLLength = this.CLLengthMeasure;
                measurePoint.MeasureCumulative = this.MeasureCumulative;
            }
            return position != null;
        }

        /// <summary>
        /// 差 (どちらかが無いときはDataEmpty)
        /// </summary>
        private static Distance Diff(Distance lhs, Distance rhs)
        {
            // Either value missing gives DataEmpty; measured 12.530 against plan 12.500 gives a
            // height difference of 0.030.
            if (lhs == Distance.DataEmpty || rhs == Distance.DataEmpty)
            {
                return Distance.DataEmpty;
            }
            return RoundCalc.Subtract(lhs, rhs);
        }

        /// <summary>
        /// 結果のリストを作成する (設計・計測・設計との差)
        /// </summary>
        public void AddListForDataEdit(ref List<BaseViewObject> list)
        {
            // A null list is left alone and no rows are added.
            if (list == null)
            {
                return;
            }
            XSection xSection = (this.FormCtrlData != null) ? this.FormCtrlData.XSection : null;
            // Section name and cumulative distance come first, followed by a blank row as a
            // separator.
            if (xSection != null)
            {
                ListTool.AddList(Properties.Resources.RoadManagerXSection_Name, xSection.Name, ref list);
                ListTool.AddList(Properties.Resources.CommonRoad_Cumulative, AppResources.ToString(xSection.CumulativDist), ref list);
                ListTool.AddList(string.Empty, string.Empty, ref list);
            }

            // The plan block and the difference block below appear only when a plan height or
            // offset exists; the measured block is always listed, with empty values shown as they
            // are.
            if (this.HeightPlan != Distance.DataEmpty || this.CLLengthPlan != Distance.DataEmpty)
            {
                ListTool.AddList(AddBrakets(Properties.Resources.FormCtrlView_Plan), this.FormCtrlData.ComposedPoint.Code, ref list);
                ListTool.AddList(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(this.HeightPlan), ref list);
                ListTool.AddList(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString(this.CLLengthPlan), ref list);
                ListTool.AddList(Properties.Resources.DataEditFormCtrl_Height, AppResources.ToString(this.CLDiffHeightPlan), ref list);
                ListTool.AddList(string.Empty, string.Empty, ref list);
            }

            ListTool.AddList(AddBrakets(Properties.Resources.FormCtrlView_Measure), string.Empty, ref list);
            ListTool.AddList(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(this.HeightMeasure), ref list);
            ListTool.AddList(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString(this.CLLengthMeasure), ref list);
            ListTool.AddList(Properties.Resources.DataEditFormCtrl_Height, AppResources.ToString(this.CLDiffHeightMeasure), ref list);
            ListTool.AddList(Properties.Resources.DataEditFormCtrl_DiffXSection, AppResources.ToString(this.XSectionDiff), ref list);

            if (this.HeightPlan != Distance.DataEmpty || this.CLLengthPlan != Distance.DataEmpty)
            {
                ListTool.AddList(string.Empty, string.Empty, ref list);
                ListTool.AddList(AddBrakets(Properties.Resources.FormCtrlView_DiffPlan), string.Empty, ref list);
                ListTool.AddList(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(this.HeightDiff), ref list);
                ListTool.AddList(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString(this.CLLengthDiff), ref list);
            }
        }
    }
}
