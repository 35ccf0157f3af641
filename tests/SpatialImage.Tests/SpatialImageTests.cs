/*
 * Checks how the spatial image model that SpatialImageFactory builds projects between 3D points,
 * normalized pixels, rays and angles. Each test puts intrinsic, distortion, crop, camera,
 * telescope and EDM properties into one ISpatialImage and compares the result with pixels worked
 * out by hand. The hand values use the 4000 px principal distance and are divided by the sensor
 * width and height, because the image reports pixel positions as fractions of the image. Most
 * tests share the read-only Sensor and OnAxis properties and the Pointing and ToPixel helpers.
 */
using System;
using System.Linq;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Brimeto.Sil.SpatialImageProvider;
using Xunit;

public class SpatialImageTests
{
    // A 2000 x 1500 sensor, principal point (column 1010, row 740), principal distance 4000 px.
    static readonly IntrinsicProperty Sensor = new IntrinsicProperty(2000, 1500, 1010, 740, 4000);
    /// <summary>
    /// All eight values are zero, so the camera sits on the telescope axis with no rotation. The
    /// last two values are the tracker offsets that
    /// TelescopeBeamShowsParallaxEdmTiltAndTrackerOffsets sets.
    /// </summary>
    static readonly ExtrinsicCameraRelativeToTelescopeProperty OnAxis = new ExtrinsicCameraRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0, 0, 0);

    /// <summary>
    /// The factory turns the two angles into three rotation angles. Every pose also gets the same
    /// translation (0.1, -0.2, 1.5), so a test that compares angles needs a distant point for that
    /// offset to stop mattering.
    /// </summary>
    static ExtrinsicTelescopeRelativeToInstrumentProperty Pointing(double ha, double va, double trunnion = 0)
    {
        SpatialImageFactory.CreateTelescopeToInstrumentRotationProperty(ha, va, out double rx, out double ry, out double rz);
        return new ExtrinsicTelescopeRelativeToInstrumentProperty(0.1, -0.2, 1.5, rx, ry, rz, trunnion);
    }

    /// <summary>
    /// Packs the out parameters of PointToPixel into a tuple so that Assert.Equal can compare a
    /// whole pixel at once. A point off the sensor comes back with a NaN column.
    /// </summary>
    static (double Col, double Row) ToPixel(ISpatialImage image, double x, double y, double z)
    {
        image.PointToPixel(x, y, z, out double col, out double row);
        return (col, row);
    }

    [Fact]
    public void EveryOverloadBuildsTheModel()
    {
        // Every coefficient is non-zero, so the overloads give matching pixels only if each one
        // passes the distortion through.
        var distortion = new IntrinsicDistortionProperty(LensType.Conventional, 1, -0.1, 0.02, 0, 0, 1e-4, -2e-4);
        // This crop covers the whole 2000 x 1500 sensor at half resolution. The last two overloads
        // leave it out and still match, so the halved resolution does not move normalized
        // coordinates.
        var fullSensorHalved = new ImageProperty(0, 0, 2000, 1500, 1000, 750);
        var telescope = Pointing(0.3, 1.5);
        var edm = new ExtrinsicEdmRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0);
        var camera = new CameraProperty(2e-6);

        // All four overloads get the same properties. The last one passes the optional properties
        // in another order, and the last two also drop the crop and the all-zero EDM property.
        var images = new[]
        {
            SpatialImageFactory.CreateSpatialImage(Sensor, distortion, fullSensorHalved, OnAxis, telescope, edm, camera),
            SpatialImageFactory.CreateSpatialImage(Sensor, distortion, fullSensorHalved, OnAxis, telescope, camera),
            SpatialImageFactory.CreateSpatialImage(Sensor, distortion, OnAxis, telescope, camera),
            SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis, camera, telescope, distortion),
        };
        var expected = ToPixel(images[0], 10, 30, -1);
        // The range check stops the overloads from agreeing on a NaN (NaN equals NaN in
        // Assert.Equal) and shows that the point lands right of the image centre.
        Assert.InRange(expected.Col, 0.5, 1);
        Assert.All(images, image => Assert.Equal(expected, ToPixel(image, 10, 30, -1)));
        // The two-argument overload and an explicit empty optional array must build the same
        // model.
        Assert.Equal(ToPixel(SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis), 1, 50, 2),
            ToPixel(SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis, new IOptionalSpatialImagingProperty[0]), 1, 50, 2));
    }

    [Fact]
    public void RejectsMissingDuplicateOrUnknownProperties()
    {
        // The intrinsic and camera-to-telescope properties are required. A repeated optional
        // property type and an undefined LensType value are rejected with different exception
        // types.
        Assert.Throws<ArgumentNullException>(() => SpatialImageFactory.CreateSpatialImage(null, OnAxis));
        Assert.Throws<ArgumentNullException>(() => SpatialImageFactory.CreateSpatialImage(Sensor, null));
        Assert.Throws<InvalidOperationException>(() => SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis, new CameraProperty(1), new CameraProperty(2)));
        Assert.Throws<ArgumentOutOfRangeException>(() => SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis,
            new IntrinsicDistortionProperty((LensType)7, 1, 0, 0, 0, 0, 0, 0)));
    }

    // Level telescope looking along +Y: a point 10 m right and 100 m ahead lies at tan 0.1
    // (400 px) right of the principal column, 0.5 m lower 20 px down; the r³ term and the
    // column decentring add to the column.
    [Theory]
    [InlineData(0.0, 0.0, -0.5, 1410.0, 760.0)]
    [InlineData(0.1, 0.0, 0.0, 1410.4, 740.0)]
    [InlineData(0.0, 0.01, 0.0, 1411.2, 740.0)]
    public void PointToPixelFollowsTheLensModel(double symmetric2, double asymmetricCol, double z, double expectedColumn, double expectedRow)
    {
        var image = SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis, new IntrinsicDistortionProperty(LensType.Conventional, 1, symmetric2, 0, 0, 0, 0, asymmetricCol));

        var (col, row) = ToPixel(image, 10, 100, z);

        // The r³ case adds 0.1 · 0.1³ · 4000 = 0.4 px. The decentring case adds 0.01 · (0.1² + 2 ·
        // 0.1²) · 4000 = 1.2 px. Each pixel value is divided by 2000 or 1500 to give the
        // normalized value.
        Assert.Equal(expectedColumn / 2000, col, 9);
        Assert.Equal(expectedRow / 1500, row, 9);
    }

    [Fact]
    public void OnlyTheExtrapolatedConversionReachesOffTheSensor()
    {
        var image = SpatialImageFactory.CreateSpatialImage(Sensor, OnAxis);

        // A point 100 ahead and 100 right lies at tan 1, which is 4000 px right of column 1010 and
        // past the 2000 px width. A point 100 behind lies behind the camera. PointToPixel returns
        // NaN for both.
        Assert.True(double.IsNaN(ToPixel(image, 100, 100, 0).Col));
        Assert.True(double.IsNaN(ToPixel(image, 1, -100, 0).Col));
        // The extrapolated call keeps the off-sensor projection: 1010 + 4000 = 5010 px, a
        // normalized column of 2.505, with the row staying on the principal row 740.
        image.PointToPixelExtrapolated(100, 100, 0, out double col, out double row);
        Assert.Equal(5010.0 / 2000, col, 9);
        Assert.Equal(740.0 / 1500, row, 9);
    }

    [Theory]
    [InlineData(LensType.Conventional)]
    [InlineData(LensType.FisheyeType1)]
    public void PixelToPointAndDirectionRoundTrip(LensType lens)
    {
        // Every distortion coefficient, a crop, a shifted and rotated camera and a trunnion value
        // are set, so the round trip runs through each inverse step for both lens types.
        var image = SpatialImageFactory.CreateSpatialImage(Sensor,
            new IntrinsicDistortionProperty(lens, 1.2, -0.15, 0.03, -0.004, 0.0002, 3e-4, -1e-4),
            new ImageProperty(200, 100, 1600, 1200, 640, 480),
            new ExtrinsicCameraRelativeToTelescopeProperty(0.05, 0.02, -0.04, 0.002, -0.001, 0.003, 0.02, -0.01),
            Pointing(4.0, 1.2, 0.01), new CameraProperty(2e-6));

        foreach (var (col, row) in new[] { (0.5, 0.5), (0.05, 0.1), (0.93, 0.81) })
        {
            // The point returned lies 25 from the coordinate origin, and projecting it back must
            // give the starting pixel to 9 decimals.
            image.PixelToPoint(col, row, 25, out double x, out double y, out double z);
            Assert.Equal(25, Math.Sqrt(x * x + y * y + z * z), 9);
            var back = ToPixel(image, x, y, z);
            Assert.Equal(col, back.Col, 9);
            Assert.Equal(row, back.Row, 9);

            // PixelToDirection gives a ray origin and a unit direction. t is found from the x
            // component, and then the y and z of the PixelToPoint result must lie on the same ray.
            image.PixelToDirection(col, row, out double lx, out double ly, out double lz, out double dx, out double dy, out double dz);
            double t = (x - lx) / dx;
            Assert.Equal(1, dx * dx + dy * dy + dz * dz, 12);
            Assert.Equal(y, ly + t * dy, 9);
            Assert.Equal(z, lz + t * dz, 9);
        }
    }

    // Face 2 is the same direction read with ha + pi and 2pi - va; the telescope beam of an on-axis
    // camera lies on the principal point and PixelToAngles there gives the telescope's angles back.
    [Theory]
    [InlineData(1.2, 1.4)]
    [InlineData(1.2 + Math.PI, 2 * Math.PI - 1.4)]
    public void PixelToAnglesGivesTheTelescopeAnglesInBothFaces(double ha, double va)
    {
        // This overload accepts null distortion and camera properties.
        var image = SpatialImageFactory.CreateSpatialImage(Sensor, null, OnAxis, Pointing(ha, va), null);

        image.PrincipalPointPixel(out double col, out double row);
        image.GetTelescopeBeam(out double beamCol, out double beamRow);
        // At a distance of 1e7 the (0.1, -0.2, 1.5) offset of the telescope pose has no effect at
        // 6 decimals, so the angles read back equal the pointing angles.
        image.PixelToAngles(col, row, 1e7, out double haBack, out double vaBack);

        Assert.Equal(col, beamCol, 6);
        Assert.Equal(row, beamRow, 6);
        Assert.Equal(ha, haBack, 6);
        Assert.Equal(va, vaBack, 6);
    }

    [Fact]
    public void TelescopeBeamShowsParallaxEdmTiltAndTrackerOffsets()
    {
        var besideTelescope = new ExtrinsicCameraRelativeToTelescopeProperty(0.1, 0, 0, 0, 0, 0, 0, 0);
        var image = SpatialImageFactory.CreateSpatialImage(Sensor, besideTelescope);
        // At distance 10 the 0.1 camera offset moves the beam by 0.1 / 10 · 4000 = 40 px, from
        // column 1010 to 970. With no distance given the beam is at 1010 to 5 decimals, so at the
        // default distance the parallax disappears.
        image.GetTelescopeBeam(out double col, out _, 10);
        image.GetTelescopeBeam(out double farCol, out _);
        Assert.Equal(970.0 / 2000, col, 9);
        Assert.Equal(1010.0 / 2000, farCol, 5);

        var tiltedEdm = SpatialImageFactory.CreateSpatialImage(Sensor, null, null, OnAxis, null,
            new ExtrinsicEdmRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0.01), null);
        // An EDM rotation of 0.01 moves the beam 4000 · tan 0.01 ≈ 40 px to the left.
        tiltedEdm.GetTelescopeBeam(out col, out _);
        Assert.Equal((1010 - 4000 * Math.Tan(0.01)) / 2000, col, 9);

        var tracked = SpatialImageFactory.CreateSpatialImage(Sensor, new ExtrinsicCameraRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0, 0.1, -0.05));
        // Tracker offsets of 0.1 and -0.05 put the beam at 0.5 + 0.1 and 0.5 - 0.05. These are
        // measured from the image centre, not from the principal point at (0.505, 0.4933).
        tracked.GetTelescopeBeam(out col, out double row);
        Assert.Equal(0.6, col, 9);
        Assert.Equal(0.45, row, 9);
    }

    [Fact]
    public void TrackerOffsetsHoldForATiltedEdm()
    {
        var tracked = SpatialImageFactory.CreateSpatialImage(Sensor, null, null, new ExtrinsicCameraRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0, 0.1, -0.05), null,
            new ExtrinsicEdmRelativeToTelescopeProperty(0, 0, 0, 0, 0, 0.01), null);
        // The expected beam is the same as with no EDM tilt, so the tracker offsets replace the
        // position given by the tilted EDM rather than adding to it.
        tracked.GetTelescopeBeam(out double col, out double row);
        Assert.Equal(0.6, col, 9);
        Assert.Equal(0.45, row, 9);
    }

    [Fact]
    public void FieldOfViewAndPrincipalPointOfTheCroppedImage()
    {
        // The 1600 x 1200 crop starts at column 200, row 100 and is read at 800 x 600. Its centre
        // (1000, 700) is this sensor's principal point, which gives (0.5, 0.5).
        var cropped = new ImageProperty(200, 100, 1600, 1200, 800, 600);
        var sensor = new IntrinsicProperty(2000, 1500, 1000, 700, 4000);
        var image = SpatialImageFactory.CreateSpatialImage(sensor, OnAxis, cropped);
        var fisheye = SpatialImageFactory.CreateSpatialImage(sensor, OnAxis, cropped, new IntrinsicDistortionProperty(LensType.FisheyeType1, 1, 0, 0, 0, 0, 0, 0));

        image.PrincipalPointPixel(out double col, out double row);
        Assert.Equal((0.5, 0.5), (col, row));
        // The field of view uses half the crop width in sensor pixels, 800, against the 4000 px
        // principal distance. The fisheye expects 2 · 800 / 4000 = 0.4, with the angle
        // proportional to the radius.
        Assert.Equal(2 * Math.Atan(800.0 / 4000), image.HorizontalFieldOfViewInRadian(), 12);
        Assert.Equal(2 * Math.Atan(600.0 / 4000), image.VerticalFieldOfViewInRadian(), 12);
        Assert.Equal(0.4, fisheye.HorizontalFieldOfViewInRadian(), 12);
    }
}
