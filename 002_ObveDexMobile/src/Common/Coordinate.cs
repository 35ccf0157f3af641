using System;

namespace ObveDex.Mobile.Common
{
	/// <summary>
	/// 座標（北方向 N・東方向 E・高さ Z）を扱うクラス。
	/// 各成分は Distance（メートル）で保持し、未設定の成分は Distance.DataEmpty です。
	/// 方向角は北を 0 とした右回り（ラジアン）です。
	/// 値型なので、代入や引数渡しでは複製が渡ります。
	/// </summary>
	public struct Coordinate
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ（全成分未設定）
		/// </summary>
		public Coordinate()
			: this(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty)
		{
		}

		/// <summary>
		/// コンストラクタ（2次元座標、Z は未設定）
		/// </summary>
		/// <param name="n">北方向</param>
		/// <param name="e">東方向</param>
		public Coordinate(Distance n, Distance e)
			: this(n, e, Distance.DataEmpty)
		{
		}

		/// <summary>
		/// コンストラクタ（3次元座標）
		/// </summary>
		/// <param name="n">北方向</param>
		/// <param name="e">東方向</param>
		/// <param name="z">高さ</param>
		public Coordinate(Distance n, Distance e, Distance z)
		{
			N = n;
			E = e;
			Z = z;
		}

