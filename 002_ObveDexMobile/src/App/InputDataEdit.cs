/*
 * Holds one value the user is editing and checks the text typed for it. SetData, SetDataAngle or
 * SetDataDistance must run first: they record the start value, the bounds, the EditDataType and
 * the unit and rounding settings in private properties, and they build TextView. GetData then
 * reads that state to turn the typed text into a value. For numbers it converts the text to
 * half-width, parses it, and compares it with bounds converted into the unit chosen in
 * ConstantData. For strings it checks the length, the Shift_JIS round trip and the character
 * pattern. Failures show a MesBox warning and return false; success replaces Data and TextView.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.VisualBasic;

using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 入力データ編集クラス
    /// </summary>
    public class InputDataEdit
    {
        /// <summary>
        /// データタイプ
        /// </summary>
        public enum EditDataType
        {
            /// <summary>
            /// 文字列
            /// </summary>
            String,
            /// <summary>
            /// 距離
            /// </summary>
            Distance,
            /// <summary>
            /// 角度
            /// </summary>
            Angle,
            /// <summary>
            /// 温度
            /// </summary>
            Temperature,
            /// <summary>
            /// 気圧
            /// </summary>
            Pressure,
            /// <summary>
            /// 整数
            /// </summary>
            Int,
            /// <summary>
            /// 座標
            /// </summary>
            SurveyCoordinate
        }

        /// <summary>
        /// パターン文字列(PatternString)(Initialization it)
        /// </summary>
        public string Paggern { get; set; } = string.Empty;

        /// <summary>
        /// 入力データ編集クラスコンストラクタ
        /// </summary>
        public InputDataEdit()
        {
            // Empty text is rejected by GetData unless the caller sets AcceptEmpty to true after
            // construction.
            AcceptEmpty = false;
        }

        /// <summary>
        /// データタイプ
        /// </summary>
        public InputDataEdit.EditDataType DataType { get; private set; }

        /// <summary>
        /// 最大値
        /// </summary>
        private Object Max { get; set; }

        /// <summary>
        /// 最小値
        /// </summary>
        private Object Min { get; set; }

        /// <summary>
        /// 単位付加フラグ
        /// </summary>
        private bool IsAddUnit { get; set; }

        /// <summary>
        /// 単位
        /// </summary>
        private string UnitString { get; set; }

        /// <summary>
        /// 丸め桁数
        /// </summary>
        private double Round { get; set; }

        /// <summary>
        /// 度分秒を緯度経度として入力する場合にTrue
        /// </summary>
        private Boolean IsLatLon { get; set; }

        /// <summary>
        /// パスワード入力形式 true:password input
        /// </summary>
        public bool IsPassword { get; private set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 空入力を許可するかどうか。
        /// </summary>
        public bool AcceptEmpty { get; set; }

        /// <summary>
        /// 表示用データ
        /// </summary>
        public String TextView { get; private set; }

        /// <summary>
        /// 入力データ
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// データ設定
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="type">データタイプ</param>
        /// <param name="isAddUnit">単位付加指示</param>
        /// <param name="unitString">単位文字列（表記が違うなど必要な場合のみ）</param>
        /// <param name="isPassword">パスワード入力形式 true:password input</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool SetData(object data, object min, object max, Type type, bool isAddUnit, string unitString, bool isPassword)
        {
            // Only this overload and SetDataDistance write IsAddUnit; the six-argument overload
            // keeps whatever value was stored before, false on a new instance.
            IsAddUnit = isAddUnit;
            return SetData(data, min, max, type, unitString, isPassword);
        }
        /// <summary>
        /// データ設定
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="type">データタイプ</param>
        /// <param name="unitString">単位文字列（表記が違うなど必要な場合のみ）</param>
        /// <param name="isPassword">パスワード入力形式 true:password input</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool SetData(object data, object min, object max, Type type, string unitString, bool isPassword)
        {
            // A null data value returns false before any property is touched, so the previous
            // state stays in place.
            if (data != null)
            {
                // The value -1 lies outside the enum and is only a starting value; GetDataType
                // overwrites it whenever it returns true.
                EditDataType dataType = (EditDataType)(-1);
                if (GetDataType(type, ref dataType))
                {
                    // UnitString is kept for GetData, which appends it when it formats Int values
                    // and passes it on for Distance, Pressure and Temperature.
                    UnitString = unitString;
                    switch (dataType)
                    {
                        // 文字列
                        case EditDataType.String:
                            // For strings, Min and Max are length limits that GetData compares
                            // with input.Length, not value limits; a null min or max becomes 0
                            // through Convert.ToInt32.
                            TextView = Convert.ToString(data);
                            DataType = dataType;
                            Data = Convert.ToString(data);
                            Min = Convert.ToInt32(min);
                            Max = Convert.ToInt32(max);
                            IsPassword = isPassword;
                            return true;
                        case EditDataType.SurveyCoordinate:
                            // The data object must be a SurveyCoordinate or the cast throws; only
                            // its PointName is edited, and Min and Max again bound the name's
                            // length.
                            TextView = ((SurveyCoordinate)data).PointName;
                            DataType = dataType;
                            Data = ((SurveyCoordinate)data).PointName;
                            Min = Convert.ToInt32(min);
                            Max = Convert.ToInt32(max);
                            return true;
                        // 整数
                        case EditDataType.Int:
                            // The int widens to double for the shared formatter, whose Int case
                            // casts it back, so 42 is shown as "42".
                            TextView = ToString(Convert.ToInt32(data), dataType);
                            DataType = dataType;
                            Data = Convert.ToInt32(data);
                            Min = Convert.ToInt32(min);
                            Max = Convert.ToInt32(max);
                            return true;
                        // それ以外
                        default:
                            // Reached for Distance, Angle, Pressure and Temperature, including
                            // plain double, which GetDataType maps to Distance; the start text is
                            // built without a unit.
                            TextView = ToString(Convert.ToDouble(data), dataType);
                            DataType = dataType;
                            Data = Convert.ToDouble(data);
                            Min = Convert.ToDouble(min);
                            Max = Convert.ToDouble(max);
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// データタイプ取得
        /// </summary>
        /// <param name="type">型</param>
        /// <param name="dataType">データタイプ</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool GetDataType(Type type, ref EditDataType dataType)
        {
            // Maps the CLR type of the value to an EditDataType by exact type comparison, so
            // derived types are not matched. Both typeof(double) and typeof(Distance) give
            // Distance. Any other type sets -1 and returns false, and the SetData methods then
            // return false, except SetDataDistance.
            if (type == typeof(string))
            {
                dataType = EditDataType.String;
                return true;
            }
            if (type == typeof(Distance))
            {
                dataType = EditDataType.Distance;
                return true;
            }
            if (type == typeof(Angle))
            {
                dataType = EditDataType.Angle;
                return true;
            }
            if (type == typeof(Pressure))
            {
                dataType = EditDataType.Pressure;
                return true;
            }
            if (type == typeof(Temperature))
            {
                dataType = EditDataType.Temperature;
                return true;
            }
            if (type == typeof(int))
            {
                dataType = EditDataType.Int;
                return true;
            }
            if (type == typeof(double))
            {
                dataType = EditDataType.Distance;
                return true;
            }
            if (type == typeof(SurveyCoordinate))
            {
                dataType = EditDataType.SurveyCoordinate;
                return true;
            }

            dataType = (EditDataType)(-1);
            return false;
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="dataType">データタイプ</param>
        /// <returns>文字列</returns>
        static string ToString(double data, EditDataType dataType)
        {
            return ToString(data, dataType, false, string.Empty); ;
        }

        /// <summary>
        /// 文字列変換(単位付加指示オプションあり)
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="dataType">データタイプ</param>
        /// <param name="unitString">単位文字列（表記が違うなど必要な場合のみ、ない場合はstring.Empty）</param>
        /// <returns>文字列</returns>
        static string ToString(double data, EditDataType dataType, string unitString)
        {
            return ToString(data, dataType, false, unitString);
        }

        /// <summary>
        /// 文字列変換(単位付加指示、フォーマット指定オプションあり)
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="dataType">データタイプ</param>
        /// <param name="addUnit">単位付加指示（True:単位をつける）</param>
        /// <param name="unitString">単位文字列（表記が違うなど必要な場合のみ、ない場合はstring.Empty）</param>
        /// <returns></returns>
        static string ToString(double data, EditDataType dataType, bool addUnit, string unitString)
        {
            // A non-empty unitString overrides the unit text AppResources would append; Angle,
            // Pressure and Temperature ignore it and follow addUnit only.
            bool isCustomUnit = !string.IsNullOrEmpty(unitString);
            switch (dataType)
            {
                case EditDataType.Distance:
                    if (isCustomUnit)
                    {
                        // The number is formatted without its built-in unit and the custom unit is
                        // joined after a space, giving for example "12.345 m". An empty formatted
                        // result is returned as is, so the unit never appears alone.
                        string distStr = AppResources.ToString((Distance)data, false);
                        return distStr == string.Empty ? distStr : (string.Format("{0} {1}", distStr, unitString));
                    }
                    return AppResources.ToString((Distance)data, addUnit);
                case EditDataType.Angle:
                    return AppResources.ToString((Angle)data, 1.0d, addUnit);
                case EditDataType.Pressure:
                    return AppResources.ToString((Pressure)data, addUnit);
                case EditDataType.Temperature:
                    return AppResources.ToString((Temperature)data, addUnit);
                case EditDataType.Int:
                    // The cast truncates toward zero, so 3.9 prints as "3"; with unitString "pcs",
                    // 12 becomes "12 pcs".
                    int intData = (int)data;
                    return isCustomUnit ? string.Format("{0} {1}", intData.ToString(), unitString) : intData.ToString();
                // String and SurveyCoordinate have no numeric form and give an empty string.
                default:
                    return string.Empty;
            }
        }

        #region SetDataAngle

        /// <summary>
        /// 角度型設定
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="type">データタイプ</param>
        /// <param name="isLatLon">緯度経度として入力する場合にTrue</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool SetDataAngle(object data, object min, object max, Type type, Boolean isLatLon)
        {
            if (data != null)
            {
                EditDataType dataType = (EditDataType)(-1);
                if (GetDataType(type, ref dataType))
                {
                    // The start text is built without a unit and with the lat/lon or normal angle
                    // format. DataType is whatever GetDataType maps the type to, and GetData takes
                    // its Angle branch only when that is Angle.
                    TextView = ToStringAngle(Convert.ToDouble(data), false, isLatLon);
                    DataType = dataType;
                    Data = Convert.ToDouble(data);
                    Min = Convert.ToDouble(min);
                    Max = Convert.ToDouble(max);
                    // IsLatLon is read later by GetData to choose between the plain angle check
                    // and the degree-minute-second digit check.
                    IsLatLon = isLatLon;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="isLatLon">緯度経度として入力する場合にTrue</param>
        /// <returns>文字列</returns>
        static string ToStringAngle(double data, bool addUnit, Boolean isLatLon)
        {
            if (!isLatLon)
            {
                return AppResources.ToString((Angle)data, 1.0d, addUnit);
            }
            else
            {
                return AppResources.ToStringLatLon((Angle)data, addUnit);
            }
        }
        #endregion
        #region SetDataDistance

        /// <summary>
        /// 距離型設定
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="type">データタイプ</param>
        /// <param name="isAddUnit">単位付加指示</param>
        /// <param name="unitString">単位文字列（表記が違うなど必要な場合のみ）</param>
        /// <param name="round">丸め桁数</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool SetDataDistance(object data, object min, object max, Type type,
                                    bool isAddUnit, string unitString, double round)
        {
            if (data != null)
            {
                // Round is also used by GetData, both when formatting the accepted distance and as
                // the digit count in the out-of-range warning.
                EditDataType dataType = (EditDataType)(-1);
                if (GetDataType(type, ref dataType))
                {
                    UnitString = unitString;
                    IsAddUnit = isAddUnit;
                    Round = round;
                    // The start text uses the given round value and no unit; the unit settings
                    // apply only to text produced after GetData accepts a value.
                    TextView = AppResources.ToString((Distance)Convert.ToDouble(data), false, string.Empty, round);
                    DataType = dataType;
                    Data = Convert.ToDouble(data);
                    Min = Convert.ToDouble(min);
                    Max = Convert.ToDouble(max);
                }
                return true;
            }
            return false;
        }

        #endregion
        #region GetData

        /// <summary>
        /// データ取得
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool GetData(string input)
        {
            // A null input is always rejected, while an empty one passes this gate only when
            // AcceptEmpty is true; each branch below then decides what empty means.
            if (input == null || (!AcceptEmpty && input == string.Empty))
            {
                MesBox.ShowWarning(Resources.CommonMessage_InputData);
                return false;
            }

            switch (DataType)
            {
                case EditDataType.String:
                case EditDataType.SurveyCoordinate:
                    // Length check for strings: with Min 1 and Max 10, an 11-character input shows
                    // the OverLength warning with "10" and returns false.
                    int numMin = Convert.ToInt32(Min);
                    int numMax = Convert.ToInt32(Max);
                    if (numMin > input.Length || input.Length > numMax)
                    {
                        // Empty input with AcceptEmpty set skips the length warning even when Min
                        // is above 0, and then still goes through the character check.
                        if (!AcceptEmpty || input != string.Empty)
                        {
                            MesBox.ShowWarning(string.Format(Resources.CommonMessage_OverLength, numMax.ToString()));
                            return false;
                        }
                    }
                    if (!CheckIllegalCharacters(input, Paggern))
                    {
                        MesBox.ShowWarning(Resources.CommonMessage_InvalidStringInput);
                        return false;
                    }
                    // Data becomes the typed string for SurveyCoordinate too, so callers get a
                    // point name rather than a coordinate object.
                    Data = input;
                    TextView = Convert.ToString(input);
                    return true;
                case EditDataType.Int:
                    // Full-width digits and signs are made half-width first, so "１２" parses as 12.
                    input = ConvetHalfwidth(input);
                    double iData = (double)Distance.DataEmpty;
                    int iNumMin = Convert.ToInt32(Min);
                    int iNumMax = Convert.ToInt32(Max);
                    // The round value 1 is unused on this path, since CheckInt ignores rounding.
                    // Parse accepts a fraction: "12.7" parses as 12.7, CheckInt compares 12, and
                    // Data becomes 12.
                    if (CheckMinMax(input, iNumMin, iNumMax, 1, DataType, ref iData))
                    {
                        Data = (int)iData;
                        TextView = ToString(Convert.ToInt32(iData), DataType, UnitString);
                        return true;
                    }
                    else
                    {
                        // Unlike the Angle and default branches, an empty Int input is rejected
                        // with a warning even when AcceptEmpty is true.
                        if (AcceptEmpty && input == string.Empty)
                        {
                            MesBox.ShowWarning(Resources.CommonMessage_InputData);
                            return false;
                        }
                    }
                    // Reaching a break means the value failed. The range checks have already shown
                    // their own warning, while text that does not match the number format returns
                    // false with no message.
                    break;
                case EditDataType.Angle:
                    input = ConvetHalfwidth(input);
                    double aData = (double)Angle.DataEmpty;
                    double aNumMin = Convert.ToDouble(Min);
                    double aNumMax = Convert.ToDouble(Max);
                    // On success aData holds the parsed angle value, and Data wraps it as an Angle
                    // through CastByDataType.
                    if (CheckMinMaxAngle(input, aNumMin, aNumMax, IsLatLon, ref aData))
                    {
                        Data = CastByDataType(aData, DataType);
                        TextView = ToStringAngle(Convert.ToDouble(aData), true, IsLatLon);
                        return true;
                    }
                    else
                    {
                        if (AcceptEmpty && input == string.Empty)
                        {
                            // Empty input allowed by AcceptEmpty stores Distance.DataEmpty cast to
                            // the edited type, clears the text and counts as success.
                            Data = CastByDataType((double)Distance.DataEmpty, DataType);
                            TextView = string.Empty;
                            return true;
                        }
                    }
                    break;
                default:
                    // Covers Distance, Pressure and Temperature. The typed number is checked
                    // against bounds converted into the unit currently set in ConstantData.
                    input = ConvetHalfwidth(input);
                    double data = (double)Distance.DataEmpty;
                    double dNumMin = Convert.ToDouble(Min);
                    double dNumMax = Convert.ToDouble(Max);
                    if (CheckMinMax(input, dNumMin, dNumMax, Round, DataType, ref data))
                    {
                        Data = CastByDataType(data, DataType);
                        // Distance text follows the caller's IsAddUnit, UnitString and Round.
                        // Pressure and Temperature always get a unit, either UnitString or the one
                        // AppResources adds.
                        if (DataType == EditDataType.Distance)
                        {
                            TextView = AppResources.ToString((Distance)data, IsAddUnit, UnitString, Round);
                        }
                        else
                        {
                            TextView = ToString(data, DataType, true, UnitString);
                        }
                        return true;
                    }
                    else
                    {
                        if (AcceptEmpty && input == string.Empty)
                        {
                            Data = CastByDataType((double)Distance.DataEmpty, DataType);
                            TextView = string.Empty;
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Set full-width/半角
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <returns>string</returns>
        static string ConvetHalfwidth(string input)
        {
            try
            {
                // StrConv with the Narrow option and locale 0 turns full-width characters into
                // half-width ones. The half-width prolonged sound mark that may remain is then
                // replaced by a minus sign. If the conversion fails, the text is kept as typed,
                // and the later parse step checks it.
                return Strings.StrConv(input, VbStrConv.Narrow, 0).Replace("ｰ", "-");
            }
            catch (Exception)
            {
                // Replaces only the half-width prolonged sound mark with a minus sign, leaving the
                // rest of the text as typed.
                return input.Replace("ｰ", "-");
            }
        }

        /// <summary>
        /// データタイプによるキャスト
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="type">データタイプ</param>
        /// <returns>キャストされたデータ</returns>
        static object CastByDataType(double data, EditDataType type)
        {
            // Angle, Distance, Pressure and Temperature are wrapped in their value types; any
            // other type returns the boxed double unchanged.
            switch (type)
            {
                case EditDataType.Angle:
                    return (Angle)data;
                case EditDataType.Distance:
                    return (Distance)data;
                case EditDataType.Pressure:
                    return (Pressure)data;
                case EditDataType.Temperature:
                    return (Temperature)data;
                default:
                    return data;
            }
        }

        /// <summary>
        /// パース
        /// </summary>
        /// <param name="input">テキスト</param>
        /// <param name="data">データ</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool Parse(string input, ref double data)
        {
            // Accepts an optional sign followed by digits with at most one '.'. For example,
            // "-12.5" gives sign "-" and digits "12.5", so the result is -12.5. Text such as "+",
            // "." or spaces alone also matches and gives 0 through DoubleParse's fallback.
            if (!string.IsNullOrEmpty(input))
            {
                input = input.Trim();
                Regex regPattern = new Regex(@"^(?<sgn>[-+]{0,1})(?<add>[0-9]*\.{0,1}[0-9]*)$");
                Match match = regPattern.Match(input);
                if (match.Success)
                {
                    String sgn = match.Groups["sgn"].Value;
                    String val = match.Groups["add"].Value;
                    double dSgn = sgn == "-" ? -1.0d : 1.0d;
                    data = dSgn * DoubleParse(val);     // data *= ...へはしない。
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 緯度経度解釈時専用のParseです。
        /// 小数点を除いた文字列を、度分秒として解釈します。
        /// </summary>
        /// <param name="input"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        static bool ParseAngleLatLon(string input, ref double data)
        {
            // The first group may hold one '.', and a second '.' may separate more digits, which
            // are joined to the first group. For example, "35.3045.12" gives "35.3045" and "12",
            // so the result is 35.304512.
            if (!string.IsNullOrEmpty(input))
            {
                input = input.Trim();
                Regex regPattern = new Regex(@"^(?<sgn>[-+]{0,1})(?<add>[0-9]*\.{0,1}[0-9]*)\.{0,1}(?<add2>[0-9]*)$");
                Match match = regPattern.Match(input);
                if (match.Success)
                {
                    String sgn = match.Groups["sgn"].Value;
                    String val = match.Groups["add"].Value;
                    String val2 = match.Groups["add2"].Value;
                    double dSgn = sgn == "-" ? -1.0d : 1.0d;
                    data = dSgn * DoubleParse(val + val2);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 最大値最小値チェック
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <param name="numMin">最小値</param>
        /// <param name="numMax">最大値</param>
        /// <param name="round">丸め桁位置</param>
        /// <param name="dataType">データタイプ</param>
        /// <param name="data">データ</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool CheckMinMax(string input, double numMin, double numMax, double round, EditDataType dataType, ref double data)
        {
            // Text that Parse rejects returns false without a warning. Exceptions thrown while
            // checking are shown as unexpected errors and also give false.
            try
            {
                if (!Parse(input, ref data))
                {
                    return false;
                }
                // String, SurveyCoordinate and Angle have no case here and fall through to false;
                // Angle input is checked by CheckMinMaxAngle instead.
                switch (dataType)
                {
                    case EditDataType.Distance:
                        return CheckDistance(data, numMin, numMax, round, true);
                    case EditDataType.Pressure:
                        return CheckPressure(data, numMin, numMax, true);
                    case EditDataType.Temperature:
                        return CheckTemperature(data, numMin, numMax, true);
                    case EditDataType.Int:
                        // Both the value and the bounds are truncated to int before comparing, so
                        // 12.9 is tested as 12.
                        return CheckInt((int)data, (int)numMin, (int)numMax, true);
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
            return false;
        }

        #region CheckMinMaxAngle

        /// <summary>
        /// 最大値最小値チェック
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <param name="numMin">最小値</param>
        /// <param name="numMax">最大値</param>
        /// <param name="isLatLon">緯度経度として入力するかTrue</param>
        /// <param name="data">データ</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool CheckMinMaxAngle(string input, double numMin, double numMax, bool isLatLon, ref double data)
        {
            if (!isLatLon)
            {
                // Parse runs first so that, in DMS mode, CheckInputDMS only sees digits after the
                // '.', which its int.Parse calls rely on.
                if (!Parse(input, ref data))
                {
                    return false;
                }
                if (ConstantData.AngleUnit == AngleUnit.DMS && !CheckInputDMS(input))
                {
                    return false;
                }
                // The stored value comes from ParseAngle, which rounds per the angle settings.
                // CheckAngle separately re-reads the raw text for the range test.
                data = (double)ParseAngle(input, isLatLon);
                return CheckAngle(input, numMin, numMax, true);
            }
            else
            {
                // The lat/lon path ignores numMin and numMax. Its limits are the fixed degree,
                // minute and second ranges in CheckValueLonLat, which shows its own warning.
                if (!CheckValueLonLat(input))
                {
                    return false;
                }
                // The text is padded to seven integer digits and four decimals before conversion,
                // so ConvertLatLonToRadian can split it by position.
                var input2 = NormalizeDMS(input);
                data = ConvertLatLonToRadian(input2);
                // NaN comes back only for empty text; text that does not match the DMS pattern
                // gives 0 instead.
                if(Double.IsNaN(data))
                {
                    return false;
                }
                return true;
            }
        }

        #endregion

        /// <summary>
        /// 単位文字列削除
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <param name="unitString">単位文字列</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool RemoveUnitStr(ref string input, string unitString)
        {
            // Empty input returns false. With no unit string the trimmed text is accepted
            // unchanged.
            if (!string.IsNullOrEmpty(input))
            {
                input = input.Trim();
                if (!string.IsNullOrEmpty(unitString))
                {
                    // Reversing both strings turns a trailing unit into a leading one that the
                    // ^-anchored pattern can match. For example, "12m" with unit "m" becomes
                    // "m21"; the match is cut off to give "21", which is reversed back to "12".
                    input = StringToolDivide.StrRev(input);
                    unitString = StringToolDivide.StrRev(unitString);
                    Regex regPattern = new Regex(string.Format(@"^(?<unit>[{0}])", unitString));
                    Match match = regPattern.Match(input);
                    if (match.Success)
                    {
                        String unit = match.Groups["unit"].Value;
                        input = input.Substring(match.Index + match.Length, input.Length - match.Length);
                        input = StringToolDivide.StrRev(input);
                        return true;
                    }
                }
                else
                {
                    // 単位なしなのでOK
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 最大値最小値チェック(距離専用)
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="numMin">最小値</param>
        /// <param name="numMax">最大値</param>
        /// <param name="round">丸め桁数</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool CheckDistance(double data, double numMin, double numMax, double round, bool isCheck)
        {
            double max;
            double min;
            // The bounds are given in the Distance base scale. When isCheck is true they are
            // converted into the display unit so they compare with the number as typed.
            Distance numDisMax = (Distance)numMax;
            Distance numDisMin = (Distance)numMin;
            max = (double)numDisMax;
            min = (double)numDisMin;
            if (isCheck)
            {
                switch (ConstantData.DistanceUnit)
                {
                    case DistanceUnit.UFeet:
                        max = numDisMax.ToUFeet();
                        min = numDisMin.ToUFeet();
                        break;
                    case DistanceUnit.IFeet:
                        max = numDisMax.ToIFeet();
                        min = numDisMin.ToIFeet();
                        break;
                    case DistanceUnit.Meter:
                    default:
                        max = (double)numDisMax;
                        min = (double)numDisMin;
                        break;
                }
            }
            // The range is inclusive at both ends; a failure shows the converted bounds with the
            // caller's rounding digits.
            if (min <= data && data <= max)
            {
                return true;
            }
            ShowOverRangeMes(max, min, round);
            return false;
        }

        /// <summary>
        /// 最大値最小値チェック(角度専用)
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <param name="numMin">最小値</param>
        /// <param name="numMax">最大値</param>
        /// <returns>true:成功 false:失敗</returns>
        static bool CheckAngle(string input, double numMin, double numMax, bool isCheck)
        {
            double max;
            double min;
            // If the text does not parse, inputAngle keeps Angle.DataEmpty as its numeric value
            // for the comparison below.
            double inputAngle = (double)Angle.DataEmpty;

            double doubleVal = (double)Angle.DataEmpty;
            if (Parse(input, ref doubleVal))
            {
                inputAngle = doubleVal;
            }

            Angle numAngMax = (Angle)numMax;
            Angle numAngMin = (Angle)numMin;
            switch (ConstantData.AngleUnit)
            {
                case AngleUnit.Gon:
                    // Bounds are held as radians: dividing by a full turn of 2π and multiplying by
                    // the units per turn gives display units. A max of π becomes 200 gon, 3200
                    // mil, or 180 degrees in the default case.
                    max = (double)(numAngMax / (Angle)(Math.PI * 2.0d) * (Angle)400.0d);
                    min = (double)(numAngMin / (Angle)(Math.PI * 2.0d) * (Angle)400.0d);
                    break;
                case AngleUnit.Mil:
                    max = (double)(numAngMax / (Angle)(Math.PI * 2.0d) * (Angle)6400.0d);
                    min = (double)(numAngMin / (Angle)(Math.PI * 2.0d) * (Angle)6400.0d);
                    break;
                case AngleUnit.DMS:
                default:
                    max = (double)(numAngMax / (Angle)(Math.PI * 2.0d) * (Angle)360.0d);
                    min = (double)(numAngMin / (Angle)(Math.PI * 2.0d) * (Angle)360.0d);
                    if (ConstantData.AngleUnit == AngleUnit.DMS)
                    {
                        // In DMS mode the typed text is not a decimal value, so it is reparsed as
                        // an angle and converted to decimal degrees on the same scale as the
                        // bounds.
                        inputAngle = (double)(ParseAngle(input, false) / (Angle)(Math.PI * 2.0d) * (Angle)360.0d);
                    }
                    break;
            }

            if (min <= inputAngle && inputAngle <= max)
            {
                return true;
            }
            // Angle warnings always use 3 as the digit argument, whatever the angle rounding
            // setting.
            ShowOverRangeMes(max, min, 3);
            return false;
        }

        /// <summary>
        /// Validates the digits after the first '.' as minutes and seconds. With three or more
        /// digits, the first and third are checked; with one or two, only the first. Text without a
        /// '.', or ending in it, passes. For example, "123.4570" fails because the third digit, 7,
        /// would be 70 seconds.
        /// </summary>
        private static bool CheckInputDMS(string text)
        {
            Match match = Regex.Match(text, @"[.]");
            if (match.Success)
            {
                int len = text.Length;
                int idx = match.Index + 1;
                if (len > idx)
                {
                    string str = text.Substring(idx, len - idx);
                    int strRealLen = str.Length;
                    if (strRealLen >= 3)
                    {
                        if (!CheckInputDMS_Main(str, true))
                        {
                            return false;
                        }
                    }
                    else if (strRealLen == 2 || strRealLen == 1)
                    {
                        if (!CheckInputDMS_Main(str, false))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each checked digit is a tens digit of minutes or seconds and must be 0 to 5. mode true
        /// adds the seconds check, which needs at least three characters.
        /// </summary>
        private static bool CheckInputDMS_Main(string strReal, bool mode)
        {
            if ((int.Parse(strReal.Substring(0, 1))) >= 6)
            {
                MesBox.ShowWarning(Resources.CommonMessage_InvalidInput);
                return false;
            }
            else if (mode && (int.Parse(strReal.Substring(2, 1))) >= 6)
            {
                MesBox.ShowWarning(Resources.CommonMessage_InvalidInput);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the bounds from the Pressure base scale into the selected display unit, then
        /// compares the typed number inclusively; warnings show whole numbers.
        /// </summary>
        private static bool CheckPressure(double data, double numMin, double numMax, bool isCheck)
        {
            double max;
            double min;
            Pressure numPrsMax = (Pressure)numMax;
            Pressure numPrsMin = (Pressure)numMin;
            switch (ConstantData.PressureUnit)
            {
                case PressureUnit.MillimeterHg:
                    max = numPrsMax.ToMillimeterHg();
                    min = numPrsMin.ToMillimeterHg();
                    break;
                case PressureUnit.InchHg:
                    max = numPrsMax.ToInchHg();
                    min = numPrsMin.ToInchHg();
                    break;
                case PressureUnit.HechtPascal:
                default:
                    max = (double)numPrsMax;
                    min = (double)numPrsMin;
                    break;
            }
            if (min <= data && data <= max)
            {
                return true;
            }
            ShowOverRangeMes(max, min, 0);
            return false;
        }

        /// <summary>
        /// Fahrenheit is the only converted case; every other setting compares directly against the
        /// Celsius-scale bounds.
        /// </summary>
        private static bool CheckTemperature(double data, double numMin, double numMax, bool isCheck)
        {
            double max;
            double min;
            Temperature numTmpMax = (Temperature)numMax;
            Temperature numTmpMin = (Temperature)numMin;
            switch (ConstantData.TemperatureUnit)
            {
                case TemperatureUnit.Fahrenheit:
                    max = numTmpMax.ToFahrenheit();
                    min = numTmpMin.ToFahrenheit();
                    break;
                case TemperatureUnit.Celsius:
                default:
                    max = (double)numTmpMax;
                    min = (double)numTmpMin;
                    break;
            }
            if (min <= data && data <= max)
            {
                return true;
            }
            ShowOverRangeMes(max, min, 0);
            return false;
        }

        /// <summary>
        /// isCheck false accepts any value; otherwise the range is inclusive, so 0 to 10 accepts
        /// both 0 and 10.
        /// </summary>
        private static bool CheckInt(int data, int numMin, int numMax, bool isCheck)
        {
            if (!isCheck)
            {
                return true;
            }
            if (numMin <= data && data <= numMax)
            {
                return true;
            }
            ShowOverRangeMes(numMax, numMin, 0);
            return false;
        }

        /// <summary>
        /// Double型Parse関数
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <returns>double</returns>
        private static double DoubleParse(string input)
        {
            // Leading and trailing dots are completed so double.Parse accepts them: ".5" becomes
            // "0.5" and "5." becomes "5.0". Text it still cannot parse, such as "", gives 0.
            string parseStr = NumberDecimalSeparator.Replace(input);
            if (parseStr.StartsWith("."))
            {
                parseStr = "0" + parseStr;
            }
            if (parseStr.EndsWith("."))
            {
                parseStr = parseStr + "0";
            }
            try
            {
                // double.Parse uses the current culture's number format.
                return double.Parse(parseStr);
            }
            catch
            {
                return 0.0d;
            }
        }

        /// <summary>
        /// 角度型Parse関数
        /// </summary>
        /// <param name="input">入力テキスト</param>
        /// <param name="isLatLon">経度として解釈するかどうか</param>
        /// <returns>Angle</returns>
        static Angle ParseAngle(string input, Boolean isLatLon)
        {
            // Any parse failure in either branch leaves Angle.DataEmpty as the result rather than
            // throwing.
            var angle = Angle.DataEmpty;

            if (!isLatLon)
            {
                // AngleUnit.Sexagesimal (DMS)モードの場合はまるめ方式が異なる（AGS）ので注意。
                string inputRound = RoundEx.ToString(input, ConstantData.AngleUnit, ConstantData.AngleRound, false);
                // RoundEx.ToString gives an empty string when it cannot round the text, and that
                // is treated as no value.
                if (inputRound == string.Empty)
                {
                    angle = Angle.DataEmpty;
                }
                else
                {
                    try
                    {
                        angle = Angle.Parse(inputRound, ConstantData.AngleUnit);
                    }
                    catch
                    {
                        angle = Angle.DataEmpty;
                    }
                }
                return angle;
            }
            else
            {
                // 緯度経度の場合は、小数点以下を51.123456789みたいな形で
                // 入力してくるのでとりあえずParseする。
                if (input == string.Empty)
                {
                    angle = Angle.DataEmpty;
                }
                else
                {
                    try
                    {
                        // The lat/lon branch always parses as DMS, whatever angle unit
                        // ConstantData selects.
                        angle = Angle.Parse(input, AngleUnit.DMS);
                    }
                    catch
                    {
                        angle = Angle.DataEmpty;
                    }
                }
                return angle;
            }
        }

        /// <summary>
        /// Creates the out of range message box string and shows it.
        /// </summary>
        /// 
        /// <param name="max">
        /// Maximum value to show.
        /// </param>
        /// <param name="min">
        /// Minimum value to show.
        /// </param>
        /// <param name="keta">
        /// Digit of input data.
        /// </param>
        private static void ShowOverRangeMes(double max, double min, double keta)
        {

            string constMes = Resources.CommonMessage_OverRange2;
            // The digit count from RoundEx.GetRountPrmKeta builds a fixed-point format such as
            // "f3", which prints 1.5 as "1.500".
            string prmStr = string.Format("f{0}", RoundEx.GetRountPrmKeta(keta));
            MesBox.ShowWarning(string.Format(constMes, min.ToString(prmStr), max.ToString(prmStr)));
        }

        /// <summary>
        /// Reads the normalized DDDMMSS.ffff text and totals it in seconds of arc. For example,
        /// "0351530.5" gives deg 35, min 15, sec 30 and sub 0.5, which totals (35*3600 + 15*60 + 30
        /// + 0.5) = 126930.5 before the sign is applied and the result is passed to
        /// Angle.DmsToRadian.
        /// </summary>
        private static double ConvertLatLonToRadian(string angleString)
        {
            if (String.IsNullOrEmpty(angleString))
            {
                return double.NaN;
            }

            var decimalDegree = 0.0;
            int sign;
            int minutes = 0, seconds = 0;
            double subsec = 0;

            Match match = DmsParsePattern.Match(angleString);
            if (match.Success)
            {
                sign = !String.IsNullOrEmpty(match.Groups["sgn"].Value)
                       && match.Groups["sgn"].Value == "-" ? -1 : 1;
                var degree = int.Parse(match.Groups["deg"].Value);
                minutes = !String.IsNullOrEmpty(match.Groups["min"].Value)
                                ? int.Parse(match.Groups["min"].Value) : 0;
                seconds = !String.IsNullOrEmpty(match.Groups["sec"].Value)
                                ? int.Parse(match.Groups["sec"].Value) : 0;
                var sp = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                // The fraction digits are prefixed with "0" and the current culture's separator,
                // so "5" becomes 0.5 and parses in any culture.
                subsec = !String.IsNullOrEmpty(match.Groups["sub"].Value) ? double.Parse("0" + sp +
                           match.Groups["sub"].Value) : 0;
                var dms = (degree * 3600 + minutes * 60 + seconds + subsec) * sign;
                decimalDegree = Angle.DmsToRadian(dms);
            }
            return decimalDegree;
        }

        /// <summary>
        /// Checks the text against the same normalization and pattern used for conversion. It
        /// accepts degrees 0 to 359 and minutes and seconds 0 to 59 each; for example, "3605959.0"
        /// fails on 360 degrees.
        /// </summary>
        private static bool CheckValueLonLat(string angleString)
        {
            if (String.IsNullOrEmpty(angleString))
            {
                return false;
            }
            angleString = NormalizeDMS(angleString);

            Match match = DmsParsePattern.Match(angleString);
            bool ret = match.Success;
            if (ret)
            {
                if (!CheckValue(Util.GetIntVal(match.Groups["deg"].Value), MAXDEG, 0))
                    ret = false;
                // Both groups are always two digits after a successful match, so int.Parse here
                // cannot see empty text.
                if (!CheckValue(int.Parse(match.Groups["min"].Value), MAXMIN, 0))
                    ret = false;
                if (!CheckValue(int.Parse(match.Groups["sec"].Value), MAXMIN, 0))
                    ret = false;
            }

            if(!ret)
            {
                // One warning covers every failure, including a text that does not match, and it
                // shows the full lat/lon range, not the part that failed.
                MesBox.ShowWarning(string.Format(
                    Resources.CommonMessage_OverRange2, 0, "359°59′59″.9999"));
            }
            return ret;
        }

        /// <summary>
        /// Inclusive range test; the maximum comes before the minimum in the parameters.
        /// </summary>
        private static bool CheckValue(int val, int max, int min)
        {
            return !(val < min || val > max);
        }

        /// <summary>
        /// Left-pads the integer part with zeros to seven digits and rounds the fraction to four
        /// places. For example, "351530.5" becomes "0351530.5" and "12" becomes "0000012.0000". If
        /// rounding removes the fraction, as with "351530.00001", the split finds no '.' and the
        /// original text is returned unpadded. An integer part of more than seven digits is kept
        /// and later fails the pattern.
        /// </summary>
        private static string NormalizeDMS(string value)
        {
            string[] strs = value.Split('.');
            string str = string.Empty;
            if (strs[0].Length < 7)
            {
                for (int i = 0, len = 7 - strs[0].Length; i < len; i++)
                {
                    str += "0";
                }
                str += strs[0];
            }
            else
            {
                str = strs[0];
            }

            if (strs.Length == 1)
            {
                return str + ".0000";
            }
            else if (strs.Length == 2)
            {
                strs = Math.Round(double_Parse(value), 4).ToString().Split('.');
                if (strs.Length == 2)
                {
                    return str + "." + strs[1];
                }
            }

            return value;
        }

        /// <summary>
        /// TryParse uses the current culture and gives 0 on failure, so an unparsable fraction
        /// becomes 0.
        /// </summary>
        private static double double_Parse(string s)
        {
            if (System.Double.TryParse(s, out var d))
            {
                return d;
            }
            else
            {
                return 0d;
            }
        }
        #region Check Illegal Characters
        /// <summary>
        /// Check Illegal Characters
        /// </summary>
        /// <param name="input">input string</param>
        /// <param name="patternInput">pattern string(user pattern set)</param>
        private static bool CheckIllegalCharacters(string input, string patternInput)
        {
            //SHIFT-JISの確認
            if (!CheckSHIFTJIS(input))
            {
                // Characters that do not survive a Shift_JIS round trip make the whole input
                // invalid before any pattern is applied.
                return false;
            }

            //Checked by Default
            if (string.IsNullOrEmpty(patternInput))
            {
                // Inside the character class each '|' is literal, so the default rule rejects
                // backslash, '|', '*', ',' and '?' anywhere in the text.
                Regex regDefaultPattern = new Regex(@"[\\|*|,|?]");
                Match matchDefault = regDefaultPattern.Match(input);
                return !matchDefault.Success;

            }
            //Check with User Pattern
            else
            {
                // A caller pattern works the other way: the input is valid only when the pattern
                // matches somewhere in it, and the whole string is covered only if the pattern is
                // anchored.
                Regex reg = new Regex(patternInput);
                Match match = reg.Match(input);
                return match.Success;
            }
        }
        #endregion

        /// <summary>
        /// check SHIFTJIS
        /// </summary>
        /// <param name="input">input string</param>
        public static bool CheckSHIFTJIS(string input)
        {
            try
            {
                // Characters with no Shift_JIS mapping are replaced during encoding, so the
                // decoded text differs from the input and the check fails; plain ASCII such as
                // "ABC" round-trips unchanged. Any exception, including a missing encoding, also
                // gives false.
                var sjis = Encoding.GetEncoding("shift_jis");
                byte[] sjisBytes = sjis.GetBytes(input);
                string strResult = sjis.GetString(sjisBytes);
                return input.Equals(strResult);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Degrees take one to three digits, followed by exactly two minute digits, two second
        /// digits, a required '.', and up to four fraction digits. Nothing anchors the end, so
        /// trailing characters after those digits are ignored.
        /// </summary>
        static private readonly Regex DmsParsePattern = new Regex(@"^\s*(?<sgn>[-+]{0,1})(?<deg>\d{1,3})" +
                    @"(?<min>\d{2})(?<sec>\d{2})(?:[.]{1})(?<sub>\d{0,4}){0,1}");
        /// <summary>
        /// Degree upper limit used by the lat/lon check; MAXMIN bounds both minutes and seconds.
        /// </summary>
        static private readonly int MAXDEG = 359;
        static private readonly int MAXMIN = 59;

    }
}
