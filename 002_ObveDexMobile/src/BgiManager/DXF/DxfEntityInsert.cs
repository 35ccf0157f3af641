  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// ブロック挿入情報
    /// </summary>
    internal class DxfEntityInsert : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityInsert()
      {
        // Scale factors default to 1 and the rotation to 0, as in a file that omits 41, 42, 43
        // and 50.
        BlockName = "";
        InsertionPoint = Value3D.Empty;
        ScaleFactor = new Value3D(1.0, 1.0, 1.0);
        RotationAngle = 0.0;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityInsert(DxfEntityInsert rhs)
          : base(rhs)
      {
        BlockName = rhs.BlockName;
        InsertionPoint = rhs.InsertionPoint;
        ScaleFactor = rhs.ScaleFactor;
        RotationAngle = rhs.RotationAngle;
      }
      #endregion

      #region プロパティ
      public string BlockName
      {
        get;
        set;
      }
      public Value3D InsertionPoint
      {
        get;
        set;
      }
      public Value3D ScaleFactor
      {
        get;
        set;
      }
      /// <summary>
      /// 回転角(ラジアン)
      /// </summary>
      public double RotationAngle
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.INSERT;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // Required groups set bits: 1 block name (2), 2 insertion X (10), 4 insertion Y (20). All
        // three give 7. Z (30), the scale factors (41, 42, 43) and the rotation (50) are optional.
        // Attributes (ATTRIB ... SEQEND) that follow are separate entities and are skipped by the
        // section reader.
        string blockName = "";
        var insertionPoint = Value3D.Empty;
        var scale = new Value3D(1.0, 1.0, 1.0);
        double rotation = 0.0;
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 2:
              // Upper case, like the block names of the BLOCKS section it is looked up in.
              blockName = DxfConvertUtility.GetStringValue(pair.Data, true, true, dr.LineNumber);
              check |= 1u;
              break;
            case 10:
              insertionPoint.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            case 20:
              insertionPoint.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 4u;
              break;
            case 30:
              insertionPoint.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 41:
              scale.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 42:
              scale.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 43:
              scale.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 50:
              // Radians in [0, 2π).
              rotation = DxfConvertUtility.GetAngle(pair.Data, dr.LineNumber);
              break;
            default:
              GetCommonParams(pair, info, dr.LineNumber);
              break;
          }
        }
        if (check != 7u || String.IsNullOrEmpty(LayerName))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.MissingParamsInEntity, LineOfSignature);
        }
        this.BlockName = blockName;
        this.InsertionPoint = insertionPoint;
        this.ScaleFactor = scale;
        this.RotationAngle = rotation;
      }
      #endregion
    }
  }