		/// <summary>
		/// コピーコンストラクタ
		/// </summary>
		/// <param name="src">コピー元</param>
		public Coordinate(Coordinate src)
			: this(src.N, src.E, src.Z)
		{
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 北方向（X）
		/// </summary>
		public Distance N { get; set; }

		/// <summary>
		/// 東方向（Y）
		/// </summary>
		public Distance E { get; set; }

		/// <summary>
		/// 高さ
		/// </summary>
		public Distance Z { get; set; }
		#endregion

		#region 判定

		/// <summary>
		/// N と E が設定されているかを返します。
		/// </summary>
		public bool IsExist2D()
		{
			return (N.HasValue && E.HasValue);
		}

		/// <summary>
		/// N・E・Z の全てが設定されているかを返します。
		/// </summary>
		public bool IsExist3D()
		{
			return (IsExist2D() && Z.HasValue);
		}

		/// <summary>
		/// 全成分が一致するかを返します（未設定同士は一致とみなします）。
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is Coordinate))
			{
				return false;
			}
			Coordinate target = (Coordinate)obj;
			return (N == target.N && E == target.E && Z == target.Z);
		}

		/// <summary>
		/// Equals と同じ成分からハッシュを作ります。
		/// </summary>
		public override int GetHashCode()
		{
			return N.GetHashCode() ^ (E.GetHashCode() << 1) ^ (Z.GetHashCode() << 2);
		}
		#endregion

		#region 計算

		/// <summary>
		/// 指定座標までの水平距離を計算します。
		/// どちらかの 2次元座標が無い場合は DataEmpty を返します。
		/// </summary>
		/// <param name="target">対象座標</param>
		public Distance CalcHorizontalDistance(Coordinate target)
		{
			if (!IsExist2D() || !target.IsExist2D())
			{
				return Distance.DataEmpty;
			}
			double dN = (double)target.N - (double)N;
			double dE = (double)target.E - (double)E;
			return (Distance)Math.Sqrt(dN * dN + dE * dE);
		}

		/// <summary>
		/// 指定座標までの高低差（対象 Z - 自分の Z）を計算します。
		/// どちらかの Z が無い場合は DataEmpty を返します。
		/// </summary>
		/// <param name="target">対象座標</param>
		public Distance CalcVerticalDistance(Coordinate target)
		{
			if (!Z.HasValue || !target.Z.HasValue)
			{
				return Distance.DataEmpty;
			}
			return target.Z - Z;
		}

		/// <summary>
		/// 指定座標までの斜距離を計算します。
		/// どちらかの 3次元座標が無い場合は DataEmpty を返します。
		/// </summary>
		/// <param name="target">対象座標</param>
		public Distance CalcSlopeDistance(Coordinate target)
		{
			if (!IsExist3D() || !target.IsExist3D())
			{
				return Distance.DataEmpty;
			}
			double hd = CalcHorizontalDistance(target);
			double vd = CalcVerticalDistance(target);
			return (Distance)Math.Sqrt(hd * hd + vd * vd);
		}

		/// <summary>
		/// 指定座標への方向角（北から右回り、0 以上 2π 未満）を計算します。
		/// 2次元座標が無い場合、または同一点の場合は DataEmpty を返します。
		/// </summary>
		/// <param name="target">対象座標</param>
		public Angle CalcDirectionAngle(Coordinate target)
		{
			if (!IsExist2D() || !target.IsExist2D())
			{
				return Angle.DataEmpty;
			}
			double dN = (double)target.N - (double)N;
			double dE = (double)target.E - (double)E;
			if (dN == 0.0 && dE == 0.0)
			{
				return Angle.DataEmpty;
			}
			// Atan2 of (east, north) gives the bearing from north, clockwise; for example a point
			// due east gives π/2.
			return Angle.Normalization((Angle)Math.Atan2(dE, dN));
		}

		/// <summary>
		/// 方向角 azimuth にオフセット角 offsetAngle を加えた方向へ、offsetDist だけ離れた座標を返します。
		/// Z はそのまま引き継ぎます。2次元座標が無い場合は全成分未設定の座標を返します。
		/// </summary>
		/// <param name="azimuth">基準の方向角</param>
		/// <param name="offsetAngle">基準方向からの角度（右回り）</param>
		/// <param name="offsetDist">オフセット距離</param>
		public Coordinate OffsetToLine(Angle azimuth, Angle offsetAngle, Distance offsetDist)
		{
			if (!IsExist2D() || !azimuth.HasValue || !offsetAngle.HasValue || !offsetDist.HasValue)
			{
				return new Coordinate();
			}
			double direction = (double)azimuth + (double)offsetAngle;
			return new Coordinate(
				(Distance)((double)N + (double)offsetDist * Math.Cos(direction)),
				(Distance)((double)E + (double)offsetDist * Math.Sin(direction)),
				Z);
		}

		/// <summary>
		/// 複製を作成します。
		/// </summary>
		public Coordinate Copy()
		{
			return new Coordinate(this);
		}
		#endregion

		#region 演算子

		/// <summary>
		/// 全成分が一致するか
		/// </summary>
		public static bool operator ==(Coordinate lhs, Coordinate rhs)
		{
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// いずれかの成分が異なるか
		/// </summary>
		public static bool operator !=(Coordinate lhs, Coordinate rhs)
		{
			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// 成分ごとの和（未設定の成分は未設定のまま）
		/// </summary>
		public static Coordinate operator +(Coordinate lhs, Coordinate rhs)
		{
			return new Coordinate(lhs.N + rhs.N, lhs.E + rhs.E, lhs.Z + rhs.Z);
		}

		/// <summary>
		/// 成分ごとの差（未設定の成分は未設定のまま）
		/// </summary>
		public static Coordinate operator -(Coordinate lhs, Coordinate rhs)
		{
			return new Coordinate(lhs.N - rhs.N, lhs.E - rhs.E, lhs.Z - rhs.Z);
		}

		/// <summary>
		/// 全成分のスカラー倍
		/// </summary>
		public static Coordinate operator *(Distance scale, Coordinate rhs)
		{
			return new Coordinate(scale * rhs.N, scale * rhs.E, scale * rhs.Z);
		}

		/// <summary>
		/// 全成分のスカラー倍
		/// </summary>
		public static Coordinate operator *(Coordinate lhs, Distance scale)
		{
			return scale * lhs;
		}
		#endregion

		/// <summary>
		/// "N,E,Z" 形式の文字列を返します（未設定の成分は空）。
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0},{1},{2}", N.ToString(), E.ToString(), Z.ToString());
		}
	}
}
