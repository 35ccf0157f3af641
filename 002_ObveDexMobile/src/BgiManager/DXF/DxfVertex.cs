  /*
   * One polyline vertex: a point, a bulge value and vertex flags. Unless given, the point defaults
   * to Value3D.Empty, the bulge to 0 and the flags to None. The copy constructor copies all three,
   * and because Value3D is a struct the point is copied by value.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 頂点
    /// </summary>
    internal class DxfVertex
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfVertex()
      {
        P = Value3D.Empty;
        Bulge = 0.0;
        Flags = DxfVertexFlags.None;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfVertex(Value3D p)
      {
        P = p;
        Bulge = 0.0;
        Flags = DxfVertexFlags.None;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfVertex(Value3D p, double bulge, DxfVertexFlags flags)
      {
        P = p;
        Bulge = bulge;
        Flags = flags;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfVertex(DxfVertex rhs)
      {
        P = rhs.P;
        Bulge = rhs.Bulge;
        Flags = rhs.Flags;
      }
      #endregion

      #region プロパティ
      public Value3D P
      {
        get;
        set;
      }
      public double Bulge
      {
        get;
        set;
      }
      public DxfVertexFlags Flags
      {
        get;
        set;
      }
      #endregion
    }
  }
