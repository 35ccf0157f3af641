/*
 * Turns the road block of a SIMA road file into road data and back, as one state of a line-by-line
 * state machine. On import each call takes one line and tests the record patterns in a fixed
 * order, building on two pieces of shared state: context.CurrentRoad, which must be open, and
 * context.CurrentSection, which collects points until C99 attaches it to the road. Export needs
 * only one call, which writes every road plus the closing G99 and returns null.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA道路情報(F00～F99)の状態
    /// </summary>
    /// <remarks>
    /// Import: F00 opens a road, F03 sets its start distance and pitches, C00..C99 is one element
    /// block (C01 curve, C02 clothoid, C04 reference IP) whose B01 lines name points by number,
    /// B03 gives the added distance of the last point and B04 the centre point and offset of a
    /// width stake; F99 closes the road. Export writes every road of the context that way and
    /// ends the file with G99.
    /// </remarks>
    internal class SIMARoadRoadStartState : SIMARoadBaseState
    {
        #region Constructor/Destructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SIMARoadRoadStartState()
        {
            Type = State.StateType.SIMA_ROAD_ROAD_START;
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
            Match m;
            if ((m = Regex.Match(strLine, RESTR_SIMA_F00)).Success)
            {
                int type = State.GetInt(m, "roadType");
                context.CurrentRoad = new SIMARoadData(State.GetInt(m, "groupNo"), State.GetInt(m, "roadNo"),
                                                       State.GetString(m, "roadName"), (SIMARoadData.RoadType)(type - 1));
                context.RoadDataList.Add(context.CurrentRoad);
                // A section left open from an earlier road must not catch this road's B01 lines.
                context.CurrentSection = null;
                return this;
            }
            // F00 and F99 are tested before the open-road check below, so both are accepted even
            // when no road is open; only F99 then fails.
            if ((m = Regex.Match(strLine, RESTR_SIMA_F99)).Success)
            {
                if (context.CurrentRoad == null)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                }
                context.CurrentRoad = null;
                context.CurrentSection = null;
                // 次の道路または座標ブロックへ
                return new SIMARoadStartState();
            }
            // Every line past this point, including ones that would otherwise be skipped, needs an
            // open road. Any line between an F99 and the next F00 therefore fails here.
            SIMARoadData road = context.CurrentRoad;
            if (road == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_F03)).Success)
            {
                road.StartAddDist = State.GetDistance(m, "add");
                road.StationPitch = State.GetDistance(m, "station");
                road.MiddlePitch = State.GetDistance(m, "middle");
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_C00)).Success)
            {
                // Starts as a straight section; a following C01 or C02 sets the real type on this
                // same object.
                context.CurrentSection = new SIMAElementSection(SIMAElementSection.SectionType.Line);
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_C99)).Success)
            {
                // Throws through CurrentSection when no C00 came first. The section is added only
                // here, so one whose C99 never arrives is dropped at the next C00 or F00.
                road.AddToSectionList(CurrentSection(context));
                context.CurrentSection = null;
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_C01)).Success)
            {
                SIMAElementSection section = CurrentSection(context);
                section.Type = SIMAElementSection.SectionType.radius;
                // Only the exact text "1" selects Hairpin; any other value, empty included, gives
                // Normal.
                section.IPType = (State.GetString(m, "div") == "1") ? IPType.Hairpin : IPType.Normal;
                section.Radius = State.GetDistance(m, "radius");
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_C02)).Success)
            {
                SIMAElementSection section = CurrentSection(context);
                section.Type = SIMAElementSection.SectionType.clothoid;
                section.ParamA = State.DoubleParse(State.GetString(m, "paramA"));
                section.StartRadius = State.GetDistance(m, "start");
                section.EndRadius = State.GetDistance(m, "end");
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_C04)).Success)
            {
                SIMAElementPoint refIP = new SIMAElementPoint(State.GetString(m, "name"), State.GetInt(m, "no"), Distance.DataEmpty);
                // Passed by ref so SetPointName can fill in or replace the point from the context
                // before it is stored.
                SIMAElementSection.SetPointName(context, ref refIP);
                CurrentSection(context).RefIP = refIP;
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_B01)).Success)
            {
                SIMAElementPoint point = new SIMAElementPoint(State.GetString(m, "name"), State.GetInt(m, "no"), Distance.DataEmpty);
                CurrentSection(context).AddToElementPoint(context, point);
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_B03)).Success)
            {
                // Sets the added distance on the point from the most recent B01 of the open
                // section.
                LastPoint(context).AddDist = State.GetDistance(m, "add");
                return this;
            }
            if ((m = Regex.Match(strLine, RESTR_SIMA_B04)).Success)
            {
                // 幅杭：中心点、加算距離、オフセット
                SIMAElementPoint point = LastPoint(context);
                string no = State.GetString(m, "no");
                // An empty point number is stored as -1.
                SIMAElementPoint center = new SIMAElementPoint(State.GetString(m, "name"), string.IsNullOrEmpty(no) ? -1 : int.Parse(no), Distance.DataEmpty);
                SIMAElementSection.SetPointName(context, ref center);
                point.CenterPoint = center;
                // B04 sets the added distance and offset on the same point that B03 would, and it
                // also gives that point a centre point.
                point.AddDist = State.GetDistance(m, "add");
                point.Offset = State.GetDistance(m, "offset");
                return this;
            }
            // 道路ブロック内のその他の行は読み飛ばす
            return this;
        }

        /// <summary>
        /// Shared guard for element lines: throws ERR_FORMAT instead of returning null.
        /// </summary>
        private static SIMAElementSection CurrentSection(SIMARoadContext context)
        {
            if (context.CurrentSection == null)
            {
                // C00の無いエレメント行
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            return context.CurrentSection;
        }

        /// <summary>
        /// Applies both guards: a section must be open, and it must already hold a point.
        /// </summary>
        private static SIMAElementPoint LastPoint(SIMARoadContext context)
        {
            SIMAElementPoint point = CurrentSection(context).GetTailElementPoint();
            if (point == null)
            {
                // B01の無いB03/B04
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            return point;
        }

        /// <summary>
        /// エラー表示用の点名(B01の点名)
        /// </summary>
        public override string GetPointName(string strLine, DataExchangeParam param)
        {
            // Only B01 lines yield a name. Any other line, and a null or empty one, gives the
            // empty string.
            if (!string.IsNullOrEmpty(strLine))
            {
                Match m = Regex.Match(strLine, RESTR_SIMA_B01);
                if (m.Success)
                {
                    return State.GetString(m, "name");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// エクスポート実行メソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="param">データ入出力制御データ</param>
        /// <param name="stringList">出力文字列リスト</param>
        /// <returns>次の状態(出力終了のためnull)</returns>
        public override SIMARoadBaseState ExportExecute(SIMARoadContext context, DataExchangeParam param, out List<string> stringList)
        {
            stringList = new List<string>();
            if ((context == null) || (param == null))
            {
                return null;
            }
            // Sorting a copy leaves the order of context.RoadDataList unchanged.
            List<SIMARoadData> roads = new List<SIMARoadData>(context.RoadDataList);
            roads.Sort(SIMARoadData.CompareByGroupNo);
            if (roads.Count > 0)
            {
                // The Z00 heading is written only when there is a road, but G99 is written even
                // when there are none.
                SIMAExportTool.Z00("/ 道路 /", ref stringList);
            }
            int groupNo = 1;
            foreach (SIMARoadData road in roads)
            {
                // The group number written counts from 1 in sorted order, whatever number the road
                // holds. Three roads are passed 1, 2 and 3.
                SIMAExportTool.F00(road, groupNo++, ref stringList);
                SIMAExportTool.F03(road, ref stringList);
                foreach (SIMAElementSection section in road.SectionList)
                {
                    SIMAExportTool.C00(ref stringList);
                    // A Line section writes neither C01 nor C02, but C04 is written for every
                    // section.
                    if (section.Type == SIMAElementSection.SectionType.radius)
                    {
                        SIMAExportTool.C01(section, ref stringList);
                    }
                    else if (section.Type == SIMAElementSection.SectionType.clothoid)
                    {
                        SIMAExportTool.C02(section, ref stringList);
                    }
                    SIMAExportTool.C04(section, ref stringList);
                    foreach (SIMAElementPoint point in section.ElementPntList)
                    {
                        SIMAExportTool.B01(point, ref stringList);
                        // A point with a centre point is written as B04, which carries its added
                        // distance. Any other point is written as B03.
                        if (point.CenterPoint != null)
                        {
                            SIMAExportTool.B04(point, ref stringList);
                        }
                        else
                        {
                            SIMAExportTool.B03(point, ref stringList);
                        }
                    }
                    SIMAExportTool.C99(ref stringList);
                }
                SIMAExportTool.F99(ref stringList);
            }
            SIMAExportTool.G99(ref stringList);
            // Null ends the export, since all roads were written in this one call.
            return null;
        }
        #endregion Method
    }
}
