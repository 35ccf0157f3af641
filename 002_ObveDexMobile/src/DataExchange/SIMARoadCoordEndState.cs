using System.Collections.Generic;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA道路座標終了状態
    /// </summary>
    internal class SIMARoadCoordEndState : SIMARoadBaseState
    {
        #region Constructor/Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMARoadCoordEndState()
        {
            Type = State.StateType.SIMA_ROAD_COORD_END;
        }
        #endregion Constructor/Destructor
        /// <summary>
        /// インポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="strLine">読み込みファイル文字列</param>
        /// <returns>次の状態</returns>
        public override SIMARoadBaseState ImportExecute(SIMARoadContext context, DataExchangeParam param, string strLine)
        {
            // SIMA道路起点状態へ
            return new SIMARoadStartState();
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
            // Only the import path passes through this state; export goes from the coordinate
            // state straight to the road start state.
            throw new System.Exception("The method or operation is not implemented.");
        }
    }
}
