/*
 * Converts road point names between text and numbers: a station number, an additional distance
 * within the station, and a cumulative distance. Parsing dispatches on PointDspStyle to one of
 * three readers: a station reader (prefix, number, signed offset), a major/minor reader split by a
 * separator letter with a 1000 or 100 factor, and a plain distance reader. Every parse path ends
 * in CalcStationNO_AddDist, which splits the cumulative distance by the pitch. The static
 * ToString(int, ...) runs the reverse direction. The instance ToString(string) uses the prefix,
 * pitch and style given at construction and caches a successful result in the public properties.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Calculation;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 道路用の点名クラス
    /// </summary>
    public class RoadPointName
    {
        /// <summary>
        /// スタティックなメソッドから生成されるからprivate
        /// </summary>
        private RoadPointName()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        public RoadPointName(DataCenter dataCenter)
        {
            // The settings are copied only when both dataCenter and its Horizontal are present;
            // otherwise they stay unset and later parses run with them as they are.
            if (dataCenter != null && dataCenter.Horizontal != null)
            {
                this.Prefix = dataCenter.PointPrefixInfo.PrefixNO;
                // The main horizontal interval serves as the pitch, the distance between
                // consecutive station numbers.
                this.Pitch = dataCenter.Horizontal.IntervalMain;
                this.PointDspStyle = dataCenter.PointDspStyle;
            }
        }

        public RoadPointName(string prefix, Distance pitch, PointDspStyle pointDspStyle)
        {
            this.Prefix = prefix;
            this.Pitch = pitch;
            this.PointDspStyle = pointDspStyle;
        }

        /// <summary>
        /// These three settings are read only by the instance ToString(string); they are set only
        /// by the constructors.
        /// </summary>
        private string Prefix { get; set; }

        private Distance Pitch { get; set; }

        private PointDspStyle PointDspStyle { get; set; }

        #region Publicメソッド

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>変換文字列</returns>
        public string ToString(string input)
        {
            string pointName = string.Empty;
            int stationNO = 0;
            Distance addDist = Distance.DataEmpty;
            Distance cumulativeDist = Distance.DataEmpty;
            // Delegates to the static parser with this instance's settings.
            if (ToString(input
                , Prefix, Pitch, PointDspStyle
                , out pointName, out stationNO, out addDist, out cumulativeDist))
            {
                // The public properties change only on success; a failed parse returns an empty
                // string and leaves the previous values in place.
                this.StationNO = stationNO;
                this.AddDist = addDist;
                this.CumulativeDist = cumulativeDist;
                this.PointName = pointName;
                return pointName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 点名から測点Noと追加距離を求める
        /// </summary>
        /// <returns>取得の成功/失敗</returns>
        public bool GetNumberPoint_FromDB(DataCenter dataCenter, string input)
        {
            if (dataCenter != null)
            {
                // The lookup is done by RoadUtility rather than by parsing the text.
                NumberPoint numberPoint = RoadUtility.GetNumberPoint_FromDB(dataCenter, input);
                if (numberPoint != null)
                {
                    this.StationNO = numberPoint.StationNO;
                    this.AddDist = numberPoint.AddDist;
                    this.CumulativeDist = numberPoint.CumulativeDist;
                    // PointName keeps the caller's text as given rather than a reformatted name.
                    this.PointName = input;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 測点No, 追加距離から入力文字列を求める
        /// </summary>
        /// <param name="stationNO">測点No</param>
        /// <param name="addDist">追加距離</param>
        /// <returns>出力文字列</returns>
        public static string ToString(int stationNO, Distance addDist, Distance pitch, string prifix, PointDspStyle pointDspStyle)
        {
            // Styles fall into three groups: station-plus-offset text, major/minor split text
            // (CumulativeDist and the two SK styles, which ignore prifix), and one plain distance
            // (SP_CumulativeDist and Absolute).
            switch (pointDspStyle)
            {
                case PointDspStyle.NO_AddDist:    // 測点No＋追加距離
                    {
                        return ToString_Station(stationNO, addDist, prifix);
                    }
                case PointDspStyle.CumulativeDist: // 累加距離
                case PointDspStyle.SK_3digit:
                case PointDspStyle.SK_2digit:
                    {
                        return ToString_CumulativeDist(stationNO, addDist, pitch, pointDspStyle);
                    }
                case PointDspStyle.SP_CumulativeDist:       // 累加距離
                case PointDspStyle.Absolute:      // 絶対距離
                    {
                        return ToString_SP(stationNO, addDist, pitch, prifix, pointDspStyle);
                    }
            }
            // Any other style value is formatted as station-plus-offset.
            return ToString_Station(stationNO, addDist, prifix);
        }

        private static string ToString_Station(int stationNO, Distance addDist, string prifix)
        {
            string pointName = string.Empty;
            // An offset without a value yields an empty name.
            if (addDist.HasValue)
            {
                // The sign and zero test use the rounded offset, but the text is built from the
                // unrounded offset's absolute value. An offset that rounds to zero is therefore
                // dropped from the name entirely.
                Distance add1 = RoundCalc.RoundRoad(addDist);
                if ((double)add1 < 0)
                {
                    // Example: prifix "No", station 3, offset -4 gives "No3-" followed by
                    // ToStringRoad of 4.
                    pointName = string.Format("{0}{1}-{2}", prifix, stationNO, ToStringRoad(addDist));
                }
                else if (add1 == 0)
                {
                    pointName = string.Format("{0}{1}", prifix, stationNO);
                }
                else
                {
                    pointName = string.Format("{0}{1}+{2}", prifix, stationNO, ToStringRoad(addDist));
                }
            }
            return pointName;
        }

        private static string ToString_CumulativeDist(int stationNO, Distance addDist, Distance pitch, PointDspStyle pointDspStyle)
        {
            string pointName = string.Empty;
            if (addDist.HasValue && pitch.HasValue)
            {
                // Example with pitch 20, station 12, offset 5: cumu is 245. SK_3digit gives a=0,
                // b=245, "0+245". CumulativeDist gives "0K245". SK_2digit uses mod 100, so a=2,
                // b=45 and the result is "2+45".
                Distance cumu = RoundCalc.RoundRoad((double)stationNO * pitch + addDist);
                int mod = (pointDspStyle == PointDspStyle.SK_2digit) ? 100 : 1000;
                // The cast truncates toward zero, so for negative distances a and b share the
                // sign: -1245 gives a=-1 and b=-245.
                int a = (int)((double)cumu / mod);
                string sa = string.Empty;
                Distance b = cumu - ((double)(a * mod));
                if ((double)b < 0)
                {
                    // After this b is non-negative. A leading "-" is added only when a is 0,
                    // because a nonzero a already prints its own sign. So -245 gives "-0+245" and
                    // -1245 gives "-1+245".
                    b = Math.Abs((double)b);
                    if (a == 0)
                    {
                        sa = "-";
                    }
                }
                string pt = (pointDspStyle == PointDspStyle.CumulativeDist) ? "K" : "+";
                // A whole b is padded to 3 digits (2 for SK_2digit); a b with a fraction uses the
                // same width with three decimals.
                if (b == Math.Floor((double)b))
                {
                    string bFormat = (pointDspStyle == PointDspStyle.SK_2digit) ? "00" : "000";
                    pointName = sa + a.ToString() + pt + b.ToString(bFormat);
                }
                else
                {
                    string bFormat = (pointDspStyle == PointDspStyle.SK_2digit) ? "00.000" : "000.000";
                    pointName = sa + a.ToString() + pt + b.ToString(bFormat);
                }
            }
            return pointName;
        }

        private static string ToString_SP(int stationNO, Distance addDist, Distance pitch
            , string prifix, PointDspStyle pointDspStyle)
        {
            // Rebuilds the cumulative distance from station and offset and rounds it before
            // formatting.
            Distance cd = (double)stationNO * pitch + addDist;
            cd = RoundCalc.RoundRoad(cd);
            string str = string.Empty;
            if (pointDspStyle == PointDspStyle.Absolute)
            {
                // Absolute always uses ToStringRoad; SP_CumulativeDist uses plain Distance text
                // for whole values and ToStringRoad only when there is a fraction.
                str = prifix + ToStringRoad(cd);
            }
            else
            {
                if (cd == Math.Floor((double)cd))
                {
                    str = prifix + cd.ToString();
                }
                else
                {
                    str = prifix + ToStringRoad(cd);
                }
            }
            return str;
        }

        private static string ToStringRoad(Distance input)
        {
            // Formats the absolute value, so every caller must supply any sign itself.
            return RoundEx.ToStringRoad(Math.Abs((double)input), false);
        }

        /// <summary>
        /// 入力文字列
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 測点No
        /// </summary>
        public int StationNO { get; private set; }

        /// <summary>
        /// 追加距離
        /// </summary>
        public Distance AddDist { get; private set; }

        /// <summary>
        /// 累加距離
        /// </summary>
        public Distance CumulativeDist { get; private set; }

        #endregion

        #region 内部のPublicメソッド
        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="pointDspStyle">名称表示形式</param>
        /// <param name="pointName">求める点名</param>
        /// <param name="stationNO">求める測点No</param>
        /// <param name="addDist">求める追加距離</param>
        /// <param name="cumulativeDist">求める累加距離</param>
        /// <returns>変換の成功/失敗</returns>
        internal static bool ToString(string input, string prefix, Distance pitch, PointDspStyle pointDspStyle
            , out string pointName, out int stationNO, out Distance addDist, out Distance cumulativeDist)
        {
            // Every parse works in the program-wide distance unit; the out values start empty so a
            // false return leaves them empty.
            DistanceUnit unit = ConstantData.DistanceUnit;
            pointName = string.Empty;
            stationNO = 0;
            addDist = Distance.DataEmpty;
            cumulativeDist = Distance.DataEmpty;
            if (string.IsNullOrEmpty(input) == false)
            {
                switch (pointDspStyle)
                {
                    case PointDspStyle.NO_AddDist:    // 測点No＋追加距離
                        {
                            return ToString_Station(input, prefix, pitch, unit, out pointName, out stationNO, out addDist, out cumulativeDist);
                        }
                    case PointDspStyle.CumulativeDist: // 累加距離
                        {
                            // With no prefix, "K" is used as the separator between the major and
                            // minor parts, matching what the formatter writes for this style.
                            if (string.IsNullOrEmpty(prefix)) { prefix = "K"; }
                            return ToString_CumulativeDist(input, prefix, pitch, unit, pointDspStyle, out pointName, out stationNO, out addDist, out cumulativeDist);
                        }
                    case PointDspStyle.SP_CumulativeDist:       // 累加距離
                        {
                            // SP_CumulativeDist and Absolute share one parser, which reads a
                            // single distance after an optional prefix.
                            return ToString_SPCumulativeDist(input, prefix, pitch, unit, out pointName, out stationNO, out addDist, out cumulativeDist);
                        }
                    case PointDspStyle.SK_3digit:     //  SK-3桁distance
                    case PointDspStyle.SK_2digit:     // SK-2桁distance
                        {
                            // The SK styles default to "+" as the separator, again matching the
                            // formatter's output.
                            if (string.IsNullOrEmpty(prefix)) { prefix = "+"; }
                            return ToString_CumulativeDist(input, prefix, pitch, unit, pointDspStyle, out pointName, out stationNO, out addDist, out cumulativeDist);
                        }
                    case PointDspStyle.Absolute:      // 絶対距離
                        {
                            return ToString_SPCumulativeDist(input, prefix, pitch, unit, out pointName, out stationNO, out addDist, out cumulativeDist);
                        }
                }
                // Any other style value is parsed as station-plus-offset.
                return ToString_Station(input, prefix, pitch, unit, out pointName, out stationNO, out addDist, out cumulativeDist);
            }
            return false;
        }

        /// <summary>
        /// 測点Noから累加距離を算出する
        /// </summary>
        /// <param name="input">計算対象</param>
        /// <param name="prefixNO">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="pointName">点名</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="cumulativeDist">累加距離</param>
        /// <returns>計算の成功/失敗</returns>
        internal static bool ToString_Station(string input, string prefixNO, Distance pitch, DistanceUnit distanceUnit, out string pointName
            , out int stationNO, out Distance addDist, out Distance cumulativeDist)
        {
            pointName = string.Empty;
            stationNO = 0;
            addDist = Distance.DataEmpty;
            cumulativeDist = Distance.DataEmpty;
            if (string.IsNullOrEmpty(input) == false)
            {
                //识别码的检查
                string rcdstr = GetAfterPrefix(input, prefixNO);
                if (rcdstr != null)
                {
                    if (StringToCumulativeDist(rcdstr, pitch, ref stationNO, ref addDist, ref cumulativeDist))
                    {
                        // The station and offset are re-derived from the cumulative distance so an
                        // offset longer than the pitch is carried. Example with pitch 20: "3+25"
                        // gives 85, which becomes station 4 with offset 5.
                        CalcStationNO_AddDist(cumulativeDist, pitch
                           , ref stationNO, ref addDist);
                        // If rounding pushes the remainder up to the pitch, Calc carries it into
                        // the next station.
                        Calc(ref addDist, pitch, distanceUnit, ref stationNO);
                        // keta 1 leaves the station number unpadded.
                        return ToStringStation(prefixNO, 1, stationNO, addDist, distanceUnit, out pointName);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 測点No＋追加距離から識別文字以後を切り出し
        /// </summary>
        /// <param name="input">測点No＋追加距離</param>
        /// <param name="prefixNO">識別子</param>
        /// <returns>切り出し文字列</returns>
        private static string GetAfterPrefix(string input, string prefixNO)
        {
            // 識別文字がない場合は、入力文字をそのまま返す
            if (string.IsNullOrEmpty(prefixNO))
            {
                return input;
            }
            // 識別文字が違う場合
            if (!input.StartsWith(prefixNO, StringComparison.CurrentCultureIgnoreCase))
            {
                return null;
            }
            return input.Substring(prefixNO.Length);
        }

        /// <summary>
        /// 測点No＋追加距離の形式を数値に置き換えて累加距離を算出する
        /// </summary>
        /// <param name="stationStr">紐解きする文字列</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="stationNO">算出した局番</param>
        /// <param name="addDist">算出した追加距離</param>
        /// <param name="cumulativeDist">算出した累加距離</param>
        /// <returns>計算の成功/失敗</returns>
        private static bool StringToCumulativeDist(string stationStr, Distance pitch
            , ref int stationNO, ref Distance addDist, ref Distance cumulativeDist)
        {
            // Captures a signed integer station, then an optional signed decimal offset, with
            // spaces allowed around the sign. The pattern is not anchored at the end; any trailing
            // text is handled by StringToDistanceAdd. Example: "12+5.5" gives no "12", sgn "+",
            // add "5.5", and "12-3" gives an offset of -3.
            System.Text.RegularExpressions.Regex rg = new Regex(
                  @"^(?<no>[-+]{0,1}[0-9]+)\s*(?:(?<sgn>[-+])\s*(?<add>[0-9]*\.{0,1}[0-9]*)){0,1}\s*");

            
            Match m = rg.Match(stationStr);
            if (m.Success)
            {
                string no = m.Groups["no"].Value;
                string add = m.Groups["add"].Value;
                string sign = m.Groups["sgn"].Value;
                // An unparsable station, such as one too large for int, becomes 0.
                stationNO = StringToInt(no);

                // An empty add group, as in "12" or "12+", gives an empty offset.
                addDist = StringToDistanceMeter(sign, add);

                // Any leftover after the match must be exactly one more signed number, which is
                // added to the offset. "12+5+3" gives offset 8. If the leftover is invalid,
                // cumulativeDist stays empty, but the method still returns true.
                if (StringToDistanceAdd(stationStr, m.Length, ref addDist))
                {
                    Distance d = (double)stationNO * pitch;
                    // AddDistance keeps the station distance alone when the offset is empty, so
                    // "12" gives 12 × pitch.
                    cumulativeDist = AddDistance(d, addDist);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 局番と追加距離の計算
        /// </summary>
        /// <param name="addDist">計算して変更する追加距離</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="stationNO">計算して変更する局番</param>
        /// <returns>計算の成功/失敗</returns>
        private static bool Calc(ref Distance addDist, Distance pitch, DistanceUnit distanceUnit, ref int stationNO)
        {
            // Only one carry step is made. That suffices because the caller has already reduced
            // the offset below the pitch, and only rounding can bring it up to the pitch again.
            if (addDist != Distance.DataEmpty && pitch != Distance.DataEmpty)
            {
                addDist = RoundCumulativeDistance(addDist, distanceUnit);
                if (Math.Abs((double)addDist) >= (double)pitch)
                {
                    if ((double)addDist >= 0)
                    {
                        // Example with pitch 20: a remainder that rounds to 20 becomes 0, and the
                        // station number goes up by one.
                        addDist -= pitch;
                        stationNO = stationNO + 1;
                    }
                    else
                    {
                        addDist += pitch;
                        stationNO = stationNO - 1;
                    }
                    addDist = RoundCumulativeDistance(addDist, distanceUnit);
                }
                return true;
            }
            // Returns false and changes nothing when either value is empty; ToString_Station
            // ignores this result.
            return false;
        }

        /// <summary>
        /// 累加距離のまるめ処理
        /// </summary>
        /// <param name="input">距離</param>
        /// <param name="distanceUnit">距離単位</param>
        /// <returns>まるめ距離</returns>
        private static Distance RoundCumulativeDistance(Distance input, DistanceUnit distanceUnit)
        {
            // Rounds to the step in ConstantData.DistanceCumulativeRound, in the given unit.
            return RoundEx.Round(input, distanceUnit, ConstantData.DistanceCumulativeRound);
        }

        /// <summary>
        /// 追加距離と局番から点名を求める
        /// </summary>
        /// <param name="prefixNO">識別子</param>
        /// <param name="keta">局番の桁</param>
        /// <param name="stationNo">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="stationName">点名</param>
        /// <returns>ToStringの成功/失敗</returns>
        private static bool ToStringStation(string prefixNO, int keta, int stationNo, Distance addDist, DistanceUnit distanceUnit, out string stationName)
        {
            string stationNoStr = ToString001(stationNo, keta);
            // A zero or empty offset writes just the prefix and number, so the separator never has
            // to show a zero.
            if (addDist == 0 || addDist == Distance.DataEmpty)
            {
                stationName = string.Format("{0}{1}"
                    , prefixNO, stationNoStr);
            }
            else
            {
                // The offset text is always written without a sign, formatted to 0.001 in the
                // given unit; its sign comes only from the separator.
                string sepalater = GetSepalater(addDist);
                stationName = string.Format("{0}{1}{2}{3}"
                    , prefixNO
                    , stationNoStr
                    , sepalater
                    , ToStringCumulative(addDist, distanceUnit)
                );
            }
            return true;
        }

        private static string ToString001(int input, int keta)
        {
            string strKeta = keta.ToString();
            // Builds a format like "{0,3:d3}", where keta sets both the field width and the
            // minimum digit count. With keta 3, input 7 gives "007".
            return string.Format("{0," + strKeta + ":d" + strKeta + "}", input);
        }

        private static string GetSepalater(Distance addDist)
        {
            if (addDist == Distance.DataEmpty)
            {
                return string.Empty;
            }
            // Zero counts as negative here, but ToStringStation never passes zero.
            if ((double)addDist <= 0)
            {
                return "-";
            }
            return "+";
        }

        /// <summary>
        /// 累加距離から累加点名を算出する
        /// </summary>
        /// <param name="input">累加距離</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="pointName">点名</param>
        /// <param name="stationNO">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="cumulativeDist">累加距離</param>
        /// <returns>変換の成功/失敗</returns>
        internal static bool ToString_CumulativeDist(string input, string prefix, Distance pitch, DistanceUnit distanceUnit
            , PointDspStyle pointDspStyle, out string pointName
            , out int stationNO, out Distance addDist, out Distance cumulativeDist)
        {
            pointName = string.Empty;
            stationNO = 0;
            addDist = Distance.DataEmpty;
            cumulativeDist = Distance.DataEmpty;
            // Both input and prefix are required; the callers fill in a default prefix for these
            // styles.
            if (string.IsNullOrEmpty(input) == false && string.IsNullOrEmpty(prefix) == false)
            {
                Distance result = Distance.DataEmpty;
                prefix = prefix.ToUpper();
                // The uppercased prefix is used as a regex character class, so any one of its
                // characters acts as the separator. Matching is case-sensitive, so a lowercase "k"
                // in the input is not seen as a separator.
                string pre = string.Format("[{0}]", prefix);
                if (System.Text.RegularExpressions.Regex.Match(input, pre).Success)
                {
                    // 識別記号があれば、識別記号までのを取る
                    if (StringToCumulativeDist(input, prefix, pointDspStyle, pitch
                        , out result))
                    {
                        return CalcPrmCumulativeDist(result, prefix, pointDspStyle, pitch, distanceUnit
                        , ref pointName, ref stationNO, ref addDist, ref cumulativeDist);
                    }
                }
                else if (StringToDistance(input, out result))
                {
                    return CalcPrmCumulativeDist(result, prefix, pointDspStyle, pitch, distanceUnit
                        , ref pointName, ref stationNO, ref addDist, ref cumulativeDist);
                }
            }
            return false;
        }
        /// <summary>
        /// 入力文字列から累加距離に変更する
        /// </summary>
        /// <param name="pointDspStyle">点名表示方式</param>
        /// <param name="input">入力文字列</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="cumulativeDist">算出する累加距離</param>
        /// <returns>算出の成功/失敗</returns>
        private static bool StringToCumulativeDist(string input, string prefix
            , PointDspStyle pointDspStyle, Distance pitch, out Distance cumulativeDist)
        {
            cumulativeDist = Distance.DataEmpty;
            if (string.IsNullOrEmpty(input) == false && string.IsNullOrEmpty(prefix) == false
                 && pitch != Distance.DataEmpty)
            {
                // The part before the separator is a signed decimal count of major units. Example,
                // SK_3digit with "+": "1+245" gives 1 × 1000 plus 245, that is 1245.
                // CumulativeDist "2K050" gives 2050. The text after the separator must be
                // non-empty, so "2K" fails.
                string strRegex = @"^(?<sgn>[-+]?)(?<add>[0-9]*\.?[0-9]*)";

                System.Text.RegularExpressions.Regex rg = new Regex(
                    string.Format("{0}[{1}]", strRegex, prefix));

                Match m = rg.Match(input);
                if (m.Success)
                {
                    string sign = m.Groups["sgn"].Value;
                    string add = m.Groups["add"].Value;
                    Distance cd = StringToDistanceMeter(sign, add);
                    // SK_2digit counts major units of 100; every other style uses 1000.
                    double mod = (pointDspStyle == PointDspStyle.SK_2digit) ? 100 : 1000;
                    cumulativeDist = cd * (double)mod;

                    string str = input.Substring(m.Length, input.Length - m.Length);
                    Distance addDist = Distance.DataEmpty;
                    bool ret =  StringToDistance(str, out addDist);
                    if (ret)
                    {
                        cumulativeDist = AddDistance(cumulativeDist, addDist);
                    }
                    return ret;
                }
            }
            return false;
        }

        /// <summary>
        /// 累加距離から入力文字列を求める
        /// </summary>
        /// <param name="data">累加距離</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pointDspStyle">の累加距離表示タイプ</param>
        /// <returns>出力文字列</returns>
        private static string ToStringCumulativeDist(Distance data, string prefix, PointDspStyle pointDspStyle)
        {
            // Formatting works on the absolute value: main is the count of whole major units, and
            // sub is the whole remainder padded to 3 digits (2 for SK_2digit). Example, SK_3digit
            // with "+": 1245 gives "1+245". For a negative input, a "-" is written after the
            // separator, and another before main only when main is nonzero.
            bool isSG = (double)data >= 0;
            data = (Distance)Math.Abs((double)data);

            double mod = (pointDspStyle == PointDspStyle.SK_2digit) ? 100 : 1000;
            int main = (int)((double)(data / (Distance)mod));
            int sub = (int)((double)((data - (Distance)((int)(main * mod)))));

            string ketaStr = (pointDspStyle == PointDspStyle.SK_2digit) ? "2" : "3";
            string subStr = string.Format("{0," + ketaStr + ":d" + ketaStr + "}", sub);

            string str = string.Empty;

            if (!isSG && main != 0)
            {
                str = "-";
            }
            str = str + main.ToString() + prefix;
            if (!isSG)
            {
                str += "-";
                str += subStr;
            }
            else
            {
                str += subStr;
            }
            
            // d is the remainder including its fraction; addDist keeps only the fraction, so
            // 1245.5 leaves 0.5.
            Distance d = data - (Distance)((int)(main * mod));

            Distance addDist = d - (Distance)((int)d);

            // Only a fraction that survives rounding is appended. Only the text from its decimal
            // point on is added, because the whole part is already in sub.
            if (!IsIntegerNumber(addDist))
            {
                string addStr = ToStringCumulative(addDist, DistanceUnit.Meter);
                if (!string.IsNullOrEmpty(addStr))
                {
                    int index = addStr.IndexOf(".");
                    if (0 <= index && index < addStr.Length)
                    {
                        string tmpAdd = addStr.Substring(index, addStr.Length - index);
                        str += tmpAdd;
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// 入力した数値が整数であるかどかを判断する
        /// </summary>
        public static bool IsIntegerNumber(Distance input)
        {
            // The value is rounded to ConstantData.DistanceMeasureRound first, so values within
            // that step of a whole number count as integers.
            Distance data = RoundEx.Round(input, ConstantData.DistanceUnit, ConstantData.DistanceMeasureRound);
            if (data - (Distance)((int)data) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 累加距離から累加点名を算出する
        /// </summary>
        /// <param name="pointDspStyle">の累加距離表示タイプ</param>
        /// <param name="pointName">点名</param>
        /// <param name="stationNO">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="cumulativeDist">入力文字列を米に変更した累加距離</param>
        private static bool CalcPrmCumulativeDist(Distance cumulativeDistMeter, string prefix
            , PointDspStyle pointDspStyle, Distance pitch, DistanceUnit distanceUnit
            , ref string pointName, ref int stationNO, ref Distance addDist, ref Distance cumulativeDist)
        {
            // The station split uses the value converted to meters, but the point name is built
            // from the unconverted input value, so the name keeps the user's unit.
            cumulativeDist = FeetToMeter(cumulativeDistMeter, distanceUnit);
            pointName = ToStringCumulativeDist(cumulativeDistMeter, prefix, pointDspStyle);
            return CalcStationNO_AddDist(cumulativeDist, pitch, ref stationNO, ref addDist);
        }

        /// <summary>
        /// 入力文字列から3D-S/R 累加距離(切土,盛土等の識別子(+)あり)を算出する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="pointName">点名</param>
        /// <param name="stationNO">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="cumulativeDist">入力文字列を米に変更した累加距離</param>
        /// <returns>算出の成功/失敗</returns>
        internal static bool ToString_SPCumulativeDist(string input, string prefix, Distance pitch
            , DistanceUnit distanceUnit, out string pointName
            , out int stationNO, out Distance addDist, out Distance cumulativeDist)
        {
            Distance dist = Distance.DataEmpty;
            pointName = string.Empty;
            stationNO = 0;
            addDist = cumulativeDist = Distance.DataEmpty;

            // A wrong or missing prefix is not an error here: the whole input is then parsed as a
            // plain distance, so the prefix is optional.
            string str = GetAfterPrefix(input, prefix);
            if (str != null)
            {
                if (StringToDistance(str, out dist))
                {
                    return CalcPrmSPCumulativeDist(dist, prefix, pitch, distanceUnit
                     , ref pointName, ref stationNO, ref addDist, ref cumulativeDist);
                }
            }
            else
            {
                if (StringToDistance(input, out dist))
                {
                    return CalcPrmSPCumulativeDist(dist, prefix, pitch, distanceUnit, ref
                     pointName, ref stationNO, ref addDist, ref cumulativeDist);
                }
            }
            return false;
        }

        /// <summary>
        /// 累加距離から入力文字列を求める（切土,盛土等の識別子(+)あり)
        /// </summary>
        /// <param name="data">累加距離</param>
        /// <param name="prefix">識別子</param>
        /// <returns>出力文字列</returns>
        private static string ToStringSPCumulativeDist(Distance data, DistanceUnit distanceUnit, string prefix)
        {
            // The fraction is rounded to DistanceMeasureRound; only a nonzero fraction switches
            // the text to RoundEx formatting.
            Distance addDist = RoundEx.Round(data - (Distance)((int)data), distanceUnit, ConstantData.DistanceMeasureRound);
            string cumulativeDistStr = string.Empty;
            if (addDist != 0)
            {
                cumulativeDistStr = prefix + RoundEx.ToString((data), distanceUnit, ConstantData.DistanceMeasureRound, false);
            }
            else
            {
                cumulativeDistStr = prefix + data.ToString();
            }
            return cumulativeDistStr;
        }

        /// <summary>
        /// 3D-S/R 累加距離から累加点名を算出する
        /// </summary>
        /// <param name="cumulativeDistMeter">追加距離(米)</param>
        /// <param name="prefix">識別子</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="distanceUnit">単位</param>
        /// <param name="pointName">点名</param>
        /// <param name="stationNO">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <param name="cumulativeDist">メートルに変更した累加距離</param>
        /// <returns>計算の成功/失敗</returns>
        private static bool CalcPrmSPCumulativeDist(Distance cumulativeDistMeter, string prefix, Distance pitch
            , DistanceUnit distanceUnit, ref string pointName
            , ref int stationNO, ref Distance addDist, ref Distance cumulativeDist)
        {
            // Unlike CalcPrmCumulativeDist, the point name here is built from the value converted
            // to meters.
            cumulativeDist = FeetToMeter(cumulativeDistMeter, distanceUnit);
            pointName = ToStringSPCumulativeDist(cumulativeDist, distanceUnit, prefix);
            return CalcStationNO_AddDist(cumulativeDist, pitch, ref stationNO, ref addDist);
        }

        /// <summary>
        /// 文字列を数値に変更する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>文字列の数値</returns>
        private static int StringToInt(string input)
        {
            int data = 0;
            try
            {
                // Empty text gives 0, and a parse exception, such as an overflow, also leaves 0.
                data = string.IsNullOrEmpty(input) == false ? int.Parse(input) : 0;
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// 符号付きの文字列をメートルの距離に変更する
        /// </summary>
        /// <param name="sign">符号</param>
        /// <param name="input">文字列</param>
        /// <returns>符号付きの文字列に相当したメートルの距離</returns>
        private static Distance StringToDistanceMeter(string sign, string input)
        {
            // Example: ("-", "3.5") gives -3.5 m. Empty text, or a parse exception, gives
            // Distance.DataEmpty.
            if (string.IsNullOrEmpty(input) == false)
            {
                Distance data = Distance.DataEmpty;
                try
                {
                    data = Distance.Parse(input, DistanceUnit.Meter);
                    if (string.IsNullOrEmpty(sign) == false && sign == "-")
                    {
                        data *= -1;
                    }
                }
                catch
                {
                }
                return data;
            }
            return Distance.DataEmpty;
        }
        /// <summary>
        /// 文字列をメートルの距離に変更する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="data">文字列に相当したメートルの距離</param>
        /// <returns>符号付きの文字列に相当したメートルの距離</returns>
        private static bool StringToDistance(string input, out Distance data)
        {
            data = Distance.DataEmpty;
            if (string.IsNullOrEmpty(input) == false)
            {
                // Reads one optional sign and a decimal, then hands any leftover to
                // StringToDistanceAdd. "100-2.5" gives 97.5. The pattern can match nothing, so
                // "abc" leaves "abc" as leftover and fails.
                string strRegex = @"^(?<sgn>[-+]?)(?<add>[0-9]*\.?[0-9]*)";

                System.Text.RegularExpressions.Regex rg = new Regex(strRegex);
                Match m = rg.Match(input);
                if (m.Success)
                {
                    string sign = m.Groups["sgn"].Value;
                    string add = m.Groups["add"].Value;
                    data = StringToDistanceMeter(sign, add);

                    return StringToDistanceAdd(input, m.Length, ref data);
                }
            }
            return false;
        }

        /// <summary>
        /// 文字列から追加距離を算出する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="matchLength">数値で判定された文字列長</param>
        /// <param name="addDist">追加距離</param>
        /// <returns>計算の成功/失敗</returns>
        private static bool StringToDistanceAdd(string input, int matchLength, ref Distance addDist)
        {
            if (string.IsNullOrEmpty(input) == false)
            {
                // A match that consumes the whole string needs no further parsing and succeeds.
                if (matchLength != input.Length)
                {
                    string str = input.Substring(matchLength, input.Length - matchLength);
                    System.Text.RegularExpressions.Regex rg = new Regex(
                        @"^(?<sgn>[-+])(?<add>[0-9]*\.{0,1}[0-9]*)$");
                    Match m = rg.Match(str);
                    if (m.Success)
                    {
                        string sign = m.Groups["sgn"].Value;
                        string add = m.Groups["add"].Value;
                        Distance add_ = StringToDistanceMeter(sign, add);

                        // A bare sign gives an empty value, which is skipped while the parse still
                        // succeeds.
                        if (add_ != Distance.DataEmpty)
                        {
                            addDist = addDist + add_;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 距離から累加距離の小数を求める
        /// </summary>
        /// <param name="input">距離</param>
        /// <param name="distanceUnit">単位</param>
        /// <returns>文字列</returns>
        private static string ToStringCumulative(Distance input, DistanceUnit distanceUnit)
        {
            // Formats the absolute value in steps of 0.001 in the given unit; callers add the sign
            // separately.
            return RoundEx.ToString(Math.Abs((double)input), distanceUnit, 0.001, false);
        }

        /// <summary>
        /// 求めた累加距離の追加距離、前の追加距離を足す
        /// </summary>
        /// <param name="a">求めた累加距離</param>
        /// <param name="b">前の追加距離</param>
        /// <returns>求めた累加距離 + 前の追加距離</returns>
        private static Distance AddDistance(Distance a, Distance b)
        {
            // An empty b leaves a unchanged, and an empty a is returned as it is.
            if (a != Distance.DataEmpty && b != Distance.DataEmpty)
            {
                return a + b;
            }
            return a;
        }
        /// <summary>
        /// 累加距離、ピッチと局番と追加距離を求める
        /// </summary>
        /// <param name="cumulativeDist">累加距離</param>
        /// <param name="pitch">ピッチ</param>
        /// <param name="stationNO">局番</param>
        /// <param name="addDist">追加距離</param>
        /// <returns>算出の成功/失敗</returns>
        private static bool CalcStationNO_AddDist(Distance cumulativeDist, Distance pitch
            , ref int stationNO, ref Distance addDist)
        {
            if (cumulativeDist != Distance.DataEmpty && pitch != Distance.DataEmpty)
            {
                // This is floor division, so the offset is never negative. Example with pitch 20:
                // 85 gives station 4 with offset 5, and -5 gives station -1 with offset 15.
                if ((double)cumulativeDist >= 0)
                {
                    stationNO = (int)((double)(cumulativeDist / pitch));
                    addDist = cumulativeDist - (double)stationNO * pitch;
                }
                else
                {
                    // An exact negative multiple goes one station too far: -20 gives station -2
                    // with offset 20. In ToString_Station, Calc then folds this back to station -1
                    // with offset 0.
                    stationNO = (int)((double)(cumulativeDist / pitch)) - 1;
                    addDist = cumulativeDist - (double)stationNO * pitch;
                }
                return true;
            }
            // Either value being empty leaves stationNO and addDist as they were and returns
            // false.
            return false;
        }

        /// <summary>
        /// フィートからメートルに変換する
        /// </summary>
        /// <param name="input">ｆｔ単位の距離</param>
        /// <param name="distanceUnit">距離の単位（IFeet/UFeet/Meter）</param>
        /// <returns>メートルに変更した距離</returns>
        private static Distance FeetToMeter(Distance input, DistanceUnit distanceUnit)
        {
            Distance result = Distance.DataEmpty;
            switch (distanceUnit)
            {
                // Only the two feet units are converted, through Distance's own conversions.
                case DistanceUnit.IFeet: { result = Distance.IFeetToMeter(input); break; }
                case DistanceUnit.UFeet: { result = Distance.UFeetToMeter(input); break; }
                case DistanceUnit.Meter:
                // Meter and any other unit pass through unchanged.
                default: { result = input; break; }
            }
            return result;
        }
        #endregion
    }
}
