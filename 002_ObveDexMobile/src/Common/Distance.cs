using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 距離を扱う struct.
	/// 値は常にメートル単位で保持し、フィート（国際・米国測量）への換算は必要な時に行います。
	/// </summary>
	public struct Distance : IConvertible, IFormattable {
		/// <summary>
		/// 無効値を規定します。
		/// </summary>
		public static Distance DataEmpty = (Distance)1e-37;

		/// <summary>
		/// 0 m
		/// </summary>
		public static readonly Distance Zero = (Distance)0.0;

		/// <summary>
		/// -1 （符号を反転させる係数として使用）
		/// </summary>
		public static readonly Distance MinusOne = (Distance)(-1.0);

		/// <summary>
		/// 国際フィート 1ft = 0.3048m
		/// </summary>
		private const double IFeetConst = 0.3048;

		/// <summary>
		/// 米国測量フィート 1ft = 1200/3937m
		/// </summary>
		private const double UFeetConst = 1200.0 / 3937.0;

		/// <summary>
		/// The value is always held in metres; every other unit is derived from it on demand.
		/// </summary>
		double		DistanceValue;

		/// <summary>
		/// コンストラクタ
		/// 距離をメートル単位で設定します。
		/// </summary>
		public Distance(double distance) {
			DistanceValue = distance;
		}

		// -----------------------------------------------------
		/// <summary>
		/// Equals() のオーバライド
		/// </summary>
		public override bool Equals(Object obj) {
			// 比較対象がDistance型の場合
			if( obj is Distance ) {
				Distance obj2 = (Distance)obj;
				// Exact double comparison; rounded comparisons are done by RoundCalc.
				return ( this.DistanceValue == obj2.DistanceValue );
			}
			return false;
		}

		/// <summary>
		/// GetHashCode() のオーバライド
		/// </summary>
		public override int GetHashCode() {
			return( this.DistanceValue.GetHashCode() );
		}
		// -----------------------------------------------------

		/// <summary>
		/// Get value of the actual IConvertible implementing variable type
		/// </summary>
		public TypeCode GetTypeCode() {
			return TypeCode.Double;
		}
		/// <summary>
		/// Only exactly zero gives false; the empty sentinel 1e-37 gives true.
		/// </summary>
		bool IConvertible.ToBoolean(IFormatProvider provider) {
			if(DistanceValue == 0) 
				return false;
			else
				return true;
		}

		byte IConvertible.ToByte(IFormatProvider provider) {
			return Convert.ToByte(DistanceValue);
		}

		char IConvertible.ToChar(IFormatProvider provider) {
			return Convert.ToChar(DistanceValue);
		}
		DateTime IConvertible.ToDateTime(IFormatProvider provider) {
			return Convert.ToDateTime(DistanceValue);
		}
		decimal IConvertible.ToDecimal(IFormatProvider provider) {

			return Convert.ToDecimal(DistanceValue);
		}
		double IConvertible.ToDouble(IFormatProvider provider) {
			return DistanceValue;
		}
		short IConvertible.ToInt16(IFormatProvider provider) {
			return Convert.ToInt16(DistanceValue);
		}
		int IConvertible.ToInt32(IFormatProvider provider) {
			return Convert.ToInt32(DistanceValue);
		}
		long IConvertible.ToInt64(IFormatProvider provider) {
			return Convert.ToInt64(DistanceValue);
		}
		sbyte IConvertible.ToSByte(IFormatProvider provider) {
			return Convert.ToSByte(DistanceValue);
		}
		float IConvertible.ToSingle(IFormatProvider provider) {
			return Convert.ToSingle(DistanceValue);
		}
		string IConvertible.ToString(IFormatProvider provider) {
			return DistanceValue.ToString();
		}
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
			// Converts the raw metre double, not a unit-adjusted value; the type code
			// reported above is Double for the same reason.
			return Convert.ChangeType(DistanceValue, conversionType, provider);
		}
		ushort IConvertible.ToUInt16(IFormatProvider provider) {
			return Convert.ToUInt16(DistanceValue);
		}
		uint IConvertible.ToUInt32(IFormatProvider provider) {
			return Convert.ToUInt32(DistanceValue);
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider) {
			return Convert.ToUInt64(DistanceValue);
		}

		/*  Operator  ==  !=  */
		public static bool operator == ( Distance lhs, Distance rhs) {
			return( lhs.Equals(rhs) );
		}

		public static bool operator != ( Distance lhs, Distance rhs ) {
			return !lhs.Equals(rhs);
		}

			/*   +x  -x  ++  --   */
		public static Distance operator+(Distance lhs) {
			return lhs;
		}
		public static Distance operator-(Distance lhs) {
			// Unary and binary operators propagate the empty state instead of computing with the
			// sentinel number.
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Distance)(-lhs.DistanceValue);
		}
		public static Distance operator++(Distance lhs) {
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Distance)(lhs.DistanceValue + 1);
		}
		public static Distance operator--(Distance lhs) {
			if (!lhs.HasValue) {
				return DataEmpty;
			}
			return (Distance)(lhs.DistanceValue - 1);
		}

		/* +  -  *  /  %   */
		public static Distance operator+(Distance lhs, Distance rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.DistanceValue + rhs.DistanceValue;
		}
		public static Distance operator-(Distance lhs, Distance rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.DistanceValue - rhs.DistanceValue;
		}
		public static Distance operator*(Distance lhs, Distance rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.DistanceValue * rhs.DistanceValue;
		}
		public static Distance operator/(Distance lhs, Distance rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			// Division by zero yields infinity or NaN as for double.
			return lhs.DistanceValue / rhs.DistanceValue;
		}
		public static Distance operator%(Distance lhs, Distance rhs) {
			if (!lhs.HasValue || !rhs.HasValue) {
				return DataEmpty;
			}
			return lhs.DistanceValue % rhs.DistanceValue;
		}

		// -----------------------------------------------------
		public static implicit operator double(Distance distance) {
			// An empty value comes out as the sentinel number, so callers working in double must
			// check HasValue first.
			return( distance.DistanceValue );
		}
		public static implicit operator Distance(double value) {
			return( new Distance( value ) );
		}

		// -----------------------------------------------------
		/// <summary>
		/// 有効なデータが設定されているかを取得します。
		/// </summary>
		public bool HasValue {
			get {
				return ( (Distance)DistanceValue != DataEmpty );
			}
		}

		/// <summary>
		/// メートル単位の値を取得します（未設定の場合は無効値そのもの）。
		/// </summary>
		public double Value {
			get {
				return DistanceValue;
			}
		}

		/// <summary>
		/// メートル単位の値を double で取得します（Value と同じ値）。
		/// </summary>
		public double Double {
			get {
				return DistanceValue;
			}
		}

		// -----------------------------------------------------
		/// <summary>
		/// 国際フィートに変換する。
		/// </summary>
		public double ToIFeet() {
			return( MeterToIFeet( DistanceValue ) );
		}

		/// <summary>
		/// 米国測量フィートに変換する。
		/// </summary>
		public double ToUFeet() {
			return( MeterToUFeet( DistanceValue ) );
		}

		/// <summary>
		/// メートルから国際フィートに変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double MeterToIFeet( double meter ) {
			if ( (Distance)meter == DataEmpty ) {
				return DataEmpty;
			}
			// Example: 0.3048 m gives 1 ft.
			return( meter / IFeetConst );
		}

		/// <summary>
		/// メートルから米国測量フィートに変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double MeterToUFeet( double meter ) {
			if ( (Distance)meter == DataEmpty ) {
				return DataEmpty;
			}
			// Example: 1200 m gives 3937 US survey ft.
			return( meter / UFeetConst );
		}

		/// <summary>
		/// 国際フィートからメートルに変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double IFeetToMeter( double feet ) {
			if ( (Distance)feet == DataEmpty ) {
				return DataEmpty;
			}
			return( feet * IFeetConst );
		}

		/// <summary>
		/// 米国測量フィートからメートルに変換する。
		/// 変換できない時には、DataEmpty が返る。
		/// </summary>
		public static double UFeetToMeter( double feet ) {
			if ( (Distance)feet == DataEmpty ) {
				return DataEmpty;
			}
			return( feet * UFeetConst );
		}

		/// <summary>
		/// 指定された単位系の値をメートルに変換する。
		/// </summary>
		private static double ToMeter( double value, DistanceUnit unit ) {
			switch (unit) {
			case DistanceUnit.IFeet:
				return IFeetToMeter(value);
			case DistanceUnit.UFeet:
				return UFeetToMeter(value);
			}
			return value;
		}

		/// <summary>
		/// 指定された単位系の値に変換する。
		/// </summary>
		private double ToUnit( DistanceUnit unit ) {
			switch (unit) {
			case DistanceUnit.IFeet:
				return ToIFeet();
			case DistanceUnit.UFeet:
				return ToUFeet();
			}
			return DistanceValue;
		}

		/// <summary>
		/// 指定された基本単位系による四捨五入を行う。
		/// </summary>
		/// <param name="unit">対象とする基本単位系</param>
		/// <param name="precision">精密度</param>
		/// <returns>四捨五入された値</returns>
		public Distance Round(DistanceUnit unit, double precision) {
			return( Round( this, unit, precision ) );
		}

		/// <summary>
		/// 指定された単位系で、整数に四捨五入した値を返します。
		/// </summary>
		public static Distance Round(Distance value, DistanceUnit unit) {
			return( Round( value, unit, 1.0 ) );
		}

		/// <summary>
		/// 指定された単位系による、指定した最小精度で、
		/// 四捨五入した値を返します。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public static Distance Round(Distance value, DistanceUnit unit, double precision) {
			if (!value.HasValue) {
				return DataEmpty;
			}

			double val = value.ToUnit(unit);

			// 四捨五入
			// The same 0.001 step nudge as Angle and Pressure: a step count just below .5 from
			// floating error goes over the midpoint, and halves round away from zero.
			// Example: 1.23450 m with precision 0.001 gives 1234.5 steps, +0.001, rounded 1235.
			val /= precision;
			double flag = (val >= 0 ? 0.001 : -0.001);
			val = Math.Round(val + flag, 0);
			val *= precision;

			return new Distance(ToMeter(val, unit));
		}

		#region"文字列変換"
		/// <summary>
		/// 距離のフォーマットされた文字列を返します。
		/// </summary>
		public override string ToString() {
			return( ToString( (String)null, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 距離のフォーマットされた文字列を返します。
		/// </summary>
		/// <param name="format"></param>
		/// <returns>フォーマットされた文字列。</returns>
		public string ToString(string format) {
			return( ToString( format, (IFormatProvider)null ) );
		}
		/// <summary>
		/// 距離のフォーマットされた文字列を、フォーマット指定子と書式指定情報を渡して取得します。
		/// 先頭の文字が単位を選びます（M:メートル、I:国際フィート、U:米国測量フィート）。
		/// 例: "M3" はメートルで小数3桁。
		/// </summary>
		/// <param name="format">フォーマット指定子。</param>
		/// <param name="provider">書式指定プロバイダ。</param>
		/// <returns>フォーマットされた文字列。</returns>
		public string ToString(string format, IFormatProvider provider) {
			// An empty value formats as an empty string, which the readers treat as empty again.
			if (!HasValue) {
				return "";
			}
			double value;
			if(format == null) {
				return DistanceValue.ToString(format, provider);
			}
			else {
				if(format.StartsWith("M")) {
					value = DistanceValue;
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else if(format.StartsWith("I")) {
					value = ToIFeet();
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else if(format.StartsWith("U")) {
					value = ToUFeet();
					format = format.Remove(0, 1).Insert(0, "f");
				}
				else {
					value = DistanceValue;
				}
			}
			return value.ToString(format, provider);
		}
		#endregion

		#region:static Distance Parse( szDistance, unit )
		// -----------------------------------------------------
		/// <summary>
		/// 指定されたメートル単位の距離文字列をDistance型に変換します。
		/// </summary>
		public static Distance Parse(string distanceString) {
			return Parse(distanceString, DistanceUnit.Meter);
		}

		/// <summary>
		/// 指定された距離文字列を指定された単位系に従って
		/// Distance型に変換します。
		/// </summary>
		/// <param name="distanceString">距離文字列</param>
		/// <param name="unit">単位</param>
		/// <returns>Distance型</returns>
		public static Distance Parse(string distanceString, DistanceUnit unit) {
			// 小数点文字を変換
			distanceString = NumberDecimalSeparator.Replace(distanceString);

			// Bad text throws FormatException and null throws ArgumentNullException.
			double distance = double.Parse(distanceString);

			// The stored value is always in metres, whatever the input unit.
			return new Distance(ToMeter(distance, unit));
		}
		#endregion

	} // struct Distance
}
