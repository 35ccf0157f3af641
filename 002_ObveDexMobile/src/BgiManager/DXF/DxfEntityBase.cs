  /*
   * Base for every DXF entity read from pairs, keeping its layer, colour and line style. ReadBody
   * resets those common values and then calls the subclass's ReadBodyImpl, which passes codes it
   * does not handle to GetCommonParams. Static helpers read an entity's pairs up to the next code
   * 0 pair, skip unwanted entities and map a type name to a new entity object. After loading,
   * OptimizeEntity checks an entity against the loaded layers and blocks, fixing its layer or
   * dropping it when degenerate.
   */
  using System;
  using System.Linq;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 図形情報ベース
    /// </summary>
    internal abstract class DxfEntityBase
    {
      #region プロパティ
      /// <summary>
      /// エンティティの種別
      /// </summary>
      public abstract DxfEntityType EntityType
      {
        get;
      }
      #endregion

      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityBase()
      {
        // Colour and line style default to BYLAYER; LineOfSignature stays -1 until a caller sets
        // it.
        ColorCode = DxfColorCode.BYLAYER;
        LineStyle = DxfLineStyle.BYLAYER;
        LayerName = "";
        LineOfSignature = -1;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityBase(DxfEntityBase rhs)
      {
        ColorCode = rhs.ColorCode;
        LineStyle = rhs.LineStyle;
        LayerName = rhs.LayerName;
        LineOfSignature = rhs.LineOfSignature;
      }
      #endregion

      #region プロパティ
      public int LineOfSignature
      {
        get;
        set;
      }
      public DxfColorCode ColorCode
      {
        get;
        set;
      }
      public DxfLineStyle LineStyle
      {
        get;
        set;
      }
      public string LayerName
      {
        get;
        set;
      }
      /// <summary>
      /// Returns EntityType unless a subclass overrides it.
      /// </summary>
      public virtual DxfEntityType SourceType
      {
        get
        {
          return EntityType;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// 生成情報の取得
      /// </summary>
      public static DxfPair ReadSignature(DxfReader dr)
      {
        // Null means the section gave no more pairs; any pair that is not code 0 with a non-empty
        // name throws ExpectedEntityType.
        var pair = DxfSectionBase.ReadPairInSection(dr);
        if (pair != null)
        {
          if (pair.Code != 0 || string.IsNullOrEmpty(pair.Data))
          {
            throw DxfErrorUtility.CreateDxfException(DxfErrorCode.ExpectedEntityType, dr.LineNumber);
          }
        }
        return pair;
      }
      /// <summary>
      /// Body部分の読み込み
      /// </summary>
      public void ReadBody(DxfReader dr, DxfInfo info)
      {
        // The reset keeps a reused object from carrying over an earlier layer, which matters
        // because subclasses reject an empty LayerName.
        ColorCode = DxfColorCode.BYLAYER;
        LineStyle = DxfLineStyle.BYLAYER;
        LayerName = "";
        ReadBodyImpl(dr, info);
      }
      #region スタティック
      /// <summary>
      /// エンティティの情報の飛ばす
      /// </summary>
      public static void SkipEntity(DxfReader dr)
      {
        while (ReadPairInEntity(dr) != null)
        {
          // nop
        }
      }
      /// <summary>
      /// エンティティの情報の格納場所から初期値まで読み込む
      /// </summary>
      public static DxfPair ReadPairInEntity(DxfReader dr)
      {
        // A code 0 pair starts the next entity or closes the container, so it is pushed back and
        // null is returned; the next read gets that pair again.
        var pair = DxfSectionBase.ReadPairInSection(dr);
        if (pair != null && pair.Code == 0)
        {
          dr.UnreadPair(pair);
          pair = null;
        }
        return pair;
      }
      /// <summary>
      /// エンティティ情報を作成
      /// </summary>
      public static DxfEntityBase CreateEntity(string entityTypeName, DxfInfo info)
      {
        DxfEntityBase ent = null;
        // ToUpper makes matching case-insensitive. INSERT is built only with ExpandBlocks and TEXT
        // only with ImportText; a null result tells the caller to skip the entity.
        switch (entityTypeName.ToUpper())
        {
          case "ARC":
            ent = new DxfEntityArc();
            break;
          case "CIRCLE":
            ent = new DxfEntityCircle();
            break;
          case "INSERT":
            ent = info.ExpandBlocks ? new DxfEntityInsert() : null;
            break;
          case "LINE":
            ent = new DxfEntityLine();
            break;
          case "LWPOLYLINE":
            ent = new DxfEntityLWPolyline();
            break;
          case "POINT":
            ent = new DxfEntityPoint();
            break;
          case "POLYLINE":
            ent = new DxfEntityPolyline();
            break;
          case "SPLINE":
            ent = new DxfEntitySpline();
            break;
          case "TEXT":
            ent = info.ImportText ? new DxfEntityText() : null;
            break;
          default:
            ent = null;
            break;
        }
        return ent;
      }
      /// <summary>
      /// エンティティ情報を最適化
      /// </summary>
      public static DxfEntityBase OptimizeEntity(DxfEntityBase en, DxfInfo info)
      {
        // An entity on a layer missing from the tables moves to layer "0", and its BYLAYER style
        // and colour become SOLID and DEFAULT.
        if (!info.TablesSection.Layers.ContainsKey(en.LayerName))
        {
          en.LayerName = "0";
          if (en.LineStyle == DxfLineStyle.BYLAYER)
          {
            en.LineStyle = DxfLineStyle.SOLID;
          }
          if (en.ColorCode == DxfColorCode.BYLAYER)
          {
            en.ColorCode = DxfColorCode.DEFAULT;
          }
        }
        // Degenerate entities return null: a LINE whose P1 equals P2 exactly, and a POLYLINE with
        // fewer than two vertices. Also dropped are a circle or arc without a positive radius, an
        // arc with equal normalised angles (0 and 360 degrees both become 0), empty TEXT, and an
        // INSERT naming an unknown block. Other types return after the layer step.
        if (en.EntityType == DxfEntityType.LINE)
        {
          var line = (DxfEntityLine)en;
          if (line.P1 == line.P2)
          {
            return null;
          }
        }
        else if (en.EntityType == DxfEntityType.POLYLINE)
        {
          var pl = (DxfEntityPolyline)en;
          if (pl.Vertices.Count < 2)
          {
            return null;
          }
        }
        else if (en.EntityType == DxfEntityType.CIRCLE)
        {
          var circle = (DxfEntityCircle)en;
          if (circle.Radius <= 0.0)
          {
            return null;
          }
        }
        else if (en.EntityType == DxfEntityType.ARC)
        {
          var arc = (DxfEntityArc)en;
          if (arc.Radius <= 0.0 || arc.StartAngle == arc.EndAngle)
          {
            return null;
          }
        }
        else if (en.EntityType == DxfEntityType.TEXT)
        {
          var text = ((DxfEntityText)en);
          if (String.IsNullOrEmpty(text.Text))
          {
            return null;
          }
        }
        else if (en.EntityType == DxfEntityType.INSERT)
        {
          var insert = (DxfEntityInsert)en;
          if (!info.BlocksSection.Blocks.ContainsKey(insert.BlockName))
          {
            return null;
          }
        }
        return en;
      }
      #endregion
      /// <summary>
      /// Body部分の実行処理
      /// </summary>
      protected abstract void ReadBodyImpl(DxfReader dr, DxfInfo info);
      /// <summary>
      /// 共通部分の実行処理
      /// </summary>
      protected void GetCommonParams(DxfPair pair, DxfInfo info, int lineNumber)
      {
        // Group 6 sets the line style, 8 the upper-cased layer name (empty throws), and 62 the
        // colour. The visibility from a negative colour is discarded, and other codes are ignored.
        switch (pair.Code)
        {
          case 6:
            LineStyle = DxfConvertUtility.GetLineStyle(pair.Data, lineNumber);
            break;
          case 8:
            LayerName = DxfConvertUtility.GetStringValue(pair.Data, true, true, lineNumber);
            break;
          case 62:
            bool visible;
            ColorCode = DxfConvertUtility.GetColorCode(pair.Data, out visible, lineNumber);
            break;
        }
      }

      #endregion
    }
  }
