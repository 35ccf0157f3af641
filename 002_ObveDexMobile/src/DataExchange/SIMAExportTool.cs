/*
 * Formats SIMA record lines into a caller-supplied string list, one static method per record code.
 * The records are element point (B01), added distance (B03), offset (B04), curve range and
 * parameters (C01, C02), IP reference (C04), road header and setup (F00, F03), comment (Z00), and
 * the bare markers C00, C99, F99 and G99. Each method builds its comma-separated line with
 * string.Format, passes it through State.AddCRLF and appends it. It returns true when a line was
 * written and false when its input checks fail, so the caller sets the record order by the order
 * of its calls.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMAエクスポートツール
    /// </summary>
    internal class SIMAExportTool
    {
        /// <summary>
        /// B01
        /// エレメント点行
        /// </summary>
        /// <param name="point">格納データ</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool B01(SIMAElementPoint point, ref List<string> stringList)
        {
            if((point != null) && (stringList != null))
            {
                // The {0,5} alignment right-aligns the number in a five-character field, so point
                // 12 named P12 becomes "B01,   12,P12".
                string buff = string.Format("B01,{0,5},{1:s}", point.PointNo, point.PointName);
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        /// B03
        /// 検測距離グループの追加及び検測距離行
        /// </summary>
        /// <param name="point">格納データ</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        /// <remarks>
        /// 検測距離が入力されている場合のみ出力
        /// </remarks>
        public static bool B03(SIMAElementPoint point, ref List<string> stringList)
        {
            // A point whose AddDist is still Distance.DataEmpty writes no B03 line and returns
            // false, so false here can mean that there was nothing to write as well as a null
            // argument.
            if((point != null) && (stringList != null) && (point.AddDist != Common.Distance.DataEmpty))
            {
                string buff = string.Format("B03,{0:s}", State.ToStringOutput(point.AddDist));
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        /// B04
        /// オフセット行
        /// </summary>
        /// <param name="point">格納データ</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool B04(SIMAElementPoint point, ref List<string> stringList)
        {
            if((point != null) && (stringList != null))
            {
                // Fields are the center point's number and name, the point's own added distance,
                // and its offset, which uses the coordinate formatter rather than the distance
                // one.
                string buff = string.Format("B04,{0,5},{1:s},{2:s},{3:s}",
                    point.CenterPoint.PointNo, point.CenterPoint.PointName,
                    State.ToStringOutput(point.AddDist), State.ToStringCoordOutput(point.Offset));
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        ///C00
        ///SIMA-XMLファイル検測ブロック開始
        /// </summary>
        public static bool C00(ref List<string> stringList)
        {
            return GetSimaData("C00", ref stringList);
        }

        /// <summary>
        /// SIMAデータ取得
        /// </summary>
        /// <param name="key">[STRING]キー名</param>
        /// <param name="stringList">[STRING]出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        private static bool GetSimaData(string key, ref List<string> stringList)
        {
            if (stringList != null)
            {
                // Marker records carry no data fields, so the line is only the key.
                stringList.Add(State.AddCRLF(key));
                return true;
            }
            return false;
        }

        /// <summary>
        /// C01
        /// 曲線範囲種別行
        /// </summary>
        /// <param name="section">エレメントブロック</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool C01(SIMAElementSection section, ref List<string> stringList)
        {
            if((section != null) && (stringList != null))
            {
                const string FormatLiteral = "C01,{0:d},{1:s}";

                /* 出力フォーマット
                * Dat.1	0 or1	曲線範囲種別	固定
                * 1 or 2	          0：組合せなし
                * 1：組合せありかつ曲線の場合
                * 1: 組合せありかつ曲線なしかつ
                * 曲線長が区間距離以下の場合
                */
                int buffType = (section.IPType == DBManager.IPType.Hairpin) ? 1 : 0;
                // 組合せあり、曲線なしで区間距離が曲線長より大きい場合
                if ((buffType == 0) && ((Math.PI * Math.Abs((double)section.Radius)) < (double)section.Distance))
                {
                    buffType = 1;
                }

                string buff = string.Format(FormatLiteral,
                    buffType, State.ToStringOutput(section.Radius));
                
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        /// C02
        /// 曲線パラメータ行
        /// </summary>
        /// <param name="section">エレメントブロック</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool C02(SIMAElementSection section, ref List<string> stringList)
        {
            if((section != null) && stringList != null)
            {
                // ParamA is a plain double and is cast to Distance so it goes through the same
                // output formatter as the two radii.
                string buff = string.Format("C02,{0:s},{1:s},{2:s}",
                    State.ToStringOutput((Common.Distance)section.ParamA),
                    State.ToStringOutput(section.StartRadius),
                    State.ToStringOutput(section.EndRadius));
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        /// C04
        /// エレメントに対応するIP番号行(複合曲線の場合はカーブ要素毎にあり)
        /// </summary>
        /// <param name="section">エレメントブロック</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool C04(SIMAElementSection section, ref List<string> stringList)
        {
            // No C04 line is written when the block has no RefIP.
            if((section != null) && (stringList != null) && (section.RefIP != null))
            {
                string buff = string.Format("C04,{0,5},{1:s}", section.RefIP.PointNo, section.RefIP.PointName);
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        ///C99
        ///SIMA-XMLファイル検測ブロック終了
        /// </summary>
        public static bool C99(ref List<string> stringList)
        {
            return GetSimaData("C99", ref stringList);
        }

        /// <summary>
        /// F00
        /// 道路種別行
        /// </summary>
        /// <param name="roadData">道路ブロック</param>
        /// <param name="groupNo">グループ番号</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool F00(SIMARoadData roadData, int groupNo, ref List<string> stringList)
        {
            if((roadData != null) && (stringList != null))
            {
                // 出力フォーマット
                // Dat.1   組合せグループ番号(ここでは通し番号)
                // Dat.2   道路通し番号(固定値1)
                // Dat.3   道路名
                // Dat.4   道路種別
                string buff = string.Format("F00,{0:d},1,{1:s},{2:d}",
                    groupNo, roadData.Name, RoadTypeToInt(roadData.Type));

                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 道路種別文字列を番号に変換
        /// </summary>
        /// <param name="type">道路種別</param>
        /// <returns>道路種別番号</returns>
        private static int RoadTypeToInt(SIMARoadData.RoadType type)
        {
            // Each listed type maps to its enum value plus one, so IP_LINE gives 1 and
            // WIDTH_PALING_LINE_RIGHT gives 5; any other value yields -1, which F00 writes as-is
            // into the type field.
            int result = -1;
            switch(type)
            {
                case SIMARoadData.RoadType.IP_LINE:
                    result = 1;
                    break;
                case SIMARoadData.RoadType.MAIN_LINE:
                    result = 2;
                    break;
                case SIMARoadData.RoadType.CENTER_LINE:
                    result = 3;
                    break;
                case SIMARoadData.RoadType.WIDTH_PALING_LINE_LEFT:
                    result = 4;
                    break;
                case SIMARoadData.RoadType.WIDTH_PALING_LINE_RIGHT:
                    result = 5;
                    break;
                default:break;// 何もしない
            }

            return result;
        }

        /// <summary>
        /// F03
        /// セットアップ行(メイン線・センター線の時のみ)
        /// </summary>
        /// <param name="roadData">道路ブロック</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool F03(SIMARoadData roadData, ref List<string> stringList)
        {
            // メイン線・センター線の時
            if((roadData.Type == SIMARoadData.RoadType.MAIN_LINE)
                || (roadData.Type == SIMARoadData.RoadType.CENTER_LINE))
            {
                string buff = string.Format("F03,{0:s},{1:s},{2:s}",
                    State.ToStringOutput(roadData.StartAddDist),
                    State.ToStringOutput(roadData.StationPitch),
                    State.ToStringOutput(roadData.MiddlePitch));
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            // Road types other than main and center lines write nothing and return false.
            return false;
        }

        /// <summary>
        ///F99
        ///道路ブロック終了
        /// </summary>
        public static bool F99(ref List<string> stringList)
        {
            return GetSimaData("F99", ref stringList);
        }

        /// <summary>
        ///G99
        ///観測ブロック終了
        /// </summary>
        public static bool G99(ref List<string> stringList)
        {
            return GetSimaData("G99", ref stringList);
        }

        /// <summary>
        /// Z00
        /// コメント行
        /// </summary>
        /// <param name="input">[STRING]コメント行</param>
        /// <param name="stringList">出力する文字列リスト</param>
        /// <returns>true：正常 false：異常</returns>
        public static bool Z00(string input, ref List<string> stringList)
        {
            if (stringList != null)
            {
                // A null comment becomes an empty one, which gives the line "Z00,".
                string buff = (input == null) ? string.Empty : input;
                buff = string.Format("Z00,{0:s}", buff);
                stringList.Add(State.AddCRLF(buff));
                return true;
            }
            return false;
        }
    }
}
