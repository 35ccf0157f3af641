  using System;
  using System.Text;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 文字情報
    /// </summary>
    internal class DxfEntityText : DxfEntityBase
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityText()
      {
        BasePoint = Value3D.Empty;
        Height = 0.0;
        RotationAngle = 0.0;
        Text = "";
        HAlign = DxfTextHAlign.Left;
        VAlign = DxfTextVAlign.Baseline;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfEntityText(DxfEntityText rhs)
          : base(rhs)
      {
        BasePoint = rhs.BasePoint;
        Height = rhs.Height;
        RotationAngle = rhs.RotationAngle;
        Text = rhs.Text;
        HAlign = rhs.HAlign;
        VAlign = rhs.VAlign;
      }
      #endregion

      #region プロパティ
      /// <summary>
      /// 配置基準点(HAlign/VAlignの示す位置)
      /// </summary>
      public Value3D BasePoint
      {
        get;
        set;
      }
      public double Height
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
      public string Text
      {
        get;
        set;
      }
      public DxfTextHAlign HAlign
      {
        get;
        set;
      }
      public DxfTextVAlign VAlign
      {
        get;
        set;
      }
      public override DxfEntityType EntityType
      {
        get
        {
          return DxfEntityType.TEXT;
        }
      }
      #endregion

      #region メソッド
      /// <summary>
      /// Body部分の実施内容
      /// </summary>
      protected override void ReadBodyImpl(DxfReader dr, DxfInfo info)
      {
        // Required groups set bits: 1 first alignment X (10), 2 first alignment Y (20), 4 height
        // (40). All three give 7. The text (1) may be missing or empty; such text is dropped later
        // by OptimizeEntity.
        var p1 = Value3D.Empty;
        var p2 = Value3D.Empty;
        double height = 0.0;
        double rotation = 0.0;
        string text = "";
        int hJust = 0;
        int vJust = 0;
        UInt32 check = 0;
        DxfPair pair;
        while ((pair = ReadPairInEntity(dr)) != null)
        {
          switch (pair.Code)
          {
            case 1:
              text = ConvertControlCodes(DxfConvertUtility.GetStringValue(pair.Data, false, false, dr.LineNumber));
              break;
            case 10:
              p1.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 1u;
              break;
            case 20:
              p1.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 2u;
              break;
            case 30:
              p1.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 11:
              p2.X = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 21:
              p2.Y = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 31:
              p2.Z = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              break;
            case 40:
              height = DxfConvertUtility.GetDouble(pair.Data, dr.LineNumber);
              check |= 4u;
              break;
            case 50:
              rotation = DxfConvertUtility.GetAngle(pair.Data, dr.LineNumber);
              break;
            case 72:
              hJust = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
              break;
            case 73:
              vJust = DxfConvertUtility.GetInteger(pair.Data, dr.LineNumber);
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
        // 72: 0 left, 1 center, 2 right, 3 aligned, 4 middle, 5 fit. 73: 0 baseline, 1 bottom,
        // 2 middle, 3 top. Aligned and fit text runs along the baseline from the first point, so
        // it is anchored there at the left of the baseline. Any other justification than left
        // baseline places the text at the second alignment point, when the file gives one.
        var hAlign = DxfTextHAlign.Left;
        var vAlign = DxfTextVAlign.Baseline;
        if (hJust != 3 && hJust != 5)
        {
          switch (hJust)
          {
            case 1:
              hAlign = DxfTextHAlign.Center;
              break;
            case 2:
              hAlign = DxfTextHAlign.Right;
              break;
            case 4:
              hAlign = DxfTextHAlign.Center;
              break;
          }
          switch (vJust)
          {
            case 1:
              vAlign = DxfTextVAlign.Bottom;
              break;
            case 2:
              vAlign = DxfTextVAlign.Middle;
              break;
            case 3:
              vAlign = DxfTextVAlign.Top;
              break;
          }
          // "Middle" (72 = 4) centers the text both ways.
          if (hJust == 4 && vJust == 0)
          {
            vAlign = DxfTextVAlign.Middle;
          }
        }
        bool useSecondPoint = (hAlign != DxfTextHAlign.Left || vAlign != DxfTextVAlign.Baseline)
                              && p2.X != Value3D.EmptyValue && p2.Y != Value3D.EmptyValue;
        if (useSecondPoint && !p2.HasZ)
        {
          p2.Z = p1.Z;
        }
        this.BasePoint = useSecondPoint ? p2 : p1;
        this.Height = height;
        this.RotationAngle = rotation;
        this.Text = text;
        this.HAlign = hAlign;
        this.VAlign = vAlign;
      }
      /// <summary>
      /// 制御コード(%%d等)を文字に変換する
      /// </summary>
      public static string ConvertControlCodes(string src)
      {
        // %%d degree, %%p plus/minus, %%c diameter, %%% percent. The underline and overline
        // switches (%%u, %%o) are removed, since they carry no character. Any other %% sequence is
        // kept as written.
        if (src.IndexOf("%%", StringComparison.Ordinal) < 0)
        {
          return src;
        }
        var sb = new StringBuilder();
        int i = 0;
        while (i < src.Length)
        {
          if (i + 2 < src.Length && src[i] == '%' && src[i + 1] == '%')
          {
            char c = Char.ToLowerInvariant(src[i + 2]);
            string rep = null;
            switch (c)
            {
              case 'd': rep = "\u00B0"; break;
              case 'p': rep = "\u00B1"; break;
              case 'c': rep = "\u2300"; break;
              case '%': rep = "%"; break;
              case 'u':
              case 'o': rep = ""; break;
            }
            if (rep != null)
            {
              sb.Append(rep);
              i += 3;
              continue;
            }
          }
          sb.Append(src[i]);
          i++;
        }
        return sb.ToString();
      }
      #endregion
    }
  }
