/*
 * Checks the DXF entity reader. The tests write group-code/value pairs into a temporary file
 * framed as an ENTITIES section and load it through DxfReader and DxfSectionEntities. Each test
 * then inspects the typed entities, or the error code of the DxfException that loading throws.
 * They cover every entity kind, the TEXT justification table, NURBS spline sampling and malformed
 * input.
 */
using System;
using System.IO;
using System.Linq;
using ObveDex.Mobile.BgiManager.DXF;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class DxfEntityTests
    {
        // Reads "code\nvalue" pairs as the body of an ENTITIES section.
        private static DxfSectionEntities Read(params object[] pairs)
        {
            // The temporary file is removed in the finally block, so it is deleted even when Load
            // throws for the error-code tests.
            string path = Path.GetTempFileName();
            try
            {
                var body = string.Join("\n", pairs.Select(p => p.ToString()));
                // Each pair becomes two lines, code then value, framed by the SECTION/ENTITIES
                // header, the ENDSEC line and the EOF line.
                File.WriteAllText(path, "0\nSECTION\n2\nENTITIES\n" + body + "\n0\nENDSEC\n0\nEOF\n");
                using (var dr = new DxfReader(path))
                {
                    DxfSectionBase.ReadSectionSignature(dr);
                    var section = new DxfSectionEntities();
                    section.Load(dr, new DxfInfo(true, true, null));
                    return section;
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static DxfErrorCode ReadError(params object[] pairs)
        {
            // Assert.Throws wants exactly DxfException, so no exception, or one of another type,
            // fails the test before any code is compared.
            return Assert.Throws<DxfException>(() => Read(pairs)).ErrorCode;
        }

        [Fact]
        public void ReadsEveryEntityKind()
        {
            var ents = Read(
                0, "LINE", 8, "a", 10, 1, 20, 2, 11, 3, 21, 4,
                0, "POINT", 8, "a", 10, 5, 20, 6, 30, 7,
                0, "LWPOLYLINE", 8, "a", 70, 1, 38, 9, 10, 0, 20, 0, 42, 1, 20, 5, 10, 4,
                0, "POLYLINE", 8, "a", 66, 1, 30, 2, 0, "VERTEX", 8, "a", 10, 0, 20, 0, 0, "VERTEX", 8, "a", 10, 1, 20, 1, 42, -0.5,
                0, "VERTEX", 8, "a", 70, 16, 10, 9, 20, 9, 0, "SEQEND", 8, "a",
                0, "TEXT", 8, "a", 1, "45%%d", 10, 0, 20, 0, 11, 7, 21, 8, 40, 2.5, 50, 90, 72, 4,
                0, "INSERT", 8, "a", 2, "blk", 10, 1, 20, 2, 41, 2, 50, -90,
                0, "CIRCLE", 8, "a", 10, 0, 20, 0, 40, 1,
                0, "SPLINE", 8, "a", 71, 1, 72, 4, 73, 2, 40, 0, 40, 0, 40, 1, 40, 1, 10, 0, 20, 0, 10, 2, 20, 2).Entities;

            var line = (DxfEntityLine)ents[0];
            // The second point comes from codes 11/21; with no 31 given, it has no Z.
            Assert.Equal(new Value3D(3, 4), line.P2);
            Assert.Equal(7, ((DxfEntityPoint)ents[1]).P.Z);

            // LWPOLYLINE: X/Y in either order, bulge on its vertex, elevation as Z, stored as POLYLINE.
            var lw = (DxfEntityPolyline)ents[2];
            Assert.Equal(DxfEntityType.POLYLINE, lw.EntityType);
            Assert.Equal(DxfEntityType.LWPOLYLINE, lw.SourceType);
            // Code 70 = 1 reads as the Closed flag.
            Assert.Equal(DxfPolylineFlags.Closed, lw.Flags);
            // The bulge (42 = 1) follows the first vertex's 10/20, so only that vertex gets it;
            // the second keeps 0.
            Assert.Equal(new[] { 1.0, 0.0 }, lw.Vertices.Select(v => v.Bulge));
            // Code 20 = 5 before 10 = 4 still forms the vertex (4, 5), and elevation 38 = 9
            // supplies its Z.
            Assert.Equal(new Value3D(4, 5, 9), lw.Vertices[1].P);

            // POLYLINE: VERTEX..SEQEND consumed, spline frame vertex skipped, header elevation as Z.
            var pl = (DxfEntityPolyline)ents[3];
            Assert.Equal(2, pl.Vertices.Count);
            // The header's 30 = 2 becomes the Z of every vertex, including the first (see the
            // check on the original below).
            Assert.Equal(new Value3D(1, 1, 2), pl.Vertices[1].P);
            Assert.Equal(-0.5, pl.Vertices[1].Bulge);
            // The copy constructor gives the copy its own vertex objects, so moving a copied
            // vertex leaves the source's vertex at (0, 0, 2).
            var copy = new DxfEntityPolyline(pl);
            copy.Vertices[0].P = new Value3D(9, 9);
            Assert.Equal(new Value3D(0, 0, 2), pl.Vertices[0].P);

            // TEXT "middle": centred both ways at the second point; %%d becomes a degree sign.
            var text = (DxfEntityText)ents[4];
            Assert.Equal("45\u00B0", text.Text);
            Assert.Equal((DxfTextHAlign.Center, DxfTextVAlign.Middle), (text.HAlign, text.VAlign));
            // Justification 72 = 4 with no 73 anchors the text at the second point (11/21 = 7, 8),
            // not at 10/20.
            Assert.Equal(new Value3D(7, 8), text.BasePoint);
            // Code 50 is read in degrees and stored in radians: 90 gives π/2.
            Assert.Equal(Math.PI / 2, text.RotationAngle, 12);

            var insert = (DxfEntityInsert)ents[5];
            // The block name is stored in upper case: "blk" becomes "BLK".
            Assert.Equal("BLK", insert.BlockName);
            // Only 41 = 2 is given, so X scale is 2 and Y and Z default to 1.
            Assert.Equal(new Value3D(2, 1, 1), insert.ScaleFactor);
            // -90° is stored as 270°, which is 1.5π, so negative angles are brought into the
            // non-negative range.
            Assert.Equal(1.5 * Math.PI, insert.RotationAngle, 12);

            // Index 6, the CIRCLE, is not checked here. The SPLINE (degree 71 = 1, 4 knots, 2
            // control points) is stored as a polyline, and a degree-1 spline yields just its two
            // control points.
            var spline = (DxfEntityPolyline)ents[7];
            Assert.Equal(DxfEntityType.SPLINE, spline.SourceType);
            Assert.Equal(new[] { new Value3D(0, 0), new Value3D(2, 2) }, spline.Vertices.Select(v => v.P));
        }

        /// <summary>
        /// Codes 72/73 map to an anchor pair and decide whether BasePoint is the first point (1, 1)
        /// or the second (2, 2). The pair 5, 2 falls back to Left/Baseline at the first point, like
        /// 0, 0.
        /// </summary>
        [Theory]
        [InlineData(0, 0, (int)DxfTextHAlign.Left, (int)DxfTextVAlign.Baseline, false)]
        [InlineData(2, 3, (int)DxfTextHAlign.Right, (int)DxfTextVAlign.Top, true)]
        [InlineData(1, 1, (int)DxfTextHAlign.Center, (int)DxfTextVAlign.Bottom, true)]
        [InlineData(5, 2, (int)DxfTextHAlign.Left, (int)DxfTextVAlign.Baseline, false)]
        public void TextJustificationPicksAnchorAndPoint(int h, int v, int hAlign, int vAlign, bool second)
        {
            var text = (DxfEntityText)Read(0, "TEXT", 8, "a", 1, "x", 10, 1, 20, 1, 11, 2, 21, 2, 40, 1, 72, h, 73, v).Entities[0];
            Assert.Equal(((DxfTextHAlign)hAlign, (DxfTextVAlign)vAlign), (text.HAlign, text.VAlign));
            Assert.Equal(second ? 2 : 1, text.BasePoint.X);
        }

        [Fact]
        public void SplineEvaluationFollowsNurbsRules()
        {
            // Quadratic Bézier: the middle of the curve is 1/4, 1/2, 1/4 of the control points.
            var knots = new double[] { 0, 0, 0, 1, 1, 1 };
            // Evaluate takes degree, knots, control points and optional weights (null means all
            // 1), and returns sampled points, or null for invalid input.
            var pts = DxfEntitySpline.Evaluate(2, knots, new[] { new Value3D(0, 0), new Value3D(1, 2), new Value3D(2, 0) }, null);
            // Knots 0..1 make one span, sampled DivisionsPerSpan times plus one so both ends are
            // included.
            Assert.Equal(DxfEntitySpline.DivisionsPerSpan + 1, pts.Count);
            // At t = 0.5, X = 0.25·0 + 0.5·1 + 0.25·2 = 1 and Y = 0.25·0 + 0.5·2 + 0.25·0 = 1.
            Assert.Equal(1.0, pts[DxfEntitySpline.DivisionsPerSpan / 2].X, 12);
            Assert.Equal(1.0, pts[DxfEntitySpline.DivisionsPerSpan / 2].Y, 12);
            // Control points without Z give samples without Z.
            Assert.False(pts[0].HasZ);

            // Rational quarter circle: every sampled point lies on the unit circle.
            var arc = DxfEntitySpline.Evaluate(2, knots, new[] { new Value3D(1, 0, 0), new Value3D(1, 1, 0), new Value3D(0, 1, 0) },
                                               new[] { 1.0, Math.Sqrt(0.5), 1.0 });
            // A middle weight of √0.5 (cos 45°) makes the quadratic curve an exact circular arc,
            // so every sample has radius 1.
            Assert.All(arc, p => Assert.Equal(1.0, Math.Sqrt(p.X * p.X + p.Y * p.Y), 12));

            // Wrong knot count, too few control points, decreasing knots, non-positive weight.
            Assert.Null(DxfEntitySpline.Evaluate(2, new double[] { 0, 0, 1, 1 }, new[] { new Value3D(0, 0), new Value3D(1, 1), new Value3D(2, 0) }, null));
            // Degree 3 needs at least 4 control points; 3 are too few.
            Assert.Null(DxfEntitySpline.Evaluate(3, knots, new[] { new Value3D(0, 0), new Value3D(1, 1), new Value3D(2, 0) }, null));
            Assert.Null(DxfEntitySpline.Evaluate(2, new double[] { 0, 0, 1, 0, 1, 1 }, new[] { new Value3D(0, 0), new Value3D(1, 1), new Value3D(2, 0) }, null));
            Assert.Null(DxfEntitySpline.Evaluate(2, knots, new[] { new Value3D(0, 0), new Value3D(1, 1), new Value3D(2, 0) }, new[] { 1.0, 0.0, 1.0 }));
        }

        [Fact]
        public void MalformedEntitiesRaiseTheirErrorCodes()
        {
            // The LINE lacks 21, the Y of its second point.
            Assert.Equal(DxfErrorCode.MissingParamsInEntity, ReadError(0, "LINE", 8, "a", 10, 1, 20, 2, 11, 3));
            Assert.Equal(DxfErrorCode.MissingParamsInEntity, ReadError(0, "INSERT", 10, 1, 20, 2, 2, "b"));
            // Another entity arriving after the vertices, in place of SEQEND, is reported the same
            // way as input that ends before SEQEND.
            Assert.Equal(DxfErrorCode.MissingSEQEND, ReadError(0, "POLYLINE", 8, "a", 0, "VERTEX", 10, 0, 20, 0, 0, "LINE"));
            Assert.Equal(DxfErrorCode.MissingSEQEND, ReadError(0, "POLYLINE", 8, "a", 0, "VERTEX", 10, 0, 20, 0));
            // Two X codes in a row, and a final X with no Y after it, both break the X/Y pairing.
            Assert.Equal(DxfErrorCode.InvalidCoordinateOrder, ReadError(0, "LWPOLYLINE", 8, "a", 10, 0, 10, 1, 20, 1));
            Assert.Equal(DxfErrorCode.InvalidCoordinateOrder, ReadError(0, "LWPOLYLINE", 8, "a", 10, 0, 20, 1, 10, 2));
            // Code 72 declares 5 knots but only 4 code-40 values follow.
            Assert.Equal(DxfErrorCode.InvalidSplineParams, ReadError(0, "SPLINE", 8, "a", 71, 1, 72, 5, 40, 0, 40, 0, 40, 1, 40, 1, 10, 0, 20, 0, 10, 2, 20, 2));
        }
    }
}
