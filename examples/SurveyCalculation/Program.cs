// Station setup from a small observation file: reads the known station and the observed control
// points, runs the setup of the file's stationing type (or the one given) and prints the station,
// orientation, precisions and residuals, then the weather correction for the file's weather.
// Usage: dotnet run --project examples/SurveyCalculation -- [FILE] [STATIONING-TYPE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.TSC.SurveyCalculation;
using Brimeto.TSC.SurveyCalculation.Core;

// Degree converts degrees to radians; dividing by it converts back, and multiplying by 3600 then
// gives arc seconds, e.g. 1e-5 rad prints as about 2.1".
const double Degree = Math.PI / 180;
// With the invariant culture, Num and every interpolated output below use '.' as the decimal
// point, whatever the machine's culture.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
double Num(string text) => double.Parse(text);

var station = new Station();
var known = new Coordinate();
var weather = new Weather();
var edm = new PPMCorrection();
var names = new List<string>();
var points = new List<TransformationPoint>();
foreach (var line in File.ReadLines(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "station.txt")))
{
    var f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (f.Length == 0 || f[0].StartsWith('#')) continue;
    switch (f[0])
    {
        case "type": station.Type = Enum.Parse<StationingType>(f[1]); break;
        case "known-station": known.Easting = Num(f[1]); known.Northing = Num(f[2]); known.Elevation = Num(f[3]); break;
        case "instrument-height": station.Height = Num(f[1]); break;
        case "weather": weather.Temperature = Num(f[1]); weather.Pressure = Num(f[2]); break;
        case "edm": edm.CarrierWavelength = Num(f[1]); edm.RefractiveIndex = Num(f[2]); break;
        case "point":
            // The name and the point are added together, so index i of names matches point i. The
            // fields are name, E, N, H, a Dimension code, direction in degrees, horizontal
            // distance and height difference.
            names.Add(f[1]);
            points.Add(new TransformationPoint
            {
                Easting = Num(f[2]), Northing = Num(f[3]), Elevation = Num(f[4]), Dimension = (Dimension)int.Parse(f[5]),
                HorizontalDirection = Num(f[6]) * Degree, HorizontalDistance = Num(f[7]), HeightDifference = Num(f[8]),
            });
            break;
    }
}
// A stationing type on the command line overrides the file's.
if (args.Length > 1) station.Type = Enum.Parse<StationingType>(args[1]);
station.PPMCorrection = edm;

var setup = new BrimetoSurveyStationSetup(station, fixScale: false, doPlane: true, doHeight: true);
setup.SetKnownStation(known);
setup.SetTransformationPoints(points);
var result = setup.CalculateStationing();
var s = result.Stationing;
var p = result.StationingPrecision;
Console.WriteLine($"{station.Type}: plane {(result.PlaneCalculationOk ? "ok" : "failed")}, height {(result.HeightCalculationOk ? "ok" : "failed")}");
Console.WriteLine($"  station     E {s.Easting,10:F4}  N {s.Northing,10:F4}  H {s.Elevation,8:F4} m");
Console.WriteLine($"  precision   E {p.Easting,10:F4}  N {p.Northing,10:F4}  H {p.Elevation,8:F4} m");
// The orientation is shown in degrees. The scale precision is shown in ppm by multiplying by 1e6,
// e.g. 0.000005 prints as 5.0 ppm.
Console.WriteLine($"  orientation {s.Orientation / Degree:F5} deg +- {p.Orientation / Degree * 3600:F1}\"  scale {s.ScaleFactor:F6} +- {p.ScaleFactor * 1e6:F1} ppm");
Console.WriteLine($"  S0 {p.StandardDeviation:F3}  HDOP {result.HDOP:F4}");
Console.WriteLine("  residuals   dHz[\"]  dHD[mm]  ddH[mm]   dE[mm]   dN[mm]   dH[mm]");
var reduced = setup.GetTransformationPointResiduals().ToList();
var coordinates = setup.GetCoordinateResiduals().ToList();
// The residual lists are read by the same index as names, so the loop pairs each residual with the
// point line at that position. Distances are shown in mm by multiplying by 1000.
for (int i = 0; i < names.Count; i++)
{
    Console.WriteLine(
        $"  {names[i],-9} {reduced[i].HorizontalDirectionResidual / Degree * 3600,7:F1} {reduced[i].HorizontalDistanceResidual * 1000,8:F1} {reduced[i].HeightDifferenceResidual * 1000,8:F1} " +
        $"{coordinates[i].Easting * 1000,8:F1} {coordinates[i].Northing * 1000,8:F1} {coordinates[i].Elevation * 1000,8:F1}");
}
// The same edm object read from the file also serves the weather correction.
var ppm = new BrimetoSurveyWeatherCorrection().CalculateWeatherCorrection(weather, edm);
Console.WriteLine($"weather correction at {weather.Temperature} C, {weather.Pressure} hPa ({edm.CarrierWavelength} nm): {ppm:F1} ppm");
