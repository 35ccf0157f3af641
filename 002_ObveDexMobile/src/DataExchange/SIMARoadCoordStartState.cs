using System.Collections.Generic;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA座標開始状態
    /// </summary>
    internal class SIMARoadCoordStartState : SIMARoadBaseState
    {
        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMARoadCoordStartState()
        {
            Type = State.StateType.SIMA_ROAD_COORD_START;
        }
        #endregion Constructor/Destructor

        #region Method

        /// <summary>
        /// インポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="strLine">読み込みファイル文字列</param>
        /// <returns>次の状態</returns>
        public override SIMARoadBaseState ImportExecute(SIMARoadContext context, DataExchangeParam param, string strLine)
        {
            // SIMA座標状態に推意
            return new SIMARoadCoordState();
        }

        /// <summary>
        /// エクスポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="stringList">出力文字列リスト</param>
        /// <returns>次の状態</returns>
        public override SIMARoadBaseState ExportExecute(SIMARoadContext context, DataExchangeParam param, out List<string> stringList)
        {
            // stringList is always assigned, even though this state outputs nothing.
            stringList = new List<string>();

            // 変換データがない場合は何も出力しない
            // SIMA座標状態に移行
            return new SIMARoadCoordState();
        }
        #endregion Method
    }
}
