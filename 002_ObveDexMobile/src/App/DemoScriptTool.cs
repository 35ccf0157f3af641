/*
 * Static helpers that turn demo script text into values. DivideBySpace splits on whitespace, and
 * GetNumericalString keeps what follows the first '=' when it contains a number. GetAngle chains
 * that into ConvertToAngle, which turns a signed decimal into a DMS string for Angle.Parse and
 * then reapplies the sign. DemoScriptAnalysis uses ConvertToAngle for TURN and SEARCH values.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デモスクリプトユーティリティークラス
    /// </summary>
    class DemoScriptTool
    {
        /// <summary>
        /// 入力文字列をスペース区切りして、リストにして返す
        /// </summary>
        /// <param name="value">入力文字列</param>
        public static List<string> DivideBySpace(string value)
        {
            // Returns null, not an empty list, for null or empty input or when there is no
            // non-whitespace run. The pattern splits on any whitespace, so "TURN  HA=1" gives
            // ["TURN", "HA=1"].
            List<string> list = null;
            // nullか空白ならnullを返却
            if (string.IsNullOrEmpty(value)) { return list; }
            // 半角スペースで分割し、リストにして返却
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"(?<DATA>[^\s]+)");
            System.Text.RegularExpressions.Match match = regex.Match(value);
            while (match.Success)
            {
                string data = match.Groups["DATA"].Value;
                if (!string.IsNullOrEmpty(data))
                {
                    if (list == null) { list = new List<string>(); }
                    list.Add(data);
                }
                match = match.NextMatch();
            }
            return list;
        }

        /// <summary>
        /// 文字列型からAngueクラスに変換して返す
        /// </summary>
        /// <param name="value">入力文字列</param>
        public static Angle GetAngle(string value)
        {
            Angle angle = Angle.DataEmpty;
            // nullか空白ならDataEmptyを返却
            if (string.IsNullOrEmpty(value)) { return angle; }
            // 数値文字列の抽出
            string data = GetNumericalString(value);
            // 数値文字列をAngleクラスに変換して返す
            if (!string.IsNullOrEmpty(data)) { angle = ConvertToAngle(data); }
            return angle;
        }

        /// <summary>
        /// 入力文字列の"=" 以降を返す
        /// </summary>
        /// <param name="value">入力文字列</param>
        public static string GetNumericalString(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                int index = value.IndexOf("=");
                // IndexOf gives -1 when there is no '='. The whole remainder after the '=' is
                // returned once any number appears in it, so "HA=12abc" returns "12abc".
                if (0 <= index && index < value.Length )
                {
                    string ansStr = value.Substring(index + 1, value.Length - index - 1);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[+-]?[0-9]*[.]*[0-9]+");
                    System.Text.RegularExpressions.Match match = regex.Match(ansStr);
                    if (match.Success)
                    {
                        return ansStr;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 数値文字列を距離に変換して返す
        /// </summary>
        /// <param name="value">入力文字列</param>
        public static Distance ConvertToDistance(string value)
        {
            if (string.IsNullOrEmpty(value)) { return Distance.DataEmpty; }
            // The first six characters become the whole metres and the rest the fraction, so
            // "123456789" parses as 123456.789 m. Input shorter than six characters makes
            // Substring throw.
            return Distance.Parse(value.Substring(0, 6) + "." + value.Substring(6, value.Length - 6), DistanceUnit.Meter); ;
        }

        /// <summary>
        /// 数値文字列を角度に変換して返す
        /// </summary>
        /// <param name="value">入力文字列</param>
        public static Angle ConvertToAngle(string value)
        {
            string valueBuff = value;
            // nullか空白ならDataEmptyを返却
            if (string.IsNullOrEmpty(valueBuff)) { return Angle.DataEmpty; }
            //+,-をとる
            int FFlag = 1;
            Regex regex = new Regex(@"[+-]");
            Match match = regex.Match(valueBuff);
            // Only the first '+' or '-' anywhere in the text counts. Its sign is kept in FFlag and
            // everything up to and including it is dropped, so "-12.3045" leaves "12.3045".
            if (match.Success)
            {
                FFlag = match.Value == "-" ? -1 : 1;
                int idx = match.Index + 1;
                valueBuff = valueBuff.Substring(idx, valueBuff.Length - idx);
            }
            // ピリオドをハイフンに変換
            int index = valueBuff.IndexOf(".");
            // The first period becomes '-', so "12.3045" becomes "12-3045" and ".3045" becomes
            // "0-3045". Text without a period is passed on unchanged.
            if (0 <= index && index < valueBuff.Length )
            {
                string tmp1 = valueBuff.Substring(0, index);
                int idx = index + 1;
                string tmp2 = valueBuff.Substring(idx, valueBuff.Length - idx);
                if (tmp1 != string.Empty)
                {
                    valueBuff = string.Format("{0}-{1}", tmp1, tmp2);
                }
                else
                {
                    valueBuff = string.Format("0-{0}", tmp2);
                }
            }
            // +,-を付加して返す
            return (Angle)(double)FFlag * Angle.Parse(valueBuff, AngleUnit.DMS);
        }
    }
}
