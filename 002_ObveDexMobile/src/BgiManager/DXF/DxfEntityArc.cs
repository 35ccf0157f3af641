  /*
   * Holds an ARC entity read from DXF pairs: centre, radius, and start and end angles in radians.
   * ReadBodyImpl is reached through the base class ReadBody. It collects the arc's own groups and
   * hands all other codes to GetCommonParams. Values are committed only after every required group
   * has been seen. The copy constructor duplicates both the common fields and the arc fields.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 円弧情報
    /// </summary>
    internal class DxfEntityArc : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityArc()
      {
        // Center starts as Value3D.Empty so that components never set keep the sentinel.
        Center = Value3D.Empty;
        Radius = 0.0;
        StartAngle = 0.0;
        EndAngle = 0.0;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityArc(DxfEntityArc rhs)
          : base(rhs)
      {
        Center = rhs.Center;
        Radius = rhs.Radius;
        StartAngle = rhs.StartAngle;
        EndAngle = rhs.EndAngle;
      }
      #endregion

      #region プロパティ
      public Value3D Center
      {
        get;
        set;
      }
      public double Radius
      {
        get;
        set;
      }
      public double StartAngle
      {
        get;
        set;
      }
      public double EndAngle
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.ARC;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        var center = Value3D.Empty;
        double radius = 0.0;
        double startAngle = 0.0;
        double endAngle = 0.0;
        // Mask of required groups seen: 1 X, 2 Y, 4 radius, 8 start angle, 16 end angle. Z (30) is
        // optional.
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
              center.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 1u;
              break;
            case 20:
              center.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            case 30:
              center.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 40:
              radius = GetRadius(pair.Data, dr.LineNumber);
              check |= 4u;
              break;
            case 50:
              startAngle = DxfConvertUtility.GetAngle(pair.Data, dr.LineNumber);
              check |= 8u;
              break;
            case 51:
              endAngle = DxfConvertUtility.GetAngle(pair.Data, dr.LineNumber);
              check |= 16u;
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        // Needs all five bits (31) and a layer name from group 8. Values reach the properties only
        // after this check, so a failed read leaves the earlier values in place.
        if (check != 31u || String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        this.Center = center;
        this.Radius = radius;
        this.StartAngle = startAngle;
        this.EndAngle = endAngle;
      }
      /// <summary>
      /// 半径を取得する
      /// </summary>
      private double GetRadius(string src, int lineNumber)
      {
        // A radius of zero or less throws InvalidPairValue at the value's line.
        double r = DxfConvertUtility.GetDouble(src, lineNumber);
        if (r <= 0)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
        return r;
      }
      #endregion
    }
  }
