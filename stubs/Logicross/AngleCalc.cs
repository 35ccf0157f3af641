// Stand-in for the Logicross angle and rounding utilities. Angles are in radians; a DMS value is
// packed as ddd.mmss (90°30'15" is 90.3015); the hyphen form is "ddd-mm-ss".
using System;

namespace Logicross.Calc
{
    /// <summary>How the vertical angle is shown: from the zenith, or as elevation from the horizon.</summary>
    public enum VerticalOffset
    {
        Zenith,
        Horizontal,
    }

    /// <summary>The smallest angle step shown, in seconds.</summary>
    public enum Second
    {
        One = 1,
        Five = 5,
        Ten = 10,
    }

    public static class AngUtil
    {
        private const double FullCircle = Math.PI * 2;

        public static VerticalOffset VerticalOffset { get; set; } = VerticalOffset.Zenith;

        /// <summary>The angle within [0, 2π).</summary>
        public static double Normalize(double rad)
        {
            double value = rad % FullCircle;
            return value < 0 ? value + FullCircle : value;
        }

        public static double RadToDeg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        public static double DegToRad(double deg)
        {
            return deg * Math.PI / 180.0;
        }

        /// <summary>The whole seconds of arc of the angle.</summary>
        public static long RadToSec(double rad)
        {
            return (long)Math.Round(RadToDeg(rad) * 3600.0);
        }

        public static double DegToDms(double deg)
        {
            SplitSeconds(deg * 3600.0, out int sign, out long d, out long m, out double s);
            return sign * (d + m / 100.0 + s / 10000.0);
        }

        public static double DmsToDeg(double dms)
        {
            int sign = dms < 0 ? -1 : 1;
            double value = Math.Abs(dms);
            double d = Math.Floor(value);
            double mmss = Math.Round((value - d) * 10000.0, 6);
            double m = Math.Floor(mmss / 100.0);
            double s = mmss - m * 100.0;
            return sign * (d + m / 60.0 + s / 3600.0);
        }

        public static double DmsToRad(double dms)
        {
            return DegToRad(DmsToDeg(dms));
        }

        public static double RadToDms(double rad)
        {
            return DegToDms(RadToDeg(rad));
        }

        public static string RadToDmsHyphen(double rad)
        {
            SplitSeconds(RadToDeg(rad) * 3600.0, out int sign, out long d, out long m, out double s);
            return $"{(sign < 0 ? "-" : "")}{d}-{m:00}-{Math.Round(s):00}";
        }

        public static string DmsToDmsHyphen(double dms)
        {
            return RadToDmsHyphen(DmsToRad(dms));
        }

        /// <summary>A zenith angle as the set VerticalOffset shows it.</summary>
        public static double VerticalAngleOffset(double rad)
        {
            return VerticalOffset == VerticalOffset.Horizontal ? Math.PI / 2 - rad : rad;
        }

        /// <summary>Degrees, minutes and seconds of a number of seconds, rounded to whole seconds.</summary>
        private static void SplitSeconds(double seconds, out int sign, out long d, out long m, out double s)
        {
            sign = seconds < 0 ? -1 : 1;
            double total = Math.Round(Math.Abs(seconds), 6);
            long whole = (long)Math.Round(total);
            d = whole / 3600;
            m = whole / 60 % 60;
            s = whole % 60;
        }
    }

    /// <summary>Number of decimals kept.</summary>
    public enum Digit
    {
        Integer = 0,
        Decimal1 = 1,
        F000 = 3,
    }

    public enum Rounding
    {
        /// <summary>Half away from zero.</summary>
        Numeric,
        /// <summary>Away from zero (up for a positive value, down for a negative one).</summary>
        UpDown,
        /// <summary>Toward zero (down for a positive value, up for a negative one).</summary>
        DownUp,
    }

    public static class RndUtil
    {
        public static double Numeric(double value, Digit digit, Rounding rounding)
        {
            double scale = Math.Pow(10, (int)digit);
            // The scaled value is first rounded to 9 places so that 0.15 * 10 counts as 1.5.
            double scaled = Math.Round(value * scale, 9);
            switch (rounding)
            {
                case Rounding.UpDown:
                    scaled = Math.Sign(scaled) * Math.Ceiling(Math.Abs(scaled));
                    break;
                case Rounding.DownUp:
                    scaled = Math.Truncate(scaled);
                    break;
                default:
                    scaled = Math.Round(scaled, MidpointRounding.AwayFromZero);
                    break;
            }
            return scaled / scale;
        }
    }
}
