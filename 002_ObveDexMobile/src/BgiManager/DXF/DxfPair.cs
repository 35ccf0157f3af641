  /*
   * One DXF group code and its value string, read from two consecutive lines. The parameterless
   * form uses -1, the value of InvalidGroupeCode, with a null value.
   */
  namespace ObveDex.Mobile.BgiManager.DXF
  {
    /// <summary>
    /// グループコードと値ペア
    /// </summary>
    internal class DxfPair
    {
      #region 定数・スタティック
      /// <summary>
      /// 不正なグループコードを示す値
      /// </summary>
      public const int InvalidGroupeCode = -1;
      #endregion

      #region コンストラクタ
      public DxfPair()
      {
        Code = -1;
        Data = null;
      }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      public DxfPair(int code, string data)
      {
        Code = code;
        Data = data;
      }
      #endregion

      #region プロパティ
      public int Code
      {
        get;
        set;
      }
      public string Data
      {
        get;
        set;
      }
      #endregion
    }
  }
