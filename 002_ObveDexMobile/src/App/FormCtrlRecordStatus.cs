namespace ObveDex.Mobile.App
{
    /// <summary>
    /// フォームコントローラ 登録中ステータス
    /// </summary>
    public enum FormCtrlRecordStatus
    {
        /// <summary>
        /// 失敗：同じ文字列が他の機能で使われている
        /// </summary>
        ERROR_USEDIN_OTHERFORMCTLR = -6,
        /// <summary>
        /// 失敗：表示FC/テキストCDテーブルに該当データなし、2行目が空
        /// </summary>
        ERROR_INVALID_TEXTCODE = -5,
        /// <summary>
        /// 失敗：引数が不正
        /// </summary>
        ERROR_INVALIDPARAM = -4,
        /// <summary>
        /// 失敗：強制上書きモードで実行も上書き不可能な値が含まれている
        /// </summary>
        ERROR_CANOVERWRITE = -3,
        /// <summary>
        /// 失敗：未定義エラー(例外)
        /// </summary>
        ERROR_DATABASE_UNEXPECTED = -2,
        /// <summary>
        /// 失敗：同じ文字列が他の機能で使われている
        /// </summary>
        ERROR_USEDIN_OTHERFUNCTION = -1,
        /// <summary>
        /// 成功
        /// </summary>
        OK = 0,
    }
}
