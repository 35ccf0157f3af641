using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// The unit of angle...等
    /// </summary>
    public enum AngleUnit
    {
        /// <summary>
        /// The DMS.
        /// </summary>
        DMS,
        /// <summary>
        /// The degree.
        /// </summary>
        Degree,
        /// <summary>
        /// The gon.
        /// </summary>
        Gon,
        /// <summary>
        /// The mil.
        /// </summary>
        Mil,
        /// <summary>
        /// MIL has the same underlying value as Mil, so either name matches the same switch cases
        /// in Angle.
        /// </summary>
        MIL = Mil,
        /// <summary>
        /// The radian.
        /// </summary>
        Radian
    }

    /// <summary>
    /// The unit of angle...等
    /// </summary>
    public struct Angle : IConvertible, IFormattable
    {
        /// <summary>
        /// The data empty.
        /// </summary>
        public static readonly Angle DataEmpty = 1e-37;
        /// <summary>
        /// Radians; it is the only state, so a default Angle holds 0 radians, which counts as
        /// having a value because it differs from the 1e-37 sentinel.
        /// </summary>
        private double AngleValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObveDex.Mobile.Common.Angle"/> struct.
        /// </summary>
        /// <param name="angle">Angle.</param>
        public Angle(double angle)
        {
            // No check is made here, so passing exactly 1e-37 produces an angle whose HasValue is
            // false.
            AngleValue = angle;
        }

        /// <summary>
        /// Equals the specified obj.
        /// </summary>
        /// <param name="obj">Object.</param>
        public override bool Equals(object obj)
        {
            // Only a boxed Angle can be equal; a boxed double holding the same number returns
            // false because the type test fails first.
            if (obj is Angle)
            {
                Angle a = (Angle)obj;
                // Exact double comparison, so two angles that differ only by rounding error are
                // unequal; the == and != operators inherit this.
                return AngleValue == a.AngleValue;
            }
            return false;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the same double that Equals compares, so equal angles get equal hash codes.
            return AngleValue.GetHashCode();
        }

        /// <summary>
        /// Gets the type code.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            // Reports Double so Convert and other IConvertible callers treat the angle as a plain
            // double in radians.
            return TypeCode.Double;
        }

        /// <summary>
        /// Ins to boolean.
        /// </summary>
        /// <param name="provider">Provider.</param>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // Any non-zero radian value is true; DataEmpty is non-zero, so an empty angle also
            // converts to true.
            return AngleValue != 0;
        }

        /// <summary>
        /// Ins to byte.
        /// </summary>
        /// <param name="provider">Provider.</param>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            // The integer conversions go through Convert on the radian value, which rounds to the
            // nearest integer (halves to even) and throws OverflowException when the result does
            // not fit the target type.
            return Convert.ToByte(AngleValue);
        }

        /// <summary>
        /// Ins to char.
        /// </summary>
        /// <param name="provider">Provider.</param>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(AngleValue);
        }

        /// <summary>
        /// Ins to Date time.
        /// </summary>
        /// <param name="provider">Provider.</param>
        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(AngleValue);
        }

        /// <summary>
        /// Ins to decimal.
        /// </summary>
        /// <param name="provider">Provider.</param>
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(AngleValue);
        }

        /// <summary>
        /// Ins to double.
        /// </summary>
        /// <param name="provider">Provider.</param>
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            // Returns the raw radians, including 1e-37 for an empty angle.
            return AngleValue;
        }

        /// <summary>
        /// Ins to int16.
        /// </summary>
        /// <param name="provider">Provider.</param>
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(AngleValue);
        }

        /// <summary>
        /// Ins to int32.
        /// </summary>
        /// <param name="provider">Provider.</param>
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(AngleValue);
        }
		//-------------------------------------
        /// <summary>
        /// Ins to int64.
        /// </summary>
        /// <param name="provider">Provider.</param>
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(AngleValue);
        }

        /// <summary>
        /// Ins to S byte.
        /// </summary>
        /// <param name="provider">Provider.</param>
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(AngleValue);
        }

        /// <summary>
        /// Ins to single.
        /// </summary>
        /// <param name="provider">Provider.</param>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(AngleValue);
        }

        /// <summary>
        /// Ins to string.
        /// </summary>
        /// <param name="provider">Provider.</param>
        string IConvertible.ToString(IFormatProvider provider)
        {
            return AngleValue.ToString();
        }

        /// <summary>
        /// Ins to type.
        /// </summary>
        /// <param name="conversionType">Conversion type.</param>
        /// <param name="provider">Provider.</param>
        object IConvertible.ToType(Type conversionType,
                       IFormatProvider provider)
        {
            // Converts the underlying double, so the allowed target types and the exceptions are
            // those Convert.ChangeType gives for a double.
            return Convert.ChangeType(AngleValue, conversionType, provider);
        }

        /// <summary>
        /// Ins to UI nt16.
        /// </summary>
        /// <param name="provider">Provider.</param>
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(AngleValue);
        }

        /// <summary>
        /// Ins to UI nt32.
        /// </summary>
        /// <param name="provider">Provider.</param>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(AngleValue);
        }

        /// <summary>
        /// Ins to UI nt64.
        /// </summary>
        /// <param name="provider">Provider.</param>
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(AngleValue);
        }

		//-------------------------------------
        /// <summary>
        /// Operator ==.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static bool operator ==(Angle lhs, Angle rhs)
        {
            // Delegates to Equals, so == is exact double equality; HasValue relies on this to
            // detect DataEmpty.
            return lhs.Equals(rhs);
        }

		//-------------------------------------
        /// <summary>
        /// Operator !=.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static bool operator !=(Angle lhs, Angle rhs)
        {
            return !lhs.Equals(rhs);
        }

		//-------------------------------------
        /// <summary>
        /// Operator +.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        public static Angle operator +(Angle lhs)
        {
            return lhs;
        }

		//-------------------------------------
        /// <summary>
        /// Operator -.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        public static Angle operator -(Angle lhs)
        {
            // Negates the radians unless the operand is empty, so the sentinel is kept instead of
            // becoming -1e-37, which would read as a real value.
            return new Angle(lhs.HasValue ? (Angle)(-lhs.AngleValue) : DataEmpty);
        }

		//-------------------------------------
        /// <summary>
        /// Operator ++.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        public static Angle operator ++(Angle lhs)
        {
			// ++ and -- step by one radian, not one degree; an empty angle stays empty.
			if (!lhs.HasValue)	return DataEmpty;
			return lhs.AngleValue + 1;
        }

		//-------------------------------------
        /// <summary>
        /// Operator --.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        public static Angle operator --(Angle lhs)
        {
			if (!lhs.HasValue)	return DataEmpty;
			return lhs.AngleValue - 1;
        }

		//-------------------------------------
        /// <summary>
        /// Operator +.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static Angle operator +(Angle lhs, Angle rhs)
        {
			// The binary operators return DataEmpty when either side is empty; otherwise they are
			// plain double arithmetic on the radian values.
			if (!lhs.HasValue || !rhs.HasValue)	return DataEmpty;
			return lhs.AngleValue + rhs.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator -.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static Angle operator -(Angle lhs, Angle rhs)
        {
			if (!lhs.HasValue || !rhs.HasValue)	return DataEmpty;
			return lhs.AngleValue - rhs.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator *.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static Angle operator *(Angle lhs, Angle rhs)
        {
			if (!lhs.HasValue || !rhs.HasValue)	return DataEmpty;
			return lhs.AngleValue * rhs.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator /.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static Angle operator /(Angle lhs, Angle rhs)
        {
			if (!lhs.HasValue || !rhs.HasValue)	return DataEmpty;
			// Dividing by a zero angle follows IEEE rules and gives infinity or NaN rather than
			// throwing.
			return lhs.AngleValue / rhs.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator %.
        /// </summary>
        /// <param name="lhs">Lhs.</param>
        /// <param name="rhs">Rhs.</param>
        public static Angle operator %(Angle lhs, Angle rhs)
        {
			if (!lhs.HasValue || !rhs.HasValue)	return DataEmpty;
			// The remainder takes the sign of the left operand (-1 % 2π is -1); Normalization
			// corrects this afterwards.
			return lhs.AngleValue % rhs.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator doublele.
        /// </summary>
        /// <param name="angle">Angle.</param>
        public static implicit operator double(Angle angle)
        {
            // Gives the raw radians with no empty check, so in plain double maths and comparisons
            // an empty angle reads as 1e-37.
            return angle.AngleValue;
        }

		//-------------------------------------
        /// <summary>
        /// Operator Angle.
        /// </summary>
        /// <param name="value">Value.</param>
        public static implicit operator Angle(double value)
        {
            // Every double becomes an Angle unchanged; this is how the operators turn their double
            // results back into angles.
            return new Angle(value);
        }

		//-------------------------------------
        /// <summary>
        /// Determines whether this instance has value.
        /// </summary>
        /// <returns><c>true</c> if this instance has value; otherwise, <c>false</c>.</returns>
        public bool HasValue
        {
            // An angle is empty only when its value is exactly 1e-37; any other double, including
            // 0 and NaN, counts as a value.
            get { return ((Angle)AngleValue != DataEmpty); }
        }

		//-------------------------------------
        /// <summary>
        /// The angle itself, read after a check of HasValue.
        /// </summary>
        public Angle Value
        {
            // Returns the same struct and does not throw on an empty angle, so callers must test
            // HasValue themselves.
            get { return this; }
        }

		//-------------------------------------
        /// <summary>
        /// To the dms.
        /// </summary>
        public double ToDms()
        {
            // The instance conversions pass the stored radians to the static converters, which
            // return DataEmpty unchanged.
            return RadianToDms(AngleValue);
        }

		//-------------------------------------
        /// <summary>
        /// To the degree.
        /// </summary>
        public double ToDegree()
        {
            return RadianToDegree(AngleValue);
        }

		//-------------------------------------
        /// <summary>
        /// To the gon.
        /// </summary>
        public double ToGon()
        {
            return RadianToGon(AngleValue);
        }

		//-------------------------------------
        /// <summary>
        /// To the mil.
        /// </summary>
        public double ToMil()
        {
            return RadianToMil(AngleValue);
        }

		//-------------------------------------
        /// <summary>
        /// Convert the radian to dms.
        /// </summary>
        /// <returns>The dms to radian.</returns>
        /// <param name="rad">Radian.</param>
        public static double RadianToDms(double rad)
        {
            //Considering the empty data.
            if (((Angle)rad) == DataEmpty)
            {
                // Each static converter returns the sentinel as it is, so an empty input stays
                // empty in every unit instead of being scaled into an ordinary number.
                return DataEmpty;
            }

            // Gives total arc-seconds, not a packed D.MMSS value: π/2 gives 90 × 3600 = 324000.
            return rad * 180.0 * 60.0 * 60.0 / Math.PI;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the radian to degree.
        /// </summary>
        /// <returns>The degree to radian.</returns>
        /// <param name="rad">Radian.</param>
        public static double RadianToDegree(double rad)
        {
            //Considering the empty data.
            if (((Angle)rad) == DataEmpty)
            {
                return DataEmpty;
            }

            // π gives 180.
            return rad * 180.0 / Math.PI;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the radian to gon.
        /// </summary>
        /// <returns>The gon to radian.</returns>
        /// <param name="rad">Radian.</param>
        public static double RadianToGon(double rad)
        {
            //Considering the empty data.
            if (((Angle)rad) == DataEmpty)
            {
                return DataEmpty;
            }

            // π radians are 200 gon, so a right angle (π/2) gives 100.
            return rad * 200 / Math.PI;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the radian to mil.
        /// </summary>
        /// <returns>The mil to radian.</returns>
        /// <param name="rad">Radian.</param>
        public static double RadianToMil(double rad)
        {
            //Considering the empty data.
            if (((Angle)rad) == DataEmpty)
            {
                return DataEmpty;
            }

            // π radians are 3200 mil (6400 per full turn), so π/2 gives 1600.
            return rad * 3200 / Math.PI;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the dms to radian.
        /// </summary>
        /// <returns>The radian to dms.</returns>
        /// <param name="dms">Dms.</param>
        public static double DmsToRadian(double dms)
        {
            //Considering the empty data.
            if (((Angle)dms) == DataEmpty)
            {
                return DataEmpty;
            }

            // Inverse of RadianToDms: 324000 arc-seconds gives π/2.
            return dms * Math.PI / (180.0 * 3600.0);
        }

		//-------------------------------------
        /// <summary>
        /// Convert the degree to radian.
        /// </summary>
        /// <returns>The radian to degree.</returns>
        /// <param name="degree">Degree.</param>
        public static double DegreeToRadian(double degree)
        {
            //Considering the empty data.
            if (((Angle)degree) == DataEmpty)
            {
                return DataEmpty;
            }

            // Inverse of RadianToDegree: 180 gives π.
            return degree * Math.PI / 180.0;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the gon to radian.
        /// </summary>
        /// <returns>The radian to gon.</returns>
        /// <param name="gon">Gon.</param>
        public static double GonToRadian(double gon)
        {
            //Considering the empty data.
            if (((Angle)gon) == DataEmpty)
            {
                return DataEmpty;
            }

            // Inverse of RadianToGon: 200 gon gives π.
            return gon * Math.PI / 200.0;
        }

		//-------------------------------------
        /// <summary>
        /// Convert the mil to radian.
        /// </summary>
        /// <returns>The radian to mil.</returns>
        /// <param name="mil">Mil.</param>
        public static double MilToRadian(double mil)
        {
            //Considering the empty data.
            if (((Angle)mil) == DataEmpty)
            {
                return DataEmpty;
            }

            // Inverse of RadianToMil: 3200 mil gives π.
            return mil * Math.PI / 3200.0;
        }

		//-------------------------------------
        /// <summary>
        /// Round the angle value by the PrecDgrAngle.
        /// </summary>
        /// <returns>The round.</returns>
        /// <param name="unit">Unit.</param>
        /// <param name="precision">Precision.</param>
        public Angle Round(AngleUnit unit, double precision)
        {
            // Instance form of the static overload below, applied to this angle.
            return Round(this, unit, precision);
        }

		//-------------------------------------
        /// <summary>
        /// Round the angle value by the PrecDgrAngle.
        /// </summary>
        /// <returns>The round.</returns>
        /// <param name="value">Value.</param>
        /// <param name="unit">Unit.</param>
        /// <param name="precision">Precision.</param>
        public static Angle Round(Angle value, AngleUnit unit, double precision)
        {
            //Considering the empty data.
            if (value.HasValue == false)
            {
                return DataEmpty;
            }

            // Holds the angle in the requested unit; for an AngleUnit value outside the cases
            // below it stays 0, and the result is then 0 radians.
            double angle = 0;
            switch (unit)
            {
                case AngleUnit.DMS:
                    angle = value.ToDms();
                    break;

                case AngleUnit.Degree:
                    angle = value.ToDegree();
                    break;

                case AngleUnit.Gon:
                    angle = value.ToGon();
                    break;

                case AngleUnit.Mil:
                    angle = value.ToMil();
                    break;

                case AngleUnit.Radian:
                    angle = value;
                    break;
            }

            // Expresses the value as a count of precision steps in the chosen unit (0.5 with
            // Degree means half-degree steps); precision must be non-zero.
            angle /= precision;

            //Consider the round offset.
            Angle offset = (angle >= 0) ? +0.001 : -0.001;
            // Math.Round rounds halves to even, so the 0.001 nudge away from zero makes exact
            // halves round outward: 2.5 steps becomes 2.501 and rounds to 3, not 2. In degrees
            // with precision 0.5: 10.26 / 0.5 = 20.52, plus 0.001 is 20.521, which rounds to 21,
            // and 21 × 0.5 = 10.5°.
            angle = Math.Round((Angle)angle + offset, 0);
            angle *= precision;

            // Converts the rounded value back to radians; Radian needs no case because the value
            // never left radians.
            switch (unit)
            {
                case AngleUnit.DMS:
                    angle = DmsToRadian(angle);
                    break;

                case AngleUnit.Degree:
                    angle = DegreeToRadian(angle);
                    break;

                case AngleUnit.Gon:
                    angle = GonToRadian(angle);
                    break;

                case AngleUnit.Mil:
                    angle = MilToRadian(angle);
                    break;
            }

            return new Angle(angle);
        }

		//-------------------------------------
        /// <summary>
        /// Normalizations the.
        /// </summary>
        public Angle Normalization()
        {
            return Normalization(this);
        }

		//-------------------------------------
        /// <summary>
        /// Normalizations the.
        /// </summary>
        /// <returns>The normalization.</returns>
        /// <param name="value">Value.</param>
        public static Angle Normalization(Angle value)
        {
            //Considering the empty data.
            if (!value.HasValue)
            {
                return DataEmpty;
            }

            // Values already in [0, 2π) are returned as they are, without going through the
            // remainder.
            if (value >= 0 && value < (2 * Math.PI))
            {
                return value;
            }

            // The remainder keeps the sign of the value, so results fall in (-2π, 2π): 7π gives π
            // and -π/2 stays -π/2.
            Angle ret = value % (Angle)(2 * Math.PI);

            if (ret < 0)
            {
                // Shifts negative results up one full turn: -π/2 becomes 3π/2.
                ret += (Angle)(2 * Math.PI);
            }

            return ret;
        }

        /// <summary>
        /// Matches an optional sign and whole degrees, then optionally a run of non-digits followed
        /// by up to two minute digits, up to two second digits and up to six fractional-second
        /// digits, with a run of non-digits allowed between fields. Only the start is anchored, so
        /// trailing text is ignored. Because minutes and seconds take at most two digits, "12.3456"
        /// reads as 12°34'56".
        /// </summary>
        private static Regex DmsParsePattern = new Regex(@"^\s*(?<sgn>[-+]{0,1})(?<deg>\d+)(?:(?:[^\d]+)(?<min>\d{0,2})(?:[^\d]*)(?<sec>\d{0,2})(?:[^\d]*)(?<sub>\d{0,6})){0,1}");

        #region IFormattable メンバ

		//-------------------------------------
        /// <summary>
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            // With no format the result is the raw radians from double.ToString in the current
            // culture.
            return ToString(null, null);
        }

		//-------------------------------------
        /// <summary>
        /// ToString.
        /// </summary>
        public string ToString(string format)
        {
            return ToString(format, null);
        }

		//-------------------------------------
        /// <summary>
        /// ToString.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            // An empty angle prints as an empty string in every format.
            if (!this.HasValue)
            {
                return string.Empty;
            }

            if (format == null)
            {
                return AngleValue.ToString(format, provider);
            }

            double value;
            // A leading D, G, M, S or R selects degrees, gon, mil, arc-seconds or radians; the
            // letter is replaced by the fixed-point specifier f and the precision digits are kept,
            // so "G" here means gon, not the general format. "D2" on π/2 prints 90.00.
            if (format.StartsWith("D"))
            {
                value = ToDegree();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("G"))
            {
                value = ToGon();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("M"))
            {
                value = ToMil();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("S"))
            {
                value = ToDms();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("R"))
            {
                value = AngleValue;
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else
            {
                // In a %-template each % is followed by one field letter (d, m, s or u), or by a
                // second % for a literal percent sign; text between fields is copied unchanged.
                if (format.StartsWith("%"))
                {
                    // Works in tenths of an arc-second, rounded once here so carries happen before
                    // splitting: 12°34'56.7" is 452967 tenths.
                    double dms = Math.Round(ToDms() * 10);

                    double abs_dms = Math.Abs(dms);
                    // There are 36000 tenths per degree and 600 per minute, so 452967 splits into
                    // 12 degrees, 34 minutes, 56 seconds and 7 tenths; degrees are not wrapped, so
                    // 400° prints as 400.
                    int dd = (int)(abs_dms / 36000);
                    int mm = (int)(abs_dms % 36000 / 600);
                    int ss = (int)(abs_dms % 600 / 10);
                    int uu = (int)(abs_dms % 10);

                    // Index 0 is taken to be the leading %; each pass moves to the letter after
                    // the current %.
                    int i = 0;
                    int end = format.Length;
                    bool is_zero = true;
                    var buffer = new StringBuilder(256);
                    while (i >= 0)
                    {
                        ++i;
                        // A % at the very end has no field letter after it and is rejected.
                        if (i >= end)
                        {
                            throw new FormatException(
                                    string.Format("Invalid format string: '{0}'.", format));
                        }

                        // d and u print without padding and m and s are padded to two digits;
                        // is_zero stays true only while every printed field is zero.
                        if (format[i] == 'd')
                        {
                            if (dd != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(dd);
                        }
                        else if (format[i] == 'm')
                        {
                            if (mm != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(mm.ToString("00"));
                        }
                        else if (format[i] == 's')
                        {
                            if (ss != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(ss.ToString("00"));
                        }
                        else if (format[i] == 'u')
                        {
                            if (uu != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(uu);
                        }
                        else if (format[i] == '%')
                        {
                            buffer.Append('%');
                        }
                        else
                        {
                            throw new FormatException(
                                    string.Format("Invalid format string: '{0}'.", format));
                        }

                        // Copies the literal text up to the next % (nothing when two fields are
                        // adjacent); when no % is left it copies the tail, and the negative index
                        // ends the loop.
                        int stt = i + 1;
                        i = format.IndexOf('%', stt);
                        if (i > stt)
                        {
                            buffer.Append(format, stt, i - stt);
                        }
                        else if (i < 0)
                        {
                            buffer.Append(format, stt, end - stt);
                        }
                    }

                    // The sign goes once in front of the whole string, and only when some printed
                    // field is non-zero, so an angle that rounds to zero prints without "-".
                    if (dms < 0 && !is_zero)
                    {
                        buffer.Insert(0, "-");
                    }

                    return buffer.ToString();
                }
                else
                {
                    // Any other format is passed unchanged to double.ToString on the raw radians.
                    value = AngleValue;
                }
            }

            // Unit-prefixed formats arrive here with the converted value and the f specifier.
            return value.ToString(format, provider);
        }

		//-------------------------------------
        /// <summary>
        /// To the xml string.
        /// </summary>
        /// <returns>The xml string.</returns>
        /// <param name="format">Format.</param>
        /// <param name="provider">Provider.</param>
        public string ToXmlString(string format, IFormatProvider provider)
        {
            // Matches ToString in every branch except the %-template branch below.
            if (!this.HasValue)
            {
                return string.Empty;
            }

            if (format == null)
            {
                return AngleValue.ToString(format, provider);
            }

            double value;
            if (format.StartsWith("D"))
            {
                value = ToDegree();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("G"))
            {
                value = ToGon();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("M"))
            {
                value = ToMil();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("S"))
            {
                value = ToDms();
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else if (format.StartsWith("R"))
            {
                value = AngleValue;
                format = format.Remove(0, 1).Insert(0, "f");
            }
            else
            {
                if (format.StartsWith("%"))
                {
                    // Unlike ToString, the tenths are truncated toward zero rather than rounded
                    // before being split into d, m and s.
                    int dms = (int)(ToDms() * 10);

                    int abs_dms = System.Math.Abs(dms);
                    int dd = abs_dms / 36000;
                    int mm = abs_dms % 36000 / 600;
                    int ss = abs_dms % 600 / 10;

                    // u here is the fractional part of the unrounded arc-seconds in steps of 1e-5
                    // seconds, printed without padding: a seconds value of 56.25 gives 25000.
                    long uu = (long)System.Math.Abs(ToDms() * 100000) % 100000;

                    int i = 0;
                    int end = format.Length;
                    bool is_zero = true;
                    var buffer = new StringBuilder(256);
                    while (i >= 0)
                    {
                        ++i;
                        if (i >= end)
                        {
                            throw new FormatException(
                                    string.Format("Invalid format string: '{0}'.", format));
                        }

                        if (format[i] == 'd')
                        {
                            if (dd != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(dd);
                        }
                        else if (format[i] == 'm')
                        {
                            if (mm != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(mm.ToString("00"));
                        }
                        else if (format[i] == 's')
                        {
                            if (ss != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(ss.ToString("00"));
                        }
                        else if (format[i] == 'u')
                        {
                            if (uu != 0)
                            {
                                is_zero = false;
                            }
                            buffer.Append(uu);
                        }
                        else if (format[i] == '%')
                        {
                            buffer.Append('%');
                        }
                        else
                        {
                            throw new FormatException(
                                    string.Format("Invalid format string: '{0}'.", format));
                        }

                        int stt = i + 1;
                        i = format.IndexOf('%', stt);
                        if (i > stt)
                        {
                            buffer.Append(format, stt, i - stt);
                        }
                        else if (i < 0)
                        {
                            buffer.Append(format, stt, end - stt);
                        }
                    }

                    // The sign is tested on the unrounded arc-seconds, with the same non-zero rule
                    // as ToString.
                    if (ToDms() < 0 && !is_zero)
                    {
                        buffer.Insert(0, "-");
                    }

                    return buffer.ToString();
                }
                else
                {
                    value = AngleValue;
                }
            }

            return value.ToString(format, provider);
        }

        #endregion

        #region IParsable メンバ
        /// <summary>
        /// Parse.
        /// </summary>
        public static Angle Parse(string angleString, AngleUnit unit)
        {
            // Starts as the empty sentinel, which is what a DMS string that does not match
            // returns.
            double ret = DataEmpty;
            if (unit != AngleUnit.DMS)
            {
                // Text in other units is rewritten by NumberDecimalSeparator.Replace and then read
                // by double.Parse with the current culture, which throws FormatException on text
                // it cannot read.
                angleString = NumberDecimalSeparator.Replace(angleString);
                ret = double.Parse(angleString);

                // The number is taken in the given unit and converted to radians; Radian and any
                // unlisted value are used as read.
                switch (unit)
                {
                    case AngleUnit.Degree:
                        ret = DegreeToRadian(ret);
                        break;

                    case AngleUnit.Gon:
                        ret = GonToRadian(ret);
                        break;

                    case AngleUnit.Mil:
                        ret = MilToRadian(ret);
                        break;

                    case AngleUnit.Radian:
                    default:
                        break;
                }
            }
            else
            {
                Match match;
                int sign;
                int dms = 0;
                int mm = 0;
                double ss = 0;

                // Example: "-12 34 56.7" matches sign -, degrees 12, minutes 34, seconds 56 and
                // sub 7.
                match = DmsParsePattern.Match(angleString);
                if (match.Success)
                {
                    // Only an explicit "-" makes the result negative; the sign multiplies the
                    // whole sum, so -0°30' is negative too.
                    sign = (!string.IsNullOrEmpty(match.Groups["sgn"].Value)
                            && (match.Groups["sgn"].Value == "-")) ? -1 : 1;

                    dms = Util.GetIntVal(match.Groups["deg"].Value);
                    // Empty minute or second groups count as zero, so "12" alone parses as 12°.
                    mm = (!string.IsNullOrEmpty(match.Groups["min"].Value))
                            ? int.Parse(match.Groups["min"].Value) : 0;
                    double s1 = (!string.IsNullOrEmpty(match.Groups["sec"].Value))
                            ? int.Parse(match.Groups["sec"].Value) : 0;

                    // The sub digits are read as a decimal fraction by putting "0" and the current
                    // culture's separator in front, so double.Parse accepts them in any culture:
                    // "7" becomes 0.7.
                    string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    double s2 = (!string.IsNullOrEmpty(match.Groups["sub"].Value))
                            ? double.Parse("0" + separator + match.Groups["sub"].Value) : 0;

                    ss = s1 + s2;
                    // In the example, (12 × 3600 + 34 × 60 + 56.7) × -1 = -45296.7 arc-seconds,
                    // which is then converted to radians.
                    ret = DmsToRadian(((dms * 3600.0) + (mm * 60.0) + ss) * sign);
                }
                else
                {
                    ret = DataEmpty;
                }
            }

            return new Angle(ret);
        }
        #endregion
    }
}
