/*
 * Waits between the blocks of a SIMA road file. On import it watches for a line whose first field
 * is A00, A01 or F00 and hands that same line to the coordinate-start, coordinate or road-start
 * state, returning the state that one returns; all other lines are skipped. On export it writes
 * the G00 header and moves to the coordinate-start state.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA道路の開始状態(座標ブロックと道路ブロックの間)
    /// </summary>
    internal class SIMARoadStartState : SIMARoadBaseState
    {
        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMARoadStartState()
        {
            Type = State.StateType.SIMA_ROAD_START;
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
            // Matches the record code as the first field, after optional spaces, followed by a
            // comma or the end of the line. "F00,1" matches, while "F001" does not.
            Regex reg = new Regex(@"^\s*(?<kind>A00|A01|F00)\s*(,|$)");
            Match m = reg.Match(strLine);
            if (m.Success)
            {
                // Passing the same line on means the record that triggered the switch is also
                // imported by the new state.
                string kind = State.GetString(m, "kind");
                if (kind == "A00")
                {
                    // 座標ブロック開始
                    return new SIMARoadCoordStartState().ImportExecute(context, param, strLine);
                }
                if (kind == "A01")
                {
                    // A00の無い座標ブロック
                    return new SIMARoadCoordState().ImportExecute(context, param, strLine);
                }
                // 道路ブロック開始
                return new SIMARoadRoadStartState().ImportExecute(context, param, strLine);
            }
            // G00、Z00などは読み飛ばす
            return this;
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
            // The out list is created first so the caller gets an empty list even when returning
            // null.
            stringList = new List<string>();
            if ((context == null) || (param == null))
            {
                // Null stops the export with nothing written.
                return null;
            }
            // G00
            stringList.Add(State.AddCRLF(string.Format("G00,04,{0:s}", param.Job.JobName)));
            // 座標ブロックへ
            return new SIMARoadCoordStartState();
        }
        #endregion Method
    }
}
