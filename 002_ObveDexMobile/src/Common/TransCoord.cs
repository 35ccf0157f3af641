/*
 * Fits a 2D similarity (Helmert) transformation and a constant height shift that carry observed
 * coordinates into the site grid, using pairs of known and observed points. One shared instance
 * holds the point list and the parameters. The expected order is SetTransSetting (which stores a
 * copy of the list and clears all parameters), then CalcParameterHelmert, then optionally
 * CalcParamterOneShift, then CalcCoordHelmert for each coordinate. Parameters not yet fitted are
 * NaN, so converting before a successful fit yields NaN for N and E. KnownCoord's IsHorizontal and
 * IsVertical decide which pairs enter each fit.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 座標変換（GNSS の観測座標を現場の座標系に合わせる）の計算。
	/// 既知点（現場座標 Kwn）と観測点（観測座標 Obs）の組から、水平はヘルマート変換
	/// （回転・縮尺・平行移動の4パラメータ、最小二乗）を、高さは1定数の移動量を求めます。
	/// パラメータはアプリ全体で1組なので、GetInstance で同じインスタンスを使います。
	/// </summary>
	public partial class TransCoord
	{
		#region 定義

		/// <summary>
		/// 既知点の使い方
		/// </summary>
		public enum UseList
		{
			/// <summary>水平と高さの両方に使う</summary>
			SD_H_Error,
			/// <summary>水平だけに使う（高さには使わない）</summary>
			SD_Error_Only,
			/// <summary>高さだけに使う（水平には使わない）</summary>
			H_Error_Only,
		}

		/// <summary>
		/// 変換方法（SetTransSetting の transType）
		/// </summary>
		public const int TransTypeHelmert = 1;

		/// <summary>
		/// 既知点と観測点の組
		/// </summary>
		public partial class KnownCoord
		{
			public KnownCoord()
			{
				Kwn = new SurveyCoordinate();
				Obs = new SurveyCoordinate();
				// New pairs default to taking part in both the horizontal fit and the height fit.
				Checked = true;
				Use = UseList.SD_H_Error;
				SDDiff = double.NaN;
				HDiff = double.NaN;
				HOffset = double.NaN;
			}

			/// <summary>既知点（現場の座標系）</summary>
			public SurveyCoordinate Kwn { get; set; }

			/// <summary>観測点（観測した座標系）</summary>
			public SurveyCoordinate Obs { get; set; }

			/// <summary>計算に使う</summary>
			public bool Checked { get; set; }

			/// <summary>使い方</summary>
			public UseList Use { get; set; }

			/// <summary>水平の較差（未計算は NaN）</summary>
			public double SDDiff { get; set; }

			/// <summary>高さの較差（未計算は NaN）</summary>
			public double HDiff { get; set; }

			/// <summary>高さの移動量を記録した点の移動量（その他の点は NaN）</summary>
			public double HOffset { get; set; }

			/// <summary>観測点を測った GNSS 観測データの ID（無い場合は null）</summary>
			public int? RawID { get; set; }

			/// <summary>水平の計算に使えるか</summary>
			internal bool IsHorizontal
			{
				// A pair counts here only when it is ticked, is not marked height-only, and has N
				// and E on both sides; H_Error_Only pairs are left out here but can still serve
				// for heights.
				get { return Checked && Use != UseList.H_Error_Only && Kwn != null && Obs != null && Kwn.IsExist2D() && Obs.IsExist2D(); }
			}

			/// <summary>高さの計算に使えるか</summary>
			internal bool IsVertical
			{
				// Needs 3D coordinates on both sides, so a pair with a 2D known point never
				// affects OffsetZ.
				get { return Checked && Use != UseList.SD_Error_Only && Kwn != null && Obs != null && Kwn.IsExist3D() && Obs.IsExist3D(); }
			}
		}
		#endregion

		private static readonly TransCoord instance = new TransCoord();

		private List<KnownCoord> knownList = new List<KnownCoord>();

		private TransCoord()
		{
			// Starts every parameter at NaN with an empty list, so IsCalcDone stays false until a
			// fit succeeds.
			ClearTransSetting();
		}

		/// <summary>
		/// 共通のインスタンスを取得します。
		/// </summary>
		public static TransCoord GetInstance()
		{
			return instance;
		}

		#region パラメータ

		/// <summary>変換方法</summary>
		public int TransType { get; private set; }

		/// <summary>高さも変換する</summary>
		public bool Is3D { get; private set; }

		/// <summary>縮尺（未計算は NaN）</summary>
		public double Scale { get; private set; }

		/// <summary>回転角（ラジアン、北から右回り。未計算は NaN）</summary>
		public double Rotation { get; private set; }

		/// <summary>N の移動量（未計算は NaN）</summary>
		public double OffsetN { get; private set; }

		/// <summary>E の移動量（未計算は NaN）</summary>
		public double OffsetE { get; private set; }

		/// <summary>高さの移動量（未計算は NaN）</summary>
		public double OffsetZ { get; private set; }

		/// <summary>水平のパラメータが計算済みか</summary>
		public bool IsCalcDone
		{
			get { return !double.IsNaN(Scale); }
		}

		// N' = a*N - b*E + OffsetN, E' = b*N + a*E + OffsetE (a = Scale*cos, b = Scale*sin).
		private double paramA = double.NaN;
		private double paramB = double.NaN;
		#endregion

		#region 設定

		/// <summary>
		/// パラメータと既知点を消去します。
		/// </summary>
		public void ClearTransSetting()
		{
			TransType = 0;
			Is3D = false;
			knownList = new List<KnownCoord>();
			ClearParameter();
		}

		/// <summary>
		/// 変換方法と既知点を設定します（パラメータは消去されます）。
		/// </summary>
		/// <param name="transType">変換方法（1:ヘルマート変換）</param>
		/// <param name="use3D">1:高さも変換する 0:水平のみ</param>
		/// <param name="list">既知点と観測点の組</param>
		/// <returns>true:ヘルマート変換で、水平に使える点が2点以上ある</returns>
		public bool SetTransSetting(int transType, int use3D, List<KnownCoord> list)
		{
			ClearParameter();
			TransType = transType;
			Is3D = (use3D != 0);
			// A new list is built so that later changes to the caller's list do not change the
			// points used; the KnownCoord objects themselves stay shared. A null list gives an
			// empty one.
			knownList = (list != null) ? new List<KnownCoord>(list) : new List<KnownCoord>();
			// The list is stored even when this returns false; CalcParameterHelmert repeats the
			// two-point check itself.
			return (transType == TransTypeHelmert && knownList.FindAll(item => item.IsHorizontal).Count >= 2);
		}

		private void ClearParameter()
		{
			Scale = double.NaN;
			Rotation = double.NaN;
			OffsetN = double.NaN;
			OffsetE = double.NaN;
			OffsetZ = double.NaN;
			paramA = double.NaN;
			paramB = double.NaN;
		}
		#endregion

		#region 計算

		/// <summary>
		/// 水平に使える点から、ヘルマート変換のパラメータを最小二乗で求めます。
		/// 重心に寄せた座標で解くので、桁の大きい座標でも精度を保てます。
		/// </summary>
		/// <returns>true:計算できた false:点が2点未満、または観測点が1か所に重なっている</returns>
		public bool CalcParameterHelmert()
		{
			List<KnownCoord> points = knownList.FindAll(item => item.IsHorizontal);
			if (points.Count < 2)
			{
				return false;
			}

			double obsN = 0, obsE = 0, kwnN = 0, kwnE = 0;
			foreach (KnownCoord p in points)
			{
				obsN += (double)p.Obs.Coordinate.N;
				obsE += (double)p.Obs.Coordinate.E;
				kwnN += (double)p.Kwn.Coordinate.N;
				kwnE += (double)p.Kwn.Coordinate.E;
			}
			// These are the centroids of both point sets. The fit is solved on coordinates
			// relative to them, so large grid values such as 100000 m do not swamp the sums.
			obsN /= points.Count;
			obsE /= points.Count;
			kwnN /= points.Count;
			kwnE /= points.Count;

			double sumAA = 0, sumA = 0, sumB = 0;
			foreach (KnownCoord p in points)
			{
				double on = (double)p.Obs.Coordinate.N - obsN;
				double oe = (double)p.Obs.Coordinate.E - obsE;
				double kn = (double)p.Kwn.Coordinate.N - kwnN;
				double ke = (double)p.Kwn.Coordinate.E - kwnE;
				// Normal equations of least squares for N' = a·N − b·E, E' = b·N + a·E on centred
				// coordinates: a = Σ(on·kn + oe·ke) / Σ(on² + oe²) and b = Σ(on·ke − oe·kn) /
				// Σ(on² + oe²).
				sumAA += on * on + oe * oe;
				sumA += on * kn + oe * ke;
				sumB += on * ke - oe * kn;
			}
			// sumAA is zero only when every observed point sits on the observed centroid, which
			// leaves a and b undefined.
			if (sumAA <= 0)
			{
				return false;
			}

			paramA = sumA / sumAA;
			paramB = sumB / sumAA;
			// Example: observed (0,0) and (10,0) with known (100,200) and (100,210) give a = 0 and
			// b = 1. That means Scale 1 and an atan2 angle of π/2 before normalisation, and the
			// offsets come out as 100 and 200.
			Scale = Math.Sqrt(paramA * paramA + paramB * paramB);
			Rotation = (double)Angle.Normalization((Angle)Math.Atan2(paramB, paramA));
			// These offsets make the observed centroid land exactly on the known centroid.
			OffsetN = kwnN - (paramA * obsN - paramB * obsE);
			OffsetE = kwnE - (paramB * obsN + paramA * obsE);
			return true;
		}

		/// <summary>
		/// 高さに使える点から、高さの移動量（既知点 - 観測点 の平均）を求めます。
		/// </summary>
		/// <returns>true:計算できた false:高さに使える点が無い</returns>
		public bool CalcParamterOneShift()
		{
			List<KnownCoord> points = knownList.FindAll(item => item.IsVertical);
			if (points.Count == 0)
			{
				OffsetZ = double.NaN;
				return false;
			}
			double sum = 0;
			foreach (KnownCoord p in points)
			{
				sum += (double)p.Kwn.Coordinate.Z - (double)p.Obs.Coordinate.Z;
			}
			// Example: known heights 10.0 and 12.0 against observed 9.5 and 11.7 give differences
			// 0.5 and 0.3, so OffsetZ is 0.4.
			OffsetZ = sum / points.Count;
			return true;
		}

		/// <summary>
		/// 観測座標を現場の座標系に変換します。
		/// 高さは、高さの移動量があれば加え、無ければそのまま返します。
		/// </summary>
		/// <returns>{ N, E, Z }（水平が未計算の場合は N・E が NaN）</returns>
		public double[] CalcCoordHelmert(double n, double e, double z)
		{
			double[] result = new double[3];
			// Before a fit, paramA and paramB are still NaN, so both N and E come out NaN.
			result[0] = paramA * n - paramB * e + OffsetN;
			result[1] = paramB * n + paramA * e + OffsetE;
			// Z is shifted only when heights are enabled, a shift exists and z passes the Distance
			// value check; otherwise it is returned unchanged.
			result[2] = (Is3D && !double.IsNaN(OffsetZ) && ((Distance)z).HasValue) ? z + OffsetZ : z;
			return result;
		}
		#endregion
	}
}
