using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace ProjectSally
{
	internal static class DoubleExtensions
	{
		/// <summary>
		/// Returns value * 180 / PI.
		/// </summary>
		/// <param name="value">A number that specifies an angle in radians.</param>
		/// <returns>The angle in degrees, which is value * 180 / PI.</returns>
		public static double ToDegrees(this double value)
		{
			return value * 180 / Math.PI;
		}

		/// <summary>
		/// Returns value / 180 * PI.
		/// </summary>
		/// <param name="value">A number that specifies an angle in degrees.</param>
		/// <returns>The angle in radians, which is value / 180 * PI.</returns>
		public static double ToRadians(this double value)
		{
			return value / 180 * Math.PI;
		}

		/// <summary>
		/// Ignores Z, the planar distance on the XY plane: (0,0,5) to (3,4,9) gives 25.
		/// </summary>
		public static double DistanceToSquared2D(this Point3D p1, Point3D other)
		{
			return (p1.X - other.X) * (p1.X - other.X) + (p1.Y - other.Y) * (p1.Y - other.Y);
		}

		public static double DistanceTo2D(this Point3D p1, Point3D other)
		{
			return Math.Sqrt(p1.DistanceToSquared2D(other));
		}

		public static double DistanceToSquared(this Point p1, Point p2)
		{
			return (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y);
		}

		/// <summary>
		/// Needs at least 16 values, read in Matrix3D constructor order M11..M14, M21..M24,
		/// M31..M34, then OffsetX, OffsetY, OffsetZ, M44.
		/// </summary>
		public static Matrix3D ToMatrix3D(this double[] values)
		{
			return new Matrix3D(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8], values[9], values[10], values[11], values[12], values[13], values[14], values[15]);
		}

		#region double NaNや未取得値（1e-37）判定拡張
		/// <summary>
		/// NaNか未取得値（1E-37）か
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsEmpty(this double value)
		{
			// NaNはIEEE Floatingpoint仕様上、自分自身にも等価にならない
			if (double.IsNaN(value))
				return true;
			if (value > 0 &&
				Math.Abs(value - 1e-37) <= 2.220446049250313e-16 * Math.Max(1, Math.Max(Math.Abs(value), Math.Abs(1e-37))))
				return true;
			return false;
		}

		/// <summary>
		/// 削除された値か
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsDeleted(this double value)
		{
			if (value >= 0)
				return false;
			if (Math.Abs(value - -1e-37) <= 2.220446049250313e-16 * Math.Max(1, Math.Max(Math.Abs(value), Math.Abs(-1e-37))))
				return true;
			return false;
		}

		#endregion double NaNや未取得値（1e-37）判定拡張
	}
}
