using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 平面直角座標系（第1系～第19系）の縮尺係数を求めます。
	/// m = m0 (1 + y² / (2 M N m0²) + y⁴ / (24 M² N² m0⁴))、m0 = 0.9999。
	/// M・N は点の緯度（原点緯度に x / M を足した近似）での子午線曲率半径と卯酉線曲率半径です。
	/// 楕円体は日本測地系（旧）なら Bessel、それ以外は GRS80 です。
	/// </summary>
	public static class ScaleFactor
	{
		/// <summary>原点での縮尺係数</summary>
		private const double M0 = 0.9999;

		/// <summary>座標系原点の緯度（秒）。添字が系番号（0 は未使用）。</summary>
		private static readonly double[] OriginLatitude = new double[20]
		{
			0,
			118800, 118800, 129600, 118800, 129600, 129600, 129600, 129600, 129600, 144000,
			158400, 158400, 158400, 93600, 93600, 93600, 93600, 72000, 93600
		};

		/// <summary>
		/// 縮尺係数を求めます。
		/// </summary>
		/// <param name="isTokyoDatum">true:日本測地系（Bessel 楕円体） false:世界測地系（GRS80）</param>
		/// <param name="zone">系番号（1～19）</param>
		/// <param name="x">X 座標（北方向、m）</param>
		/// <param name="y">Y 座標（東方向、m）</param>
		/// <returns>縮尺係数（系番号が範囲外の場合は 0）</returns>
		public static double GetPrm(bool isTokyoDatum, int zone, double x, double y)
		{
			if (zone < 1 || zone > 19)
			{
				return 0.0;
			}
			double a = isTokyoDatum ? 6377397.155 : 6378137.0;
			double f = isTokyoDatum ? 1.0 / 299.152813 : 1.0 / 298.257222101;
			double e2 = f * (2.0 - f);

			double phi0 = OriginLatitude[zone] / 3600.0 * Math.PI / 180.0;
			double m = MeridianRadius(a, e2, phi0);
			// The latitude of the point is taken as the origin latitude moved by x along the
			// meridian; the change it makes to M and N is far below the factor's precision.
			double phi = phi0 + x / m;
			m = MeridianRadius(a, e2, phi);
			double n = PrimeVerticalRadius(a, e2, phi);

			double mn = m * n;
			return M0 * (1.0 + (y * y) / (2.0 * mn * M0 * M0) + Math.Pow(y, 4) / (24.0 * mn * mn * Math.Pow(M0, 4)));
		}

		private static double MeridianRadius(double a, double e2, double phi)
		{
			double w = Math.Sqrt(1.0 - e2 * Math.Pow(Math.Sin(phi), 2));
			return a * (1.0 - e2) / Math.Pow(w, 3);
		}

		private static double PrimeVerticalRadius(double a, double e2, double phi)
		{
			double w = Math.Sqrt(1.0 - e2 * Math.Pow(Math.Sin(phi), 2));
			return a / w;
		}
	}
}
