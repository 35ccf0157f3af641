  /*
   * Converts the raw value strings of DXF pairs into checked strings, integers, doubles, angles,
   * line styles and colour codes. Every parse or range failure becomes a DxfException with
   * InvalidPairValue. Each overload without a line number passes -1, the value DxfErrorUtility
   * names LINE_NUMBER_UNKNOWN.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// 変換用ユーティリティクラス
    /// </summary>
    internal static class DxfConvertUtility
    {
      #region オブジェクト変換
      /// <summary>
      /// オブジェクトを変換して文字列を返す
      /// </summary>
      public static string GetStringValue(string input, bool disableEmpty, bool toUpper)
      {
        return GetStringValue(input, disableEmpty, toUpper, -1);
      }
      /// <summary>
      /// オブジェクトを変換して文字列を返す
      /// </summary>
      public static string GetStringValue(string input, bool disableEmpty, bool toUpper, int lineNumber)
      {
        // With disableEmpty set, a null or empty input throws. ToUpper follows the current
        // culture.
        if (disableEmpty && String.IsNullOrEmpty(input))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
        return toUpper ? input.ToUpper() : input;
      }
      /// <summary>
      /// オブジェクトを変換しint型で返す
      /// </summary>
      public static int GetInteger(string src)
      {
        return GetInteger(src, -1);
      }
      /// <summary>
      /// オブジェクトを変換しint型で返す
      /// </summary>
      public static int GetInteger(string input, int lineNumber)
      {
        // Any int.Parse failure, whether bad format, overflow or null, becomes InvalidPairValue at
        // the given line.
        try
        {
          return int.Parse(input);
        }
        catch
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
      }
      /// <summary>
      /// オブジェクトを変換しdouble型で返す
      /// </summary>
      public static double GetDouble(string input)
      {
        return GetDouble(input, -1);
      }
      /// <summary>
      /// オブジェクトを変換しdouble型で返す
      /// </summary>
      public static double GetDouble(string input, int lineNumber)
      {
        // double.Parse uses the current culture's number format; any failure becomes
        // InvalidPairValue.
        try
        {
          return double.Parse(input);
        }
        catch
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
      }
      /// <summary>
      /// 度数の文字列を0～360度に正規化しラジアンで返す
      /// </summary>
      public static double GetAngle(string input, int lineNumber)
      {
        // Reduces degrees into the range 0 to 360 before converting: 370 becomes 10, and -450
        // becomes -90 and then 270, which returns 270·π/180 ≈ 4.712.
        double ang = GetDouble(input, lineNumber);
        if (ang <= -360) ang = -(-ang % 360);
        else if (ang >= 360) ang %= 360;
        if (ang < 0) ang += 360;
        return ang * Math.PI / 180;
      }
      /// <summary>
      ///  文字列を分析して線の種類を判定し返す
      /// </summary>
      public static DxfLineStyle GetLineStyle(string input)
      {
        return GetLineStyle(input, -1);
      }
      /// <summary>
      /// 文字列を分析して線の種類を判定し返す
      /// </summary>
      public static DxfLineStyle GetLineStyle(string input, int lineNumber)
      {
        // Names are matched by substring in this order and the first hit wins. So "DASHDOT2" gives
        // DASHDOT before DASHED or DOT is tried, and "CENTERX" gives CENTER. BYBLOCK and BYLAYER
        // must match the whole string, and anything unmatched counts as SOLID.
        if (string.IsNullOrEmpty(input))
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
        DxfLineStyle lineStyle;
        if (input.IndexOf("CONTINUOUS", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.SOLID;
        }
        else if (input.IndexOf("BORDER", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.BORDER;
        }
        else if (input.IndexOf("CENTER", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.CENTER;
        }
        else if (input.IndexOf("DASHDOT", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.DASHDOT;
        }
        else if (input.IndexOf("DASHED", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.DASHED;
        }
        else if (input.IndexOf("DIVIDE", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.DIVIDE;
        }
        else if (input.IndexOf("DOT", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.DOT;
        }
        else if (input.IndexOf("HIDDEN", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.HIDDEN;
        }
        else if (input.IndexOf("PHANTOM", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lineStyle = DxfLineStyle.PHANTOM;
        }
        else if (string.Compare(input, "BYBLOCK", true) == 0)
        {
          lineStyle = DxfLineStyle.BYBLOCK;
        }
        else if (string.Compare(input, "BYLAYER", true) == 0)
        {
          lineStyle = DxfLineStyle.BYLAYER;
        }
        else
        {
          lineStyle = DxfLineStyle.SOLID;
        }
        return lineStyle;
      }
      /// <summary>
      /// 文字列を変換して色コードと表示有無を返す
      /// </summary>
      public static DxfColorCode GetColorCode(string input, out bool visible)
      {
        return GetColorCode(input, out visible, -1);
      }
      /// <summary>
      /// 文字列を変換して色コードと表示有無を返す
      /// </summary>
      public static DxfColorCode GetColorCode(string input, out bool visible, int lineNumber)
      {
        // A negative number marks the item hidden while its magnitude stays the colour, so "-7"
        // gives visible false and code 7. Magnitudes above 256 throw. The parse uses the overload
        // without a line number, so a non-numeric value reports -1.
        int code = GetInteger(input);
        visible = code >= 0;
        code = Math.Abs(code);
        if (code > 256)
        {
          throw DxfErrorUtility.CreateDxfException(DxfErrorCode.InvalidPairValue, lineNumber);
        }
        return (DxfColorCode)code;
      }
      #endregion
    }
  }
