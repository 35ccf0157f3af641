  /*
   * Reads the body of a POINT entity into P. X and Y are required, Z is taken only when given, and
   * other groups go to GetCommonParams.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 点情報
    /// </summary>
    internal class DxfEntityPoint : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityPoint()
      {
        P = Value3D.Empty;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityPoint(DxfEntityPoint rhs)
          : base(rhs)
      {
        P = rhs.P;
      }
      #endregion

      #region プロパティ
      public Value3D P
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.POINT;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // Required groups set bits: 1 X (10), 2 Y (20). Z (30) is optional.
        var p = Value3D.Empty;
        // Bits 1 and 2 record X and Y. A point with only a 10 ends at 1 and is rejected, as is one
        // that lacks a layer.
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
              p.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 1u;
              break;
            case 20:
              p.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            // A missing 30 leaves Z as Value3D.Empty sets it.
            case 30:
              p.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        // The error carries LineOfSignature, not the current reader line that the per-group errors
        // use.
        if (check != 3u || String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        // P is replaced only after the checks, so a rejected entity keeps its old value.
        this.P = p;
      }
      #endregion
    }
  }
