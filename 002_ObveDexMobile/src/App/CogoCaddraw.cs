/*
 * Renders the outcome of each coordinate-geometry and stakeout calculation onto a CAD view as
 * lines, arcs, circles, points and icons, then zooms to frame them. A public entry point wraps the
 * given CadControl in a CadDraw, clears and recreates one shared layer, and then picks a private
 * renderer by calculation type. That renderer pulls its inputs and results from the matching part
 * of the all-solution data. Renderers draw through shared helpers for plain lines, extended
 * intersection lines, circles, arcs and marked result points, and collect the coordinates to keep
 * in view; when the key result is null or empty they zoom to the full extent instead. The
 * curve-offset and delete entry points use the same layer name, so each new drawing replaces the
 * previous one.
 */
namespace ObveDex.Mobile.App
{
    using System;
    using System.Collections.Generic;
    using ObveDex.Mobile.Cad;
    using ObveDex.Mobile.Common;
    using ObveDex.Mobile.Common.Calculation;

    /// <summary>
    /// Cogo/Caddraw
    /// </summary>
    internal static class CogoCaddraw
    {
        /// <summary>
        /// Cogo/Caddraw Layer Name
        /// </summary>
        private static string layerName = "CogoLayer";

        #region "Public methods"

        /// <summary>
        /// Cogo/Caddraw
        /// </summary>
        /// <param name="cadControl">CAD Control</param>
        /// <param name="cogoLogic">Cogo logic data</param>
        /// <param name="allData">All solution data</param>
        /// <returns>Result</returns>
        public static bool DrawMap(CadControl cadControl, CogoLogic cogoLogic, CogoAllLogic allData)
        {
            // All three inputs are needed because the layer reset, the dispatch and the data
            // lookup each use one of them; if any is null, nothing is touched and false is
            // returned.
            if (cadControl != null && cogoLogic != null && allData != null)
            {
                // A fresh CadDraw wraps the control on every call, so this class keeps no drawing
                // state between calls apart from the layer name.
                CadDraw cadDraw = new CadDraw(cadControl);

                // Delete Layer & Create
                cadDraw.DeleteLayer(layerName);
                // Deleting first and then recreating leaves the layer empty, so entities from an
                // earlier calculation never mix with the new ones.
                cadDraw.CreateLayer(layerName, true);

                // Each case passes only the sub-object of allData that its renderer reads. The
                // bool those renderers return is ignored here, so DrawMap reports true even when a
                // renderer drew nothing.
                switch (cogoLogic.CogoLogicType)
                {
                    // The 4-point intersection and line-line intersection read the same
                    // intersection data and draw the same shapes.
                    case CogoLogic.CogoType.Intersection4Point:
                        DrawCadData_Intersection4Point(cadDraw, allData.CogoIntersectionLogic);
                        break;
                    case CogoLogic.CogoType.IntersectionLineLine:
                        DrawCadData_IntersectionLineLine(cadDraw, allData.CogoIntersectionLogic);
                        break;
                    case CogoLogic.CogoType.IntersectionLineCircle:
                        DrawCadData_IntersectionLineCircle(cadDraw, allData.CogoIntersectionLogic);
                        break;
                    case CogoLogic.CogoType.IntersectionCircleCircle:
                        DrawCadData_IntersectionCircleCircle(cadDraw, allData.CogoIntersectionLogic);
                        break;
                    // Here P1–P2 is the reference line and P3 is the point whose perpendicular
                    // meets it.
                    case CogoLogic.CogoType.IntersectionLinePerpendicurars:
                        DrawCadData_IntersectionPerpendicurars(cadDraw, allData.CogoIntersectionLogic);
                        break;
                    case CogoLogic.CogoType.OffsetLine:
                        // The as cast yields null when the stored offset logic is a curve offset,
                        // and the renderer then returns false without drawing.
                        DrawCadData_OffsetLine(cadDraw, allData.StakeoutOffsetLogic as StakeoutLineOffsetLogic);
                        break;
                    case CogoLogic.CogoType.OffsetCurve:
                        DrawCadData_OffsetCurve(cadDraw, allData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
                        break;
                    case CogoLogic.CogoType.StakeoutPrmCF:
                    case CogoLogic.CogoType.StakeoutPrmRL:
                        // The offset screens name the result by its data type; each draw method
                        // draws only an offset of its own kind (line or curve).
                        DrawCadData_OffsetLine(cadDraw, allData.StakeoutOffsetLogic as StakeoutLineOffsetLogic);
                        DrawCadData_OffsetCurve(cadDraw, allData.StakeoutOffsetLogic as StakeoutCurveOffsetLogic);
                        break;
                    case CogoLogic.CogoType.Division:
                        DrawCadData_Division(cadDraw, allData.StakeoutDivisionLogic);
                        break;
                    case CogoLogic.CogoType.AngleDistanceAngle:
                        DrawCadData_AngleDistance_Angle(cadDraw, allData.CogoAngleDistanceLogic);
                        break;
                    case CogoLogic.CogoType.AngleDistanceCoord:
                        DrawCadData_AngleDistance_Coord(cadDraw, allData.CogoAngleDistanceLogic);
                        break;
                    case CogoLogic.CogoType.RoadWidthStake:
                        DrawCadData_RoadWidthStake(cadDraw, allData.StakeoutRoadPointLogic);
                        break;
                    case CogoLogic.CogoType.RoadRefWidthStake:
                        // This case first replaces the road plan in the stakeout data with one
                        // computed from the road centre data and the first calculated coordinate.
                        // The change persists in allData after the call. CoordCalcList must hold
                        // at least one entry. The plain width-stake case above draws whatever
                        // RoadPlan already holds.
                        allData.StakeoutRoadPointLogic.RoadPlan = RoadCalc.CalcAsBuilt(allData.StakeoutRoadPointLogic.DataCenter, cogoLogic.CoordCalcList[0].Coordinate);
                        DrawCadData_RoadWidthStake(cadDraw, allData.StakeoutRoadPointLogic);
                        break;
                    // Unknown types still leave an empty, freshly created layer and a true result.
                    default:
                        break;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        #region Intersection

        /// <summary>
        /// Draw Intersection of 4 points.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_Intersection4Point(CadDraw cadDraw, CogoIntersectionLogic data)
        {
            // The result is drawn only if it exists, but both defining lines are drawn regardless
            // so the user can see why no intersection was found.
            if (cadDraw != null && data != null)
            {
                // The single intersection result is looked up with Util.Find and key 0 from the
                // calculated coordinates; it may come back null or empty when the lines do not
                // meet.
                SurveyCoordinate coordResult = Util.Find(data.CoordCalcs, 0);
                // Passing the result lets each line be extended past its end points when the
                // intersection lies outside the segment.
                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult);
                DrawIntersectLine(cadDraw, data.CoordP3, data.CoordP4, coordResult);
                DrawResultPoint(cadDraw, coordResult);

                // Without a usable result the four input points alone may not say what to frame,
                // so the whole drawing extent is shown instead.
                if (IsEmpty(coordResult))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    // The zoom window covers all four defining points plus the result, so both
                    // lines and their extensions stay on screen.
                    List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                    coords.Add(data.CoordP1);
                    coords.Add(data.CoordP2);
                    coords.Add(data.CoordP3);
                    coords.Add(data.CoordP4);
                    coords.Add(coordResult);
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Intersection of Line + Line.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_IntersectionLineLine(CadDraw cadDraw, CogoIntersectionLogic data)
        {
            if (cadDraw != null && data != null)
            {
                // Same drawing as the 4-point case; the points for the zoom window are collected
                // while the lines are drawn rather than afterwards.
                SurveyCoordinate coordResult = Util.Find(data.CoordCalcs, 0);
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();

                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult);
                coords.Add(data.CoordP1);
                coords.Add(data.CoordP2);
                DrawIntersectLine(cadDraw, data.CoordP3, data.CoordP4, coordResult);
                coords.Add(data.CoordP3);
                coords.Add(data.CoordP4);
                DrawResultPoint(cadDraw, coordResult);

                if (IsEmpty(coordResult))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    // The result joins the zoom list only when it exists, so the window never
                    // includes an empty coordinate.
                    coords.Add(coordResult);                    
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Intersection of Line + Perpendicurars of One Point.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_IntersectionPerpendicurars(CadDraw cadDraw, CogoIntersectionLogic data)
        {
            if (cadDraw != null && data != null)
            {
                // Key 0 of the calculated coordinates is taken as the foot of the perpendicular on
                // line P1–P2.
                SurveyCoordinate coordResult = Util.Find(data.CoordCalcs, 0);
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();

                // The reference line is extended toward the foot when the foot lies beyond P1 or
                // P2.
                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult);
                coords.Add(data.CoordP1);
                coords.Add(data.CoordP2);
                coords.Add(data.CoordP3);
                // The perpendicular runs from P3 to the foot; this three-argument overload puts
                // target icons on both ends.
                DrawLine(cadDraw, data.CoordP3, coordResult);
                DrawResultPoint(cadDraw, coordResult);

                if (IsEmpty(coordResult))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    coords.Add(coordResult);
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Intersection of Line + Circle.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_IntersectionLineCircle(CadDraw cadDraw, CogoIntersectionLogic data)
        {
            if (cadDraw != null && data != null)
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // A line can cut a circle twice, so results are looked up with keys 0 and 1;
                // either may be missing when the line only touches or misses the circle.
                SurveyCoordinate coordResult1 = Util.Find(data.CoordCalcs, 0);
                SurveyCoordinate coordResult2 = Util.Find(data.CoordCalcs, 1);

                // The same segment is drawn once per result, so it can be extended in both
                // directions when the two crossings lie on opposite sides of P1–P2.
                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult1);
                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult2);
                coords.Add(data.CoordP1);
                coords.Add(data.CoordP2);
                // DrawCircle draws nothing when Radius1 has no value or is not positive.
                DrawCircle(cadDraw, data.CoordP3, data.Radius1);
               
                // Numbering the results 1 and 2 gives them distinct names and data handles.
                DrawResultPoint(cadDraw, coordResult1, 1);
                DrawResultPoint(cadDraw, coordResult2, 2);

                // Only the first result decides the zoom mode; a missing second result still gives
                // a windowed zoom.
                if (IsEmpty(coordResult1))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    // The four compass points of the circle are added so the whole circle fits in
                    // the window; the results need not be added because they lie on the circle.
                    coords.AddRange(GetCirclePoints(data.CoordP3, data.Radius1));
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Intersection of Circle + Circle.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_IntersectionCircleCircle(CadDraw cadDraw, CogoIntersectionLogic data)
        {
            if (cadDraw != null && data != null)
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // Two circles cross in up to two points; results are looked up with keys 0 and 1.
                SurveyCoordinate coordResult1 = Util.Find(data.CoordCalcs, 0);
                SurveyCoordinate coordResult2 = Util.Find(data.CoordCalcs, 1);

                DrawCircle(cadDraw, data.CoordP1, data.Radius1);
                DrawCircle(cadDraw, data.CoordP2, data.Radius2);

                DrawResultPoint(cadDraw, coordResult1, 1);
                DrawResultPoint(cadDraw, coordResult2, 2);

                // Framing depends only on the first result, matching the line-circle case.
                if (IsEmpty(coordResult1))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    // Only the extremes of both circles are used for the window, and they contain
                    // both crossings.
                    coords.AddRange(GetCirclePoints(data.CoordP1, data.Radius1));
                    coords.AddRange(GetCirclePoints(data.CoordP2, data.Radius2));
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Angle+Distance

        /// <summary>
        /// Draw AngleDistance of Angle.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_AngleDistance_Angle(CadDraw cadDraw, CogoAngleDistanceLogic data)
        {
            if (cadDraw != null && data != null)
            {
                // Only the given lines are drawn here, with no result point, so the window is
                // always built from the input points.
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // In the two-point mode only the P1–P2 direction exists; any other mode adds a
                // second ray from P1 to P3, so the angle is shown between the two rays.
                if (data.AngleWay == AngleJudgObj.TwoPoint)
                {
                    DrawLine(cadDraw, data.CoordP1, data.CoordP2);
                    coords.Add(data.CoordP1);
                    coords.Add(data.CoordP2);
                }
                else
                {
                    DrawLine(cadDraw, data.CoordP1, data.CoordP2);
                    DrawLine(cadDraw, data.CoordP1, data.CoordP3);
                    coords.Add(data.CoordP1);
                    coords.Add(data.CoordP2);
                    coords.Add(data.CoordP3);
                }

                cadDraw.ZoomWindow(coords);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw AngleDistance of Coord.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_AngleDistance_Coord(CadDraw cadDraw, CogoAngleDistanceLogic data)
        {
            if (cadDraw != null && data != null)
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // In two-point mode only the ray from P1 to the calculated point is drawn; any
                // other mode also draws the reference direction P1–P2 from which the angle is
                // measured.
                if (data.AngleWay == AngleJudgObj.TwoPoint)
                {
                    // The three-argument DrawLine also marks the calculated point with a target
                    // icon, on top of the result icons drawn next.
                    DrawLine(cadDraw, data.CoordP1, data.CoordCalc);
                    DrawResultPoint(cadDraw, data.CoordCalc);
                    coords.Add(data.CoordP1);
                }
                else
                {
                    DrawLine(cadDraw, data.CoordP1, data.CoordP2);
                    DrawLine(cadDraw, data.CoordP1, data.CoordCalc);
                    DrawResultPoint(cadDraw, data.CoordCalc);
                    coords.Add(data.CoordP1);
                    coords.Add(data.CoordP2);
                }

                // An empty calculated point falls back to the full extent even though the input
                // points were collected.
                if (IsEmpty(data.CoordCalc))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    coords.Add(data.CoordCalc);
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Road with

        /// <summary>
        /// Draw Road with stakeout
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">Intersection data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_RoadWidthStake(CadDraw cadDraw, StakeoutRoadPointLogic data)
        {
            // RoadPlan must already be set, either by the caller or by the recompute in DrawMap;
            // without it nothing is drawn.
            if ((cadDraw != null) && (data != null) && (data.RoadPlan != null))
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // The centre-line point is rebuilt from its N, E and Z parts, so drawing and zoom
                // use their own SurveyCoordinate rather than the plan object.
                SurveyCoordinate coordResult1 = new SurveyCoordinate(data.RoadPlan.CenterCoord.N, data.RoadPlan.CenterCoord.E, data.RoadPlan.CenterCoord.Z);
                // The centre point is always in the zoom list; the offset point joins it only when
                // it is not empty.
                coords.Add(coordResult1);
                SurveyCoordinate coordResult2 = new SurveyCoordinate(data.RoadPlan.OffsetCoord);
                // The connector between centre and offset point is drawn without target icons; the
                // centre gets a yellow marker and the offset point a result marker instead.
                DrawLine(cadDraw, coordResult1, coordResult2, false, false);
                DrawCenterPoint(cadDraw, coordResult1);
                DrawResultPoint(cadDraw, coordResult2);

                if (coordResult2.IsEmpty())
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    coords.Add(coordResult2);
                    cadDraw.ZoomWindow(coords);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region OFFSET

        /// <summary>
        /// Draw OFFSET of LINE.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">OFFSET data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_OffsetLine(CadDraw cadDraw, StakeoutLineOffsetLogic data)
        {
            // The computed offset point is projected onto line P1–P2, and the drawing shows the
            // line, the foot and the perpendicular from the offset point to that foot.
            if (cadDraw != null && data != null)
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();

                // Compute intersection point coordinate
                SurveyCoordinate coordResult1 = new SurveyCoordinate();
                ObveDex.Mobile.Common.Coordinate interctionCoord = new ObveDex.Mobile.Common.Coordinate();
                // CoordP1, CoordP2 and LineOffsetResult must be non-null here because their
                // coordinates are read before any further check.
                CalcIntersection_LinePerpendicurars(data.CoordP1.Coordinate, data.CoordP2.Coordinate, data.LineOffsetResult.CoordCalc, ref interctionCoord);
                // The foot of the perpendicular comes back with its height set to the
                // empty-distance marker, so only its plan position is meaningful.
                coordResult1 = new SurveyCoordinate(interctionCoord);

                // draw intersection Line
                DrawIntersectLine(cadDraw, data.CoordP1, data.CoordP2, coordResult1);
                coords.Add(data.CoordP1);
                coords.Add(data.CoordP2);

                // draw perpendicular
                SurveyCoordinate coordResult2 = new SurveyCoordinate(data.LineOffsetResult.CoordCalc);
                // The perpendicular is drawn without end icons so it does not clutter the base
                // line; the offset end is marked as a result point next.
                DrawLine(cadDraw, coordResult2, coordResult1, false, false);
                // The foot is always included in the zoom window, even when the offset result is
                // empty.
                coords.Add(coordResult1);
                DrawResultPoint(cadDraw, coordResult2);

                if (IsEmpty(coordResult2))
                {
                    cadDraw.ZoomExtent();
                }
                else
                {
                    coords.Add(coordResult2);
                    cadDraw.ZoomWindow(coords);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calculate the foot of the perpendicular from a point onto a LINE.
        /// </summary>
        /// <param name="coordP1">coordP1</param>
        /// <param name="coordP2">coordP2</param>
        /// <param name="coordP3">coordP3</param>
        /// <param name="intersection">intersection</param>
        /// <returns>Result</returns>
        private static bool CalcIntersection_LinePerpendicurars(ObveDex.Mobile.Common.Coordinate coordP1, ObveDex.Mobile.Common.Coordinate coordP2, ObveDex.Mobile.Common.Coordinate coordP3, ref ObveDex.Mobile.Common.Coordinate intersection)
        {
            // The line is built from P1 and P2, and the projection is delegated to
            // BasicCalc2D.GetIntersectPT, which fills intersection through the ref parameter.
            ObveDex.Mobile.Common.Line2D line = new ObveDex.Mobile.Common.Line2D(coordP1, coordP2);
            // Whatever value the caller passed in is discarded here, so the result depends only on
            // the three points.
            intersection = new ObveDex.Mobile.Common.Coordinate();

            BasicCalc2D.GetIntersectPT(line, coordP3, ref intersection);

            // The foot is a plan-only point: any height from the projection is replaced with
            // Distance.DataEmpty, while N and E are kept. The method returns true in every path.
            if (intersection.Z != ObveDex.Mobile.Common.Distance.DataEmpty)
            {
                intersection = new ObveDex.Mobile.Common.Coordinate(intersection.N, intersection.E, ObveDex.Mobile.Common.Distance.DataEmpty);
            }

            return true;
        }

        /// <summary>
        /// Draw OFFSET of Curve.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">OFFSET data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_OffsetCurve(CadDraw cadDraw, StakeoutCurveOffsetLogic data)
        {
            if (cadDraw != null && data != null)
            {
                // diffLength is how far the requested offset length runs past the end of the arc.
                // With the radius–length way the arc length comes from the input data; otherwise
                // from the calculated result.
                Distance diffLength = (Distance)0.0;
                switch (data.CurvePrmWay)
                {
                    case CurvePrmWay.Radius_Length:
                        diffLength = data.OffsetLength - data.ArcLength;
                        break;
                    default:
                        diffLength = data.OffsetLength - data.CurveOffsetResult.ArcLength;
                        break;
                }

                // A positive overrun above 0.001 or a negative offset means the point lies beyond
                // an arc end. Example: offset 50 with arc 40 gives 10, so the arc plus a straight
                // tangent past P2 is drawn. Offset −5 also takes this branch. Offset 30 with arc
                // 40 gives −10 and no negative offset, so only the curve is drawn.
                if (diffLength > 0.001 || data.OffsetLength < 0)
                {
                    // Draw Curve and Line
                    DrawCurveAndLine(cadDraw, data.CurveOffsetResult.CoordP0, data.CurveOffsetResult.CoordP1, data.CurveOffsetResult.CoordP2, data.CurveOffsetResult.CoordPt, data.CurveOffsetResult.CoordCalc, data.CurveOffsetResult.Radius, data.OffsetLength, data.CurveOffsetResult.ArcLength);
                }
                else
                {
                    // Draw Curve
                    DrawCurveLine(cadDraw, data.CurveOffsetResult.CoordP0, data.CurveOffsetResult.CoordP1, data.CurveOffsetResult.CoordP2, data.CurveOffsetResult.CoordPt, data.CurveOffsetResult.CoordCalc, data.CurveOffsetResult.Radius, data.OffsetLength, data.CurveOffsetResult.ArcLength);
                }

                // Result
                SurveyCoordinate coordResult = new SurveyCoordinate(data.CurveOffsetResult.CoordCalc);
                // The zoom window covers the start point, the arc end and, when present, the
                // result, so the arc and any tangent extension are framed.
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();

                coords.Add(data.CoordP1);
                // The arc end is taken from the calculated result but keeps the point name of the
                // input P2.
                SurveyCoordinate coord = new SurveyCoordinate(data.CurveOffsetResult.CoordP2);
                coord.PointName = data.CoordP2.PointName;
                coords.Add(coord);

                // An empty result is left out of the window instead of switching to a full-extent
                // zoom as the other renderers do.
                if (!IsEmpty(coordResult))
                {
                    coords.Add(coordResult);
                }
                cadDraw.ZoomWindow(coords);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Division

        /// <summary>
        /// Draw OFFSET of DIVISION.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="data">DIVISION data</param>
        /// <returns>Result</returns>
        private static bool DrawCadData_Division(CadDraw cadDraw, BaseStakeoutDivisionLogic data)
        {
            if (cadDraw != null && data != null)
            {
                List<SurveyCoordinate> coords = new List<SurveyCoordinate>();
                // Checked entries are drawn as result points and framed. Unchecked entries are
                // drawn only for a line division, and only when they sit on P1 or P2. All other
                // unchecked entries are neither drawn nor framed.
                foreach (StakeoutInfo stakeoutInfo in data.StakeoutInfos)
                {
                    if (stakeoutInfo.Checked)
                    {
                        DrawResultPoint(cadDraw, stakeoutInfo.TargetCoordinate);
                        coords.Add(stakeoutInfo.TargetCoordinate);
                    }
                    else if (data.DisisionType == BaseStakeoutDivisionLogic.DivisionStyle.Line)
                    {
                        // Equals2D compares plan position only, so a target matching an end point
                        // in N and E is treated as that end point whatever its height.
                        if (RoundCalc.Equals2D(stakeoutInfo.TargetCoordinate.Coordinate, data.CoordP1.Coordinate))
                        {
                            // The end point is drawn from the division data, using its own name,
                            // but the zoom uses the stakeout target coordinate that matched it.
                            DrawTargetPoint(cadDraw, data.CoordP1);
                            coords.Add(stakeoutInfo.TargetCoordinate);
                        }
                        else if (RoundCalc.Equals2D(stakeoutInfo.TargetCoordinate.Coordinate, data.CoordP2.Coordinate))
                        {
                            DrawTargetPoint(cadDraw, data.CoordP2);
                            coords.Add(stakeoutInfo.TargetCoordinate);
                        }
                    }
                }

                cadDraw.ZoomWindow(coords);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region CoordZero OFFSET

        /// <summary>
        /// Draw OFFSET of Curve.
        /// </summary>
        /// <param name="cadControl">CadControl</param>
        /// <param name="stakeoutCurveOffsetLogic">OFFSET data</param>
        /// <returns>Result</returns>
        public static bool DrawMapCurveOffset(CadControl cadControl, StakeoutCurveOffsetLogic stakeoutCurveOffsetLogic)
        {
            // Same layer reset as DrawMap, for callers that hold only curve-offset data; the
            // result of the curve renderer is passed straight back.
            if (cadControl != null && stakeoutCurveOffsetLogic != null)
            {
                CadDraw cadDraw = new CadDraw(cadControl);

                // Delete Layer & Create
                cadDraw.DeleteLayer(layerName);
                cadDraw.CreateLayer(layerName, true);

                return DrawCadData_OffsetCurve(cadDraw, stakeoutCurveOffsetLogic);
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Delete Cogo/Caddraw Layer.
        /// </summary>
        /// <param name="cadControl">CadControl</param>
        /// <returns>Result</returns>
        public static bool DeleteLayer(CadControl cadControl)
        {
            // Only removes the shared layer; it is not recreated, so a later draw call must create
            // it again.
            if (cadControl != null)
            {
                CadDraw cadDraw = new CadDraw(cadControl);
                cadDraw.DeleteLayer(layerName);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region "Private methods"

        /// <summary>
        /// Check data is empty.(Null , Value is 0.0.)
        /// </summary>
        /// <param name="input">input</param>
        /// <returns>True</returns>
        private static bool IsEmpty(SurveyCoordinate input)
        {
            // A coordinate counts as empty when it is null or when its own IsEmpty check says so;
            // the renderers use this to choose full-extent zoom.
            if (input == null)
            {
                return true;
            }

            if (input != null && input.IsEmpty())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the four extreme points (N, S, E, W) of a circle.
        /// </summary>
        /// <param name="coord">Center</param>
        /// <param name="radius">Radius</param>
        /// <returns>Circle points</returns>
        private static List<SurveyCoordinate> GetCirclePoints(SurveyCoordinate coord, Distance radius)
        {
            // An empty list is returned when the centre is null or the radius has no value, so
            // callers can add the result without checks.
            List<SurveyCoordinate> points = new List<SurveyCoordinate>();
            if (coord != null && radius.HasValue)
            {
                SurveyCoordinate north = new SurveyCoordinate();
                // Each extreme point is offset by the radius along one axis. Example: centre
                // N=100, E=200 and radius 5 give (105,200), (95,200), (100,205) and (100,195).
                // Height is set to 0.0 because the points are only used to size the zoom window.
                north.Coordinate = new ObveDex.Mobile.Common.Coordinate(coord.Coordinate.N + radius, coord.Coordinate.E, 0.0);
                points.Add(north);

                SurveyCoordinate south = new SurveyCoordinate();
                south.Coordinate = new ObveDex.Mobile.Common.Coordinate(coord.Coordinate.N - radius, coord.Coordinate.E, 0.0);
                points.Add(south);

                SurveyCoordinate east = new SurveyCoordinate();
                east.Coordinate = new ObveDex.Mobile.Common.Coordinate(coord.Coordinate.N, coord.Coordinate.E + radius, 0.0);
                points.Add(east);

                SurveyCoordinate west = new SurveyCoordinate();
                west.Coordinate = new ObveDex.Mobile.Common.Coordinate(coord.Coordinate.N, coord.Coordinate.E - radius, 0.0);
                points.Add(west);
            }

            return points;
        }

        /// <summary>
        /// Draw LINE Entity.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="start">Start LINE</param>
        /// <param name="end">End LINE</param>
        /// <returns>Result</returns>
        private static bool DrawLine(CadDraw cadDraw, SurveyCoordinate start, SurveyCoordinate end)
        {
            // The short form draws target icons at both ends.
            return DrawLine(cadDraw, start, end, true, true);
        }

        /// <summary>
        /// Draw LINE Entity.
        /// </summary>
        /// <param name="cadDraw">cadDraw</param>
        /// <param name="start">Start LINE</param>
        /// <param name="end">End LINE</param>
        /// <param name="drawStartIcon">Draw Start Icon</param>
        /// <param name="drawEndIcon">Draw End Icon</param>
        /// <returns>Result</returns>
        private static bool DrawLine(CadDraw cadDraw, SurveyCoordinate start, SurveyCoordinate end, bool drawStartIcon, bool drawEndIcon)
        {
            // Both ends get a point entity before the line is drawn, and icons are added only when
            // asked for, so callers can leave ends unmarked when another marker goes there.
            if (cadDraw != null && start != null && end != null)
            {
                cadDraw.DrawPoint(start);
                cadDraw.DrawPoint(end);
                cadDraw.DrawLine(start, end);

                if (drawStartIcon)
                {
                    cadDraw.DrawIcon(DrawableType.Targetpo, start);
                }

                if (drawEndIcon)
                {
                    cadDraw.DrawIcon(DrawableType.Targetpo, end);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Result Point.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="point">Result Point</param>
        /// <returns>Result</returns>
        private static bool DrawResultPoint(CadDraw cadDraw, SurveyCoordinate point)
        {
            return DrawResultPoint(cadDraw, point, 0);
        }

        /// <summary>
        /// Draw Result Point.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="point">Measure Point</param>
        /// <param name="no">No</param>
        /// <returns>Result</returns>
        private static bool DrawResultPoint(CadDraw cadDraw, SurveyCoordinate point, int no)
        {
            // Nothing is drawn for a point without a 2D position.
            if (cadDraw != null && point != null && point.IsExist2D())
            {
                // Unnumbered results use the common calculated-coordinate name as it is; numbered
                // ones append the number to keep two results apart.
                string pointName = Properties.Resources.CommonCoordType_CC;
                if (no > 0)
                {
                    pointName = Properties.Resources.CommonCoordType_CC + no.ToString();
                }

                CadPointEntity ent = cadDraw.DrawPoint(pointName, point);
                // Each result gets its own negative data handle: no 0 gives −1024, 1 gives −1025
                // and 2 gives −1026. The yellow icon receives the same handle, tying it to its
                // point entity.
                ent.DataHandle = -1024 - no;

                // draw Result Icon.
                cadDraw.DrawIcon(DrawableType.PointYellow, point).DataHandle = ent.DataHandle;

                // draw Calc Icon.
                cadDraw.DrawIcon(DrawableType.Icon_CoordCalc, point);
            }

            return false;
        }

        /// <summary>
        /// Draw Target Point.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="point">Target Point</param>
        /// <returns>Result</returns>
        private static bool DrawTargetPoint(CadDraw cadDraw, SurveyCoordinate point)
        {
            // Target points are drawn under their own point name with the target icon, and are
            // skipped when they have no 2D position.
            if (cadDraw != null && point != null && point.IsExist2D())
            {
                cadDraw.DrawPoint(point.PointName, point);
                cadDraw.DrawIcon(DrawableType.Targetpo, point);
            }

            return false;
        }

        /// <summary>
        /// Draw Intersection of Line + Line.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="p1">Coord1</param>
        /// <param name="p2">Coord2</param>
        /// <param name="pInt">Intersection</param>
        /// <returns>Result</returns>
        private static bool DrawIntersectLine(CadDraw cadDraw, SurveyCoordinate p1, SurveyCoordinate p2, SurveyCoordinate pInt)
        {
            // The end icons are drawn even when the line itself is skipped because an end point is
            // empty.
            if (cadDraw != null && p1 != null && p2 != null)
            {
                DrawIntersectLineMain(cadDraw, p1, p2, pInt);

                cadDraw.DrawIcon(DrawableType.Targetpo, p1);
                cadDraw.DrawIcon(DrawableType.Targetpo, p2);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Intersection of Line + Line.
        /// </summary>
        /// <param name="draw">CadDraw</param>
        /// <param name="p1">Coord1</param>
        /// <param name="p2">Coord2</param>
        /// <param name="pInt">Intersection</param>
        private static void DrawIntersectLineMain(CadDraw draw, SurveyCoordinate p1, SurveyCoordinate p2, SurveyCoordinate pInt)
        {
            // Both ends must be non-null and non-empty for any line to be drawn.
            if (draw != null && p1 != null && !p1.IsEmpty() && p2 != null && !p2.IsEmpty())
            {
                // Without a usable intersection only the plain segment is drawn.
                if ((pInt == null) || (pInt != null && pInt.IsEmpty()))
                {
                    draw.DrawLine(p1, p2);
                    return;
                }
                else
                {
                    // far records which end the intersection lies beyond: 1 for P1, 2 for P2, and
                    // 0 when it lies between them or the ends coincide. Northing is compared
                    // first; easting is used only when the ends share a northing.
                    int far = 0;

                    if (p1.Coordinate.N > p2.Coordinate.N)
                    {
                        // Example: P1.N=10, P2.N=5 and intersection N=12 give far=1, so P1 is
                        // joined to the intersection. With intersection N=3, far=2 and P2 is used.
                        if (p1.Coordinate.N < pInt.Coordinate.N)
                        {
                            far = 1;
                        }
                        else if (p2.Coordinate.N > pInt.Coordinate.N)
                        {
                            far = 2;
                        }
                    }
                    else if (p1.Coordinate.N < p2.Coordinate.N)
                    {
                        if (p1.Coordinate.N > pInt.Coordinate.N)
                        {
                            far = 1;
                        }
                        else if (p2.Coordinate.N < pInt.Coordinate.N)
                        {
                            far = 2;
                        }
                    }
                    else if (p1.Coordinate.E > p2.Coordinate.E)
                    {
                        if (p1.Coordinate.E < pInt.Coordinate.E)
                        {
                            far = 1;
                        }
                        else if (p2.Coordinate.E > pInt.Coordinate.E)
                        {
                            far = 2;
                        }
                    }
                    else if (p1.Coordinate.E < p2.Coordinate.E)
                    {
                        if (p1.Coordinate.E > pInt.Coordinate.E)
                        {
                            far = 1;
                        }
                        else if (p2.Coordinate.E < pInt.Coordinate.E)
                        {
                            far = 2;
                        }
                    }

                    // The segment itself is always drawn first; the second line extends it to the
                    // intersection.
                    draw.DrawLine(p1, p2);

                    // For far 0 the second line runs from P2 to an intersection lying on the
                    // segment, so it overlaps the segment already drawn.
                    if (far == 1)
                    {
                        draw.DrawLine(p1, pInt);
                    }
                    else
                    {
                        draw.DrawLine(p2, pInt);
                    }
                }
            }
        }

        /// <summary>
        /// Draw Circle.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="center">Center</param>
        /// <param name="radius">Radius</param>
        /// <returns>Result</returns>
        private static bool DrawCircle(CadDraw cadDraw, SurveyCoordinate center, Distance radius)
        {
            // A zero or negative radius, a missing radius or a centre without a 2D position draws
            // nothing and returns false.
            if (cadDraw != null && center != null && radius.HasValue && center.IsExist2D() && radius > 0.0)
            {
                // Draw Circle
                cadDraw.DrawCircle(center, radius);

                // draw Icon.
                cadDraw.DrawPoint(center);
                // The centre gets a point entity and a target icon so the circle is tied to a
                // visible centre.
                cadDraw.DrawIcon(DrawableType.Targetpo, center);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Draw Center Point.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="point">Center Point</param>
        /// <returns>True</returns>
        private static bool DrawCenterPoint(CadDraw cadDraw, SurveyCoordinate point)
        {
            // Only a yellow icon is placed; unlike the result points, no named point entity is
            // created.
            if (cadDraw != null && point != null && point.IsExist2D())
            {
                cadDraw.DrawIcon(DrawableType.PointYellow, point);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draw Curve Line.
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="center">Center</param>
        /// <param name="coordP1">Coord 1</param>
        /// <param name="coordP2">Coord 2</param>
        /// <param name="coordPt">Coordinate Tangent Line</param>
        /// <param name="coordCalc">Coordinate Calc</param>
        /// <param name="radius">Radius</param>
        /// <param name="offsetLength">OFFSET Length</param>
        /// <param name="lengthToP2">Length To P2</param>
        /// <returns>Result</returns>
        private static bool DrawCurveLine(
            CadDraw cadDraw,
            ObveDex.Mobile.Common.Coordinate center,
            ObveDex.Mobile.Common.Coordinate coordP1,
            ObveDex.Mobile.Common.Coordinate coordP2,
            ObveDex.Mobile.Common.Coordinate coordPt,
            ObveDex.Mobile.Common.Coordinate coordCalc,
            Distance radius,
            Distance offsetLength,
            Distance lengthToP2
            )
        {
            // Every coordinate except the result and the tangent point must have a 2D position;
            // the centre passed in is CoordP0 from the offset result.
            if (cadDraw != null && radius.HasValue && center.IsExist2D() && coordP1.IsExist2D() && coordP2.IsExist2D())
            {
                // The full arc from P1 to P2 is dashed as a reference. The offset arc drawn next
                // is left in the default style.
                cadDraw.DrawCurveLine(coordP1, coordP2, radius, lengthToP2).LineStyle = CadEntity.LineStyle.DASHED;
                if (coordCalc.IsExist2D() && coordPt.IsExist2D())
                {
                    // When the offset length matches a full turn, for example about 62.83 for
                    // radius 10 as judged by RoundCalc.Compare, the offset arc is drawn as a
                    // complete circle. Otherwise an arc of the offset length is drawn from P1 to
                    // the tangent point. Math.Abs takes the magnitude, since the radius may carry
                    // a sign.
                    if(RoundCalc.Compare(offsetLength, Math.Abs(2.0*Math.PI*radius)) == 0)
                    {
                        cadDraw.DrawCircle(center, Math.Abs(radius));
                    }
                    else
                    {
                        cadDraw.DrawCurveLine(coordP1, coordPt, radius, offsetLength);
                    }
                }

                cadDraw.DrawIcon(DrawableType.Targetpo, center);
                cadDraw.DrawIcon(DrawableType.Targetpo, coordP1);
                cadDraw.DrawIcon(DrawableType.Targetpo, coordP2);

                // The tangent point and result are marked only when both have positions: an
                // unnamed point at the tangent point, and the calculated name with result icons at
                // the offset point.
                if (coordCalc.IsExist2D() && coordPt.IsExist2D())
                {
                    cadDraw.DrawLine(coordPt, coordCalc);
                    cadDraw.DrawPoint(string.Empty, coordPt);
                    cadDraw.DrawPoint(Properties.Resources.CommonCoordType_CC, coordCalc);
                    cadDraw.DrawIcon(DrawableType.PointYellow, coordCalc);
                    cadDraw.DrawIcon(DrawableType.Icon_CoordCalc, coordCalc);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw Curve Line and P1(or P2).
        /// </summary>
        /// <param name="cadDraw">CadDraw</param>
        /// <param name="center">Center</param>
        /// <param name="coordP1">Start Coord</param>
        /// <param name="coordP2">End Coord</param>
        /// <param name="coordPt">Coordinate Tangent Line</param>
        /// <param name="coordCalc">Coordinate Calc</param>
        /// <param name="radius">Radius</param>
        /// <param name="offsetLength">OFFSET Length</param>
        /// <param name="arcLength">Arc Length</param>
        /// <returns>Result</returns>
        private static bool DrawCurveAndLine(
            CadDraw cadDraw,
            ObveDex.Mobile.Common.Coordinate center,
            ObveDex.Mobile.Common.Coordinate coordP1,
            ObveDex.Mobile.Common.Coordinate coordP2,
            ObveDex.Mobile.Common.Coordinate coordPt,
            ObveDex.Mobile.Common.Coordinate coordCalc,
            Distance radius,
            Distance offsetLength,
            Distance arcLength
            )
        {
            if (cadDraw != null && radius.HasValue && center.IsExist2D() && coordP1.IsExist2D() && coordP2.IsExist2D())
            {
                // The whole arc P1–P2 is drawn solid unless the offset is negative; then the point
                // lies before P1 and the arc is dashed as reference only.
                CadLineEntity line = cadDraw.DrawCurveLine(coordP1, coordP2, radius, arcLength);
                if (offsetLength < 0.0)
                {
                    line.LineStyle = CadEntity.LineStyle.DASHED;
                }

                cadDraw.DrawIcon(DrawableType.Targetpo, center);
                cadDraw.DrawIcon(DrawableType.Targetpo, coordP1);
                cadDraw.DrawIcon(DrawableType.Targetpo, coordP2);

                if (coordCalc.IsExist2D())
                {
                    // A non-negative overrun puts the tangent point beyond P2, so the straight run
                    // starts at P2. A negative offset puts it before P1, so it starts at P1. If
                    // neither holds, no straight run is drawn.
                    if ((offsetLength - arcLength) >= 0.0)
                    {
                        cadDraw.DrawLine(coordP2, coordPt);
                    }
                    else if (offsetLength < 0.0)
                    {
                        cadDraw.DrawLine(coordP1, coordPt);
                    }

                    // The tangent point and result are joined and marked as in DrawCurveLine, but
                    // only the result's position is checked first.
                    cadDraw.DrawLine(coordPt, coordCalc);
                    cadDraw.DrawPoint(string.Empty, coordPt);
                    cadDraw.DrawPoint(Properties.Resources.CommonCoordType_CC, coordCalc);
                    cadDraw.DrawIcon(DrawableType.PointYellow, coordCalc);
                    cadDraw.DrawIcon(DrawableType.Icon_CoordCalc, coordCalc);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
