  /*
   * Maps each DxfErrorCode to a fixed English message and builds DxfException objects from it,
   * with or without a line number. The factory methods only create the exception; the parsing code
   * throws what they return, so the stack trace begins at that throw.
   */
  using System.Collections.Generic;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// エラー処理
    /// </summary>
    internal static class DxfErrorUtility
    {
      #region 定数・スタティック
      /// <summary>
      /// 未知の行番号
      /// </summary>
      public const int LINE_NUMBER_UNKNOWN = -1;
      #endregion

      #region public メソッド
      /// <summary>
      /// エラーコードからメッセージを返す
      /// </summary>
      public static string GetMessage(DxfErrorCode errorCode)
      {
        // Codes missing from the table give an empty message instead of failing; Success also maps
        // to an empty message.
        if (!_ErrorMessageTbl.ContainsKey(errorCode))
        {
          return "";
        }
        return _ErrorMessageTbl[errorCode];
      }
      /// <summary>
      /// エラー例外を発行する
      /// </summary>
      public static DxfException CreateDxfException(DxfErrorCode errorCode)
      {
        // This overload leaves LineNumber at -1.
        return new DxfException(GetMessage(errorCode), errorCode);
      }
      /// <summary>
      /// エラー例外を発行する
      /// </summary>
      public static DxfException CreateDxfException(DxfErrorCode errorCode, int lineNumber)
      {
        return new DxfException(GetMessage(errorCode), errorCode, lineNumber);
      }
      #endregion

      #region 内部変数
      /// <summary>
      /// エラーメッセージテーブル
      /// </summary>
      private static readonly Dictionary<DxfErrorCode, string> _ErrorMessageTbl =
          new Dictionary<DxfErrorCode, string>()
                {
                {DxfErrorCode.Success,                  ""},
                {DxfErrorCode.InvalidGroupCode,			"Invalid group code."},
                {DxfErrorCode.MissingPairValue,			"There is no value associated with the group code."},
                {DxfErrorCode.InvalidPairValue,			"Invalid value."},
                {DxfErrorCode.MissingEOF,			    "Missing 'EOF'.At the end of the file, Group code '0' and 'EOF' is required."},
                {DxfErrorCode.UnexpectedKeyword,		"Unexpected keyword."},
                {DxfErrorCode.InvalidCoordinateOrder,   "Invalid coordinate system. Coordinate values must have X and Y value in the order of 'XYZ' or 'YXZ'."},
                {DxfErrorCode.ExpectedSECTION,			"Unexpected keyword.Group code '0' and 'SECTION' is expected here."},
                {DxfErrorCode.MissingSectionName,		"Unexpected group code.Group code '2' and section name is expected  here."},
                {DxfErrorCode.MissingENDSEC,			"Unexpected keyword.Group code '0' and 'ENDSEC' is expected  here."},
                {DxfErrorCode.ExpectedTABLE,			"Unexpected keyword.Group code '0' and 'TABLE' is expected here."},
                {DxfErrorCode.MissingTableType,			"Table name is missing in this table."},
                {DxfErrorCode.MissingENDTAB,			"Unexpected keyword.Group code '0' and 'ENDTAB' is expected here."},
                {DxfErrorCode.ExpectedLAYER,			"Unexpected keyword.Group code '0' and 'LAYER' is expected here."},
                {DxfErrorCode.MissingParamsInLayer,		"Indispensable parameter is missing in this layer."},
                {DxfErrorCode.ExpectedBLOCK,			"Unexpected keyword.Group code '0' and 'BLOCK' is expected here."},
                {DxfErrorCode.MissingENDBLK,			"Unexpected keyword.Group code '0' and 'ENDBLK' is expected  here."},
                {DxfErrorCode.MissingParamsInBlock,		"Indispensable parameter is missing in this block."},
                {DxfErrorCode.ExpectedEntityType,		"Unexpected keyword.Group code '0' and Entity type is expected here."},
                {DxfErrorCode.MissingSEQEND,			"Unexpected keyword.Group code '0' and 'SEQEND' is expected  here."},
                {DxfErrorCode.MissingParamsInEntity,	"Indispensable parameter is missing in this entity."},
                {DxfErrorCode.InvalidSplineParams,		"Parameters of the spline curve is incorrect."},
          };
      #endregion
    }
  }
