// Builds the spatial model of a telescope camera from the numbers in a camera file, converts an
// instrument-frame point to a pixel and the pixel back to a point at the same distance.
// Usage: dotnet run --project examples/SpatialImage -- CAMERA.txt X Y Z
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.SpatialImageProvider;

if (args.Length != 4)
{
    Console.WriteLine("usage: SpatialImage.Example CAMERA.txt X Y Z");
    return 2;
}
// Each kept line is a key followed by space-separated words, e.g. "camera 1 2 3" gives key camera
// with words 1, 2, 3. Only spaces separate words, and a key given twice makes ToDictionary throw.
var lines = File.ReadAllLines(args[0])
    .Select(line => line.Trim())
    .Where(line => line.Length > 0 && !line.StartsWith("#"))
    .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    .ToDictionary(words => words[0], words => words.Skip(1).ToArray());
// skip drops leading words that are not numbers, such as the lens type name that opens the
// distortion line.
double[] Numbers(string key, int skip = 0) => lines[key].Skip(skip).Select(word => double.Parse(word, CultureInfo.InvariantCulture)).ToArray();

var i = Numbers("intrinsic");
// The first two values are truncated to int by the cast, e.g. 640.9 becomes 640.
var intrinsic = new IntrinsicProperty((int)i[0], (int)i[1], i[2], i[3], i[4]);
var lens = Enum.Parse<LensType>(lines["distortion"][0]);
var d = Numbers("distortion", 1);
var distortion = new IntrinsicDistortionProperty(lens, d[0], d[1], d[2], d[3], d[4], d[5], d[6]);
var m = Numbers("image");
var cropping = new ImageProperty((int)m[0], (int)m[1], (int)m[2], (int)m[3], (int)m[4], (int)m[5]);
var c = Numbers("camera");
var camera = new ExtrinsicCameraRelativeToTelescopeProperty(c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7]);
var p = Numbers("pointing");
// The first two pointing numbers are turned into three rotation values. The third is passed on,
// with a zero translation, as the telescope property's last argument.
SpatialImageFactory.CreateTelescopeToInstrumentRotationProperty(p[0], p[1], out double rx, out double ry, out double rz);
var telescope = new ExtrinsicTelescopeRelativeToInstrumentProperty(0, 0, 0, rx, ry, rz, p[2]);
var e = Numbers("edm");
var edm = new ExtrinsicEdmRelativeToTelescopeProperty(e[0], e[1], e[2], e[3], e[4], e[5]);
var pixelSize = new CameraProperty(Numbers("pixelsize")[0]);

var image = SpatialImageFactory.CreateSpatialImage(intrinsic, distortion, cropping, camera, telescope, edm, pixelSize);

var point = args.Skip(1).Select(word => double.Parse(word, CultureInfo.InvariantCulture)).ToArray();
// The range is the point's distance from the origin, e.g. (3, 4, 0) gives 5, so PixelToPoint below
// returns a point at the same range.
double distance = Math.Sqrt(point.Sum(value => value * value));
image.PointToPixel(point[0], point[1], point[2], out double column, out double row);
Console.WriteLine(FormattableString.Invariant($"point ({point[0]:F4}, {point[1]:F4}, {point[2]:F4}) m"));
// The printout scales column and row by ImageWidth and ImageHeight, and Invariant formatting keeps
// '.' as the decimal separator.
Console.WriteLine(FormattableString.Invariant($"  -> pixel column {column:F6}, row {row:F6} (image pixel {column * cropping.ImageWidth:F2}, {row * cropping.ImageHeight:F2})"));
image.PixelToPoint(column, row, distance, out double x, out double y, out double z);
image.PixelToAngles(column, row, distance, out double ha, out double va);
Console.WriteLine(FormattableString.Invariant($"  -> back at {distance:F4} m: ({x:F4}, {y:F4}, {z:F4}) m, ha {ha:F6} va {va:F6} rad"));
image.GetTelescopeBeam(out double beamColumn, out double beamRow, distance);
Console.WriteLine(FormattableString.Invariant($"telescope beam at column {beamColumn:F6}, row {beamRow:F6}; field of view {image.HorizontalFieldOfViewInRadian():F6} x {image.VerticalFieldOfViewInRadian():F6} rad"));
return 0;
