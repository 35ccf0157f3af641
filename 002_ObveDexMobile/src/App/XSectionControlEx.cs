using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の算出
    /// </summary>
    /// <remarks>
    /// Works out the cross section at any cumulative distance of the selected road from the design
    /// sections of its set: a design section as stored, a section between two of them by linear
    /// interpolation of the points of the same code of the build forms of the same name. A build
    /// form template (XSectType) is not tied to build forms in the DB, so it does not change the
    /// forms used.
    /// </remarks>
    public static class XSectionControlEx
    {
        /// <summary>
        /// 接線方向を調べる前後の距離 (m)
        /// </summary>
        private const double TangentStep = 0.001;

        /// <summary>
        /// 屈折とみなす前後の接線方向の差 (rad)。曲線では前後2mmでこの差にならない
        /// </summary>
        private const double BendTolerance = 1e-3;

        /// <summary>
        /// 横断面を算出する
        /// </summary>
        /// <param name="dataCenter">[in]測量制御データクラス</param>
        /// <param name="cumulativeDist">[in]累加距離</param>
        /// <param name="xSection">[out]算出した横断面</param>
        /// <param name="xSectType">[in]横断面タイプ</param>
        /// <returns>Success; Bend when the distance is at a bend of the centre line (the section
        /// direction is not defined there, xSection is left as it was); Fail when there is no road
        /// or the distance is outside the design sections (on the road, xSection still gets the name,
        /// distance, centre and direction of the position, as for a section yet to be entered). A road
        /// with no design section yet gives Success with that section of the position, without points.</returns>
        public static CalcResultStatus CalcXSection(DataCenter dataCenter, Distance cumulativeDist, XSection xSection, XSectType xSectType)
        {
            if (dataCenter == null || xSection == null || !cumulativeDist.HasValue)
            {
                return CalcResultStatus.Fail;
            }
            RoadPosition position = RoadCalc.CalcCoordinate(dataCenter, cumulativeDist, (Distance)0);
            if (position == null)
            {
                return CalcResultStatus.Fail;
            }
            if (IsBend(dataCenter, cumulativeDist, position.TangentLineAngle))
            {
                return CalcResultStatus.Bend;
            }
            Angle direction = Angle.Normalization(position.TangentLineAngle + (Angle)(Math.PI / 2));
            Coordinate centerLine = position.CenterCoord;
            xSection.Name = GetXsectionName(dataCenter, cumulativeDist);
            xSection.CumulativDist = cumulativeDist;
            xSection.StructureType = dataCenter.JobInfo.StructureType;
            xSection.DirectionAzimuth = direction;
            xSection.CenterCoordinate = centerLine;

            if (dataCenter.XSections == null)
            {
                return CalcResultStatus.Fail;
            }
            DBConnection dbConnection = dataCenter.DBConnection;
            List<DbXSection> dbXSectionList = DbXSection.GetXSectionListFromDB(dbConnection, dataCenter.XSections.XSectionsID);
            if (dbXSectionList == null || dbXSectionList.Count == 0)
            {
                return CalcResultStatus.Success;
            }

            List<DbBuildForm> buildForms;
            List<ComposedPoint> points;
            DbXSection design = dbXSectionList.Find(input => RoundCalc.Compare(input.CumulativeDist, cumulativeDist) == 0);
            if (design != null)
            {
                buildForms = GetBuildForms(dbConnection, design, false);
                points = new List<ComposedPoint>();
                foreach (DbBuildForm buildForm in buildForms)
                {
                    points.AddRange(SortByCLLength(GetComposedPoints(dbConnection, buildForm)));
                }
            }
            else
            {
                DbXSection prev = dbXSectionList.FindLast(input => RoundCalc.Compare(input.CumulativeDist, cumulativeDist) < 0);
                DbXSection next = dbXSectionList.Find(input => RoundCalc.Compare(input.CumulativeDist, cumulativeDist) > 0);
                if (prev == null || next == null)
                {
                    return CalcResultStatus.Fail;
                }
                double rate = ((double)cumulativeDist - (double)prev.CumulativeDist) / ((double)next.CumulativeDist - (double)prev.CumulativeDist);
                List<DbBuildForm> nextForms = GetBuildForms(dbConnection, next, false);
                buildForms = new List<DbBuildForm>();
                points = new List<ComposedPoint>();
                foreach (DbBuildForm prevForm in GetBuildForms(dbConnection, prev, true))
                {
                    DbBuildForm nextForm = nextForms.Find(input => input.Name == prevForm.Name);
                    if (nextForm == null)
                    {
                        continue;
                    }
                    List<ComposedPoint> formPoints = InterpolatePoints(GetComposedPoints(dbConnection, prevForm), GetComposedPoints(dbConnection, nextForm), rate);
                    if (formPoints.Count > 0)
                    {
                        buildForms.Add(prevForm);
                        points.AddRange(SortByCLLength(formPoints));
                    }
                }
            }
            if (points.Count == 0)
            {
                return CalcResultStatus.Fail;
            }

            SetControl(dbConnection, buildForms, points);

            ComposedPoint center = points.Find(input => input.LocationType == LocationType.Center);
            if (center == null)
            {
                center = points[0];
                foreach (ComposedPoint point in points)
                {
                    if (Math.Abs((double)point.CLLength) < Math.Abs((double)center.CLLength))
                    {
                        center = point;
                    }
                }
            }

            foreach (ComposedPoint point in points)
            {
                point.Coordinate = CalcCoordinate(centerLine, direction, point.CLLength, point.Height);
            }

            xSection.XSectionID = (design != null) ? design.XSectionID : 0;
            xSection.Name = (design != null && !string.IsNullOrEmpty(design.XSectionName)) ? design.XSectionName : xSection.Name;
            xSection.ControlSect = (design != null) && design.ControlSect;
            xSection.CenterCoordinate = new Coordinate(centerLine.N, centerLine.E, center.Height);
            xSection.CenterComposedPoint = center;
            xSection.BuildForm = buildForms;
            xSection.ComposedPoints = points;
            return CalcResultStatus.Success;
        }

        /// <summary>
        /// 道路の全設計横断面を算出する
        /// </summary>
        /// <returns>設計横断面の順 (算出できない横断面は除く)、横断面セットがないときnull</returns>
        public static List<XSectionData> GetGlobalXSectionDataList(DataCenter dataCenter)
        {
            if (dataCenter == null || dataCenter.XSections == null)
            {
                return null;
            }
            List<DbXSection> dbXSectionList = DbXSection.GetXSectionListFromDB(dataCenter.DBConnection, dataCenter.XSections.XSectionsID);
            var result = new List<XSectionData>();
            if (dbXSectionList != null)
            {
                foreach (DbXSection dbXSection in dbXSectionList)
                {
                    XSection xSection = new XSection();
                    if (CalcXSection(dataCenter, dbXSection.CumulativeDist, xSection, dataCenter.XSectType) == CalcResultStatus.Success)
                    {
                        result.Add(new XSectionData(xSection));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 横断上の点の座標を算出する
        /// </summary>
        /// <param name="centerLine">[in]中心線上の点</param>
        /// <param name="direction">[in]横断方向(右向き)の方位角</param>
        /// <param name="clLength">[in]ｽﾄﾗｲﾄ(左が負)</param>
        /// <param name="height">[in]高さ</param>
        public static Coordinate CalcCoordinate(Coordinate centerLine, Angle direction, Distance clLength, Distance height)
        {
            return new Coordinate((Distance)((double)centerLine.N + Math.Cos((double)direction) * (double)clLength),
                                  (Distance)((double)centerLine.E + Math.Sin((double)direction) * (double)clLength),
                                  height);
        }

        /// <summary>
        /// 2つの設計横断面の間を按分する
        /// </summary>
        /// <remarks>
        /// Each point of the first section with a point of the same code and side in the second
        /// gives a point at rate (0: first, 1: second) between them; it keeps the record of the
        /// first one. Points without a partner are left out.
        /// </remarks>
        public static List<ComposedPoint> InterpolatePoints(List<ComposedPoint> prevPoints, List<ComposedPoint> nextPoints, double rate)
        {
            var result = new List<ComposedPoint>();
            foreach (ComposedPoint prev in prevPoints)
            {
                ComposedPoint next = nextPoints.Find(input => input.Code == prev.Code && input.LocationType == prev.LocationType);
                if (next == null)
                {
                    continue;
                }
                ComposedPoint point = new ComposedPoint(prev);
                point.CLLength = (Distance)((double)prev.CLLength + ((double)next.CLLength - (double)prev.CLLength) * rate);
                point.Height = (Distance)((double)prev.Height + ((double)next.Height - (double)prev.Height) * rate);
                result.Add(point);
            }
            return result;
        }

        /// <summary>
        /// 測点名を取得する
        /// </summary>
        /// <remarks>The name of the element point at the distance, else the station number name
        /// worked out from the alignment.</remarks>
        public static string GetXsectionName(DataCenter dataCenter, Distance cumulativeDist)
        {
            if (dataCenter == null)
            {
                return string.Empty;
            }
            if (dataCenter.CoordinateControlList != null)
            {
                var elementPnt = XSectionControl.FindXSectionName(cumulativeDist, dataCenter.CoordinateControlList.ListEMDist);
                if (elementPnt != null)
                {
                    return elementPnt.Name;
                }
            }
            if (dataCenter.Horizontal == null)
            {
                return string.Empty;
            }
            var noPoint = new NumberPoint(dataCenter.Horizontal, dataCenter.BrakeList);
            noPoint.CalcStationNo(cumulativeDist);
            return RoadPointName.ToString(noPoint.StationNO, noPoint.AddDist, dataCenter.Horizontal.IntervalMain, dataCenter.PointPrefixInfo.PrefixNO, dataCenter.PointDspStyle);
        }

        /// <summary>
        /// 記録済みの計測点から構成点の計測済みを設定する
        /// </summary>
        public static void SetSelectedXSectionMeasuredEx(List<FormControlMeasurePoint> recMsrPnts, ref XSection xSection)
        {
            if (recMsrPnts == null || xSection == null || xSection.ComposedPoints == null)
            {
                return;
            }
            foreach (ComposedPoint point in xSection.ComposedPoints)
            {
                point.MeasuredFormCtrl = point.ComposedPntID != 0 && recMsrPnts.Exists(input => input.TargetPointID == point.ComposedPntID);
            }
        }

        /// <summary>
        /// 中心線の屈折点か
        /// </summary>
        private static bool IsBend(DataCenter dataCenter, Distance cumulativeDist, Angle tangent)
        {
            RoadPosition before = RoadCalc.CalcCoordinate(dataCenter, (Distance)((double)cumulativeDist - TangentStep), (Distance)0);
            RoadPosition after = RoadCalc.CalcCoordinate(dataCenter, (Distance)((double)cumulativeDist + TangentStep), (Distance)0);
            if (before == null || after == null)
            {
                return false;
            }
            double diff = Math.IEEERemainder((double)after.TangentLineAngle - (double)before.TangentLineAngle, 2 * Math.PI);
            return Math.Abs(diff) > BendTolerance;
        }

        /// <summary>
        /// 横断面の形状を取得する
        /// </summary>
        /// <param name="afterChange">[in]断面変化点で変化後の形状を取るか</param>
        private static List<DbBuildForm> GetBuildForms(DBConnection dbConnection, DbXSection dbXSection, bool afterChange)
        {
            List<DbBuildForm> list = DbBuildForm.GetBuildFormListFromDB(dbConnection, dbXSection.XSectionID);
            if (list == null)
            {
                return new List<DbBuildForm>();
            }
            if (!dbXSection.XSectChg)
            {
                return list;
            }
            return list.FindAll(input => input.CheckAttributesXSectChg(dbConnection) == afterChange);
        }

        private static List<ComposedPoint> GetComposedPoints(DBConnection dbConnection, DbBuildForm buildForm)
        {
            var result = new List<ComposedPoint>();
            List<DbComposedPnt> list = DbComposedPnt.GetComposedPntListFromDB(dbConnection, buildForm.BuildFormID);
            if (list != null)
            {
                result = list.ConvertAll(input => new ComposedPoint(input));
            }
            return result;
        }

        /// <summary>
        /// 左から右の順に並べる(同じｽﾄﾗｲﾄは元の順)
        /// </summary>
        private static List<ComposedPoint> SortByCLLength(List<ComposedPoint> points)
        {
            var sorted = new List<ComposedPoint>(points.Count);
            foreach (ComposedPoint point in points)
            {
                int index = sorted.FindLastIndex(input => (double)input.CLLength <= (double)point.CLLength);
                sorted.Insert(index + 1, point);
            }
            return sorted;
        }

        /// <summary>
        /// 出来形管理対象の構成点に管理点を設定する
        /// </summary>
        private static void SetControl(DBConnection dbConnection, List<DbBuildForm> buildForms, List<ComposedPoint> points)
        {
            var targetIDs = new HashSet<int>();
            foreach (DbBuildForm buildForm in buildForms)
            {
                List<DbFormCtrlTarget> targets = DbFormCtrlTarget.GetFormCtrlTargetListFromDB(dbConnection, buildForm.BuildFormID);
                if (targets == null)
                {
                    continue;
                }
                foreach (DbFormCtrlTarget target in targets)
                {
                    List<DbFormCtrlTargetPnt> targetPnts = DbFormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dbConnection, target.FormCtrlTargetID);
                    if (targetPnts != null)
                    {
                        targetPnts.ForEach(input => targetIDs.Add(input.ComposedPntID));
                    }
                }
            }
            foreach (ComposedPoint point in points)
            {
                point.Control = point.ComposedPntID != 0 && targetIDs.Contains(point.ComposedPntID);
            }
        }
    }
}
