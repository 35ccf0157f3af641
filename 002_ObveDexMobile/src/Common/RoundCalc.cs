using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 計算内部で使う丸め・比較を提供します。
	/// 表示の丸め（RoundEx）とは別に、設定に依存しない固定の精度で丸めます。
	/// 距離は 0.1mm（0.0001m）、角度は 0.1秒、路線の追加距離は 1mm です。
	/// </summary>
	public static class RoundCalc
	{
		/// <summary>
		/// 距離の内部精度 (m)
		/// </summary>
		public const double DistancePrecision = 0.0001;

		/// <summary>
		/// 角度の内部精度 (秒)
		/// </summary>
		public const double AnglePrecision = 0.1;

		/// <summary>
		/// 路線の追加距離の精度 (m)
		/// </summary>
		public const double RoadPrecision = 0.001;

		#region Round

		/// <summary>
		/// 距離を内部精度で丸めます。
		/// </summary>
		public static Distance Round(Distance input)
		{
			return Distance.Round(input, DistanceUnit.Meter, DistancePrecision);
		}

		/// <summary>
		/// 数値を距離と同じ内部精度で丸めます。
		/// </summary>
		public static double Round(double input)
		{
			return (double)Round((Distance)input);
		}

		/// <summary>
		/// 角度を内部精度（0.1秒）で丸めます。
		/// </summary>
		public static Angle Round(Angle input)
		{
			return Angle.Round(input, AngleUnit.DMS, AnglePrecision);
		}

		/// <summary>
		/// 座標の各成分を内部精度で丸めます。
		/// </summary>
		public static Coordinate Round(Coordinate input)
		{
			return new Coordinate(Round(input.N), Round(input.E), Round(input.Z));
		}

		/// <summary>
		/// 路線の追加距離を 1mm 単位で丸めます。
		/// </summary>
		public static Distance RoundRoad(double input)
		{
			return Distance.Round((Distance)input, DistanceUnit.Meter, RoadPrecision);
		}
		#endregion

		#region Compare

		/// <summary>
		/// 内部精度で丸めた距離を比較します。
		/// 未設定同士は等しく、未設定は設定済みの値より小さいとみなします。
		/// </summary>
		/// <returns>-1:lhs が小さい 0:等しい 1:lhs が大きい</returns>
		public static int Compare(Distance lhs, Distance rhs)
		{
			if (!lhs.HasValue || !rhs.HasValue)
			{
				return lhs.HasValue.CompareTo(rhs.HasValue);
			}
			return Math.Sign(((double)Round(lhs)).CompareTo((double)Round(rhs)));
		}

		/// <summary>
		/// 内部精度（距離と同じ桁）で丸めた温度を比較します。
		/// </summary>
		/// <returns>-1:lhs が小さい 0:等しい 1:lhs が大きい</returns>
		public static int Compare(Temperature lhs, Temperature rhs)
		{
			return Compare(lhs.HasValue ? (Distance)(double)lhs : Distance.DataEmpty, rhs.HasValue ? (Distance)(double)rhs : Distance.DataEmpty);
		}

		/// <summary>
		/// 内部精度（距離と同じ桁）で丸めた気圧を比較します。
		/// </summary>
		/// <returns>-1:lhs が小さい 0:等しい 1:lhs が大きい</returns>
		public static int Compare(Pressure lhs, Pressure rhs)
		{
			return Compare(lhs.HasValue ? (Distance)(double)lhs : Distance.DataEmpty, rhs.HasValue ? (Distance)(double)rhs : Distance.DataEmpty);
		}

		/// <summary>
		/// 内部精度（0.1秒）で丸めた角度を比較します。
		/// </summary>
		/// <returns>-1:lhs が小さい 0:等しい 1:lhs が大きい</returns>
		public static int Compare(Angle lhs, Angle rhs)
		{
			if (!lhs.HasValue || !rhs.HasValue)
			{
				return lhs.HasValue.CompareTo(rhs.HasValue);
			}
			return Math.Sign(((double)Round(lhs)).CompareTo((double)Round(rhs)));
		}
		#endregion

		#region Equals

		/// <summary>
		/// N・E・Z が内部精度で等しいかを返します（Z は未設定同士も等しいとみなします）。
		/// </summary>
		public static bool Equals(Coordinate lhs, Coordinate rhs)
		{
			return (Equals2D(lhs, rhs) && Compare(lhs.Z, rhs.Z) == 0);
		}

		/// <summary>
		/// N・E が内部精度で等しいかを返します。
		/// </summary>
		public static bool Equals2D(Coordinate lhs, Coordinate rhs)
		{
			return (Compare(lhs.N, rhs.N) == 0 && Compare(lhs.E, rhs.E) == 0);
		}
		#endregion

		#region Subtract

		/// <summary>
		/// 差を計算し、内部精度で丸めます（どちらかが未設定なら未設定）。
		/// </summary>
		public static Distance Subtract(Distance lhs, Distance rhs)
		{
			return Round(lhs - rhs);
		}

		/// <summary>
		/// 座標の成分ごとの差（lhs - rhs）を計算し、内部精度で丸めます。
		/// </summary>
		public static Coordinate Subtract(Coordinate lhs, Coordinate rhs)
		{
			return new Coordinate(Subtract(lhs.N, rhs.N), Subtract(lhs.E, rhs.E), Subtract(lhs.Z, rhs.Z));
		}
		#endregion
	}
}
