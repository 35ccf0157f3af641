/*
 * Reads and writes the coordinate block of a SIMA road file. On import each A01 line becomes a
 * DbCoordinate that is registered in the context under its point number, other lines are ignored,
 * and A99 ends the block by moving to the road start state. On export the context's coordinates
 * are written as a Z00, Z01, A00, A01 lines, A99 block, after which control passes to the
 * road-block start state.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA座標状態
    /// </summary>
    internal class SIMARoadCoordState : SIMARoadBaseState
    {
        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMARoadCoordState()
        {
            Type = State.StateType.SIMA_ROAD_COORD;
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
            // A01行を解析するRegex
            // A01,4,,-6,1.31230392575E+05,5.2213,0.000<CR><LF>
            Regex reg = new Regex(@"^(?:\s*(?<kind>A01)\s*,(?<no>[^,]*),(?<name>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*))|^(?:\s*(?<kind>A99))");
            // Spaces are allowed before the code, and an A01 line needs at least five more
            // comma-separated fields; a shorter line does not match and is skipped by returning
            // this.
            Match m = reg.Match(strLine);

            if (m.Success)
            {
                // 区分取得
                string kind = State.GetString(m, "kind");

                // A01
                // 座標行
                if (kind == "A01")
                {
                    // データ取得
                    string name = State.GetString(m, "name");
                    int pointNo = State.GetInt(m, "no");
                    Mobile.DBManager.DbCoordinate dbCoord = SIMACoordState.CreateDbCoordinate(m, name);
                    // 点名の入れ替え
                    context.AddToCoordinate(dbCoord, pointNo, param.DataCenter.PointPrefixInfo);
                    return this;
                }
                else if (kind == "A99")
                {
                    // A99
                    // SIMA道路座標ブロック終了
                    return new SIMARoadCoordEndState().ImportExecute(context, param, strLine);
                }
            }
            // 次の状態は自分自身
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
            // The list is created before the checks, so callers get a non-null list that is empty
            // when context or param is null or there are no coordinates.
            stringList = new List<string>();

            // The next state is SIMARoadRoadStartState whether or not a block was written.
            if ((context != null) && (param != null))
            {
                // 座標データが1件以上ある場合は、座標ブロックを出力する。
                if (context.CoordinateList.Count > 0)
                {
                    // Z00
                    stringList.Add(State.AddCRLF("Z00,/ 座標 /"));
                    // Z01
                    stringList.Add(State.AddCRLF("Z01,"));
                    // A00
                    stringList.Add(State.AddCRLF("A00"));
                    // A01
                    // 変換データの出力
                    SIMACoordState.GetA01BlockStringList(context.CoordinateList, ref stringList);
                    // A99
                    stringList.Add(State.AddCRLF("A99"));
                }
            }

            // 次の状態を返却
            return new SIMARoadRoadStartState();
        }
        #endregion Method
    }
}
