/*
 * Wraps a Celsius double as a value type with an empty marker, arithmetic, rounding, unit-aware
 * formatting and parsing. DataEmpty (the value 1e-37) stands for "no data", and HasValue tests for
 * it. Every arithmetic operator except unary plus returns DataEmpty when an operand is empty, so
 * an empty reading spreads through calculations instead of turning into a number. Fahrenheit
 * appears only at the edges: an "F" format, a Fahrenheit unit in Round or Parse converts in or
 * out, while the field itself stays Celsius. Implicit conversions to and from double let operator
 * results and plain numbers mix freely.
 */
using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 温度を扱う struct.
	/// 値は常に摂氏で保持し、華氏への換算は必要な時に行います。
	/// </summary>
	public struct Temperature : IConvertible, IFormattable {
		/// <summary>
		/// 無効値を規定します。
		/// </summary>
		public static Temperature DataEmpty = (Temperature)1e-37;

		/// <summary>
		/// The value is always held in degrees Celsius.
		/// </summary>
		double		TemperatureValue;

		/// <summary>
		/// コンストラクタ
		/// 温度を摂氏で設定します。
		/// </summary>
		public Temperature(double temperature) {
			TemperatureValue = temperature;
		}

		// -----------------------------------------------------
		/// <summary>
		/// Equals() のオーバライド
		/// </summary>
		public override bool Equals(Object obj) {
			// 比較対象がTemperature型の場合
			if( obj is Temperature ) {
				Temperature obj2 = (Temperature)obj;
				// Exact double comparison with no tolerance, so 20.0 and 20.0000001 differ;
				// HasValue relies on this to spot exactly 1e-37.
				return ( this.TemperatureValue == obj2.TemperatureValue );
			}
			return false;
		}

		/// <summary>
		/// GetHashCode() のオーバライド
		/// </summary>
		public override int GetHashCode() {
			// Hashes the same double that Equals compares, so equal temperatures always hash
			// alike.
			return( this.TemperatureValue.GetHashCode() );
		}
		// -----------------------------------------------------

		/// <summary>
		/// Get value of the actual IConvertible implementing variable type
		/// </summary>
		public TypeCode GetTypeCode() {
			return TypeCode.Double;
		}
		bool IConvertible.ToBoolean(IFormatProvider provider) {
			// Any nonzero value gives true, the 1e-37 empty marker included; only exactly 0 °C
			// gives false.
			if(TemperatureValue == 0) 
				return false;
			else
				return true;
		}

		byte IConvertible.ToByte(IFormatProvider provider) {
			// Convert rounds the double to the nearest integer, with halves going to the even
			// neighbour, and throws OverflowException outside 0 to 255, so any negative
			// temperature throws here.
			return Convert.ToByte(TemperatureValue);
		}

		char IConvertible.ToChar(IFormatProvider provider) {
			return Convert.ToChar(TemperatureValue);
		}
		DateTime IConvertible.ToDateTime(IFormatProvider provider) {
			return Convert.ToDateTime(TemperatureValue);
		}
		decimal IConvertible.ToDecimal(IFormatProvider provider) {

			return Convert.ToDecimal(TemperatureValue);
		}
		double IConvertible.ToDouble(IFormatProvider provider) {
			return TemperatureValue;
		}
		short IConvertible.ToInt16(IFormatProvider provider) {
			return Convert.ToInt16(TemperatureValue);
		}
		int IConvertible.ToInt32(IFormatProvider provider) {
			// Rounds halves to even, so 20.5 gives 20 and 21.5 gives 22.
			return Convert.ToInt32(TemperatureValue);
		}
		long IConvertible.ToInt64(IFormatProvider provider) {
			return Convert.ToInt64(TemperatureValue);
		}
		sbyte IConvertible.ToSByte(IFormatProvider provider) {
			return Convert.ToSByte(TemperatureValue);
		}
		float IConvertible.ToSingle(IFormatProvider provider) {
			return Convert.ToSingle(TemperatureValue);
		}
		string IConvertible.ToString(IFormatProvider provider) {
			return TemperatureValue.ToString();
		}
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
			// Converts the raw Celsius double, not a unit-adjusted value; the type code
			// reported above is Double for the same reason.
			return Convert.ChangeType(TemperatureValue, conversionType, provider);
		}
		ushort IConvertible.ToUInt16(IFormatProvider provider) {
			return Convert.ToUInt16(TemperatureValue);
		}
		uint IConvertible.ToUInt32(IFormatProvider provider) {
			return Convert.ToUInt32(TemperatureValue);
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider) {
			return Convert.ToUInt64(TemperatureValue);
		}

		/*  Operator  ==  !=  */
		public static bool operator == ( Temperature lhs, Temperature rhs) {
			// Delegates to Equals, so two DataEmpty values compare equal, while NaN never equals
			// itself.
			return( lhs.Equals(rhs) );
		}

		public static bool operator != ( Temperature lhs, Temperature rhs ) {
			return !lhs.Equals(rhs);
		}

			/*   +x  -x  ++  --   */
		public static Temperature operator+(Temperature lhs) {
			return lhs;
		}
		public static Temperature operator-(Temperature lhs) {
			// The empty check must come first: negating 1e-37 would give -1e-37, which HasValue
			// would accept as a real value.
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Temperature)(-lhs.TemperatureValue);
		}
		public static Temperature operator++(Temperature lhs) {
			// Adds one degree Celsius; an empty value stays empty instead of becoming about 1 °C.
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Temperature)(lhs.TemperatureValue + 1);
		}
		public static Temperature operator--(Temperature lhs) {
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Temperature)(lhs.TemperatureValue - 1);
		}

		/* +  -  *  /  %   */
		public static Temperature operator+(Temperature lhs, Temperature rhs) {
			// If either operand is empty, the result is empty; otherwise the double result
			// converts back through the implicit operator.
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.TemperatureValue + rhs.TemperatureValue;
		}
		public static Temperature operator-(Temperature lhs, Temperature rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.TemperatureValue - rhs.TemperatureValue;
		}
		public static Temperature operator*(Temperature lhs, Temperature rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.TemperatureValue * rhs.TemperatureValue;
		}
		public static Temperature operator/(Temperature lhs, Temperature rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			// Dividing by a zero temperature follows double rules and gives infinity or NaN
			// instead of throwing.
			return lhs.TemperatureValue / rhs.TemperatureValue;
		}
		public static Temperature operator%(Temperature lhs, Temperature rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.TemperatureValue % rhs.TemperatureValue;
		}

		// -----------------------------------------------------
		public static implicit operator double(Temperature temperature) {
			return( temperature.TemperatureValue );
		}
		public static implicit operator Temperature(double value) {
			return( new Temperature( value ) );
		}

		// -----------------------------------------------------
		/// <summary>
		/// 有効なデータが設定されているかを取得します。
		/// </summary>
		public bool HasValue {
			get {
				// Goes through the == operator and so through Equals; only a value of exactly
				// 1e-37 counts as empty, even one reached by arithmetic.
				return ( (Temperature)TemperatureValue != DataEmpty );
			}
		}

		// -----------------------------------------------------
		/// <summary>
		/// 華氏に変換する。
		/// </summary>
		public double ToFahrenheit() {
			return( CelsiusToFahrenheit( TemperatureValue ) );
		}

		/// <summary>
		/// 摂氏から華氏に変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double CelsiusToFahrenheit( double celsius ) {
			if ( (Temperature)celsius == DataEmpty ) {
				// Returns the marker itself, converted to double, so an empty input stays
				// recognisable as empty; converting 1e-37 would give about 32 °F, which looks like
				// a real reading.
				return DataEmpty;
			}
			// Example: 20 °C gives 68 °F.
			return( celsius * 9.0 / 5.0 + 32.0 );
		}

		/// <summary>
		/// 華氏から摂氏に変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double FahrenheitToCelsius( double fahrenheit ) {
			if ( (Temperature)fahrenheit == DataEmpty ) {
				return DataEmpty;
			}
			// Example: 212 °F gives (212 − 32) × 5 / 9 = 100 °C.
			return( (fahrenheit - 32.0) * 5.0 / 9.0 );
		}

		/// <summary>
		/// 指定された基本単位系による四捨五入を行う。
		/// </summary>
		public Temperature Round(TemperatureUnit unit, double precision) {
			return( Round( this, unit, precision ) );
		}

		/// <summary>
		/// 指定された単位系による、指定した最小精度で、
		/// 四捨五入した値を返します。
		/// </summary>
		public static Temperature Round(Temperature value, TemperatureUnit unit, double precision) {
			if (!value.HasValue) {
				return DataEmpty;
			}

			// Rounding happens in the requested unit, so a precision of 1 with Fahrenheit means
			// whole °F, not whole °C.
			double val = (unit == TemperatureUnit.Fahrenheit) ? value.ToFahrenheit() : value.TemperatureValue;

			// 四捨五入 (same 0.001 step nudge as Pressure)
			val /= precision;
			// Math.Round rounds halves to even by default. Adding 0.001 of a step in the value's
			// own direction pushes an exact half away from zero instead. Example: 20.45 °C at
			// precision 0.1 gives 204.5, then 204.501, which rounds to 205 and returns 20.5;
			// −20.45 gives −20.5.
			double flag = (val >= 0 ? 0.001 : -0.001);
			val = Math.Round(val + flag, 0);
			// A precision of 0 makes the division above give infinity or NaN, and this product
			// then ends as NaN.
			val *= precision;

			if (unit == TemperatureUnit.Fahrenheit) {
				// The rounded Fahrenheit value goes back to Celsius, so the stored value need not
				// be round in Celsius. Example: 21 °C at precision 1 in °F gives 69.8, which
				// rounds to 70 °F and is stored as about 21.11 °C.
				val = FahrenheitToCelsius(val);
			}
			return new Temperature(val);
		}

		#region"文字列変換"
		/// <summary>
		/// 温度のフォーマットされた文字列を返します。
		/// </summary>
		public override string ToString() {
			return( ToString( (String)null, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 温度のフォーマットされた文字列を返します。
		/// </summary>
		public string ToString(string format) {
			return( ToString( format, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 温度のフォーマットされた文字列を、フォーマット指定子と書式指定情報を渡して取得します。
		/// 先頭の文字が単位を選びます（C:摂氏、F:華氏）。例: "F1" は華氏で小数1桁。
		/// </summary>
		public string ToString(string format, IFormatProvider provider) {
			if (!HasValue) {
				// An empty value formats as an empty string whatever the format.
				return "";
			}
			double value;
			if(format == null) {
				// With no format, the Celsius double is written with general formatting.
				return TemperatureValue.ToString(format, provider);
			}
			else {
				if(format.StartsWith("C")) {
					value = TemperatureValue;
					// The unit letter is swapped for the fixed-point specifier, so "C2" becomes
					// "f2" and 21.456 prints as 21.46. A bare "C" becomes "f", which uses the
					// provider's default number of decimals.
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else if(format.StartsWith("F")) {
					value = ToFahrenheit();
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else {
					// Any other format, such as "N1" or "E3", is applied unchanged to the Celsius
					// value.
					value = TemperatureValue;
				}
			}
			return value.ToString(format, provider);
		}
		#endregion

		#region:static Temperature Parse( szTemperature, unit )
		/// <summary>
		/// 指定された温度文字列を指定された単位系に従って
		/// Temperature型に変換します。
		/// </summary>
		/// <param name="temperatureString">温度文字列</param>
		/// <param name="unit">単位</param>
		/// <returns>Temperature型</returns>
		public static Temperature Parse(string temperatureString, TemperatureUnit unit) {
			// 小数点文字を変換
			temperatureString = NumberDecimalSeparator.Replace(temperatureString);
			// double.Parse uses the current culture and throws FormatException on text it cannot
			// read; this path never produces an empty value.
			double temperature = double.Parse(temperatureString);

			// The stored value is always in Celsius, whatever the input unit.
			if (unit == TemperatureUnit.Fahrenheit) {
				temperature = FahrenheitToCelsius(temperature);
			}
			return new Temperature(temperature);
		}
		#endregion

	} // struct Temperature
}
