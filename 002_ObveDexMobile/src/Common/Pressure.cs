/*
 * Holds a barometric pressure in hectopascals as one double and treats one reserved value,
 * DataEmpty (1e-37), as "no reading". The arithmetic and unary minus, ++ and -- operators return
 * DataEmpty when an operand lacks a value, so a missing reading carries through calculations
 * instead of becoming a number. Conversions to mmHg and inHg divide by fixed factors. Round,
 * ToString and Parse use those conversions so that rounding, display and input can happen in
 * another unit while the stored value stays in hPa. Implicit conversions to and from double let
 * the struct mix freely with plain numbers.
 */
using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 気圧を扱う struct.
	/// </summary>
	public struct Pressure : IConvertible, IFormattable {
		/// <summary>
		/// 無効値を規定します。
		/// </summary>
		public static Pressure DataEmpty = (Pressure)1e-37;

		/// <summary>
		/// The only state. It is kept in hPa even after Parse or Round work in another unit.
		/// </summary>
		double		PressureValue;

		/// <summary>
		/// コンストラクタ
		/// 気圧値をヘクトパスカル単位で設定します。
		/// </summary>
		public Pressure(double pressure) {
			PressureValue = pressure;
		}

		// -----------------------------------------------------
		/// <summary>
		/// Equals() のオーバライド
		/// </summary>
		public override bool Equals(Object obj) {
			// 比較対象がPressure型の場合
			if( obj is Pressure ) {
				Pressure obj2 = (Pressure)obj;
				// This is exact double comparison, so 1013.25 and 1013.2500001 are different.
				// HasValue relies on the same exact match against DataEmpty.
				return ( this.PressureValue == obj2.PressureValue );
			}
			return false;
		}
		
		/// <summary>
		/// GetHashCode() のオーバライド
		/// </summary>
		public override int GetHashCode() {
			// Hashes the same double that Equals compares, so equal values hash alike.
			return( this.PressureValue.GetHashCode() );
		}
		// -----------------------------------------------------

		/// <summary>
		/// Get value of the actual IConvertible implementing variable type
		/// </summary>
		public TypeCode GetTypeCode() {
			// Callers that ask the IConvertible for its code see Double.
			// Type.GetTypeCode(typeof(Pressure)) is not affected and still yields Object.
			return TypeCode.Double;
		}
		bool IConvertible.ToBoolean(IFormatProvider provider) {
			// Zero is false, and any other value, DataEmpty included, is true.
			if(PressureValue == 0) 
				return false;
			else
				return true;
		}

		byte IConvertible.ToByte(IFormatProvider provider) {
			// Convert.ToByte rounds to the nearest integer and throws OverflowException outside 0
			// to 255, so a reading near 1013 hPa cannot be converted this way.
			return Convert.ToByte(PressureValue);
		}

		char IConvertible.ToChar(IFormatProvider provider) {
			return Convert.ToChar(PressureValue);
		}
		DateTime IConvertible.ToDateTime(IFormatProvider provider) {
			return Convert.ToDateTime(PressureValue);
		}
		decimal IConvertible.ToDecimal(IFormatProvider provider) {

			return Convert.ToDecimal(PressureValue);
		}
		double IConvertible.ToDouble(IFormatProvider provider) {
			return PressureValue;
		}
		short IConvertible.ToInt16(IFormatProvider provider) {
			return Convert.ToInt16(PressureValue);
		}
		int IConvertible.ToInt32(IFormatProvider provider) {
			// Integer conversions round halves to even (1013.5 gives 1014, 1012.5 gives 1012) and
			// throw OverflowException when the value is out of range.
			return Convert.ToInt32(PressureValue);
		}
		long IConvertible.ToInt64(IFormatProvider provider) {
			return Convert.ToInt64(PressureValue);
		}
		sbyte IConvertible.ToSByte(IFormatProvider provider) {
			return Convert.ToSByte(PressureValue);
		}
		float IConvertible.ToSingle(IFormatProvider provider) {
			return Convert.ToSingle(PressureValue);
		}
		string IConvertible.ToString(IFormatProvider provider) {
			// Ignores the provider and the unit formats of ToString(string, IFormatProvider).
			// Unlike that method, it does not return an empty string for DataEmpty.
			return PressureValue.ToString();
		}
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
			// Hands the raw hPa double to Convert.ChangeType, so the target type receives a
			// double, not a Pressure.
			return Convert.ChangeType(PressureValue, conversionType, provider);
		}
		ushort IConvertible.ToUInt16(IFormatProvider provider) {
			return Convert.ToUInt16(PressureValue);
		}
		uint IConvertible.ToUInt32(IFormatProvider provider) {
			return Convert.ToUInt32(PressureValue);
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider) {
			return Convert.ToUInt64(PressureValue);
		}

		/*  Operator  ==  !=  */
		public static bool operator == ( Pressure lhs, Pressure rhs) {
			// Delegates to Equals, so == is exact double equality.
			return( lhs.Equals(rhs) );
		}

		public static bool operator != ( Pressure lhs, Pressure rhs ) {
			return !lhs.Equals(rhs);
		}


			/*   +x  -x  ++  --   */
		public static Pressure operator+(Pressure lhs) {
			return lhs;
		}
		public static Pressure operator-(Pressure lhs) {
			// Negating DataEmpty would give -1e-37, which HasValue would treat as real data, so
			// the sentinel is returned unchanged.
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Pressure)(-lhs.PressureValue);
		}
		public static Pressure operator++(Pressure lhs) {
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			// Steps by exactly 1 hPa, whatever unit the value is displayed in.
			return (Pressure)(lhs.PressureValue + 1);
		}
		public static Pressure operator--(Pressure lhs) {
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Pressure)(lhs.PressureValue - 1);
		}

		/* +  -  *  /  %   */
		public static Pressure operator+(Pressure lhs, Pressure rhs) {
			// Any missing operand makes the result missing; for example, 1013 + DataEmpty is
			// DataEmpty, not 1013.
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}

			// The double result becomes a Pressure through the implicit conversion from double.
			return lhs.PressureValue + rhs.PressureValue;
		}
		public static Pressure operator-(Pressure lhs, Pressure rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}

			return lhs.PressureValue - rhs.PressureValue;
		}
		public static Pressure operator*(Pressure lhs, Pressure rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}

			return lhs.PressureValue * rhs.PressureValue;
		}
		public static Pressure operator/(Pressure lhs, Pressure rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}

			// Dividing by a zero Pressure follows double rules and yields infinity or NaN rather
			// than DataEmpty.
			return lhs.PressureValue / rhs.PressureValue;
		}
		public static Pressure operator%(Pressure lhs, Pressure rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.PressureValue % rhs.PressureValue;
		}

		// -----------------------------------------------------
		public static implicit operator double(Pressure pressure) {
			// DataEmpty comes out as 1e-37 too, so code that works with plain doubles must check
			// HasValue first.
			return( pressure.PressureValue );
		}
		public static implicit operator Pressure(double value) {
			return( new Pressure( value ) );
		}

		// -----------------------------------------------------
		/// <summary>
		/// 有効なデータが設定されているかを取得します。
		/// </summary>
		public bool HasValue {
			get {
				// Only an exact match with DataEmpty counts as empty; any other double, including
				// 0 and NaN, counts as a value.
				return ( (Pressure)PressureValue != DataEmpty ); 
			}
		}

		// -----------------------------------------------------
		/// <summary>
		/// ミリ水銀気圧に変換する。
		/// </summary>
		/// <returns></returns>
		public double ToMillimeterHg() {
			// Converts the stored hPa; DataEmpty stays 1e-37 rather than being scaled.
			return( HechtPascalToMillimeterHg( PressureValue ) );
		}

		/// <summary>
		/// インチ水銀気圧に変換する。
		/// </summary>
		/// <returns></returns>
		public double ToInchHg() {
			return( HechtPascalToInchHg( PressureValue ) );
		}

		/// <summary>
		/// ヘクトパスカルからミリ水銀気圧に変換する。
		/// 返還できない時には、DataEmpty が返る。
		/// </summary>
		/// <param name="hPa"></param>
		/// <returns></returns>
		public static double HechtPascalToMillimeterHg( double hPa ) {
			const double dblMmHgConst = 1.33322387415;	// ミリ水銀の場合の係数
			double	ret;

			// Divides by the mmHg factor: 1013.25 hPa / 1.33322387415 ≈ 760.0 mmHg. The check
			// keeps the sentinel unchanged instead of turning it into an ordinary small number.
			if ( (Pressure)hPa != DataEmpty ) {
				ret = hPa / dblMmHgConst;
			}
			else {
				ret = DataEmpty;
			}
			return( ret );
		}

		/// <summary>
		/// ヘクトパスカルからインチ水銀気圧に変換する。
		/// 返還できない時には、DataEmpty が返る。
		/// </summary>
		/// <param name="hPa"></param>
		/// <returns></returns>
		public static double HechtPascalToInchHg( double hPa ) {
			const double dblinHgConst = 33.86388640341;	// インチ水銀の場合の係数
			double ret;

			if ( (Pressure)hPa != DataEmpty ) {
				// For example, 1013.25 hPa / 33.86388640341 ≈ 29.92 inHg.
				ret = hPa / dblinHgConst;
			}
			else {
				ret = DataEmpty;
			}
			return( ret );
		}

		/// <summary>
		/// ミリ水銀気圧をヘクトパスカルに変換する。
		/// 1hPa＝0.750061503706mmHg≒0.75mmHg
		/// 1mmHg＝1.3332239hPa≒1.33hPa
		/// 返還できない時には、DataEmpty が返る。
		/// </summary>
		/// <param name="mmHg"></param>
		/// <returns></returns>
		public static double MillimeterHgToHechtPascal( double mmHg ) {
			const double dblMmHgConst = 1.33322387415;	// ミリ水銀の場合の係数
			double	ret;

			if ( (Pressure)mmHg != DataEmpty ) {
				// This is the inverse of HechtPascalToMillimeterHg: 760 mmHg × 1.33322387415 ≈
				// 1013.25 hPa.
				ret = mmHg * dblMmHgConst;
			}
			else {
				ret = DataEmpty;
			}
			return( ret );
		}

		/// <summary>
		/// インチ水銀気圧をヘクトパスカルに変換する。
		/// 返還できない時には、DataEmpty が返る。
		/// </summary>
		/// <param name="inHg"></param>
		/// <returns></returns>
		public static double InchHgToHechtPascal( double inHg ) {
			const double dblinHgConst = 33.86388640341;	// インチ水銀の場合の係数
			double ret;

			if ( (Pressure)inHg != DataEmpty ) {
				// For example, 29.92 inHg × 33.86388640341 ≈ 1013.2 hPa.
				ret = inHg * dblinHgConst;
			}
			else {
				ret = DataEmpty;
			}
			return( ret );
		}


		/// <summary>
		/// 指定された基本単位系による四捨五入を行う。
		/// </summary>
		/// <param name="unit">対象とする基本単位系</param>
		/// <param name="precision">精密度</param>
		/// <returns>四捨五入された値</returns>
		public Pressure Round(PressureUnit unit, double precision) {
			// Instance form of the static Round; the result is back in hPa.
			return( Round( this, unit, precision ) );
		}

		/// <summary>
		/// 指定された単位系による、指定した最小精度で、
		/// 四捨五入した値を返します。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public static Pressure Round(Pressure value, PressureUnit unit, double precision) {
			// A missing value is returned as DataEmpty without rounding.
			if (!value.HasValue) {
				return DataEmpty;
			}

			double val = 0;
			// Moves the value into the unit in which precision is expressed. A unit not listed
			// leaves val at 0.
			switch (unit) {
			case PressureUnit.HechtPascal:	// 等倍
				// ヘクトパスカル
				val = value.PressureValue;
				break;
			case PressureUnit.MillimeterHg:	// ミリ水銀
				// ミリ水銀気圧
				val = value.ToMillimeterHg();
				break;
			case PressureUnit.InchHg:			// インチ水銀
				// インチ水銀気圧
				val = value.ToInchHg();
				break;
			}

			// 四捨五入
			val /= precision;
			// Math.Round without a mode rounds halves to even, so a small nudge away from zero
			// makes halves round outward. For example, 1013.25 hPa with precision 0.1 gives
			// 10132.5; adding 0.001 gives 10132.501, which rounds to 10133 and scales back to
			// 1013.3.
			Pressure flag = (Pressure)(val >= 0 ? 0.001 : -0.001);
			val = Math.Round((Pressure)val + flag, 0);
			val *= precision;

			// Converts the rounded figure back to hPa. The value is rounded in the chosen unit, so
			// 760.0 mmHg returns as about 1013.25 hPa, not necessarily a round hPa number.
			switch (unit) {
			case PressureUnit.MillimeterHg:	// ミリ水銀
				val = MillimeterHgToHechtPascal(val);
				break;
			case PressureUnit.InchHg:		// インチ水銀
				val = InchHgToHechtPascal(val);
				break;
			}
			return new Pressure(val);
		}

		#region"文字列変換"
		/// <summary>
		/// 気圧のフォーマットされた文字列を返します。
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return( ToString( (String)null, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 気圧のフォーマットされた文字列を返します。
		/// </summary>
		/// <param name="format"></param>
		/// <returns>フォーマットされた文字列。</returns>
		public string ToString(string format) {
			return( ToString( format, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 気圧のフォーマットされた文字列を、フォーマット指定子と書式指定情報を渡して取得します。
		/// </summary>
		/// <param name="format">フォーマット指定子。</param>
		/// <param name="provider">書式指定プロバイダ。</param>
		/// <returns>フォーマットされた文字列。</returns>
		public string ToString(string format, IFormatProvider provider) {
			// A missing value formats as an empty string.
			if (!HasValue) {
				return "";
			}
			double value;
			if(format == null) {
				// With no format, the hPa value uses plain double formatting.
				return PressureValue.ToString(format, provider);
			}
			else {
				if(format.StartsWith("H")) {
					value = PressureValue;
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else if(format.StartsWith("M")) {
					value = ToMillimeterHg();
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else if(format.StartsWith("I")) {
					value = ToInchHg();
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else {
					// Any other format string is applied unchanged to the hPa value.
					value = PressureValue;
				}
			}
			return value.ToString(format, provider);
		}
		#endregion

		#region:static Pressure Parse( szPressure, unit )
		// -----------------------------------------------------
		/// <summary>
		/// 指定された気圧文字列を指定された単位系に従って
		/// Pressure型に変換します。
		/// </summary>
		/// <param name="pressureString">気圧文字列</param>
		/// <param name="unit">単位</param>
		/// <returns>Pressure型</returns>
		public static Pressure Parse(string pressureString, PressureUnit unit) {
			// 小数点文字を変換
			pressureString = NumberDecimalSeparator.Replace(pressureString);

			// double.Parse throws FormatException on text that is not a number, including an empty
			// string.
			double pressure = double.Parse(pressureString);

			// Input in mmHg or inHg is converted, so the result is in hPa. A unit not listed keeps
			// the parsed number as it is.
			switch (unit) {
			case PressureUnit.MillimeterHg:		// ミリ水銀
				pressure = MillimeterHgToHechtPascal(pressure);
				break;
			case PressureUnit.InchHg:				// インチ水銀
				pressure = InchHgToHechtPascal(pressure);
				break;
			case PressureUnit.HechtPascal:			// ヘクトパスカル
				break;
			}
			return new Pressure(pressure);
		}
		#endregion

	} // struct Pressure
}
