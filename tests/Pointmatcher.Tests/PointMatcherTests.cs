/*
 * Checks PointMatcher, which assigns measured points to control points. SetMeasuredPoints and
 * SetControlPoints each check their set and return a status, and MatchPoints then returns a status
 * plus, for each measured point in order, the index of its control point or −1. Measured rotates
 * control points 2.1 rad about Z and shifts them, so a match must come from the shape alone. Match
 * asserts both sets are valid and calls MatchPoints with 0.01 as its second argument. Other tests
 * cover degenerate, symmetric and repeated layouts, and the log listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.TSC.Pointmatcher;
using Xunit;

public class PointMatcherTests
{
    // Grid coordinates of six control points.
    static readonly double[] Control =
    {
        1000.000, 2000.000, 400.000, 1035.210, 2004.880, 401.200, 1012.400, 2041.300, 399.800,
        980.150, 2025.600, 402.100, 1050.700, 2030.200, 400.500, 1021.900, 1978.400, 398.900
    };

    /// <summary>
    /// Groups the flat array into X, Y, Z triples; integer division drops trailing values that do
    /// not fill a triple.
    /// </summary>
    static List<CartesianCoordinates> Points(params double[] xyz)
    {
        return Enumerable.Range(0, xyz.Length / 3)
            .Select(i => new CartesianCoordinates { X = xyz[3 * i], Y = xyz[3 * i + 1], Z = xyz[3 * i + 2] }).ToList();
    }

    // The given points as an instrument would see them: turned about Z and shifted.
    static List<CartesianCoordinates> Measured(double[] xyz, params int[] indices)
    {
        // A rotation keeps all distances and angles, so the measured shape stays congruent to the
        // control shape; Z is only shifted.
        double c = Math.Cos(2.1), s = Math.Sin(2.1);
        return indices.Select(i => new CartesianCoordinates
        {
            X = c * xyz[3 * i] - s * xyz[3 * i + 1] + 310.5,
            Y = s * xyz[3 * i] + c * xyz[3 * i + 1] - 4022.25,
            Z = xyz[3 * i + 2] - 398.45
        }).ToList();
    }

    static PointMatcherResult Match(List<CartesianCoordinates> measured, double[] control, bool mode3D, out List<int> indices)
    {
        var matcher = new PointMatcher();
        Assert.Equal(PointMatcherResult.OK, matcher.SetMeasuredPoints(measured));
        Assert.Equal(PointMatcherResult.OK, matcher.SetControlPoints(Points(control)));
        return matcher.MatchPoints(mode3D, 0.01, out indices);
    }

    [Fact]
    public void MatchPointsFindsEachMeasuredPointAmongTheControlPoints()
    {
        List<int> indices;
        // The indices follow the measured order, so measuring control points 2, 0, 4, 3 must give
        // back exactly those indices.
        Assert.Equal(PointMatcherResult.OK, Match(Measured(Control, 2, 0, 4, 3), Control, false, out indices));
        Assert.Equal(new[] { 2, 0, 4, 3 }, indices);
    }

    [Theory]
    [InlineData(PointMatcherResult.OK, new double[] { 0, 0, 0, 10, 0, 0, 3, 7, 0 })]
    [InlineData(PointMatcherResult.LessThan3Points, new double[] { 0, 0, 0, 10, 0, 0 })]
    [InlineData(PointMatcherResult.DuplicatePoints, new double[] { 0, 0, 0, 0, 0, 0, 3, 7, 0 })]
    [InlineData(PointMatcherResult.SmallDistances, new double[] { 0, 0, 0, 0.0005, 0, 0, 3, 7, 0 })]
    [InlineData(PointMatcherResult.Line, new double[] { 0, 0, 0, 10, 10, 10, 20, 20, 20 })]
    public void SetMeasuredPointsChecksTheSet(PointMatcherResult expected, double[] xyz)
    {
        // Cases: three spread points pass, two are too few, two equal points are duplicates,
        // points 0.0005 apart are too close, and three points on a line in space form a Line.
        Assert.Equal(expected, new PointMatcher().SetMeasuredPoints(Points(xyz)));
    }

    [Fact]
    public void MatchWithoutAValidSetGivesNoResult()
    {
        var matcher = new PointMatcher();
        matcher.SetMeasuredPoints(Measured(Control, 0, 1, 2));
        // An invalid control set makes MatchPoints give NoResult with −1 for each of the three
        // measured points.
        Assert.Equal(PointMatcherResult.LessThan3Points, matcher.SetControlPoints(Points(0, 0, 0, 10, 0, 0)));
        List<int> indices;
        Assert.Equal(PointMatcherResult.NoResult, matcher.MatchPoints(false, 0.01, out indices));
        Assert.Equal(new[] { -1, -1, -1 }, indices);
    }

    [Fact]
    public void AMeasuredPointOutsideTheControlSetIsAnAssignmentFailure()
    {
        var measured = Measured(Control, 2, 0, 4);
        // A point at (80, 80, 0) in the measured frame fits no control point; the other three are
        // still assigned and it gets −1.
        measured.Add(new CartesianCoordinates { X = 80, Y = 80, Z = 0 });
        List<int> indices;
        Assert.Equal(PointMatcherResult.AssignmentFailure, Match(measured, Control, false, out indices));
        Assert.Equal(new[] { 2, 0, 4, -1 }, indices);
    }

    [Fact]
    public void AShapeThatIsNotAmongTheControlPointsIsNotFound()
    {
        List<int> indices;
        // This triangle fits nowhere in the control set, so every index is −1.
        Assert.Equal(PointMatcherResult.NotFound, Match(Points(0, 0, 0, 10, 0, 0, 3, 7, 0), Control, false, out indices));
        Assert.All(indices, i => Assert.Equal(-1, i));
    }

    [Theory]
    [InlineData(20, PointMatcherResult.Square)]
    [InlineData(30, PointMatcherResult.Rectangle)]
    public void ASymmetricLayoutIsReported(double width, PointMatcherResult expected)
    {
        // A 20-wide or 30-wide by 20-high quadrilateral plus a fifth point off the figure; only
        // the four corners are measured, and they fit the control in more than one orientation.
        double[] control = { 0, 0, 0, width, 0, 0, width, 20, 0, 0, 20, 0, 45, -12, 1 };
        List<int> indices;
        Assert.Equal(expected, Match(Measured(control, 0, 1, 2, 3), control, false, out indices));
    }

    [Fact]
    public void HeightsSeparateRepeatedGeometryOnlyIn3D()
    {
        // The same triangle twice in plan; only the first has level heights like the measured one.
        double[] control = { 0, 0, 100, 15, 0, 100, 4, 9, 100, 50, 30, 105, 65, 30, 106, 54, 39, 107 };
        List<int> indices;
        // In plan the two triangles are congruent, so 2D matching cannot choose. In 3D the level
        // heights pick the first triangle.
        Assert.Equal(PointMatcherResult.DuplicateGeometry, Match(Measured(control, 0, 1, 2), control, false, out indices));
        Assert.Equal(PointMatcherResult.OK, Match(Measured(control, 0, 1, 2), control, true, out indices));
        Assert.Equal(new[] { 0, 1, 2 }, indices);
    }

    [Fact]
    public void PointsOnALineInPlanCannotBeMatchedIn2D()
    {
        List<int> indices;
        // The points lie on one line in plan even though their heights differ.
        Assert.Equal(PointMatcherResult.Line, Match(Points(0, 0, 0, 10, 0, 5, 20, 0, 1), Control, false, out indices));
    }

    class Recorder : ILogListener
    {
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Stores each message as "type: message" so the exact text can be compared.
        /// </summary>
        public void OnLog(LogType type, string message) { Lines.Add(type + ": " + message); }
    }

    [Fact]
    public void LogMessagesReachTheListener()
    {
        var log = new Recorder();
        var matcher = new PointMatcher();
        matcher.SetLogListener(log);
        // Two points are too few, which produces exactly one warning.
        matcher.SetMeasuredPoints(Points(0, 0, 0, 10, 0, 0));
        Assert.Equal(new[] { "Warning: measured points: fewer than 3 points" }, log.Lines);
    }
}
