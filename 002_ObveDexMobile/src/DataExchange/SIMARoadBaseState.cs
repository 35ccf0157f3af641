/*
 * Base for the SIMA road import and export states: each concrete state parses one input line in
 * ImportExecute or emits its block in ExportExecute, and returns the state to use next. Both
 * abstract overloads take a SIMARoadContext. The Context-typed members inherited from State are
 * overridden to throw, so these states work only through the SIMARoadContext overloads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMAデータ入出力用基底状態
    /// </summary>
    public abstract class SIMARoadBaseState : State
    {
        #region Method

        /// <summary>
        /// インポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="strLine">読み込みファイル文字列</param>
        /// <returns>次の状態</returns>
        public abstract SIMARoadBaseState ImportExecute(SIMARoadContext context, DataExchangeParam param, string strLine);

        /// <summary>
        /// エクスポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="stringList">出力文字列リスト</param>
        /// <returns>次の状態</returns>
        public abstract SIMARoadBaseState ExportExecute(SIMARoadContext context, DataExchangeParam param, out List<string> stringList);


        /// <summary>
        /// This override throws whatever the arguments are.
        /// </summary>
        public override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string>stringList)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        #endregion Method
    }
}
