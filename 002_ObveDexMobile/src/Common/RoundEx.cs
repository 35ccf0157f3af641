/*
 * Display strings are built in two steps: the value is first rounded in its display unit to the
 * given step, then formatted with as many decimals as GetRountPrmKeta derives from that step. A
 * format letter passed to the value type's ToString picks the unit. DMS angles are rounded to a
 * step in seconds and then split by SplitDMS into whole-number degree, minute and second parts, so
 * carries between parts stay exact. The same parts feed both the symbol form and the
 * "degrees.minutesseconds" form.
 */
using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 表示・出力用の丸めと文字列変換を提供します。
	/// 丸め値（round）は表示単位での最小刻みです（例: 0.001 は小数3桁）。
	/// 角度の DMS と Degree では、丸め値は秒単位です（例: 1 は 1秒、5 は 5秒刻み）。
	/// 未設定（DataEmpty）の値は空文字になります。
	/// </summary>
	public static class RoundEx
	{
		#region 丸め

		/// <summary>
		/// 距離を指定単位・指定刻みで丸めます。
		/// </summary>
		public static Distance Round(Distance input, DistanceUnit unit, double round)
		{
			return Distance.Round(input, unit, round);
		}

		/// <summary>
		/// 角度を指定単位・指定刻みで丸めます（DMS と Degree は秒単位の刻み）。
		/// </summary>
		public static Angle Round(Angle input, AngleUnit unit, double round)
		{
			// Degree rounding reuses DMS so the step counts seconds in both cases; only the output
			// format differs.
			if (unit == AngleUnit.Degree)
			{
				unit = AngleUnit.DMS;
			}
			return Angle.Round(input, unit, round);
		}

		/// <summary>
		/// 丸め刻みから小数点以下の桁数を求めます。
		/// 例: 0.001 は 3、0.0002 は 4、0.005 は 3、1 や 5 は 0。
		/// </summary>
		public static int GetRountPrmKeta(double round)
		{
			int keta = 0;
			// Zero, negative, NaN or infinite steps give 0 decimals instead of entering the loop.
			if (round <= 0 || double.IsNaN(round) || double.IsInfinity(round))
			{
				return keta;
			}
			double value = round;
			// Multiplies by ten until the step is a whole number (within floating error).
			while (keta < 15 && Math.Abs(value - Math.Round(value)) > 1e-9 * Math.Max(1.0, value))
			{
				// Example: 0.0002 becomes 0.002, 0.02, 0.2 and then 2 after four passes, giving 4;
				// the cap of 15 ends the loop for steps that never settle to a whole number.
				value *= 10.0;
				++keta;
			}
			return keta;
		}
		#endregion

		#region 単位文字列

		/// <summary>
		/// 距離の単位文字列
		/// </summary>
		public static string GetUnitStr(DistanceUnit unit)
		{
			switch (unit)
			{
				case DistanceUnit.IFeet:
					return "ft";
				case DistanceUnit.UFeet:
					return "US ft";
			}
			// Meter and any other value fall back to "m".
			return "m";
		}

		/// <summary>
		/// 角度の単位文字列（DMS は度分秒の記号を値に含むため空）
		/// </summary>
		public static string GetUnitStr(AngleUnit unit)
		{
			switch (unit)
			{
				case AngleUnit.Degree:
					return "°";
				case AngleUnit.Gon:
					return "gon";
				case AngleUnit.Mil:
					return "mil";
				case AngleUnit.Radian:
					return "rad";
			}
			// DMS and any unlisted unit get no suffix.
			return string.Empty;
		}

		/// <summary>
		/// 温度の単位文字列
		/// </summary>
		public static string GetUnitStr(TemperatureUnit unit)
		{
			return (unit == TemperatureUnit.Fahrenheit) ? "℉" : "℃";
		}

		/// <summary>
		/// 気圧の単位文字列
		/// </summary>
		public static string GetUnitStr(PressureUnit unit)
		{
			switch (unit)
			{
				case PressureUnit.MillimeterHg:
					return "mmHg";
				case PressureUnit.InchHg:
					return "inHg";
			}
			return "hPa";
		}
		#endregion

		#region 文字列変換

		/// <summary>
		/// 距離を指定単位に換算し、指定刻みで丸めた文字列にします。
		/// 例: 1.23456m を Meter・0.001 で "1.235"、単位付きで "1.235 m"。
		/// </summary>
		public static string ToString(Distance input, DistanceUnit unit, double round, bool addUnit)
		{
			if (!input.HasValue)
			{
				return string.Empty;
			}
			// Example: IFeet with step 0.01 gives "I2", which Distance.ToString applies to the
			// feet value as "f2".
			string format = GetDistanceFormat(unit) + GetRountPrmKeta(round).ToString();
			// Rounding in the display unit first keeps the shown digits on the step's grid, so a
			// step of 0.005 shows only multiples of 0.005 with 3 decimals.
			string value = Distance.Round(input, unit, round).ToString(format);
			return addUnit ? string.Format("{0} {1}", value, GetUnitStr(unit)) : value;
		}

		/// <summary>
		/// 角度を指定単位の文字列にします。
		/// DMS は単位付きで "123°45'06\""、単位無しで "123.4506"（度.分秒）の形式です。
		/// </summary>
		public static string ToString(Angle input, AngleUnit unit, double round, bool addUnit)
		{
			if (!input.HasValue)
			{
				return string.Empty;
			}
			string value;
			switch (unit)
			{
				case AngleUnit.DMS:
					if (addUnit)
					{
						string deg, min, sec, subsec;
						// SplitDMS returns unsigned parts; the minus sign is put back in front of
						// the degrees.
						bool minus = SplitDMS(input, round, out deg, out min, out sec, out subsec);
						return string.Format("{0}{1}°{2}'{3}{4}\"", minus ? "-" : string.Empty, deg, min, sec,
							string.IsNullOrEmpty(subsec) ? string.Empty : "." + subsec);
					}
					return ToStringDMS(input, round);
				case AngleUnit.Degree:
					{
						// The step is given in seconds; the digits are those needed to show it in
						// degrees, for example 1" gives 4 decimals.
						int keta = (round > 0) ? (int)Math.Ceiling(-Math.Log10(round / 3600.0) - 1e-9) : 4;
						// Round maps Degree to DMS, so a step of 5 means 5 seconds. Math.Max
						// clamps steps above 3600 seconds, where keta comes out negative, to 0
						// decimals.
						value = Round(input, AngleUnit.DMS, round).ToString("D" + Math.Max(keta, 0).ToString());
					}
					break;
				case AngleUnit.Gon:
					value = Angle.Round(input, unit, round).ToString("G" + GetRountPrmKeta(round).ToString());
					break;
				case AngleUnit.Mil:
					value = Angle.Round(input, unit, round).ToString("M" + GetRountPrmKeta(round).ToString());
					break;
				default:
					// Radian and any other unit are rounded and formatted as radians.
					value = Angle.Round(input, AngleUnit.Radian, round).ToString("R" + GetRountPrmKeta(round).ToString());
					break;
			}
			if (!addUnit)
			{
				return value;
			}
			// The degree sign is attached directly; the other suffixes follow a space.
			return (unit == AngleUnit.Degree) ? value + GetUnitStr(unit) : string.Format("{0} {1}", value, GetUnitStr(unit));
		}

		/// <summary>
		/// 温度を指定単位に換算し、指定刻みで丸めた文字列にします。
		/// </summary>
		public static string ToString(Temperature input, TemperatureUnit unit, double round, bool addUnit)
		{
			if (!input.HasValue)
			{
				return string.Empty;
			}
			string format = ((unit == TemperatureUnit.Fahrenheit) ? "F" : "C") + GetRountPrmKeta(round).ToString();
			string value = Temperature.Round(input, unit, round).ToString(format);
			return addUnit ? value + GetUnitStr(unit) : value;
		}

		/// <summary>
		/// 気圧を指定単位に換算し、指定刻みで丸めた文字列にします。
		/// </summary>
		public static string ToString(Pressure input, PressureUnit unit, double round, bool addUnit)
		{
			if (!input.HasValue)
			{
				return string.Empty;
			}
			string format;
			switch (unit)
			{
				case PressureUnit.MillimeterHg:
					format = "M";
					break;
				case PressureUnit.InchHg:
					format = "I";
					break;
				default:
					format = "H";
					break;
			}
			string value = Pressure.Round(input, unit, round).ToString(format + GetRountPrmKeta(round).ToString());
			return addUnit ? string.Format("{0} {1}", value, GetUnitStr(unit)) : value;
		}

		/// <summary>
		/// 入力された角度文字列を指定単位で読み、指定刻みで丸めた文字列（単位無し）にします。
		/// 読めない文字列は空文字になります。
		/// </summary>
		public static string ToString(string input, AngleUnit unit, double round, bool addUnit)
		{
			if (string.IsNullOrEmpty(input))
			{
				return string.Empty;
			}
			Angle angle;
			try
			{
				// Only format and overflow errors become an empty string; any other exception from
				// Angle.Parse reaches the caller.
				angle = Angle.Parse(input.Trim(), unit);
			}
			catch (FormatException)
			{
				return string.Empty;
			}
			catch (OverflowException)
			{
				return string.Empty;
			}
			return ToString(angle, unit, round, addUnit);
		}

		/// <summary>
		/// 角度を "度.分秒[秒の小数]" の文字列にします（Angle.Parse の DMS で読み戻せる形式）。
		/// 例: 123°45'06.5" を刻み 0.1 で "123.45065"。
		/// </summary>
		public static string ToStringDMS(Angle input, double round)
		{
			if (!input.HasValue)
			{
				return string.Empty;
			}
			string deg, min, sec, subsec;
			bool minus = SplitDMS(input, round, out deg, out min, out sec, out subsec);
			// Minutes and seconds are always two digits, so the digits after the point read as
			// MMSS; for example, 5°03'07" with step 1 gives "5.0307".
			return string.Format("{0}{1}.{2}{3}{4}", minus ? "-" : string.Empty, deg, min, sec, subsec);
		}

		/// <summary>
		/// 角度を度・分・秒・秒の小数の各文字列に分けます（画面表示用、符号無し）。
		/// </summary>
		public static void ToStringDMSViewNoUnit(Angle input, double round, out string deg, out string min, out string sec, out string subsec)
		{
			if (!input.HasValue)
			{
				deg = min = sec = subsec = string.Empty;
				return;
			}
			bool minus = SplitDMS(input, round, out deg, out min, out sec, out subsec);
			if (minus)
			{
				// The parts are separate fields, so the sign goes on the degrees.
				deg = "-" + deg;
			}
		}

		/// <summary>
		/// 経緯度を "度.分秒" に秒の小数5桁を付けた文字列にします。例: "35.3912345678"。
		/// </summary>
		public static string ToStringLatLon(Angle input)
		{
			// A step of 0.00001 seconds gives 5 decimals of seconds.
			return ToStringDMS(input, LatLonRound);
		}

		/// <summary>
		/// 経緯度を画面表示用の "35°39'12.34568\"" の形式にします。
		/// </summary>
		public static string ToStringLatLonView(Angle input)
		{
			return ToString(input, AngleUnit.DMS, LatLonRound, true);
		}

		/// <summary>
		/// 秒数を分秒表示にします。例: 83 は "1'23\""、-5 は "-0'05\""。
		/// </summary>
		public static string ToStringMSView(int angleSec)
		{
			int abs = Math.Abs(angleSec);
			return string.Format("{0}{1}'{2:00}\"", (angleSec < 0) ? "-" : string.Empty, abs / 60, abs % 60);
		}

		/// <summary>
		/// 路線の追加距離を ConstantData.DistanceCumulativeRound の桁数で文字列にします。
		/// </summary>
		public static string ToStringRoad(double input, bool addUnit)
		{
			if (!((Distance)input).HasValue)
			{
				return string.Empty;
			}
			// The step is read from ConstantData on each call.
			double round = ConstantData.DistanceCumulativeRound;
			string value = Distance.Round((Distance)input, DistanceUnit.Meter, round).ToString("M" + GetRountPrmKeta(round).ToString());
			return addUnit ? string.Format("{0} {1}", value, GetUnitStr(ConstantData.DistanceUnit)) : value;
		}
		#endregion

		#region 内部処理

		/// <summary>
		/// 経緯度表示の刻み（秒）
		/// </summary>
		private const double LatLonRound = 0.00001;

		/// <summary>
		/// 距離の単位を表すフォーマット文字（Distance.ToString 用）
		/// </summary>
		private static string GetDistanceFormat(DistanceUnit unit)
		{
			switch (unit)
			{
				case DistanceUnit.IFeet:
					return "I";
				case DistanceUnit.UFeet:
					return "U";
			}
			return "M";
		}

		/// <summary>
		/// 角度を秒単位の刻みで丸め、度・分（2桁）・秒（2桁）・秒の小数に分けます。
		/// </summary>
		/// <returns>負の値なら true</returns>
		private static bool SplitDMS(Angle input, double round, out string deg, out string min, out string sec, out string subsec)
		{
			if (round <= 0)
			{
				// A non-positive step is treated as 1 second.
				round = 1;
			}
			int keta = GetRountPrmKeta(round);
			// Example: step 0.1 gives keta 1 and scale 10.
			double scale = Math.Pow(10, keta);
			// Whole count of the smallest shown second fraction, so carries into minutes and
			// degrees come out exact; for example 59.96" with 0.1 becomes 1'00.0".
			double seconds = Angle.Round(input, AngleUnit.DMS, round).ToDms();
			bool minus = (seconds < 0);
			long units = (long)Math.Round(Math.Abs(seconds) * scale);
			long unitsPerSecond = (long)scale;
			long wholeSeconds = units / unitsPerSecond;
			long fraction = units % unitsPerSecond;

			// Example: 3725.5" with step 0.1 gives units 37255, wholeSeconds 3725 and fraction 5,
			// so d=1, m=2 and s=5, shown as 1°02'05.5".
			long d = wholeSeconds / 3600;
			long m = wholeSeconds % 3600 / 60;
			long s = wholeSeconds % 60;
			if (units == 0)
			{
				// A value that rounds to zero drops its sign, so no "-0°00'00"" appears.
				minus = false;
			}

			deg = d.ToString();
			min = m.ToString("00");
			sec = s.ToString("00");
			// The fraction is zero-padded to keta digits; fraction 5 with keta 2 gives "05".
			subsec = (keta > 0) ? fraction.ToString(new string('0', keta)) : string.Empty;
			return minus;
		}
		#endregion
	}
}
