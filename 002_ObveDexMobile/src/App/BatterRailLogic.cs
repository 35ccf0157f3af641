/*
 * Batter-rail logic for a road cross section. It holds the shown section, the slope line picked in
 * the section drawing and the shared BatterRailData. GetSelectedSlope reads that line as width and
 * height with the start nearer the center, and GetSectionPosition projects the measured plan
 * coordinate onto the section. CalcResult feeds both to the static Calc. CalcSlopePoint goes the
 * other way, from a width along the slope to a plan coordinate and a stakeout name. LogBatterRail
 * writes the CalcResult values to the log, and the view factories hand the current BatterRailData
 * to each screen.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り（Batter Rail）：横断図で選んだのり面（線分）に対する実測点の位置と、
    /// のり面上の杭打ち点を求めます。横断の座標は中心からの幅（右が正）と高さです。
    /// </summary>
    public class BatterRailLogic
    {
        /// <summary>
        /// 横断図で選んだのり面
        /// </summary>
        public class SelectData
        {
            /// <summary>選んだ線分（横断図の座標：北距が高さ、東距が幅）</summary>
            public CadLineEntity SelectedLine { get; set; }
        }

        /// <summary>
        /// のり面と実測点の関係
        /// </summary>
        public class Result
        {
            /// <summary>のり面の水平幅</summary>
            public double HorizontalWidth;
            /// <summary>のり面の鉛直高（終点 - 始点）</summary>
            public double VerticalHeight;
            /// <summary>のり面の斜距離</summary>
            public double SlopeLength;
            /// <summary>勾配（%）</summary>
            public double SlopeGradient;
            /// <summary>勾配（1:n の n）</summary>
            public double SlopeGradientRatio;
            /// <summary>実測点から始点への水平距離（始点から終点の向きが正）</summary>
            public double HorizontalStartPoint;
            /// <summary>実測点から始点への高さ（上が正）</summary>
            public double HeightStartPoint;
            /// <summary>実測点の幅でののり面の高さからの差（上が正）</summary>
            public double HeightDifference;
            /// <summary>実測点とのり面の水平の差（実測点の高さでののり面の位置から、始点から終点の向きが正）</summary>
            public double HorizontalDifference;
            /// <summary>実測点からのり面への垂線の長さ（のり面の上側が正）</summary>
            public double PerpendicularDifference;
            /// <summary>始点から、実測点からの垂線の足までのり面に沿った長さ</summary>
            public double MeasurePointSlopeLength;
            /// <summary>実測点の標高</summary>
            public double SeaLevel;
        }

        /// <summary>
        /// XSection stays null until it is set, and GetSectionPosition, CalcResult and
        /// CalcSlopePoint fail until then.
        /// </summary>
        public BatterRailLogic(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
            BatterRailSelectData = new SelectData();
            BatterRailData = new BatterRailData();
        }

        public DataCenter DataCenter { get; private set; }

        /// <summary>道路の横断一覧（前後の横断へ移るときに使います）</summary>
        public RoadPlanXSectionData RoadPlanXSectionData { get; private set; }

        /// <summary>表示中の横断</summary>
        public XSection XSection { get; set; }

        /// <summary>ユーザー横断を使っているか</summary>
        public bool IsUserXSection { get; private set; }

        /// <summary>選んだのり面</summary>
        public SelectData BatterRailSelectData { get; private set; }

        /// <summary>杭打ち点と実測（実測座標はのり面との関係の計算に使います）</summary>
        public BatterRailData BatterRailData { get; private set; }

        /// <summary>
        /// 選んだのり面と実測を消す
        /// </summary>
        public void Clear()
        {
            // Replaces both objects instead of emptying them, so screens built earlier with the
            // old BatterRailData keep the old instance.
            BatterRailSelectData = new SelectData();
            BatterRailData = new BatterRailData();
        }

        /// <summary>
        /// 道路の横断一覧から横断を選ぶ
        /// </summary>
        public void SetupXSection()
        {
            // Only switches back to road sections and reloads the list; XSection is not changed
            // here.
            IsUserXSection = false;
            RoadPlanXSectionData.SetXSectionListAll();
        }

        /// <summary>
        /// ユーザー横断を使う。横断を決めた測定があれば、それを実測にします。
        /// </summary>
        public void SetupUserXSection(XSection xSection, BaseRawData rawData)
        {
            if (xSection == null)
            {
                // A null section leaves the current mode and section untouched.
                return;
            }
            IsUserXSection = true;
            XSection = xSection;
            // Only a measured rawData becomes the measurement; otherwise the earlier
            // BatterRailData is left as it is.
            if (StakeoutTools.IsMeasured(rawData))
            {
                BatterRailData.RawData = RawDataTool.GetNewInstance(rawData);
                BatterRailData.SetMeasuredCoordinate(DataCenter.GetTargetCoordinate(rawData, false));
            }
        }

        /// <summary>
        /// 平面座標の横断上の位置（中心からの幅と高さ）。求まらないときは false。
        /// </summary>
        public bool GetSectionPosition(Coordinate coord, out double width, out double height)
        {
            // The outputs are zeroed first so they are defined on every false return.
            width = height = 0.0;
            // The height comes from Z, so a plan-only coordinate cannot be placed.
            if (XSection == null || !coord.IsExist3D())
            {
                return false;
            }
            if (XSection.CenterCoordinate.IsExist2D() && XSection.DirectionAzimuth.HasValue)
            {
                // 横断方向（進行方向の右向き）が正の幅
                double az = XSection.DirectionAzimuth;
                // Projects the offset from the center onto the section direction, with the azimuth
                // counted from north: at azimuth 90° the width is just the east difference.
                width = (coord.N - XSection.CenterCoordinate.N) * Math.Cos(az) + (coord.E - XSection.CenterCoordinate.E) * Math.Sin(az);
            }
            else
            {
                // Without a section center and direction, the width comes from the road's as-built
                // calculation instead.
                RoadPosition position = RoadCalc.CalcAsBuilt(DataCenter, coord);
                if (position == null)
                {
                    return false;
                }
                width = position.OffsetDist;
            }
            height = coord.Z;
            return true;
        }

        /// <summary>
        /// のり面（始点 ws,hs → 終点 we,he）と実測点（wp,hp）の関係を求める
        /// </summary>
        public static Result Calc(double ws, double hs, double we, double he, double wp, double hp)
        {
            double dw = we - ws;
            double dh = he - hs;
            double length = Math.Sqrt(dw * dw + dh * dh);
            // A zero-length line has no direction, so there is no result.
            if (length < 1.0E-9)
            {
                return null;
            }
            // dir flips the signed values for a slope drawn leftward, so they still read from
            // start to end.
            double dir = (dw >= 0.0) ? 1.0 : -1.0;
            var result = new Result();
            result.HorizontalWidth = Math.Abs(dw);
            result.VerticalHeight = dh;
            result.SlopeLength = length;
            // A vertical slope gives an infinite percentage, and a level one gives an infinite
            // ratio.
            result.SlopeGradient = (Math.Abs(dw) < 1.0E-9) ? double.PositiveInfinity : dh / Math.Abs(dw) * 100.0;
            result.SlopeGradientRatio = (Math.Abs(dh) < 1.0E-9) ? double.PositiveInfinity : Math.Abs(dw) / Math.Abs(dh);
            // Worked example for the lines below: slope (5,10) to (9,6) and point (7,9) give dir
            // 1, gradient −100%, ratio 1, HorizontalStartPoint −2 and HeightStartPoint 1.
            result.HorizontalStartPoint = (ws - wp) * dir;
            result.HeightStartPoint = hs - hp;
            // This projects the start-to-point vector onto the slope: (2×4 + (−1)(−4)) / 5.657 =
            // 2.121 in the example.
            double along = ((wp - ws) * dw + (hp - hs) * dh) / length;
            result.MeasurePointSlopeLength = along;
            // 始点→終点の向きに対して左（横断図の上）側を正とする
            result.PerpendicularDifference = (dw * (hp - hs) - dh * (wp - ws)) / length * dir;
            // In the example the slope height at width 7 is 8, so HeightDifference is 1. The slope
            // reaches height 9 at width 6, so HorizontalDifference is 1. NaN marks a vertical or
            // level slope, where one of the two has no meaning.
            result.HeightDifference = (Math.Abs(dw) < 1.0E-9) ? double.NaN : hp - (hs + dh * (wp - ws) / dw);
            result.HorizontalDifference = (Math.Abs(dh) < 1.0E-9) ? double.NaN : ((wp - ws) - dw * (hp - hs) / dh) * dir;
            result.SeaLevel = hp;
            return result;
        }

        /// <summary>
        /// 選んだのり面の始点・終点（横断の幅と高さ）
        /// </summary>
        public bool GetSelectedSlope(out double ws, out double hs, out double we, out double he)
        {
            ws = hs = we = he = 0.0;
            CadLineEntity line = BatterRailSelectData.SelectedLine;
            if (line == null)
            {
                return false;
            }
            // River sections mirror the sign of the drawing's width.
            double direction = (XSection != null && XSectionCadControl.IsStructureTypeRiver(XSection)) ? -1.0 : 1.0;
            ws = direction * line.LocationStart.E;
            hs = line.LocationStart.N;
            we = direction * line.LocationEnd.E;
            he = line.LocationEnd.N;
            // 中心に近い方を始点にします。
            if (Math.Abs(we) < Math.Abs(ws))
            {
                // Example: ends at widths −8 and −3 are swapped so that the start is −3.
                double t = ws; ws = we; we = t;
                t = hs; hs = he; he = t;
            }
            return true;
        }

        /// <summary>
        /// 選んだのり面と実測点の関係（のり面・実測が無いときは null）
        /// </summary>
        public Result CalcResult()
        {
            double ws, hs, we, he, wp, hp;
            if (!GetSelectedSlope(out ws, out hs, out we, out he) ||
                !GetSectionPosition(BatterRailData.MeasuredCoordinate.Coordinate, out wp, out hp))
            {
                return null;
            }
            return Calc(ws, hs, we, he, wp, hp);
        }

        /// <summary>
        /// のり面上で始点から水平に offset 離れた点の平面座標（高さはのり面の高さ）
        /// </summary>
        public SurveyCoordinate CalcSlopePoint(double offset)
        {
            double ws, hs, we, he;
            // A vertical slope is refused because no height could be interpolated along the width.
            if (XSection == null || !GetSelectedSlope(out ws, out hs, out we, out he) || Math.Abs(we - ws) < 1.0E-9)
            {
                return null;
            }
            // The offset runs from the start toward the end: slope (3,10) to (7,8) with offset 2
            // gives width 5 and height 9.
            double dir = (we >= ws) ? 1.0 : -1.0;
            double w = ws + dir * offset;
            double h = hs + (he - hs) * (w - ws) / (we - ws);
            // The road calculation turns the station and width into a plan coordinate.
            RoadPosition position = RoadCalc.CalcCoordinate(DataCenter, XSection.CumulativDist, (Distance)w);
            if (position == null)
            {
                return null;
            }
            var point = new SurveyCoordinate(new Coordinate(position.OffsetCoord.N, position.OffsetCoord.E, (Distance)h));
            // The point name is built from the section name and the width.
            point.PointName = StakeoutRoadSelectPointView.GetStkeoutPointName(DataCenter, XSection.Name, (Distance)w);
            return point;
        }

        /// <summary>
        /// のり面と実測点の関係をログに記録する
        /// </summary>
        public bool LogBatterRail(XSection xSection)
        {
            Result result = CalcResult();
            // This also catches a missing section, because CalcResult needs XSection; the fallback
            // to XSection below therefore always has a section.
            if (result == null || DataCenter == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            var log = new LogRecord(DataCenter.LogWriter, DataCenter.CurrentStation);
            log.LogStart(TagNo.BatterRailCalc);
            log.LogOutValue(AtrNo.SvXSec_XSectionName, (xSection ?? XSection).Name);
            log.LogOutValue(AtrNo.SvXSec_Cumulative, (xSection ?? XSection).CumulativDist);
            log.LogOutValue(AtrNo.SvAsBLT_Slope, result.SlopeGradient);
            // Opened inside BatterRailCalc; the two LogEnd calls close BatterRailData first and
            // then BatterRailCalc.
            log.LogStart(TagNo.BatterRailData);
            log.LogOutCoord(BatterRailData.MeasuredCoordinate.PointName, BatterRailData.MeasuredCoordinate.Coordinate);
            log.LogOutValue(AtrNo.SvOfsL_Length, (Distance)result.MeasurePointSlopeLength);
            log.LogOutValue(AtrNo.SvOfsL_Width, (Distance)result.PerpendicularDifference);
            // A NaN height difference, which comes from a vertical slope, is left out of the log.
            if (!double.IsNaN(result.HeightDifference))
            {
                log.LogOutValue(AtrNo.SvOfsL_Height, (Distance)result.HeightDifference);
            }
            log.LogEnd();
            log.LogEnd();
            MesBox.ShowRecordLogMessage();
            return true;
        }

        #region 画面
        public BatterRailSelectElementView GetBatterRailSelectElementView()
        {
            return new BatterRailSelectElementView(this);
        }

        public BatterRailSelectDetailView GetBatterRailSelectDetailView()
        {
            return new BatterRailSelectDetailView(this);
        }

        public BatterRailSelectStakeoutPtView GetBatterRailSelectStakeoutPtView()
        {
            return new BatterRailSelectStakeoutPtView(this);
        }

        /// <summary>
        /// Each screen is handed the current BatterRailData reference, the same object CalcResult
        /// reads.
        /// </summary>
        public BatterRailMeasureView GetBatterRailMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
        {
            return new BatterRailMeasureView(dataCenter, tsControl, targetSet, BatterRailData);
        }

        public BatterRailMeasureGNSSView GetBatterRailMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
        {
            return new BatterRailMeasureGNSSView(dataCenter, gnssControl, BatterRailData);
        }

        public BatterRailStakeoutMeasureTSView GetBatterRailStakeoutMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
        {
            return new BatterRailStakeoutMeasureTSView(dataCenter, tsControl, targetSet, BatterRailData);
        }

        public BatterRailStakeoutMeasureGNSSView GetBatterRailStakeoutMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
        {
            return new BatterRailStakeoutMeasureGNSSView(dataCenter, gnssControl, BatterRailData);
        }
        #endregion
    }
}
