  /*
   * Reads the body of a LINE entity into its start point P1 and end point P2, and passes groups it
   * does not own to GetCommonParams. It throws MissingParamsInEntity at LineOfSignature when a
   * coordinate or the layer is missing.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 線分情報
    /// </summary>
    internal class DxfEntityLine : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityLine()
      {
        // Both points stay Value3D.Empty until ReadBodyImpl succeeds.
        P1 = Value3D.Empty;
        P2 = Value3D.Empty;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityLine(DxfEntityLine rhs)
          : base(rhs)
      {
        P1 = rhs.P1;
        P2 = rhs.P2;
      }
      #endregion

      #region プロパティ
      public Value3D P1
      {
        get;
        set;
      }
      public Value3D P2
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.LINE;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // Required groups set bits: 1 start X (10), 2 start Y (20), 4 end X (11), 8 end Y (21).
        // All four give 15. The Z values (30, 31) are optional.
        var p1 = Value3D.Empty;
        var p2 = Value3D.Empty;
        // This is a bit mask of the required groups seen; a repeated group overwrites its value
        // but sets the same bit. A line missing only 21 ends at 7, not 15, and is rejected.
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 10:
              p1.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 1u;
              break;
            case 20:
              p1.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            // Without 30 or 31, Z stays as Value3D.Empty sets it.
            case 30:
              p1.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 11:
              p2.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 4u;
              break;
            case 21:
              p2.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 8u;
              break;
            case 31:
              p2.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        // LayerName is filled, if at all, by GetCommonParams in the default branch.
        if (check != 15u || String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        // The properties change only after every check passes, so a rejected entity keeps its
        // previous points.
        this.P1 = p1;
        this.P2 = p2;
      }
      #endregion
    }
  }
