  /*
   * Holds a CIRCLE entity, a centre and a radius, read from DXF pairs through the base class
   * ReadBody. ReadBodyImpl takes groups 10, 20, 30 and 40 and passes everything else to
   * GetCommonParams. It writes the properties only after the required groups and a layer name have
   * been seen.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 円情報
    /// </summary>
    internal class DxfEntityCircle : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityCircle()
      {
        Center = Value3D.Empty;
        Radius = 0.0;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityCircle(DxfEntityCircle rhs)
          : base(rhs)
      {
        Center = rhs.Center;
        Radius = rhs.Radius;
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
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.CIRCLE;
        }
      }
      #endregion
      #region メソッド
      /// <summary>
      /// Body部分の情報取り込み
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        var center = Value3D.Empty;
        double radius = 0.0;
        // Bits: 1 X, 2 Y, 4 radius. Z is optional, so a complete circle ends with 7.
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
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        // The error reports the entity's LineOfSignature, not the current reader line, and the
        // properties keep their earlier values.
        if (check != 7u || String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        this.Center = center;
        this.Radius = radius;
      }
      /// <summary>
      /// 半径情報の取り込み
      /// </summary>
      private double GetRadius(string src, int lineNumber)
      {
        // A radius of 0 or below throws InvalidPairValue with the line of the value.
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
