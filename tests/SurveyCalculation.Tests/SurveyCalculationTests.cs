/*
 * Checks the station setup and weather correction engines. Every control point's observations are
 * computed from one fixed true station, orientation and instrument height, so an exact solution
 * leaves zero residuals. Each test disturbs chosen observations to see where the error shows up. A
 * setup is given its station type, any known coordinate and the transformation points, and then
 * CalculateStationing runs. The residual and neighbourhood-adjustment calls read the result of
 * that run, and AddNeighborHoodAdjustment throws if it has not happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.TSC.SurveyCalculation;
using Brimeto.TSC.SurveyCalculation.Core;
using Xunit;

public class SurveyCalculationTests
{
    // True station mark, circle orientation and instrument height that the observations are made from.
    const double E0 = 5000, N0 = 3000, H0 = 100, Orientation = 1.2, InstrumentHeight = 1.5;

    /// <summary>
    /// Gives the observations an instrument on the true mark would make to (e, n, h). The direction
    /// is the azimuth atan2(de, dn), counted from north toward east, minus the circle orientation.
    /// The height difference leaves out the instrument height. distanceFactor scales only the
    /// distance, to add a scale error.
    /// </summary>
    static TransformationPoint Observed(double e, double n, double h, Dimension dimension = Dimension.D3, double distanceFactor = 1)
    {
        double de = e - E0, dn = n - N0;
        return new TransformationPoint
        {
            Easting = e, Northing = n, Elevation = h, Dimension = dimension,
            HorizontalDirection = Math.Atan2(de, dn) - Orientation,
            HorizontalDistance = Math.Sqrt(de * de + dn * dn) * distanceFactor,
            HeightDifference = h - H0 - InstrumentHeight,
        };
    }

    /// <summary>
    /// Four points, one in each quadrant around the station. Every call builds new point objects,
    /// so a test can change them without affecting other tests.
    /// </summary>
    static List<TransformationPoint> ControlPoints(double distanceFactor = 1) =>
    [
        Observed(5100, 3050, 105, distanceFactor: distanceFactor), Observed(4950, 3120, 98, distanceFactor: distanceFactor),
        Observed(4900, 2920, 102, distanceFactor: distanceFactor), Observed(5060, 2880, 101, distanceFactor: distanceFactor),
    ];

    static Coordinate At(double e, double n, double h) => new Coordinate { Easting = e, Northing = n, Elevation = h };

    /// <summary>
    /// Height is always solved. The known station is set only when a coordinate is given.
    /// </summary>
    static BrimetoSurveyStationSetup Setup(StationingType type, IEnumerable<TransformationPoint> points, Coordinate known = null,
        bool fixScale = false, bool doPlane = true)
    {
        var setup = new BrimetoSurveyStationSetup(new Station { Type = type, Height = InstrumentHeight }, fixScale, doPlane, doHeight: true);
        if (known != null) setup.SetKnownStation(known);
        setup.SetTransformationPoints(points);
        return setup;
    }

    [Fact]
    public void WeatherCorrectionFollowsTheFirstVelocityFormula()
    {
        var correction = new BrimetoSurveyWeatherCorrection();
        var edm = new PPMCorrection { CarrierWavelength = 658, RefractiveIndex = 1.0002863 };
        Assert.Equal(-0.04, correction.CalculateWeatherCorrection(new Weather { Temperature = 12, Pressure = 1013.25 }, edm), 2);
        Assert.Equal(27.38, correction.CalculateWeatherCorrection(new Weather { Temperature = 27.5, Pressure = 968 }, edm), 2);
    }

    [Theory]
    [InlineData(StationingType.KnownStation)]
    [InlineData(StationingType.ResectionHelmert)]
    [InlineData(StationingType.ResectionSinglePointAdjustment)]
    [InlineData(StationingType.EccentricStation)]
    public void StationSetupRecoversTheStationForEachType(StationingType type)
    {
        var points = ControlPoints();
        // Only the known-station type gets the true mark; the resection types must find it from
        // the observations alone.
        Coordinate known = type == StationingType.KnownStation ? At(E0, N0, H0) : null;
        if (type == StationingType.EccentricStation)
        {
            // The known station is the centre, observed from the instrument standing beside it.
            known = At(5003, 2998, 100.2);
            // The centre must also be observed. Without that observation the eccentric setup
            // throws, as EngineErrorsComeBackAsManagedExceptions shows.
            points.Add(Observed(5003, 2998, 100.2));
        }
        var setup = Setup(type, points, known);
        var result = setup.CalculateStationing();

        Assert.True(result.PlaneCalculationOk);
        Assert.True(result.HeightCalculationOk);
        Assert.Equal(E0, result.Stationing.Easting, 4);
        Assert.Equal(N0, result.Stationing.Northing, 4);
        Assert.Equal(H0, result.Stationing.Elevation, 4);
        Assert.Equal(Orientation, result.Stationing.Orientation, 6);
        Assert.Equal(1, result.Stationing.ScaleFactor, 6);
        // The observations are exact, so every residual is zero to 5 decimals.
        Assert.All(setup.GetTransformationPointResiduals(), r => Assert.Equal(0, Math.Abs(r.HorizontalDirectionResidual) + Math.Abs(r.HorizontalDistanceResidual) + Math.Abs(r.HeightDifferenceResidual), 5));
        Assert.All(setup.GetCoordinateResiduals(), r => Assert.Equal(0, Math.Abs(r.Easting) + Math.Abs(r.Northing) + Math.Abs(r.Elevation), 5));
    }

    [Fact]
    public void DisturbedObservationShowsInS0PrecisionsAndResiduals()
    {
        var points = ControlPoints();
        // A 2 cm error on one distance. Four points give enough redundancy for it to show in s0
        // and in the precisions.
        points[1].HorizontalDistance += 0.02;
        var setup = Setup(StationingType.ResectionHelmert, points);
        var precision = setup.CalculateStationing().StationingPrecision;

        Assert.True(precision.StandardDeviation > 0.005);
        Assert.True(precision.Easting > 0 && precision.Northing > 0 && precision.Orientation > 0 && precision.ScaleFactor > 0);
        // Helmert residuals with a free scale sum to zero in each axis.
        var residuals = setup.GetCoordinateResiduals().ToList();
        Assert.Equal(0, residuals.Sum(r => r.Easting), 9);
        Assert.Equal(0, residuals.Sum(r => r.Northing), 9);
        var distanceResiduals = setup.GetTransformationPointResiduals().Select(r => Math.Abs(r.HorizontalDistanceResidual)).ToList();
        // The disturbed point carries the largest distance residual.
        Assert.Equal(distanceResiduals.Max(), distanceResiduals[1]);
    }

    [Fact]
    public void ScaleIsSolvedUnlessFixed()
    {
        // The distances are 0.02 % too long. The free solution finds a scale of 1/1.0002 ≈ 0.9998
        // to shrink them back. The fixed solution keeps 1, reports zero scale precision and leaves
        // the error in the residuals, which raises s0.
        var free = Setup(StationingType.ResectionSinglePointAdjustment, ControlPoints(1.0002)).CalculateStationing();
        var fixedScale = Setup(StationingType.ResectionSinglePointAdjustment, ControlPoints(1.0002), fixScale: true).CalculateStationing();

        Assert.Equal(1 / 1.0002, free.Stationing.ScaleFactor, 8);
        Assert.Equal(1, fixedScale.Stationing.ScaleFactor);
        Assert.Equal(0, fixedScale.StationingPrecision.ScaleFactor);
        Assert.True(fixedScale.StationingPrecision.StandardDeviation > free.StationingPrecision.StandardDeviation);
    }

    [Fact]
    public void DimensionAndUseFlagsSelectTheObservations()
    {
        // Each disturbance below sits on an observation that must be ignored: the easting of a
        // height-only point, the height difference of a plane-only point, the distance of a D0
        // point, and observations whose Use flag is cleared. The station comes out exact only if
        // all of them are skipped.
        var points = ControlPoints();
        var heightOnly = Observed(5030, 3200, 104, Dimension.D1);
        heightOnly.Easting += 5;
        var planeOnly = Observed(4980, 2800, 99, Dimension.D2);
        planeOnly.HeightDifference += 1;
        var unused = Observed(5150, 2950, 103, Dimension.D0);
        unused.HorizontalDistance += 1;
        points[0].UseHeightDifference = false;
        points[0].HeightDifference += 1;
        points[2].UseHorizontalDistance = false;
        points[2].HorizontalDistance += 1;
        var result = Setup(StationingType.ResectionSinglePointAdjustment, points.Concat([heightOnly, planeOnly, unused])).CalculateStationing();

        Assert.Equal(E0, result.Stationing.Easting, 4);
        Assert.Equal(N0, result.Stationing.Northing, 4);
        Assert.Equal(H0, result.Stationing.Elevation, 4);
    }

    [Fact]
    public void HeightWeightDistanceDownweightsFarPoints()
    {
        // Two height-only points lie 50 and 200 east of the station. Lowering the far point's
        // height difference by 0.3 raises the station height it implies by 0.3. The known
        // elevation 0 is not taken as the result.
        var near = Observed(5050, 3000, 110, Dimension.D1);
        var far = Observed(5200, 3000, 110, Dimension.D1);
        far.HeightDifference -= 0.3;
        var setup = Setup(StationingType.KnownStation, [near, far], At(E0, N0, 0));
        // With no distance weighting the two heights count equally, giving the mean H0 + 0.15.
        Assert.Equal(H0 + 0.15, setup.CalculateStationing().Stationing.Elevation, 6);
        setup.SetHeightWeightDistance(100);
        // With a weight distance of 100, the far point gets a quarter of the near point's weight,
        // as weights inverse to distance would give (1/200 against 1/50): 0.3 · 0.25 / 1.25 =
        // 0.06.
        Assert.Equal(H0 + 0.3 * 0.25 / 1.25, setup.CalculateStationing().Stationing.Elevation, 6);
    }

    [Fact]
    public void PlaneIsNotSolvedWithoutEnoughPointsOrWhenNotAsked()
    {
        // One control point cannot fix the plane, but one height difference is enough for the
        // height.
        var single = Setup(StationingType.ResectionHelmert, ControlPoints().Take(1)).CalculateStationing();
        Assert.False(single.PlaneCalculationOk);
        Assert.True(single.HeightCalculationOk);

        // With doPlane off, the known easting 1 is kept as given, while the height is solved from
        // the observations instead of taking 3.
        var heightOnly = Setup(StationingType.ResectionHelmert, ControlPoints(), At(1, 2, 3), doPlane: false).CalculateStationing();
        Assert.False(heightOnly.PlaneCalculationOk);
        Assert.Equal(1, heightOnly.Stationing.Easting);
        Assert.Equal(H0, heightOnly.Stationing.Elevation, 6);
    }

    [Fact]
    public void NeighbourhoodAdjustmentSpreadsTheControlResiduals()
    {
        var points = ControlPoints();
        points[0].HorizontalDistance += 0.01;
        points[3].HeightDifference += 0.01;
        var setup = Setup(StationingType.ResectionSinglePointAdjustment, points);
        // This stationing run must come first; without it AddNeighborHoodAdjustment throws
        // InvalidOperationException.
        setup.CalculateStationing();
        var residuals = setup.GetCoordinateResiduals().ToList();

        // A coordinate on control point 0 takes that point's residual exactly.
        var onPoint = setup.AddNeighborHoodAdjustment(At(5100, 3050, 105), 2);
        Assert.Equal(5100 + residuals[0].Easting, onPoint.Easting, 9);
        Assert.Equal(3050 + residuals[0].Northing, onPoint.Northing, 9);
        Assert.Equal(105 + residuals[0].Elevation, onPoint.Elevation, 9);
        // Exponent 0 weighs every control point alike.
        var anywhere = setup.AddNeighborHoodAdjustment(At(5010, 3010, 100), 0);
        Assert.Equal(5010 + residuals.Average(r => r.Easting), anywhere.Easting, 9);
        Assert.Equal(100 + residuals.Average(r => r.Elevation), anywhere.Elevation, 9);
    }

    [Fact]
    public void EngineErrorsComeBackAsManagedExceptions()
    {
        // A default PPMCorrection is out of range for the weather formula. A known-station setup
        // without a known coordinate, and an eccentric setup without an observation to its centre,
        // throw ArgumentException. A neighbourhood adjustment before any stationing throws
        // InvalidOperationException.
        Assert.Throws<ArgumentOutOfRangeException>(() =>
            new BrimetoSurveyWeatherCorrection().CalculateWeatherCorrection(new Weather { Temperature = 20, Pressure = 1013 }, new PPMCorrection()));
        Assert.Throws<ArgumentException>(() => Setup(StationingType.KnownStation, ControlPoints()).CalculateStationing());
        Assert.Throws<ArgumentException>(() => Setup(StationingType.EccentricStation, ControlPoints(), At(5003, 2998, 100)).CalculateStationing());
        Assert.Throws<InvalidOperationException>(() => Setup(StationingType.ResectionHelmert, ControlPoints()).AddNeighborHoodAdjustment(At(0, 0, 0), 2));
    }
}
