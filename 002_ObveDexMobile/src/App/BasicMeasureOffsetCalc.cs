/*
 * Geometry for the angle and cylinder offsets, plus the choice of record page. Each calculation
 * turns the distance shot into a horizontal distance and a height and finds the direction to the
 * wanted point. MakeResult then turns these back into horizontal angle, vertical angle and slope
 * distance on a copy of the distance shot. Each failed check returns null.
 */
using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量のオフセット観測（角度・円柱）の計算と記録先の判定。
    /// 基準の観測（TSRawData1）と続く観測から、目標点の観測値（水平角・鉛直角・斜距離）を作ります。
    /// </summary>
    internal static class BasicMeasureOffsetCalc
    {
        /// <summary>
        /// 角度オフセット：基準の観測の水平距離と高さを保ったまま、角度の観測の方向の点の観測値を求める。
        /// </summary>
        /// <param name="refShot">距離を測った基準の観測</param>
        /// <param name="angleShot">目標点を視準した角度の観測</param>
        /// <returns>目標点の観測値。計算できない場合は null</returns>
        public static TSRawData CalcAngleOffset(TSRawData refShot, TSRawData angleShot)
        {
            if (!HasDistance(refShot) || angleShot == null || !angleShot.HorizontalAngle.HasValue)
            {
                return null;
            }
            // The vertical angle counts from the zenith: with SD 10 and V 60°, hd = 8.660 and vd =
            // 5.
            double hd = (double)refShot.SlopeDistance * Math.Sin(refShot.VerticalAngle);
            double vd = (double)refShot.SlopeDistance * Math.Cos(refShot.VerticalAngle);
            // MakeResult turns hd and vd back into V 60° and SD 10, so only the horizontal angle
            // changes to the angle shot's.
            return MakeResult(refShot, angleShot, angleShot.HorizontalAngle, hd, vd, BasicMeasureOffsetLogic.OffsetType.Angle);
        }

        /// <summary>
        /// 円柱オフセット：円柱の面までの距離と縁の方向から、円柱の中心の観測値を求める。
        /// 中心までの水平距離 D は、面の観測の方向と中心の方向の差 β、縁の見込み角の半分 α から
        /// D = d (cos β + √(cos²β − cos²α)) / cos²α（β = 0 のとき d / (1 − sin α)）。高さは面の観測の高さです。
        /// </summary>
        /// <param name="surfaceShot">円柱の面までの距離を測った観測</param>
        /// <param name="edge1">縁の観測</param>
        /// <param name="edge2">反対側の縁の観測（null の場合は面の観測の方向を中心の方向とする）</param>
        /// <param name="type">記録するオフセットの種類</param>
        /// <returns>中心の観測値。計算できない場合は null</returns>
        public static TSRawData CalcCylinderOffset(TSRawData surfaceShot, TSRawData edge1, TSRawData edge2, BasicMeasureOffsetLogic.OffsetType type)
        {
            if (!HasDistance(surfaceShot) || edge1 == null || !edge1.HorizontalAngle.HasValue || !surfaceShot.HorizontalAngle.HasValue)
            {
                return null;
            }
            double center;
            double alpha;
            if (edge2 == null)
            {
                center = surfaceShot.HorizontalAngle;
                // With one edge, the surface shot is treated as aimed at the center, so the
                // half-angle is the edge's offset from it.
                alpha = Math.Abs(Diff(edge1.HorizontalAngle, center));
            }
            else
            {
                if (!edge2.HorizontalAngle.HasValue)
                {
                    return null;
                }
                // Half the signed difference keeps the center between the edges across north:
                // edges 350° and 10° give half 10° and center 360°, which is normalized to 0° on
                // return.
                double half = Diff(edge2.HorizontalAngle, edge1.HorizontalAngle) / 2.0;
                center = edge1.HorizontalAngle + half;
                alpha = Math.Abs(half);
            }
            double beta = Diff(surfaceShot.HorizontalAngle, center);
            double cosA2 = Math.Cos(alpha) * Math.Cos(alpha);
            double cosB = Math.Cos(beta);
            double root = cosB * cosB - cosA2;
            // An alpha of 0, or of 90° or more, leaves no width or a zero divisor. A negative root
            // means the surface direction lies farther from the center than the edges.
            if (alpha <= 0.0 || alpha >= Math.PI / 2.0 || root < 0.0)
            {
                return null;
            }
            double d = (double)surfaceShot.SlopeDistance * Math.Sin(surfaceShot.VerticalAngle);
            // Example: d 5, β 0 and α 30° give root 0.25 and hd = 5 × 1.5 / 0.75 = 10, the same as
            // d / (1 − sin α); the radius is then 5.
            double hd = d * (cosB + Math.Sqrt(root)) / cosA2;
            // The center keeps the surface shot's height.
            double vd = (double)surfaceShot.SlopeDistance * Math.Cos(surfaceShot.VerticalAngle);
            return MakeResult(surfaceShot, edge1, Angle.Normalization(center), hd, vd, type);
        }

        /// <summary>
        /// 観測値の記録先（座標か観測データか）を決める
        /// </summary>
        public static SurveyBasicRecordFlow.NextPage GetRecordPage(SurveyBasicRecordFlow flow, TSRawData result)
        {
            if (flow == null || result == null)
            {
                return SurveyBasicRecordFlow.NextPage.None;
            }
            // Any record type other than coordinate or raw gives NextPage.None.
            switch (flow.IsSaveCoordinate(result))
            {
                case SurveyBasicRecordFlow.RecordDataType.Coordinate:
                    return SurveyBasicRecordFlow.NextPage.Coord;
                case SurveyBasicRecordFlow.RecordDataType.Raw:
                    return SurveyBasicRecordFlow.NextPage.RawData;
                default:
                    return SurveyBasicRecordFlow.NextPage.None;
            }
        }

        private static bool HasDistance(TSRawData shot)
        {
            // Both values are needed because the horizontal distance and the height are each built
            // from them.
            return shot != null && shot.SlopeDistance.HasValue && shot.VerticalAngle.HasValue;
        }

        /// <summary>
        /// 角度の差 a − b（−π〜π）
        /// </summary>
        private static double Diff(double a, double b)
        {
            // IEEERemainder wraps the difference into −π to π: a = 350° and b = 10° give −20°, not
            // 340°.
            double d = Math.IEEERemainder(a - b, 2.0 * Math.PI);
            return d;
        }

        private static TSRawData MakeResult(TSRawData distShot, TSRawData angleShot, Angle ha, double hd, double vd, BasicMeasureOffsetLogic.OffsetType type)
        {
            TSRawData result = new TSRawData(distShot);
            // The copy keeps the distance shot's other fields, while the point name and time come
            // from the angle or edge shot.
            result.PointName = angleShot.PointName;
            result.SetTimeStamp(angleShot.TimeStamp);
            result.SetData(ha, (Angle)Math.Atan2(hd, vd), (Distance)Math.Sqrt(hd * hd + vd * vd), distShot.TargetHeight);
            // Stored as an int, so CylinderTS and CylinderSlope record the CylinderNormal and
            // CylinderDetail values.
            result.Offset.OffsetType = (int)type;
            return result;
        }
    }
}
