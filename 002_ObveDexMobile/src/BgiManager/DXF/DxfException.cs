  /*
   * Exception raised for DXF parsing failures, carrying a DxfErrorCode and the line where the
   * failure was found, or -1 when that line is unknown.
   */
  using System;

  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// DXF例外クラス
    /// </summary>
    public class DxfException : Exception
    {
      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfException(string message, DxfErrorCode errorCode)
          : base(message)
      {
        this.ErrorCode = errorCode;
        this.LineNumber = -1;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfException(string message, DxfErrorCode errorCode, int lineNumber)
          : base(message)
      {
        this.ErrorCode = errorCode;
        this.LineNumber = lineNumber;
      }
      #endregion

      #region プロパティ
      public DxfErrorCode ErrorCode
      {
        get;
        private set;
      }
      /// <summary>
      /// Set only in the constructors; the two-argument form gives -1.
      /// </summary>
      public int LineNumber
      {
        get;
        private set;
      }
      #endregion
    }
  }
