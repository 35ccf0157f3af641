  /*
   * A three-component coordinate in which the sentinel 1.0E-37 marks a component as unset.
   * Arithmetic operators work component by component and give the sentinel wherever either operand
   * holds it, so a missing Z stays missing instead of being treated as a number. Equality compares
   * the three doubles exactly, sentinel included.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// X/Y/Zの3D座標値
    /// </summary>
    internal struct Value3D : IEquatable<Value3D>
    {
      #region コンストラクタ
      /// <summary>
      /// X,Yを指定してインスタンス初期化
      /// </summary>
      public Value3D(double x, double y)
          : this()
      {
        // Chaining to this() zero-initialises the struct before its auto-properties are assigned.
        this.X = x;
        this.Y = y;
        // The two-argument form leaves Z unset, so HasZ is false.
        this.Z = Value3D.EmptyValue;
      }
      /// <summary>
      /// X,Y,Zを指定してインスタンス初期化
      /// </summary>
      public Value3D(double x, double y, double z)
          : this()
      {
        this.X = x;
        this.Y = y;
        this.Z = z;
      }
      #endregion

      #region 定数・スタティック
      /// <summary>
      /// 未設定値
      /// </summary>
      public static readonly double EmptyValue = 1.0E-37;
      /// <summary>
      /// 未設定値
      /// </summary>
      public static readonly Value3D Empty = new Value3D(EmptyValue, EmptyValue, EmptyValue);
      #endregion

      #region プロパティ
      public double X
      {
        get;
        set;
      }
      public double Y
      {
        get;
        set;
      }
      public double Z
      {
        get;
        set;
      }
      /// <summary>
      /// True only when all three components hold the sentinel; default(Value3D) is (0, 0, 0) and
      /// is not empty.
      /// </summary>
      public bool IsEmpty
      {
        get
        {
          return (X == EmptyValue && Y == EmptyValue && Z == EmptyValue);
        }
      }
      /// <summary>
      /// False exactly when Z holds the sentinel, whatever X and Y are.
      /// </summary>
      public bool HasZ
      {
        get
        {
          return (Z != EmptyValue);
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// 回転
      /// </summary>
      /// <param name="radRotate">回転角(ラジアン)</param>
      public Value3D Rotate(double radRotate)
      {
        // The local cosRotate holds the sine and sinRotate the cosine, so the result is the usual
        // counter-clockwise rotation about the origin: (1, 0) rotated by π/2 gives (0, 1). An
        // output component is unset only when the same input component was unset, and Z is copied
        // unchanged.
        double cosRotate = Math.Sin(radRotate);
        double sinRotate = Math.Cos(radRotate);
        return new Value3D(
          (X == EmptyValue) ? EmptyValue : X * sinRotate - Y * cosRotate,
          (Y == EmptyValue) ? EmptyValue : X * cosRotate + Y * sinRotate,
          Z);
      }
      #endregion

      #region オーバーライド
      /// <summary>
      /// ==演算子オーバーライド
      /// </summary>
      public static bool operator ==(Value3D lhs, Value3D rhs)
      {
        return lhs.Equals(rhs);
      }
      /// <summary>
      /// !=演算子オーバーライド
      /// </summary>
      public static bool operator !=(Value3D lhs, Value3D rhs)
      {
        return !lhs.Equals(rhs);
      }
      /// <summary>
      /// +演算子オーバーライド
      /// </summary>
      public static Value3D operator +(Value3D lhs, Value3D rhs)
      {
        // Example: (1, 2, unset) + (3, 4, 5) gives (4, 6, unset).
        return new Value3D(
          (lhs.X == EmptyValue || rhs.X == EmptyValue) ? EmptyValue : lhs.X + rhs.X,
          (lhs.Y == EmptyValue || rhs.Y == EmptyValue) ? EmptyValue : lhs.Y + rhs.Y,
          (lhs.Z == EmptyValue || rhs.Z == EmptyValue) ? EmptyValue : lhs.Z + rhs.Z);
      }
      /// <summary>
      /// 演算子オーバーライド
      /// </summary>
      public static Value3D operator -(Value3D lhs, Value3D rhs)
      {
        return new Value3D(
          (lhs.X == EmptyValue || rhs.X == EmptyValue) ? EmptyValue : lhs.X - rhs.X,
          (lhs.Y == EmptyValue || rhs.Y == EmptyValue) ? EmptyValue : lhs.Y - rhs.Y,
          (lhs.Z == EmptyValue || rhs.Z == EmptyValue) ? EmptyValue : lhs.Z - rhs.Z);
      }
      /// <summary>
      /// 演算子オーバーライド
      /// </summary>
      public static Value3D operator *(Value3D lhs, Value3D rhs)
      {
        // Component-wise, not a dot or cross product: (2, 3, 4) * (5, 6, 7) gives (10, 18, 28).
        return new Value3D(
          (lhs.X == EmptyValue || rhs.X == EmptyValue) ? EmptyValue : lhs.X * rhs.X,
          (lhs.Y == EmptyValue || rhs.Y == EmptyValue) ? EmptyValue : lhs.Y * rhs.Y,
          (lhs.Z == EmptyValue || rhs.Z == EmptyValue) ? EmptyValue : lhs.Z * rhs.Z);
      }
      /// <summary>
      /// 演算子オーバーライド
      /// </summary>
      public static Value3D operator /(Value3D lhs, Value3D rhs)
      {
        // Component-wise; a zero divisor component follows IEEE rules and gives infinity or NaN.
        return new Value3D(
          (lhs.X == EmptyValue || rhs.X == EmptyValue) ? EmptyValue : lhs.X / rhs.X,
          (lhs.Y == EmptyValue || rhs.Y == EmptyValue) ? EmptyValue : lhs.Y / rhs.Y,
          (lhs.Z == EmptyValue || rhs.Z == EmptyValue) ? EmptyValue : lhs.Z / rhs.Z);
      }
      /// <summary>
      /// 演算子オーバーライド
      /// </summary>
      public static Value3D operator -(Value3D val)
      {
        return new Value3D(
          (val.X == EmptyValue) ? EmptyValue : -val.X,
          (val.Y == EmptyValue) ? EmptyValue : -val.Y,
          (val.Z == EmptyValue) ? EmptyValue : -val.Z);
      }
      /// <summary>
      /// オーバーライド
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj is Value3D)
        {
          return Equals((Value3D)obj);
        }
        return false;
      }
      /// <summary>
      /// オーバーライド
      /// </summary>
      public bool Equals(Value3D c)
      {
        // Exact comparison, so points differing only by rounding are unequal; OptimizeEntity's
        // zero-length LINE test relies on this equality.
        return X == c.X && Y == c.Y && Z == c.Z;
      }
      /// <summary>
      /// オーバーライド
      /// </summary>
      public override int GetHashCode()
      {
        // XOR of the component hashes, so equal values hash equally; swapping X and Y gives the
        // same hash.
        return (X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode());
      }
      #endregion
    }
  }
