/*
 * Draws a vertical profile from the PVI points stored for the current vertical alignment, on a
 * layer named "Vertical" through a CadDraw helper. Height is the first coordinate and cumulative
 * distance the second. Each point after the first is reached either by a straight line or, when it
 * carries a curve radius or length, by a tangent line to the curve start and then an arc.
 * m_CoordSt carries the pen position from one piece to the next, so points must be drawn in list
 * order. Each PVI is then labelled with its cross-section name.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class VerticalCadControl : BaseCadControl
    {
        /// <summary>
        /// This is the pen position: the end of the last drawn piece, where the next line or arc
        /// starts.
        /// </summary>
        private Coordinate m_CoordSt;
        private CadDraw m_CadDraw;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VerticalCadControl()
            : base()
        {
            MenuItemAzimuth = false;
            m_CadDraw = new CadDraw(this);
        }

        /// <summary>
        /// コンストラクタ(データセンターを指定する)
        /// </summary>
        public VerticalCadControl(DataCenter dc)
            : base()
        {
            m_CadDraw = new CadDraw(this);
        }

        public void SetupData(DataCenter dataCenter)
        {
            List<DbPVIPnt> pvi = GetPVIPntListFromDB(dataCenter);
            if (pvi != null)
            {
                SetDisplayRate(100);
                m_CadDraw.DeleteLayer("Vertical");
                // The layer is recreated before drawing, so a repeat call replaces the previous
                // profile.
                m_CadDraw.CreateLayer("Vertical", true);
                DrawData(dataCenter, pvi);
                AddXSectionName(dataCenter, pvi);
                Regen();
                AdjustPointSize();
                SetDisplayRate(500);
            }
            else
            {
                // Without PVI points the layer is only deleted, so no stale profile remains.
                m_CadDraw.DeleteLayer("Vertical");
            }
        }

        private List<DbPVIPnt> GetPVIPntListFromDB(DataCenter dc)
        {
            if (dc == null ||
                dc.DBConnection == null)
            {
                return null;
            }
            // Returns null for a missing DataCenter or connection, or for a null or empty list, so
            // callers need only one null check.
            List<DbPVIPnt> pvi = DbPVIPnt.GetPVIPntListFromDB(dc.DBConnection, dc.Vertical.VerticalID);
            if (pvi == null)
            {
                return null;
            }
            if (pvi.Count == 0)
            {
                return null;
            }
            return pvi;
        }

        private void DrawData(DataCenter dc, List<DbPVIPnt> pvi)
        {
            // The first PVI only sets the pen position and is never drawn to.
            m_CoordSt = new Coordinate(pvi[0].PH, pvi[0].CumulativeDist);
            for (int i = 1; i < pvi.Count; i++)
            {
                // An end point gets VCL 0, so unless it carries a nonzero VCR it is drawn as a
                // straight line.
                if (pvi[i].PVItype == VerticalPviType.EndPoint) {
                    pvi[i].VCL = 0;
                }
                if (IsIntermediatePoint(pvi[i]))
                {
                    DrawLine(pvi[i]);
                }
                else if (pvi[i].VCR.HasValue && RoundCalc.Compare(pvi[i].VCR, (Distance)0.0) != 0 ||
                        pvi[i].VCL.HasValue && !Double.IsNaN(pvi[i].VCL.Value))
                {
                    // Reached when VCR is nonzero or VCL holds a number. The arc and its lead-in
                    // line replace the straight approach to this point.
                    DbPVIPnt pvic;
                    CurveCalcPrm prm = CalcCurvePrm(pvi, i, out pvic);
                    DrawCurve(pvic, prm);
                }
                else
                {
                    DrawLine(pvi[i]);
                }
            }
        }

        private static bool IsIntermediatePoint(DbPVIPnt pvic)
        {
            //中間点だよ。条件は、VCL、VCRがNull、または、0.0であること。
            if (!pvic.VCL.HasValue || RoundCalc.Compare(pvic.VCL, (Distance)0.0) == 0)
            {
                if (!pvic.VCR.HasValue || RoundCalc.Compare(pvic.VCR, (Distance)0.0) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private CurveCalcPrm CalcCurvePrm(List<DbPVIPnt> pvi, int i, out DbPVIPnt pvic)
        {
            pvic = pvi[i];
            Distance omega1 = 0;
            Distance omega2 = 0;
            DbPVIPnt pre = pvic;
            if (i > 0)
            {
                pre = pvi[i - 1];
                // Grades into and out of the point are rise over run. For example, heights 10 and
                // 12 over a distance of 100 give 0.02. At the last point the outgoing grade stays
                // 0.
                omega1 = (pvic.PH - pre.PH) / (pvic.CumulativeDist - pre.CumulativeDist);
            }
            DbPVIPnt nxt = pvic;
            if (i < pvi.Count - 1)
            {
                nxt = pvi[i + 1];
                omega2 = (nxt.PH - pvic.PH) / (nxt.CumulativeDist - pvic.CumulativeDist);
            }
            CurveCalcPrm prm = new CurveCalcPrm();

            // theta is the angle of the incoming grade, alpha the grade change as an angle, and
            // phai the outgoing direction, all in radians.
            prm.theta = Math.Atan2(pvic.PH - pre.PH, pvic.CumulativeDist - pre.CumulativeDist);
            prm.alpha = Math.Atan(omega2 - omega1);
            prm.phai = prm.alpha + prm.theta;
            prm.tl = 0.0;
            if (pvic.VCR.HasValue)
            {
                // Tangent length from the radius: VCR 1000 with grades 0.02 then -0.01 gives alpha
                // about -0.03 and tl about |1000 x tan(-0.015)|, roughly 15.
                prm.tl = Math.Abs((pvic.VCR * (Distance)Math.Tan(0.5 * prm.alpha)).Value);
            }
            else if (pvic.VCL.HasValue)
            {
                if (double.IsNaN(pvic.VCL.Value))
                {
                    pvic.VCL = 0.0;
                }
                // Without a radius, it is derived from the curve length and written back onto the
                // point. For example, VCL 60 over a grade change of 0.03 gives 2000.
                pvic.VCR = Math.Abs((pvic.VCL / (omega2 - omega1)).Value);
                // Equal grades make the quotient infinite, which raises a DCException.
                if (double.IsInfinity(pvic.VCR.Value))
                {
                    throw new DCException(DCException.IDType.ErrorUndefined);
                }
                prm.tl = Math.Abs((pvic.VCR * (Distance)Math.Tan(0.5 * prm.alpha)).Value);
            }
            return prm;
        }

        private void DrawCurve(DbPVIPnt pvic, CurveCalcPrm prm)
        {
            double ca = - 1.0 * prm.alpha;

            // The curve start lies tl back along the incoming direction, and a straight line is
            // drawn to it from the pen position.
            double e = pvic.CumulativeDist - (Distance)(prm.tl * Math.Cos(prm.theta));
            double n = pvic.PH - (Distance)(prm.tl * Math.Sin(prm.theta));
            Coordinate cs = new Coordinate(n, e);
            m_CadDraw.DrawLine(m_CoordSt, cs);
            m_CoordSt = cs;
            // The curve end lies tl forward along the outgoing direction phai.
            e = pvic.CumulativeDist + (Distance)(prm.tl * Math.Cos(prm.phai));
            n = pvic.PH + (Distance)(prm.tl * Math.Sin(prm.phai));
            DrawCurve(n, e, ca);
        }

        private void DrawCurve(double n, double e, double ca)
        {
            Coordinate ed = new Coordinate(n, e);

            CadLineEntity CadEnti = new CadLineEntity(m_CoordSt, ed);
            // The bulge is the tangent of a quarter of the negated grade-change angle. Only this
            // value is taken from the entity and passed to CadDraw.
            CadEnti.Bulge = Math.Tan(ca * 0.25);

            m_CadDraw.DrawCurve(m_CoordSt, ed, CadEnti.Bulge);
            m_CoordSt = ed;
        }

        /// <summary>
        /// 直線を追加する。
        /// </summary>
        /// <param name="pvic"></param>
        private void DrawLine(DbPVIPnt pvic)
        {
            Coordinate crd = new Coordinate(pvic.PH, pvic.CumulativeDist);
            m_CadDraw.DrawLine(m_CoordSt, crd);

            m_CoordSt = crd;
        }

        private void AddXSectionName(DataCenter dataCenter, List<DbPVIPnt> pvi)
        {
            for (int i = 0; i < pvi.Count; i++)
            {
                // Every PVI, the first and last included, gets a point labelled with the
                // cross-section name at its station.
                Coordinate crd = new Coordinate(pvi[i].PH, pvi[i].CumulativeDist);
                String name = XSectionControlEx.GetXsectionName(dataCenter, pvi[i].CumulativeDist);

                SurveyCoordinate sc = new SurveyCoordinate(crd);
                sc.PointName = name;
                m_CadDraw.DrawPoint(sc);
            }
            ForceDrawPoint = true;
        }

        /// <summary>
        /// Holds the angles computed by CalcCurvePrm and the tangent length that DrawCurve uses to
        /// place the curve ends.
        /// </summary>
        struct CurveCalcPrm
        {
            public double theta;
            public double alpha;
            public double phai;
            public double tl;
        }
    }
}
