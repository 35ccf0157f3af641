// Stand-in for the Logicross total-station calculations. Points are Xyz with X northing, Y easting
// and Z height; horizontal angles run clockwise from north (+X); vertical angles are zenith angles.
using System;
using Logicross.Calc;

namespace Logicross.TotalStation.Calc
{
    public static class BasicCalc
    {
        /// <summary>The direction (azimuth) from one point to another, in [0, 2π).</summary>
        public static double DirectionAngle(Xyz from, Xyz to)
        {
            return AngUtil.Normalize(Math.Atan2(to.Y - from.Y, to.X - from.X));
        }

        public static double HorizontalDistance(Xyz from, Xyz to)
        {
            return Math.Sqrt((to.X - from.X) * (to.X - from.X) + (to.Y - from.Y) * (to.Y - from.Y));
        }

        /// <summary>The horizontal part of a slope distance at a zenith angle.</summary>
        public static double HorizontalDistance(double sd, double va)
        {
            return sd * Math.Sin(va);
        }

        /// <summary>The height difference of a slope distance at a zenith angle.</summary>
        public static double VerticalDistance(double sd, double va)
        {
            return sd * Math.Cos(va);
        }

        /// <summary>The point seen from <paramref name="from"/> at the angles and slope distance.</summary>
        public static Xyz CalcCoordinate(Xyz from, Avd avd)
        {
            double hd = HorizontalDistance(avd.Sd, avd.Va);
            return new Xyz(from.X + hd * Math.Cos(avd.Ha), from.Y + hd * Math.Sin(avd.Ha), from.Z + VerticalDistance(avd.Sd, avd.Va));
        }
    }

    /// <summary>
    /// Distance corrections, each applied only while enabled: the atmospheric correction in ppm
    /// (ppm = RefractiveIndex - CarrierWaveLength * P / T + 11.27 * e / T, P pressure in hPa, T in
    /// kelvin, e the water vapour pressure from Humidity in %), earth curvature and refraction
    /// (coefficient CurvatureRefraction), reduction to sea level from the mean height Projection,
    /// and the scale factor Scale.
    /// </summary>
    public static class CorrectionCalc
    {
        public const double EarthRadius = 6370000.0;

        public static double RefractiveIndex { get; set; }
        public static double CarrierWaveLength { get; set; }
        public static double Temperature { get; set; } = 15.0;
        public static double Pressure { get; set; } = 1013.25;
        public static double Humidity { get; set; }
        public static double Scale { get; set; } = 1.0;
        public static double Projection { get; set; }
        public static double CurvatureRefraction { get; set; } = 0.14;
        public static bool EnableWeather { get; set; }
        public static bool EnableScale { get; set; }
        public static bool EnableProjection { get; set; }
        public static bool EnableCurvatureRefraction { get; set; }

        public static double CalcPPM()
        {
            double kelvin = 273.15 + Temperature;
            // Saturation vapour pressure in hPa (Magnus formula).
            double vapour = Humidity / 100.0 * 6.1078 * Math.Pow(10, 7.5 * Temperature / (237.3 + Temperature));
            return RefractiveIndex - CarrierWaveLength * Pressure / kelvin + 11.27 * vapour / kelvin;
        }

        public static double WeatherToSD(double sd)
        {
            return EnableWeather ? sd * (1 + CalcPPM() * 1e-6) : sd;
        }

        /// <summary>The horizontal distance corrected for curvature and refraction.</summary>
        public static double CurvatureRefractionToHD(double hd, double sd, double va)
        {
            if (!EnableCurvatureRefraction)
            {
                return hd;
            }
            return hd - (2 - CurvatureRefraction) / (2 * EarthRadius) * sd * sd * Math.Sin(va) * Math.Cos(va);
        }

        /// <summary>The height difference corrected for curvature and refraction.</summary>
        public static double CurvatureRefractionToVD(double vd, double sd, double va)
        {
            if (!EnableCurvatureRefraction)
            {
                return vd;
            }
            double hd = sd * Math.Sin(va);
            return vd + (1 - CurvatureRefraction) / (2 * EarthRadius) * hd * hd;
        }

        public static double ProjectionToHD(double hd)
        {
            return EnableProjection ? hd * EarthRadius / (EarthRadius + Projection) : hd;
        }

        public static double ScaleToHD(double hd)
        {
            return EnableScale ? hd * Scale : hd;
        }
    }
}
