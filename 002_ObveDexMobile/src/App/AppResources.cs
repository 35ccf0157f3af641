/*
 * Turns measured values into display strings: distance, area, angle, temperature, pressure, slope,
 * grade, prism constant, date and time. It also hands screens their localized captions, menu
 * titles, messages and embedded PNG or ICO images. Most formatting overloads only pick a unit and
 * a rounding step from ConstantData and pass the value to Common.RoundEx, so display choices live
 * in ConstantData rather than in callers. The angle converters either read the horizontal and
 * vertical display settings through a new AnglePrmIO on each call or take them as arguments, and
 * then turn raw instrument angles into the HA, HL and VA values shown on screen. Text properties
 * read Properties.Resources on every access and keep no state. Images go from a DrawableType name,
 * through DrawableTypeToString, to a manifest resource lookup in LoadIcon.
 */
using System;
using System.Reflection;
using System.Windows.Media.Imaging;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 文字列変換機能を提供するクラスです。
    /// </summary>
    /// <remarks></remarks>
    public class AppResources
    {
        #region 単位付き文字出力

        #region 距離

        /// <summary>
        /// Distance → 単位付き文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>
        /// 変換後の文字列
        /// </returns>
        /// <remarks>
        /// このメソッドは、カルチャを未指定として、変換を行います。<br/>
        /// 値は、現在未定です。未定義（DataEmpty）の場合は、空白文字を返却します。
        /// </remarks>
        public static String ToString(Distance input, bool addUnit)
        {
            // Both the unit and the rounding step come from ConstantData, so changing those
            // settings changes every string produced through this overload. Only the choice of
            // adding the unit text is left to the caller.
            return Common.RoundEx.ToString(input,
                     ConstantData.DistanceUnit,
                     ConstantData.DistanceCoordinateRound,
                     addUnit);
        }

        /// <summary>
        /// Distance → 単位付き文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <returns>
        /// 変換後の文字列
        /// </returns>
        /// <remarks>
        /// このメソッドは、カルチャを未指定として、変換を行います。<br/>
        /// 値は、現在未定です。未定義（DataEmpty）の場合は、空白文字を返却します。<br/>
        ///  引き数を1つとして、外部からはこのメソッドのみにする。
        /// </remarks>
        public static String ToString(Distance input)
        {
            // Behaves like the two-argument overload with addUnit fixed to true. The unit and the
            // rounding step are both read from ConstantData at call time.
            return Common.RoundEx.ToString(input,
                     ConstantData.DistanceUnit,
                     ConstantData.DistanceCoordinateRound, true);
        }

        /// <summary>
        /// Distance → 単位付き文字列変換を行います。
        /// 丸め精度無しの状態から丸め精度が決まっている状態という仕様を変えたので追加
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="keta">桁数</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks> このメソッドは、カルチャを未指定として、変換を行います。
        /// 値は、現在未定です。
        /// 未定義（DataEmpty）の場合は、空白文字を返却します。</remarks>
        public static String ToString(Distance input, double keta)
        {
            // The caller's keta replaces ConstantData.DistanceCoordinateRound as the rounding
            // step. The unit still follows ConstantData.DistanceUnit, and the unit text is always
            // added.
            return Common.RoundEx.ToString(input,
                     ConstantData.DistanceUnit,
                     keta, true);
        }

        /// <summary>
        /// Distance → 単位付き文字列変換を行います。
        /// 丸め精度無しの状態から丸め精度が決まっている状態という仕様を変えたので追加
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="keta">桁数</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// このメソッドは、カルチャを未指定として、変換を行います。<br/>
        /// 値は、現在未定です。未定義（DataEmpty）の場合は、空白文字を返却します。
        /// </remarks>
        public static String ToString(Distance input, double keta, bool addUnit)
        {
            // keta and addUnit both come from the caller, and only the unit follows
            // ConstantData.DistanceUnit. So ToString(input, keta) gives the same result as this
            // call with addUnit true.
            return Common.RoundEx.ToString(input,
                     ConstantData.DistanceUnit,
                     keta,
                     addUnit);
        }

        /// <summary>
        /// Distance → 単位付き文字列変換を行います。
        /// 単位文字列を付けられる
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <param name="unitString">単位文字列</param>
        /// <param name="round">丸め精度</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// このメソッドは、カルチャを未指定として、変換を行います。<br/>
        /// 値は、現在未定です。未定義（DataEmpty）の場合は、空白文字を返却します。
        /// </remarks>
        public static String ToString(Distance input, bool addUnit, string unitString, double round)
        {
            // A null or empty unitString counts as having no custom unit. Such calls go down
            // branches that never append unitString.
            bool unitFlg = (!string.IsNullOrEmpty(unitString));
            // Only a round strictly above zero counts as a rounding step. Zero or a negative value
            // falls back to ConstantData.DistanceCoordinateRound through ToString(input, bool).
            bool roundFlg = (round > 0) ;

            // There are three outcomes. With addUnit true and a unitString, the custom unit is
            // appended. With addUnit true, no unitString and round ≤ 0, the configured unit text
            // is shown. Every other combination gives a number with no unit text.
            if (addUnit)
            {
                if (unitFlg)
                {
                    string val;

                    // With a positive round, the number is formatted with DistanceUnit.Meter
                    // rather than ConstantData.DistanceUnit. No unit text is added here, because
                    // unitString is appended afterwards.
                    if (roundFlg)
                    {
                        val = RoundEx.ToString(input,
                                                    DistanceUnit.Meter,
                                                    round,
                                                    false);
                    }
                    else
                    {
                        // Without a usable round, the configured unit and coordinate rounding are
                        // used. The unit text is switched off so it does not appear next to
                        // unitString.
                        val = ToString(input, false);
                    }

                    // An empty formatted value stays empty instead of becoming a lone unit. For
                    // example, val "12.345" with unitString "m" gives "12.345 m", joined with one
                    // space.
                    return (val != string.Empty) ? string.Format("{0} {1}", val, unitString) : val;
                }
                else
                {
                    // No custom unit: a positive round still yields a bare number formatted with
                    // DistanceUnit.Meter. round ≤ 0 delegates with addUnit true and so shows the
                    // configured unit text.
                    return (roundFlg) ? RoundEx.ToString(input,
                                                    DistanceUnit.Meter,
                                                    round,
                                                    false) : ToString(input, addUnit);                    
                }
            }
            else
            {
                // With addUnit false both paths give a number without unit text. The round test
                // only chooses between the caller's step with DistanceUnit.Meter and the
                // configured unit and step.
                return (roundFlg) ? RoundEx.ToString(input,
                                                DistanceUnit.Meter,
                                                round,
                                                false) : ToString(input, addUnit);
            }             
        }
        
        /// <summary>
        /// Distance → 単位付き文字列変換を行う。絶対値にする処理を追加
        /// </summary>
        public static String ToStringAbs(Distance input)
        {
            // The distance goes through Math.Abs and is cast back to Distance. A negative value
            // such as -3.2 is therefore shown as 3.2, with the configured unit, rounding and unit
            // text.
            return ToString((Distance)Math.Abs(input));
        }
        #endregion

        #region 面積

        /// <summary>
        /// Distance → 面積の単位付き文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToStringArea(Distance input)
        {
            // Adds the area unit text by default. Unit conversion and suffix choice happen in the
            // two-argument overload.
            return ToStringArea(input, true);
        }

        /// <summary>
        /// Distance → 面積の単位付き文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToStringArea(Distance input, bool addUnit)
        {            
            // Only the two feet settings convert the value. For Meter or any other unit, the input
            // is formatted as it stands.
            switch (ConstantData.DistanceUnit)
            {
                case DistanceUnit.UFeet:
                    // An area has two length dimensions, so the length conversion is applied once
                    // per dimension. A single call would leave the value converted in one
                    // direction only.
                    input = input.ToUFeet();
                    input = input.ToUFeet(); // 2回で面積
                    break;
                case DistanceUnit.IFeet:
                    // Same two-step treatment with ToIFeet when the IFeet setting is active.
                    input = input.ToIFeet();
                    input = input.ToIFeet(); // 2回で面積
                    break;
            }
            
            // The converted value is formatted with DistanceUnit.Meter, the coordinate rounding
            // step and no unit text. The suffix added below is then the only unit shown.
            string val = RoundEx.ToString(input,
                                          DistanceUnit.Meter,
                                          ConstantData.DistanceCoordinateRound,
                                          false);

            
            // The suffix follows the same ConstantData.DistanceUnit that chose the conversion
            // above. A unit not listed gets no suffix at all, even with addUnit true.
            if (addUnit)
            {
                switch (ConstantData.DistanceUnit)
                {
                    case DistanceUnit.Meter:
                        // The square-metre sign is attached with no space, unlike the two feet
                        // suffixes, which start with a space.
                        val = val + "㎡";
                        break;
                    case DistanceUnit.UFeet:
                        // UFeet and IFeet areas differ on screen only in the case of this suffix.
                        val = val + " sqF";
                        break;
                    case DistanceUnit.IFeet:
                        val = val + " sqf"; // 仕様がないので、小文字で
                        break;
                }
            }

            return val;
        }
        #endregion

        #region 角度

        /// <summary>
        /// Angle変数の文字列形式への変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// 度分秒表示の場合は、端数処理を区分けすること。
        /// それ以外は、単位込みなのでdefaultを使用します。
        /// </remarks>
        public static String ToString(Angle input)
        {
            // Uses the configured rounding step ConstantData.AngleRound. The display unit is
            // passed on as ConstantData.AngleUnit through the two-argument overload, and unit text
            // is always added.
            return ToString(input, ConstantData.AngleRound);
        }

        /// <summary>
        /// Angle変数の文字列形式への変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <param name="angleRound">角度の丸め精度</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// 度分秒表示の場合は、端数処理を区分けすること。
        /// それ以外は、単位込みなのでdefaultを使用します。
        /// </remarks>
        public static String ToString(Angle input, double angleRound)
        {
            // The caller's angleRound replaces ConstantData.AngleRound as the step. The unit
            // follows ConstantData.AngleUnit, and the unit text is always added.
            return Common.RoundEx.ToString(input,
                     ConstantData.AngleUnit,
                     angleRound,
                     true);
        }

        /// <summary>
        /// Angle変数の文字列形式(経緯度用)への変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        public static String ToStringLatLon(Angle input, bool addUnit)
        {
            // addUnit picks one of two RoundEx formatters: ToStringLatLonView when unit text is
            // wanted, ToStringLatLon otherwise. No ConstantData unit or rounding setting is
            // involved.
            return addUnit
                    ? Common.RoundEx.ToStringLatLonView(input)
                    : Common.RoundEx.ToStringLatLon(input);
        }

        /// <summary>
        /// Angle変数の文字列形式への変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <returns>変換後の文字列(入り数指定)</returns>
        /// <remarks>DataEmpty時の動作は未定です。</remarks>
        public static String ToStringAngleMax(Angle input)
        {
            // 単位毎に表示なしの単位を計算して渡す
            double angleRound = 1.0;
            // Each unit gets a fixed step that ignores ConstantData.AngleRound. For example, with
            // AngleUnit.Mil the angle is formatted at 0.005 steps, and with Gon at 0.0002.
            switch (ConstantData.AngleUnit)
            {
                case AngleUnit.DMS:
                    // DMS and Degree both use 1.0, the same as the initial value that any unlisted
                    // unit keeps.
                    angleRound = 1.0;
                    break;
                case AngleUnit.Degree:
                    angleRound = 1.0;
                    break;
                case AngleUnit.Gon:
                    angleRound = 0.0002;
                    break;
                case AngleUnit.Mil:
                    angleRound = 0.005;
                    break;
            }

            // Delegates to ToString(Angle, double), so the unit text is always added.
            return ToString(input, angleRound);
        }

        /// <summary>
        /// 方位角（入力）をHAにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <param name="bsAngle">基準方向角</param>
        /// <returns>結果</returns>
        public static Angle ConvertHA(Angle input, Angle bsAngle)
        {
            // HA 表示設定の取得
            var anglePrmIO = new AnglePrmIO();
            // Settings are read from a new AnglePrmIO on every call, so a changed horizontal-angle
            // setting applies from the next conversion. Callers converting many angles can read
            // once and use the three-argument overload instead.
            anglePrmIO.Read();

            return ConvertHA(input, anglePrmIO.H0Direction, bsAngle);
        }

        /// <summary>
        /// 方位角（入力）をHAにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <param name="angleH0">水平角の表示設定</param>
        /// <param name="bsAngle">基準方向角</param>
        /// <returns>結果</returns>
        public static Angle ConvertHA(Angle input, AngleH0Direction angleH0, Angle bsAngle)
        {
            // 方位角は 基準方向角を完全に引いたものがHA。逆に言うと HA+基準方向角=方位角。
            // ただし BSCheck / 逆BS計算（要は基準が北方向回りかの違い）の両方を考慮しないといけない
            switch (angleH0)
            {
                // North: the input is already the displayed HA and comes back unchanged, whatever
                // bsAngle holds.
                case AngleH0Direction.North:
                    return input;
                case AngleH0Direction.BackSight:
                    // Without a backsight angle there is nothing to subtract, so the input is
                    // shown as if North were selected.
                    if (bsAngle == Angle.DataEmpty)
                    { return input; }
                    
                    // HA is the azimuth minus the backsight angle. For example, input 30° with
                    // bsAngle 50° gives -20°, which Normalization then adjusts.
                    return (input - bsAngle).Normalization();
            }

            // Any other AngleH0Direction value leaves the input unchanged.
            return input;
        }

        /// <summary>
        /// 方位角（変化角）をHLにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <param name="bsAngle">基準方向角</param>
        /// <returns>結果</returns>
        public static Angle ConvertHL(Angle input, Angle bsAngle)
        {
            // HA 表示設定の取得
            var anglePrmIO = new AnglePrmIO();
            // Same per-call settings read as ConvertHA(Angle, Angle). The result therefore follows
            // the stored H0Direction at the moment of the call.
            anglePrmIO.Read();

            return ConvertHL(input, anglePrmIO.H0Direction, bsAngle);
        }

        /// <summary>
        /// 方位角（変化角）をHLにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <param name="angleH0">水平角の表示設定</param>
        /// <param name="bsAngle">基準方向角</param>
        /// <returns>結果</returns>
        public static Angle ConvertHL(Angle input, AngleH0Direction angleH0, Angle bsAngle)
        {
            // 変化角 = (2π - HA)。そして、逆BSか BSかを考慮。
            Angle result = (2 * Math.PI - 1.0 * input);

            // result counts the input in the opposite direction of rotation. For example, input
            // π/2 gives 3π/2, and input 0 gives 2π, which the North case returns without
            // Normalization.
            switch (angleH0)
            {
                case AngleH0Direction.North:
                    return result;
                case AngleH0Direction.BackSight:
                    // Without a backsight angle, the mirrored value is returned as it is.
                    if (bsAngle == Distance.DataEmpty)
                    { return result; }

                    // The backsight angle is added back, the inverse of the subtraction in
                    // ConvertHA. For example, input π/2 with bsAngle π/2 gives 3π/2 + π/2 = 2π
                    // before Normalization.
                    return (result + bsAngle).Normalization();
            }

            // Unlisted settings return the mirrored value without Normalization.
            return result;
        }

        /// <summary>
        /// 鉛直角（入力）をVAにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <returns>結果</returns>
        public static Angle ConvertVA(Angle input)
        {
            // VA 表示設定の取得
            var anglePrmIO = new AnglePrmIO();
            // Reads the vertical-angle setting afresh on each call, as the horizontal converters
            // do.
            anglePrmIO.Read();
            
            return ConvertVA(input, anglePrmIO.V0Direction);
        }

        /// <summary>
        /// 鉛直角（入力）をVAにコンバートするメソッド
        /// </summary>
        /// <param name="input">入力角度</param>
        /// <param name="angleV0">鉛直角の表示設定</param>
        /// <returns>結果</returns>
        public static Angle ConvertVA(Angle input, AngleV0Direction angleV0)
        {
            // Only Horizontal and Compass transform the angle. Zenith and any unlisted setting
            // return the input unchanged.
            switch (angleV0)
            {
                case AngleV0Direction.Horizontal:

                    // Horizontal computes 2π - input + π/2. For example, input π/2 gives 2π and
                    // input π/4 gives 9π/4, both before Normalization.
                    input = (2 * Math.PI - input + Math.PI / 2); // 水平をすでに通過したHA換算を鉛直角変換する。
                    input = input.Normalization(); // 最終は丸め処理
                    break;

                // Compass splits the full turn into four quadrants. An input outside [0, 2π)
                // matches none of them and passes through unchanged.
                case AngleV0Direction.Compass:
                    // コンパス方式

                    if (0 <= input && input < Math.PI / 2) // [0 <= HZラジアン < π/2ラジアン  (0°～90°)]
                    {
                        // First quadrant works out to π/2 - input. For example, π/4 gives π/4 and
                        // 0 gives π/2.
                        input = input - Math.PI / 2;
                        // 角度が[0 - π/2]の時符号反転
                        input = input * (-1);
                    }
                    else if (Math.PI / 2 <= input && input < Math.PI) // [π/2ラジアン <= HZラジアン < π ラジアン  (90°～180°)]
                    {
                        // Second quadrant uses the same formula, which now gives zero or negative
                        // values. For example, 3π/4 gives -π/4, and values just below π approach
                        // -π/2.
                        input = input - Math.PI / 2;
                        // 角度が[0 - π/2]の時符号反転
                        input = input * (-1);
                    }
                    else if (Math.PI <= input && input < 3 * Math.PI / 2) //  [π ラジアン <= HZラジアン < 3π/2ラジアン (180°～270°)]
                    {
                        // Third quadrant measures from 3π/2 without a sign change. For example,
                        // 5π/4 gives -π/4 and π gives -π/2.
                        input = input - 3 * Math.PI / 2;
                    }
                    else if (3 * Math.PI / 2 <= input && input < 2 * Math.PI) //  [3π/2ラジアン <= HZラジアン <= 2π ラジアン (270°～360°)]
                    {
                        // Fourth quadrant: 7π/4 gives π/4, and values near 2π approach π/2. Across
                        // all four quadrants the Compass result stays within [-π/2, π/2].
                        input = input - 3 * Math.PI / 2;
                    }
                    break;
                    
                case AngleV0Direction.Zenith: // 何も処理しないはず なので break する
                    break;
            }

            return input;
        }

        /// <summary>
        /// Angle変数の文字列形式(水平角用)への HA 変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <param name="bsAngle">基準方位角</param>
        /// <returns>変換後の文字列</returns>
        public static String ToStringHA(Angle input, Angle bsAngle)
        {
            // HA　表示設定の取得
            AnglePrmIO anglePrmIO = new AnglePrmIO();
            // Settings are read once here and passed to the three-argument ConvertHA, so each
            // string costs one settings read, not two.
            anglePrmIO.Read();

            // ラジアンを画面表示の水平角向きに変換した値を表示する
            Angle anglePrmStation = AppResources.ConvertHA(input, anglePrmIO.H0Direction, bsAngle);

            // The converted angle is formatted with the configured angle unit and rounding step,
            // unit text included.
            return Common.RoundEx.ToString(anglePrmStation,
                     ConstantData.AngleUnit,
                     ConstantData.AngleRound,
                     true);
        }


        /// <summary>
        /// Angle変数の文字列形式(鉛直角用)への VA 変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <returns>変換後の文字列</returns>
        public static String ToStringVA(Angle input)
        {
            // VA 表示設定の取得
            var anglePrmIO = new AnglePrmIO();
            // One settings read per call; the stored V0Direction then drives the conversion.
            anglePrmIO.Read();

            // ラジアンを画面表示の鉛直角向きに変換した値を表示する
            Angle anglePrmStation = AppResources.ConvertVA(input, anglePrmIO.V0Direction);

            // Same formatting as ToStringHA: configured unit and rounding, unit text included.
            return Common.RoundEx.ToString(anglePrmStation,
                     ConstantData.AngleUnit,
                     ConstantData.AngleRound,
                     true);
        }

        /// <summary>
        /// 水平距離を取得
        /// </summary>
        /// <param name="tsRawData">TSRawDataオブジェクト</param>
        /// <returns>水平距離（観測不可能時はDataEmpty</returns>
        /// <remarks>BSCheck中に取得できる、水平距離を返す。</remarks>
        public static Distance ConvertHD(TSRawData tsRawData)
        {
            // TS設定状態生成
            Station station = new Station();
            // A temporary station with backsight 0 and its instrument at the origin is used. This
            // makes the result depend only on the raw observation, not on any stored station
            // setup.
            station.SetBackSightAngle(0);
            station.SetInstrumentCoordinate(new Coordinate(0, 0, 0));
            station.SetInstrumentDummy();

            // Without a slope distance no horizontal distance can be computed, so DataEmpty is
            // returned without asking the station.
            if (tsRawData.SlopeDistance != Distance.DataEmpty)
            {
                return station.GetTargetHorizontalDistance(tsRawData);
            }

            return Distance.DataEmpty;
        }

        /// <summary>
        /// 水平距離を取得
        /// </summary>
        /// <param name="tsRaw">DbTSRawDataオブジェクト</param>
        /// <returns>水平距離（観測不可能時はDataEmpty</returns>
        public static Distance ConvertHD(DBManager.DbTSRawData tsRaw)
        {
            // The database row is copied into a TSRawData so both overloads share one calculation.
            // HA, VA, SD and Ht are passed to SetData in that order.
            var raw = new TSRawData();

            raw.SetData(tsRaw.HA, tsRaw.VA, tsRaw.SD, tsRaw.Ht);

            return ConvertHD(raw);
        }

        /// <summary>
        /// Angle変数の文字列形式への変換
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <param name="angleV0">鉛直角の表示設定</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// 度分秒表示の場合は、端数処理を区分けすること。
        /// それ以外は、単位込みなのでdefaultを使用します。
        /// </remarks>
        public static String ToString(Angle input, AngleV0Direction angleV0)
        {
            // The vertical-angle conversion uses the caller's angleV0 rather than the stored
            // setting. The result is then formatted with the configured unit and rounding.
            input = ConvertVA(input, angleV0);

            return Common.RoundEx.ToString(input,
                     ConstantData.AngleUnit,
                     ConstantData.AngleRound,
                     true);
        }

        /// <summary>
        /// Angle → 文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToString(Angle input, bool addUnit)
        {
            // Configured angle unit and rounding step; only the unit text is left to addUnit.
            return Common.RoundEx.ToString(input,
                     ConstantData.AngleUnit,
                     ConstantData.AngleRound,
                     addUnit);
        }

        /// <summary>
        /// Angle → 文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="keta">丸め精度</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToString(Angle input, double keta, bool addUnit)
        {
            // keta replaces ConstantData.AngleRound as the rounding step, while the unit still
            // follows ConstantData.AngleUnit.
            return Common.RoundEx.ToString(input,
                     ConstantData.AngleUnit,
                     keta,
                     addUnit);
        }
        #endregion

        #region 温度
        /// <summary>
        /// Formats a temperature with ConstantData.TemperatureUnit and TemperatureRound; addUnit
        /// decides whether the unit text is added.
        /// </summary>
        public static String ToString(Temperature input, bool addUnit)
        {
            return Common.RoundEx.ToString(input,
                     ConstantData.TemperatureUnit,
                     ConstantData.TemperatureRound,
                     addUnit);
        }

        /// <summary>
        /// Temperature → 文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToString(Temperature input)
        {
            // Same as the bool overload, with the unit text always on.
            return Common.RoundEx.ToString(input,
                     ConstantData.TemperatureUnit,
                     ConstantData.TemperatureRound,
                     true);
        }

        #endregion

        #region 気圧
        /// <summary>
        /// Pressure → 文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToString(Pressure input, bool addUnit)
        {
            // Pressure follows ConstantData.PressureUnit and PressureRound; only the unit text is
            // left to addUnit.
            return Common.RoundEx.ToString(input,
                     ConstantData.PressureUnit,
                     ConstantData.PressureRound,
                     addUnit);
        }

        /// <summary>
        /// Pressure → 文字列変換を行います。
        /// </summary>
        /// <param name="input">変換する値</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>このメソッドは、カルチャを未指定として、変換を行います。</remarks>
        public static String ToString(Pressure input)
        {
            // Same as the bool overload, with the unit text always on.
            return Common.RoundEx.ToString(input,
                     ConstantData.PressureUnit,
                     ConstantData.PressureRound,
                     true);
        }

        /// <summary>
        /// 距離の単位を取得する
        /// </summary>
        public static String GetUnitDistanceStr()
        {
            // Unit text for the configured distance unit, for labels that show the unit apart from
            // the number.
            return RoundEx.GetUnitStr(ConstantData.DistanceUnit);
        }

        /// <summary>
        /// 角度の単位を取得する
        /// </summary>
        public static String GetUnitAngleStr()
        {
            // Unit text for the configured angle unit. It changes with ConstantData.AngleUnit,
            // just like the formatted angles do.
            return RoundEx.GetUnitStr(ConstantData.AngleUnit);
        }

        /// <summary>
        /// 度分秒の画面表示値を取得する
        /// </summary>
        /// <param name="input">変換するデータ</param>
        /// <param name="deg">度値</param>
        /// <param name="min">分値</param>
        /// <param name="sec">秒値</param>
        /// <param name="subsec">ミリ秒値</param>
        public static void ToStringDMSViewNoUnit(Angle input,
                                                 out string deg,
                                                 out string min,
                                                 out string sec,
                                                 out string subsec)
        {
            // Splits the angle into separate degree, minute, second and sub-second strings at
            // ConstantData.AngleRound. No unit text is included, so each part can be shown in its
            // own field.
            RoundEx.ToStringDMSViewNoUnit(input, ConstantData.AngleRound, out deg, out min, out sec, out subsec);
        }
        #endregion

        #region 日付
        /// <summary>
        /// 日付
        /// </summary>
        public static String ToStringDate(DateTime input)
        {
            // ToLocalTime treats a Kind of Utc or Unspecified as UTC and leaves a Local value as
            // it is. The short date pattern follows the current culture.
            return input.ToLocalTime().ToShortDateString();
        }
        #endregion

        #region 時刻
        /// <summary>
        /// 時刻
        /// </summary>
        public static String ToStringTime(DateTime input)
        {
            // Same local-time conversion, then the current culture's long time pattern.
            return input.ToLocalTime().ToLongTimeString();
        }
        #endregion

        #endregion

        #region 固有の文字出力

        #region rVp

        /// <summary>
        /// 傾斜データに対応する文字列を返します。
        /// （- 100未満なら、左上下がり警告 +100より以上 は右上がり警告、他は数値）
        /// </summary>
        /// <param name="rVp">傾斜</param>
        public static String ToString_rVp(Angle rVp)
        {
            // DataEmpty returns an empty string before any range test, so an unmeasured slope
            // never shows a warning.
            if (rVp == Angle.DataEmpty)
            {
                return String.Empty;
            }

            // The numeric overload does the range checks and the formatting.
            return ToString_rVp((double)rVp);
        }

        /// <summary>
        /// 傾斜データに対応する文字列を返します。
        /// （- 100未満なら、左上下がり警告 +100より以上 は右上がり警告、他は数値）
        /// </summary>
        /// <param name="rVp">傾斜</param>
        public static String ToString_rVp(double rVp)
        {
            // The limits are exclusive: -100 and 100 themselves are formatted as numbers. -100.01
            // gives the under-range message, and 100.01 gives the over-range one.
            if (rVp < -100)
            {
                return Properties.Resources.CommonMessage_SlantPerUnder;
            }
            else if (rVp > 100)
            {
                return Properties.Resources.CommonMessage_SlantPerOver;
            }
            else
            {

                // Formatted with DistanceUnit.Meter at a 0.01 step and without unit text. The
                // percent sign is added separately below.
                string rVpStr = RoundEx.ToString(rVp,
                                                DistanceUnit.Meter, 0.01, false);
                // An empty result is returned without the percent sign, so the display never shows
                // a lone " %".
                if (!string.IsNullOrEmpty(rVpStr))
                {
                    string percent = " " + "%";
                    rVpStr = rVpStr + percent;
                }

                return rVpStr;
            }
        }
        #endregion

        #region rGd

        /// <summary>
        /// 傾斜データに対応する文字列を返します。
        /// （DataEmpty なら、測距不能エラー 程度表記は1000以上を測距不能エラーとする、他は数値）
        /// </summary>
        /// <param name="rGd">勾配</param>
        public static String ToString_rGd(Distance rGd)
        {
            // Default form, without the trailing space.
            return ToString_rGd(rGd, false);
        }

        /// <summary>
        /// 傾斜データに対応する文字列を返します。
        /// （DataEmpty なら、測距不能エラー 程度表記は1000以上を測距不能エラーとする、他は数値）
        /// </summary>
        /// <param name="rGd">勾配</param>
        /// <param name="mode">スペースの有無</param>
        public static String ToString_rGd(Distance rGd, bool mode)
        {
            // DataEmpty and any magnitude of 1000 or more share the out-of-range message. For
            // example, -1000 and 1500 both give it, while 999.99 is formatted as a grade.
            if (rGd == Distance.DataEmpty ||
                Math.Abs(rGd) >= 1000)
            {
                return Properties.Resources.CommonMessage_OverRange;
            }
            else
            {
                string rGdStr = ToString_rGdMain(rGd);

                // mode only pads valid grades; the out-of-range message is never padded.
                if (mode)
                {
                    rGdStr += " "; //幅を設定しているのでスペースを加える。
                }

                return rGdStr;
            }
        }

        /// <summary>
        /// 勾配の文言出力のメイン処理
        /// </summary>
        /// <param name="rGd">勾配</param>
        private static string ToString_rGdMain(Distance rGd)
        {
            // The grade is written as 1:n, with n formatted at a 0.01 step and no unit. For
            // example, 2.5 gives "1:" followed by the formatted 2.5.
            return "1:" + RoundEx.ToString(rGd, DistanceUnit.Meter, 0.01, false);
        }

        /// <summary>
        /// 傾斜データに対応する文字列を返します。
        /// （DataEmpty なら、測距不能エラー 程度表記は1000以上を測距不能エラーとする、他は数値）
        /// </summary>
        /// <param name="rGd">勾配</param>
        public static String ToString_rGdEx(Distance rGd)
        {
            // Unlike ToString_rGd, there is no DataEmpty or 1000 check here, and the sign is
            // dropped. So -2.5 and 2.5 give the same text.
            return ToString_rGdMain(Math.Abs(rGd));
        }

        #endregion

        #region 補正定数

        /// <summary>
        /// 補正定数を表示用の文字列に変換して返します。
        /// </summary>
        /// <param name="prismConst">補正定数</param>
        /// <param name="prismConstAccuracy">補正定数の丸め値</param>
        /// <param name="addUnit">単位付加フラグ</param>
        public static String ToString_PrismConst(Distance prismConst, double prismConstAccuracy, bool addUnit)
        {
            // The constant is multiplied by 1000 before formatting; for example, -0.03 becomes
            // -30. The caller's accuracy is the rounding step, and DistanceUnit.Meter is used
            // rather than the configured distance unit.
            String prismConstStr = RoundEx.ToString(prismConst * 1000, //mm
                                                    DistanceUnit.Meter,
                                                    prismConstAccuracy,
                                                    false);

            if (addUnit)
            {
                // The unit text comes from the resource CommonDetail_PrismConstUnit, separated
                // from the number by one space.
                prismConstStr = prismConstStr + " " + Properties.Resources.CommonDetail_PrismConstUnit;
            }

            return prismConstStr;
        }

        /// <summary>
        /// 補正定数を表示用の文字列に変換して返します。
        /// </summary>
        /// <param name="prismConst">補正定数</param>
        public static String ToString_PrismConst(Distance prismConst, double prismConstAccuracy)
        {
            // This two-argument form always adds the unit text.
            return ToString_PrismConst(prismConst, prismConstAccuracy, true);
        }
        #endregion

        #region 出力モード
        /// <summary>
        /// 表示設定を第引き数に対して、ON/OFF表示する。
        /// </summary>
        /// <param name="visible">ON/OFFの値</param>
        public static String ToString(bool visible)
        {
            // false gives the OFF resource text and true the ON text.
            if (!visible)
            { return Properties.Resources.CommonDetail_OFF; }
            else
            { return Properties.Resources.CommonDetail_ON; }
        }

        /// <summary>
        /// bool 値を ON/OFF を含めた文字列で返す
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <param name="flag">flag値</param>
        /// <returns></returns>
        public static String ToStringBool(String input, bool flag)
        {
            // Label and state are joined by " : ". For example, input "Log" with true gives "Log :
            // " followed by the ON text.
            return String.Format("{0} : {1}", input, AppResources.ToString(flag));
        }

        /// <summary>
        /// 残り時間の文字列作成
        /// </summary>
        /// <param name="hours">時間残値</param>
        /// <param name="minutes">分残値</param>
        /// <param name="seconds">秒残値</param>
        public static string ToStringTimeRemaining(int hours, int minutes, int seconds)
        {
            // Numbers come from int.ToString without padding, and each is followed by its resource
            // label.
            string remainStr = "";

            // When hours is non-zero, minutes and seconds are always printed too, even if they are
            // zero. For example, (1,0,5) shows 1, 0 and 5 with their labels.
            if (hours != 0)
            {
                remainStr += hours.ToString();
                remainStr += Properties.Resources.CommonDetailTimeRemaining_Hours;

                remainStr += minutes.ToString();
                remainStr += Properties.Resources.CommonDetailTimeRemaining_Minutes;

                remainStr += seconds.ToString();
                remainStr += Properties.Resources.CommonDetailTimeRemaining_Seconds;
            }
            else
            {
                // Without hours, minutes appear only when non-zero, but seconds are always
                // printed. So (0,5,3) shows minutes and seconds, and (0,0,0) still gives "0" with
                // the seconds label.
                if (minutes != 0)
                {
                    remainStr += minutes.ToString();
                    remainStr += Properties.Resources.CommonDetailTimeRemaining_Minutes;
                }

                remainStr += seconds.ToString();
                remainStr += Properties.Resources.CommonDetailTimeRemaining_Seconds;
            }
            
            return remainStr;
        }
        #endregion

        #endregion

        #region 共通文字  CommonCaption_*
        #region Caption
        /// <summary>
        /// 「OK」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_OK
        {
            // Each text property reads Properties.Resources on every access and caches nothing.
            // The text therefore follows the resource culture in effect at that moment.
            get { return Properties.Resources.CommonCaption_OK; }
        }

        /// <summary>
        /// 「戻る」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Back
        {
            get { return Properties.Resources.CommonCaption_Back; }
        }

        /// <summary>
        /// 「中止」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Cancel
        {
            // Reads the CommonCaption_Cancel resource. CommonCaption_Abort below reads its own
            // resource, so the two captions can differ.
            get { return Properties.Resources.CommonCaption_Cancel; }
        }

        /// <summary>
        /// 「キャンセル」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Abort
        {
            get { return Properties.Resources.CommonCaption_Abort; }
        }

        /// <summary>
        /// 「新規登録」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_New
        {
            get { return Properties.Resources.CommonCaption_New; }
        }

        /// <summary>
        /// 「追加」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Add
        {
            get { return Properties.Resources.CommonCaption_Add; }
        }

        /// <summary>
        /// 「次へ」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_ButtonNext
        {
            get { return Properties.Resources.CommonCaption_ButtonNext; }
        }
         
        /// <summary>
        /// 「前へ」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_ButtonPrev
        {
            get { return Properties.Resources.CommonCaption_ButtonPrev; }
        }

        /// <summary>
        /// 「測定」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Measure
        {
            get { return Properties.Resources.CommonCaption_Measure; }
        }

        /// <summary>
        /// 「設定」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Settings
        {
            get { return Properties.Resources.CommonCaption_Settings; }
        }

        /// <summary>
        /// 「GNSS測定」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_MeasureGNSS
        {
            get { return Properties.Resources.CommonCaption_MeasureGNSS; }
        }

        /// <summary>
        /// 「ストップ」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Stop
        {
            get { return Properties.Resources.CommonCaption_Stop; }
        }

        /// <summary>
        /// 「記録」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Record
        {
            get { return Properties.Resources.CommonCaption_Record; }
        }

        /// <summary>
        /// 「記録」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Record2
        {
            get { return Properties.Resources.CommonCaption_Record2; }
        }

        /// <summary>
        /// 「検索」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Search
        {
            // Reads Communications_Search, a resource outside the CommonCaption_ group. Any change
            // to that resource also changes this caption.
            get { return Properties.Resources.Communications_Search; }
        }

        /// <summary>
        /// 「杭打ち」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Stakeout
        {
            get { return Properties.Resources.CommonCaption_Stakeout; }
        }


        /// <summary>
        /// 「データ収集」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Survey
        {
            get { return Properties.Resources.CommonCaption_Survey; }
        }

        /// <summary>
        /// 「Reset」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Reset
        {
            get { return Properties.Resources.CommonCaption_Reset; }
        }

        /// <summary>
        /// 「Start」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Start
        {
            get { return Properties.Resources.CommonCaption_Start; }
        }


        /// <summary>
        /// 「0セット」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_0Set
        {
            // Reads HASetupTitle_HA0, so this caption shows the same text as that HA setup title
            // resource.
            get { return Properties.Resources.HASetupTitle_HA0; }
        }
         
        /// <summary>
        /// 「再測定」コマンド表示テキスト
        /// </summary>
        public static String CommonCaption_Recapture
        {
            get { return Properties.Resources.CommonCaption_Recapture; }
        }

        /// <summary>
        /// アイテムタイトル(リメジャー)表示テキスト
        /// </summary>
        public static String CommonCaption_ReMeasure
        {
            // Reads CommonTitle_ReMeasure, a title resource rather than a caption resource.
            get { return Properties.Resources.CommonTitle_ReMeasure; }
        }
        
        #endregion

        #region MenuItemTitle

        /// <summary>
        /// メニューアイテム「アプリケーション」表示テキスト
        /// </summary>
        public static String CommonMenu_Application
        {
            // The property and resource names differ here: CommonMenu_Application reads
            // CommonMenuItem_Application. The Help, Exit and ExitAsk properties below follow the
            // same pattern.
            get { return Properties.Resources.CommonMenuItem_Application; }
        }

        /// <summary>
        /// メニューアイテム「アプリケーション LanriDor」表示テキスト
        /// </summary>
        public static String CommonMenuItem_Application_LanriDor
        {
            // Property and resource share the name CommonMenuItem_Application_LanriDor.
            get { return Properties.Resources.CommonMenuItem_Application_LanriDor; }
        }

        /// <summary>
        /// メニューアイテム「ヘルプ」表示テキスト
        /// </summary>
        public static String CommonMenu_Help
        {
            get { return Properties.Resources.CommonMenuItem_Help; }
        }

        /// <summary>
        /// メニューアイテム「終了」表示テキスト
        /// </summary>
        public static String CommonMenu_Exit
        {
            get { return Properties.Resources.CommonMenuItem_Exit; }
        }


        /// <summary>
        /// メニューアイテム「終了しますか？」表示テキスト
        /// </summary>
        public static String CommonMenu_ExitAsk
        {
            // Reads CommonMenuItem_ExitAsk, a question text rather than a menu label, although it
            // sits with the menu items.
            get { return Properties.Resources.CommonMenuItem_ExitAsk; }
        }

        /// <summary>
        /// メニューアイテム「確認・地図」表示テキスト
        /// </summary>
        public static String CommonCaption_ConfirmationMap
        {
            get { return Properties.Resources.CommonCaption_ConfirmationMap; }
        }
        #endregion

        #endregion

        #region 通信画面の固有文字  CommunicationsMsg_*
        
        /// <summary>
        /// 「BTなし」
        /// </summary>
        public static String CommunicationsMsg_BTNone
        {
            // Properties named CommunicationsMsg_ read CommunicationsMessage_ resources. Those
            // named Communications_ read resources of the same name.
            get { return Properties.Resources.CommunicationsMessage_BTNone; }
        }


        /// <summary>
        /// 「ターゲット確定」表示テキスト
        /// </summary>
        public static String Communications_MsrConfirm
        {
            // Same-named resource, without the Message part.
            get { return Properties.Resources.Communications_MsrConfirm; }
        }


        /// <summary>
        /// 「接続中･･･」表示テキスト
        /// </summary>
        public static String Communications_Connecting
        {
            get { return Properties.Resources.Communications_Connecting; }
        }


        /// <summary>
        /// 「再接続中･･･」表示テキスト
        /// </summary>
        public static String Communications_ReConnecting
        {
            // Communications_ReConnecting and CommunicationsMsg_ReConnecting read two different
            // resources, so the short status and the longer message can be changed separately.
            get { return Properties.Resources.Communications_ReConnecting; }
        }


        /// <summary>
        /// 「再接続しています。しばらくそのままでお待ちください」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ReConnecting
        {
            get { return Properties.Resources.CommunicationsMessage_ReConnecting; }
        }


        /// <summary>
        /// 「再接続完了したので再開する」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ReConnectSuccess
        {
            get { return Properties.Resources.CommunicationsMessage_ReConnectSuccess; }
        }


        /// <summary>
        /// 「再接続エラーのため、終了」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ReConnectFail
        {
            get { return Properties.Resources.CommunicationsMessage_ReConnectFail; }
        }


        /// <summary>
        /// 「接続完了」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectSuccess
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectSuccess; }
        }


        /// <summary>
        /// 「接続エラー」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectFail
        {
            // Plain connect-failure text. The three properties after it read separate resources,
            // one per kind of check.
            get { return Properties.Resources.CommunicationsMessage_ConnectFail; }
        }


        /// <summary>
        /// 「接続エラー（TSのチャンネルを確認してください）」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectFailCheckChannelID
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectFailCheckChannelID; }
        }


        /// <summary>
        /// 「接続エラー（コミュニケーション設定を確認してください）」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectFailCheckCommPort
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectFailCheckCommPort; }
        }


        /// <summary>
        /// 「接続エラー（機器の電源を確認してください）」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectFailCheckBattery
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectFailCheckBattery; }
        }
        

        /// <summary>
        /// 「測定完了」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_MeasureSuccess
        {
            get { return Properties.Resources.CommunicationsMessage_MeasureSuccess; }
        }


        /// <summary>
        /// 「測定中」表示テキスト
        /// </summary>
        public static String Communications_Measuring
        {
            // Same-named resource, like the other Communications_ properties.
            get { return Properties.Resources.Communications_Measuring; }
        }


        /// <summary>
        /// 「測定エラー」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_MeasureFail
        {
            get { return Properties.Resources.CommunicationsMessage_MeasureFail; }
        }


        /// <summary>
        /// 「機器と接続してください」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_ConnectDevice
        {
            get { return Properties.Resources.CommunicationsMessage_ConnectDevice; }
        }


        /// <summary>
        /// 「接続が切れました。」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_IsDisconnect
        {
            get { return Properties.Resources.CommunicationsMessage_IsDisconnect; }
        }


        /// <summary>
        /// 「コントロールできません。」表示テキスト
        /// </summary>
        public static String CommunicationsMsg_CannnotControl
        {
            get { return Properties.Resources.CommunicationsMessage_CannnotControl; }
        }


        /// <summary>
        /// 「ターゲットを確認してください」表示テキスト
        /// </summary>
        public static String CommuicationsMsg_CheckMeasure
        {
            // Reads CommunicationsMessage_CheckMeasure.
            get { return Properties.Resources.CommunicationsMessage_CheckMeasure; }
        }
        #endregion

        #region 測量画面の固有文字  SurveyScanMessage_*

        /// <summary>
        /// ノーマルスキャンで、RC302ではRGB輝度値制御の採用がないことの表示テキスト
        /// </summary>
        public static String SurveyScanMessage_NotSurported
        {
            // The survey scan texts in this region read resources with the same name, up to
            // XSectionMessage_StationSetup.
            get { return Properties.Resources.SurveyScanMessage_NotSurported; }
        }

        /// <summary>
        /// ノーマルスキャンで、取得した点群図DBへの出力
        /// </summary>
        public static String SurveyScanMessage_SaveData
        {
            get { return Properties.Resources.SurveyScanMessage_SaveData; }
        }

        /// <summary>
        /// スキャンエラー。時間切れで、スキャンはキャンセルされた。
        /// </summary>
        public static String SurveyScanMessage_CancelByTimeout
        {
            get { return Properties.Resources.SurveyScanMessage_CancelByTimeout; }
        }

        /// <summary>
        /// 取得スキャンをキャンセルに失敗
        /// </summary>
        public static String SurveyScanMessage_FailedCancel
        {
            get { return Properties.Resources.SurveyScanMessage_FailedCancel; }
        }

        /// <summary>
        /// スキャンフレームタイプ：矩形
        /// </summary>
        public static String SurveyScanFrameType_Rectangular
        {
            // The four frame-type names and the four density-type names each read their own
            // resource.
            get { return Properties.Resources.SurveyScanFrameType_Rectangular; }
        }

        /// <summary>
        /// スキャンフレームタイプ：多角形
        /// </summary>
        public static String SurveyScanFrameType_Polygonal
        {
            get { return Properties.Resources.SurveyScanFrameType_Polygonal; }
        }

        /// <summary>
        /// スキャンフレームタイプ：リング
        /// </summary>
        public static String SurveyScanFrameType_Ring
        {
            get { return Properties.Resources.SurveyScanFrameType_Ring; }
        }

        /// <summary>
        /// スキャンフレームタイプ：ドーム
        /// </summary>
        public static String SurveyScanFrameType_Dome
        {
            get { return Properties.Resources.SurveyScanFrameType_Dome; }
        }

        /// <summary>
        /// スキャン密度タイプ：粗い
        /// </summary>
        public static String SurveyScanDensityType_Coarse
        {
            get { return Properties.Resources.SurveyScanDensityType_Coarse; }
        }

        /// <summary>
        /// スキャン密度タイプ：標準
        /// </summary>
        public static String SurveyScanDensityType_Standard
        {
            get { return Properties.Resources.SurveyScanDensityType_Standard; }
        }

        /// <summary>
        /// スキャン密度タイプ：細かい
        /// </summary>
        public static String SurveyScanDensityType_Fine
        {
            get { return Properties.Resources.SurveyScanDensityType_Fine; }
        }

        /// <summary>
        /// スキャン密度タイプ：超細かい
        /// </summary>
        public static String SurveyScanDensityType_Superfine
        {
            get { return Properties.Resources.SurveyScanDensityType_Superfine; }
        }

        /// <summary>
        /// パノラマ画像取得に失敗
        /// </summary>
        public static String SurveyScanMessage_FailedPanorama
        {
            get { return Properties.Resources.SurveyScanMessage_FailedPanorama; }
        }

        /// <summary>
        /// 点群取得に失敗
        /// </summary>
        public static String SurveyScanMessage_FailedScan
        {
            get { return Properties.Resources.SurveyScanMessage_FailedScan; }
        }

        /// <summary>
        /// 「測点を設置して下さい。」
        /// </summary>
        public static String XSectionMessage_StationSetup
        {
            // Reads SurveyXSectionWidthMessage_EndSurveyStation, so this station-setup prompt
            // shares its text with that cross-section resource.
            get { return Properties.Resources.SurveyXSectionWidthMessage_EndSurveyStation; }
        }
        #endregion

        #region その他の共通文字  CommonMessage_*
        /// <summary>
        /// バッテリーが空です.
        /// </summary>
        public static String CommonMessage_BatteryEmpty
        {
            // The battery and progress texts below read CommonMessage_ resources of the same name,
            // unless noted otherwise.
            get { return Properties.Resources.CommonMessage_BatteryEmpty; }
        }


        /// <summary>
        /// バッテリーが残り少なくなっています.
        /// </summary>
        public static String CommonMessage_BatteryLow
        {
            get { return Properties.Resources.CommonMessage_BatteryLow; }
        }


        /// <summary>
        /// 「実行中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_ProgressDoing
        {
            get { return Properties.Resources.CommonMessage_ProgressDoing; }
        }
        

        /// <summary>
        /// 「作成中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_ProgressCreating
        {
            get { return Properties.Resources.CommonMessage_ProgressCreating; }
        }


        /// <summary>
        /// 「削除中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_ProgressDeleting
        {
            get { return Properties.Resources.CommonMessage_ProgressDeleting; }
        }


        /// <summary>
        /// 「接続中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_ProgressConnecting
        {
            // CommonMessage_ProgressConnecting and Communications_Connecting read different
            // resources, so their texts can change independently.
            get { return Properties.Resources.CommonMessage_ProgressConnecting; }
        }

         /// <summary>
        /// 「Satellite Searching」表示テキスト
        /// </summary>
        public static String CommonMessage_ProgressSearching
        {
            get { return Properties.Resources.CommonMessage_ProgressSearching; }
        }
        
        
        /// <summary>
        /// 「キャンセル中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_Cancelling
        {
            get { return Properties.Resources.CommonMessage_Cancelling; }
        }

        /// <summary>
        /// 「ライセンス更新中･･･」表示テキスト
        /// </summary>
        public static String CommonMessage_UpdatingLicense
        {
            // Reads AppAbout_UpdatingLicense, so it shares text with that resource.
            get { return Properties.Resources.AppAbout_UpdatingLicense; }
        }

        ///<summary>
        ///「AF中」表示テキスト
        ///</summary>
        public static String CommonMessage_AutoFocusing
        {
            // Reads CommonMessage_ProgressAutoFocusing; the property name leaves out the Progress
            // part.
            get { return Properties.Resources.CommonMessage_ProgressAutoFocusing; }
        }

        ///<summary>
        ///「フォルダ選択」表示テキスト
        ///</summary>
        public static String CommonMessage_SelectFolder
        {
            get { return Properties.Resources.CommonMessage_SelectFolder;}
        }
        
        #endregion

        #region 文字列  CommonItem_*
        /// <summary>
        /// アイテムタイトル(リスト)表示テキスト
        /// </summary>
        public static String CommonItem_List
        {
            // The item titles below read same-named resources, unless noted otherwise.
            get { return Properties.Resources.CommonItem_List; }
        }

        /// <summary>
        /// アイテムタイトル(地図)表示テキスト
        /// </summary>
        public static String CommonItem_Map
        {
            get { return Properties.Resources.CommonItem_Map; }
        }


        /// <summary>
        /// アイテムタイトル(横断図)表示テキスト
        /// </summary>
        public static String CommonItem_XSection
        {
            get { return Properties.Resources.CommonItem_XSection; }
        }
        
        /// <summary>
        /// アイテムタイトル(横断図入力)表示テキスト
        /// </summary>
        public static String CommonItem_XSectionUser
        {
            get { return Properties.Resources.CommonItem_XSectionUser; }
        }

        /// <summary>
        /// アイテムタイトル(横断図測定)タイトル表示テキスト
        /// </summary>
        public static String CommonItem_XSectionMeasure
        {
            // Reads FormCtrlView_Measure, so this cross-section measure title shares its text with
            // that resource.
            get { return Properties.Resources.FormCtrlView_Measure; }
        }

        /// <summary>
        /// アイテムタイトル(横断図結果)表示テキスト
        /// </summary>
        public static String CommonItem_XSectionResult
        {
            get { return Properties.Resources.CommonItem_XSectionResult; }
        }

        /// <summary>
        /// アイテムタイトル(横断図測定マップ)表示テキスト
        /// </summary>
        public static String CommonItem_XSectionMsrMap
        {
            get { return Properties.Resources.CommonItem_XSectionMsrMap; }
        }
        


        /// <summary>
        /// アイテムタイトル(詳細出力)表示テキスト
        /// </summary>
        public static String CommonItem_Detail
        {
            get { return Properties.Resources.CommonItem_Detail; }
        }
        
         /// <summary>
        /// アイテムタイトル(入力)表示テキスト
        /// </summary>
        public static String CommonItem_Input
        {
            get { return Properties.Resources.CommonItem_Input; }
        }

        /// <summary>
        /// アイテムタイトル(結果)表示テキスト
        /// </summary>
        public static String CommonCaption_Results
        {
            // Named CommonCaption_Results but placed among the item titles; it reads the resource
            // of the same name.
            get { return Properties.Resources.CommonCaption_Results; }
        }

        /// <summary>
        /// アイテムタイトル(路線名)表示テキスト
        /// </summary>
        public static String CommonItem_RoadName
        {
            // Reads RoadManagerRoad_Name.
            get { return Properties.Resources.RoadManagerRoad_Name; }
        }
        

        /// <summary>
        /// アイテムタイトル(点名)表示テキスト
        /// </summary>
        public static String CommonItem_PointName
        {
            // Reads CommonDetail_PointName, a detail-label resource.
            get { return Properties.Resources.CommonDetail_PointName; }
        }

        /// <summary>
        /// アイテムタイトル(既知点選択)表示テキスト
        /// </summary>
        public static String CommonItem_KnownPointSelect
        {
            get { return Properties.Resources.CommonItem_KnownPointSelect; }
        }        

        /// <summary>
        /// メニューアイテム「削除」表示テキスト
        /// </summary>
        public static String CommonMenuItem_Delete
        {
            get { return Properties.Resources.CommonMenuItem_Delete; }
        }


        /// <summary>
        /// 座標表示切替
        /// </summary>
        public static String CommonMenuItem_CoordSelect
        {
            get { return Properties.Resources.CommonMenuItem_CoordSelect; }
        }
        /// <summary>
        /// アイテムタイトル(測定結果)
        /// </summary>
        public static String CommonTitle_MeasureResult
        {
            get { return Properties.Resources.CommonTitle_MeasureResult; }
        }


        /// <summary>
        /// 杭打ち結果表示テキスト
        /// </summary>
        public static String StakeoutResult_Title
        {
            get { return Properties.Resources.StakeoutResult_Title; }
        }
        #endregion

        #region メニュー

        #region コーゴー CommonMenu_*

        /// <summary>
        /// アイテムタイトル(コゴ)
        /// </summary>
        public static String MainMenu_Cogo
        {
            // From here on, menu title properties read MainMenu_ resources of the same name,
            // unless noted otherwise.
            get { return Properties.Resources.MainMenu_Cogo; }
        }
        /// <summary>
        /// アイテムタイトル（角度・距離交会）
        /// </summary>
        public static String MainMenu_Cogo_AngDist
        {
            get { return Properties.Resources.MainMenu_Cogo_AngDist; }
        }

        /// <summary>
        /// アイテムタイトル（面積・体積計算）
        /// </summary>
        public static String MainMenu_Cogo_Area
        {
            get { return Properties.Resources.MainMenu_Cogo_Area; }
        }



        /// <summary>
        /// アイテムタイトル（２直線の交点）
        /// </summary>
        public static String MainMenu_Cogo_Intersection
        {
            get { return Properties.Resources.MainMenu_Cogo_Intersection; }
        }



        /// <summary>
        /// アイテムタイトル（軸線セットアウト）
        /// </summary>
        public static String MainMenu_Cogo_Offset
        {
            get { return Properties.Resources.MainMenu_Cogo_Offset; }
        }



        /// <summary>
        /// アイテムタイトル（道路計算）
        /// </summary>
        public static String MainMenu_Cogo_RoadCalc
        {
            get { return Properties.Resources.MainMenu_Cogo_RoadCalc; }
        }



        /// <summary>
        /// アイテムタイトル（線分分割計算）
        /// </summary>
        public static String MainMenu_Cogo_Division
        {
            get { return Properties.Resources.MainMenu_Cogo_Division; }
        }
        #endregion

        #region ジョブ CommonMenu_*

        /// <summary>
        /// アイテムタイトル(ジョブ)
        /// </summary>
        public static String MainMenu_Job
        {
            get { return Properties.Resources.MainMenu_Job; }
        }



        /// <summary>
        /// アイテムタイトル（既知点管理）
        /// </summary>
        public static String MainMenu_Job_Coordinate
        {
            get { return Properties.Resources.MainMenu_Job_Coordinate; }
        }



        /// <summary>
        /// アイテムタイトル（データ入出力）
        /// </summary>
        public static String MainMenu_Job_DataIO
        {
            get { return Properties.Resources.MainMenu_Job_DataIO; }
        }



        /// <summary>
        /// アイテムタイトル（設計データ）
        /// </summary>
        public static String MainMenu_Job_DesignData
        {
            get { return Properties.Resources.MainMenu_Job_DesignData; }
        }



        /// <summary>
        /// アイテムタイトル（ジョブ選択）
        /// </summary>
        public static String MainMenu_Job_JobSelect
        {
            get { return Properties.Resources.MainMenu_Job_JobSelect; }
        }

        /// <summary>
        /// メニューアイテム「編集」表示テキスト
        /// </summary>
        public static String JobManagerTitle_Edit
        {
            // Reads JobManagerTitle_Edit, a job-manager title resource placed among the job menu
            // entries.
            get { return Properties.Resources.JobManagerTitle_Edit; }
        }

        /// <summary>
        /// アイテムタイトル(ログ)
        /// </summary>
        public static String MainMenu_Job_Log
        {
            get { return Properties.Resources.MainMenu_Job_Log; }
        }



        /// <summary>
        /// アイテムタイトル（観測データ管理）
        /// </summary>
        public static String MainMenu_Job_ObservationData
        {
            get { return Properties.Resources.MainMenu_Job_ObservationData; }
        }



        /// <summary>
        /// アイテムタイトル（路線選択）
        /// </summary>
        public static String MainMenu_Job_RoadSelect
        {
            get { return Properties.Resources.MainMenu_Job_RoadSelect; }
        }



        /// <summary>
        /// アイテムタイトル（点群図管理）
        /// </summary>
        public static String MainMenu_Job_SurfaceSelect
        {
            get { return Properties.Resources.MainMenu_Job_SurfaceSelect; }
        }
        /// <summary>
        /// Title for the MainMenu_Job_BgiManager menu entry, read from the same-named resource on
        /// each access.
        /// </summary>
        public static String MainMenu_Job_BgiManager
        {
            get { return Properties.Resources.MainMenu_Job_BgiManager; }
        }
        #endregion

        #region 杭打ち CommonMenu_*

        /// <summary>
        /// アイテムタイトル(杭打ち)
        /// </summary>
        public static String MainMenu_Stakeout
        {
            get { return Properties.Resources.MainMenu_Stakeout; }
        }



        /// <summary>
        /// アイテムタイトル（角度・距離）
        /// </summary>
        public static String MainMenu_Stakeout_AngDist
        {
            get { return Properties.Resources.MainMenu_Stakeout_AngDist; }
        }



        /// <summary>
        /// アイテムタイトル（法付表示杭打ち）
        /// </summary>
        public static String MainMenu_Stakeout_BatterRail
        {
            get { return Properties.Resources.MainMenu_Stakeout_BatterRail; }
        }



        /// <summary>
        /// アイテムタイトル（座標）
        /// </summary>
        public static String MainMenu_Stakeout_Coord
        {
            get { return Properties.Resources.MainMenu_Stakeout_Coord; }
        }



        /// <summary>
        /// アイテムタイトル（コーナー）
        /// </summary>
        public static String MainMenu_Stakeout_Corner
        {
            get { return Properties.Resources.MainMenu_Stakeout_Corner; }
        }



        /// <summary>
        /// アイテムタイトル（線分分割）
        /// </summary>
        public static String MainMenu_Stakeout_Division
        {
            get { return Properties.Resources.MainMenu_Stakeout_Division; }
        }



        /// <summary>
        /// アイテムタイトル（偏心杭打ち）
        /// </summary>
        public static String MainMenu_Stakeout_Offset
        {
            get { return Properties.Resources.MainMenu_Stakeout_Offset; }
        }



        /// <summary>
        /// アイテムタイトル（路線）
        /// </summary>
        public static String MainMenu_Stakeout_Road
        {
            get { return Properties.Resources.MainMenu_Stakeout_Road; }
        }
        #endregion

        #region 測点設置 SurveyMenu_*

        /// <summary>
        /// アイテムタイトル(測点設置)
        /// </summary>
        public static String MainMenu_StationSetup
        {
            // The only entry in its region; reads MainMenu_StationSetup.
            get { return Properties.Resources.MainMenu_StationSetup; }
        }
        #endregion

        #region 測量 CommonMenu_*

        /// <summary>
        /// アイテムタイトル(測量)
        /// </summary>
        public static String MainMenu_Survey
        {
            get { return Properties.Resources.MainMenu_Survey; }
        }



        /// <summary>
        /// アイテムタイトル（As-Built）
        /// </summary>
        public static String MainMenu_Survey_AsBuilt
        {
            get { return Properties.Resources.MainMenu_Survey_AsBuilt; }
        }



        /// <summary>
        /// アイテムタイトル（基本測量）
        /// </summary>
        public static String MainMenu_Survey_Basic
        {
            get { return Properties.Resources.MainMenu_Survey_Basic; }
        }



        /// <summary>
        /// アイテムタイトル（任意座標）
        /// </summary>
        public static String MainMenu_Survey_FormCtrl
        {
            get { return Properties.Resources.MainMenu_Survey_FormCtrl; }
        }



        /// <summary>
        /// アイテムタイトル（偏心測量）
        /// </summary>
        public static String MainMenu_Survey_Offset
        {
            get { return Properties.Resources.MainMenu_Survey_Offset; }
        }



        /// <summary>
        /// アイテムタイトル（リモート測量）
        /// </summary>
        public static String MainMenu_Survey_Remote
        {
            get { return Properties.Resources.MainMenu_Survey_Remote; }
        }

        /// <summary>
        /// アイテムタイトル（通常勾配測量）
        /// </summary>
        public static String MainMenu_Survey_Slope
        {
            get { return Properties.Resources.MainMenu_Survey_Slope; }
        }

        /// <summary>
        /// アイテムタイトル（追加測量（中））
        /// </summary>
        public static String MainMenu_Survey_Tsuikai
        {
            get { return Properties.Resources.MainMenu_Survey_Tsuikai; }
        }



        /// <summary>
        /// アイテムタイトル（簡易横断測量）
        /// </summary>
        public static String MainMenu_Survey_XSection
        {
            get { return Properties.Resources.MainMenu_Survey_XSection; }
        }
        /// <summary>
        /// Title for the MainMenu_Survey_Surface menu entry, read from the same-named resource on
        /// each access.
        /// </summary>
        public static String MainMenu_Survey_Surface
        {
            get { return Properties.Resources.MainMenu_Survey_Surface; }
        }
        #endregion

        #region ユーティリティ CommonMenu_*

        /// <summary>
        /// アイテムタイトル(ユーティリティ)
        /// </summary>
        public static String MainMenu_Utility
        {
            get { return Properties.Resources.MainMenu_Utility; }
        }



        /// <summary>
        /// アイテムタイトル（アプリケーション設定）
        /// </summary>
        public static String MainMenu_Utility_AppSett
        {
            get { return Properties.Resources.MainMenu_Utility_AppSett; }
        }



        /// <summary>
        /// アイテムタイトル（通信設定）
        /// </summary>
        public static String MainMenu_Utility_CommSett
        {
            get { return Properties.Resources.MainMenu_Utility_CommSett; }
        }



        /// <summary>
        /// アイテムタイトル（ハードウェア設定）
        /// </summary>
        public static String MainMenu_Utility_HardSett
        {
            get { return Properties.Resources.MainMenu_Utility_HardSett; }
        }

        /// <summary>
        /// アイテムタイトル（GNSS設定）
        /// </summary>
        public static String MainMenu_Utility_HardSettGNSS
        {
            get { return Properties.Resources.MainMenu_Utility_HardSettGNSS; }
        }

        /// <summary>
        /// メニューアイテム「座標変換」
        /// </summary>
        public static String MainMenu_Utility_TransCoord
        {
            // Reads UtilityTransCoord_Title, so this menu entry shares its text with that title
            // resource.
            get { return Properties.Resources.UtilityTransCoord_Title; }
        }


        /// <summary>
        /// アイテムタイトル（初期設定）
        /// </summary>
        public static String MainMenu_Utility_InitSett
        {
            get { return Properties.Resources.MainMenu_Utility_InitSett; }
        }



        /// <summary>
        /// アイテムタイトル（登録コード入力）
        /// </summary>
        public static String MainMenu_Utility_RegCode
        {
            get { return Properties.Resources.MainMenu_Utility_RegCode; }
        }


        /// <summary>
        /// アイテムタイトル（登録文字列入力）
        /// </summary>
        public static String MainMenu_Utility_RegString
        {
            get { return Properties.Resources.MainMenu_Utility_RegString; }
        }

        /// <summary>
        /// アイテムタイトル（機器の変更）
        /// </summary>
        public static String MainMenu_Utility_ChangeInstrument
        {
            get { return Properties.Resources.MainMenu_Utility_ChangeInstrument; }
        }
        #endregion

        #region バージョン情報 CommonMenu_*

        /// <summary>
        /// アイテムタイトル(情報)
        /// </summary>
        public static String MainMenu_MenuItemVersion
        {
            get { return Properties.Resources.MainMenu_MenuItemVersion; }
        }
        #endregion

        #region 点群図入力メニュー CommonMenu_*

        /// <summary>
        /// アイテムタイトル(点群図の取得)
        /// </summary>
        public static String MainMenu_Scan
        {
            get { return Properties.Resources.MainMenu_Scan; }
        }

        /// <summary>
        /// アイテムタイトル（ノーマルスキャン）
        /// </summary>
        public static String MainMenu_Scan_Normal
        {
            get { return Properties.Resources.MainMenu_Scan_Normal; }
        }

        /// <summary>
        /// アイテムタイトル（横断図（オートRDM））
        /// </summary>
        public static String MainMenu_Scan_Road
        {
            get { return Properties.Resources.MainMenu_Scan_Road; }
        }
        #endregion

        #endregion

        #region 定例文字  JobNotSelect

        /// <summary>
        /// 「ジョブを選択してください」
        /// </summary>
        public static String JobNotSelect
        {
            // Read afresh on each access, like every text property in this class.
            get { return Properties.Resources.JobNotSelect; }
        }
        #endregion

        #region GNSSキャリブレーション メニュー

        /// <summary>
        /// アイテムタイトル「位相中心オフセット較正」
        /// </summary>
        public static String MainMenu_GNSSCalibration
        {
            // The calibration texts below read same-named resources, unless noted otherwise.
            get { return Properties.Resources.MainMenu_GNSSCalibration; }
        }

        /// <summary>
        /// アイテムタイトル「バイアス較正（ベースライン）」
        /// </summary>
        public static String UtilityBiasCalibration_Title
        {
            get { return Properties.Resources.UtilityBiasCalibration_Title; }
        }

        /// <summary>
        /// 完了。
        /// </summary>
        public static String UtilityCalibration_Complete
        {
            get { return Properties.Resources.UtilityCalibration_Complete; }
        }

        /// <summary>
        /// 開始
        /// </summary>
        public static String UtilityCalibration_Start
        {
            get { return Properties.Resources.UtilityCalibration_Start; }
        }

        /// <summary>
        /// ステップ
        /// </summary>
        public static String UtilityCalibration_Step
        {
            get { return Properties.Resources.UtilityCalibration_Step; }
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public static String UtilityCalibration_Init
        {
            get { return Properties.Resources.UtilityCalibration_Init; }
        }

        /// <summary>
        /// バイアス較正中
        /// </summary>
        public static String UtilityBiasCalibration_Progress
        {
            get { return Properties.Resources.UtilityBiasCalibration_Progress; }
        }

        /// <summary>
        /// バイアス較正中 1
        /// </summary>
        public static String UtilityBiasCalibration_1
        {
            // The numbered bias-calibration texts _1 to _7 are separate resources, each read by
            // its own property.
            get { return Properties.Resources.UtilityBiasCalibration_1; }
        }

        /// <summary>
        /// バイアス較正中 2
        /// </summary>
        public static String UtilityBiasCalibration_2
        {
            get { return Properties.Resources.UtilityBiasCalibration_2; }
        }

        /// <summary>
        /// バイアス較正中 3
        /// </summary>
        public static String UtilityBiasCalibration_3
        {
            get { return Properties.Resources.UtilityBiasCalibration_3; }
        }

        /// <summary>
        /// バイアス較正中 4
        /// </summary>
        public static String UtilityBiasCalibration_4
        {
            get { return Properties.Resources.UtilityBiasCalibration_4; }
        }

        /// <summary>
        /// バイアス較正中 5
        /// </summary>
        public static String UtilityBiasCalibration_5
        {
            get { return Properties.Resources.UtilityBiasCalibration_5; }
        }

        /// <summary>
        /// バイアス較正中 6
        /// </summary>
        public static String UtilityBiasCalibration_6
        {
            get { return Properties.Resources.UtilityBiasCalibration_6; }
        }

        /// <summary>
        /// バイアス較正中 7
        /// </summary>
        public static String UtilityBiasCalibration_7
        {
            get { return Properties.Resources.UtilityBiasCalibration_7; }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static String UtilityCalibration_End
        {
            get { return Properties.Resources.UtilityCalibration_End; }
        }

        /// <summary>
        /// GNSSアンテナの水準気泡を合わせて、ポールを水平にした状態でもう一度測定を行ってください。
        /// </summary>
        public static String UtilityCalibrationMessage_Antenna
        {
            get { return Properties.Resources.UtilityCalibrationMessage_Antenna; }
        }

        /// <summary>
        /// アイテムタイトル「ティルトセンサ較正」
        /// </summary>
        public static String UtilityTiltSensorCalibration_Title
        {
            get { return Properties.Resources.UtilityTiltSensorCalibration_Title; }
        }

        /// <summary>
        /// アイテムタイトル「IMU傾斜センサ較正」
        /// </summary>
        public static String UtilityIMUTiltSensorCalibration_Title
        {
            get { return Properties.Resources.UtilityIMUTiltSensorCalibration_Title; }
        }

        /// <summary>
        /// アイテムタイトル「IMU機械的偏心量較正」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Title
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Title; }
        }
        /// <summary>
        /// アイテムタイトル「画面表示設定」画面
        /// </summary>
        public static String UtilitySetting_Antenna
        {
            // Reads UtilitySetting_Antenna.
            get { return Properties.Resources.UtilitySetting_Antenna;}
        }

        /// <summary>
        /// 「ポールを水平にした状態で測定を行ってください。」
        /// </summary>
        public static String UtilityIMUTiltSensorCalibration_1
        {
            get { return Properties.Resources.UtilityIMUTiltSensorCalibration_1; }
        }

        /// <summary>
        /// 「測定中です。」
        /// </summary>
        public static String UtilityIMUTiltSensorCalibration_Doing
        {
            get { return Properties.Resources.UtilityIMUTiltSensorCalibration_Doing; }
        }
        /// <summary>
        /// 「initialize後に未整列です。」
        /// </summary>
        public static String UtilityIMUCalibration_Unaligned
        {
            // The IMU state texts (Unaligned, Coarse, Fine) each read their own resource.
            get { return Properties.Resources.UtilityIMUCalibration_Unaligned; }
        }
        /// <summary>
        /// 「Coarse状態です。再測定を行ってください。」
        /// </summary>
        public static String UtilityIMUTiltSensorCalibration_Coarse
        {
            get { return Properties.Resources.UtilityIMUTiltSensorCalibration_Coarse; }
        }
        /// <summary>
        /// 「Fine状態です。」
        /// </summary>
        public static String UtilityIMUTiltSensorCalibration_Fine
        {
            get { return Properties.Resources.UtilityIMUTiltSensorCalibration_Fine; }
        }

        /// <summary>
        /// 「リセットしました。」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Reset
        {
            // UtilityMechanicalMisalignmentCalibration_Reset and
            // UtilityMechanicalMisalignmentCalibrationMessage_Reset are two separate resources.
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Reset; }
        }

        /// <summary>
        /// 「開始」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Start
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Start; }
        }

        /// <summary>
        /// 「IMU機械的成分較正1状態」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_1
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_1; }
        }

        /// <summary>
        /// 「IMU機械的成分較正2状態」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_2
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_2; }
        }

        /// <summary>
        /// 「時計回り」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Clockwise
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Clockwise; }
        }

        /// <summary>
        /// 「反時計回り」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Counterclockwise
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Counterclockwise; }
        }

        /// <summary>
        /// 「ガイダンス」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibration_Guide
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibration_Guide; }
        }

        /// <summary>
        /// 「リセットしました」
        /// </summary>
        public static String UtilityMechanicalMisalignmentCalibrationMessage_Reset
        {
            get { return Properties.Resources.UtilityMechanicalMisalignmentCalibrationMessage_Reset; }
        }
        
        /// <summary>
        /// 「2段目のポールと連結した状態で取り付けた後、正確に静止させてください。」
        /// </summary>
        public static String BaseMeasureMessage_IMU1
        {
            // The IMU guidance messages read BaseMeasureMessage_ resources of the same name.
            get { return Properties.Resources.BaseMeasureMessage_IMU1; }
        }
        
        /// <summary>
        /// 「2段目のポールと連結し正確に静止させてください。」
        /// </summary>
        public static String BaseMeasureMessage_IMU2
        {
            get { return Properties.Resources.BaseMeasureMessage_IMU2; }
        }

        /// <summary>
        /// 「不成功」
        /// </summary>
        public static String UtilityCalibration_Failed
        {
            get { return Properties.Resources.UtilityCalibration_Failed; }
        }

        /// <summary>
        /// 「2段目のポールと連結した状態で正しく設置してください。」
        /// </summary>
        public static String BaseMeasureMessage_IMUError
        {
            get { return Properties.Resources.BaseMeasureMessage_IMUError; }
        }

        /// <summary>
        /// 「2段目のポールと連結した状態で正しく設置してください。」
        /// </summary>
        public static String BaseMeasureMessage_IMUBiasError
        {
            // Reads BaseMeasureMessage_IMUBiasError, a resource separate from
            // BaseMeasureMessage_IMUError.
            get { return Properties.Resources.BaseMeasureMessage_IMUBiasError; }
        }
        #endregion

        #region ライセンス情報 侵入時の表示等

        /// <summary>
        /// 「サブスクリプションの有効期間が過ぎました。」
        /// </summary>
        public static String SubscriptionExpired
        {
            // The subscription properties leave out the Message part: SubscriptionExpired reads
            // SubscriptionMessage_Expired, and the next two follow the same pattern.
            get { return Properties.Resources.SubscriptionMessage_Expired; }
        }

        /// <summary>
        /// 「サブスクリプションの有効期限が近づいています」
        /// </summary>
        public static String SubscriptionExpireSoon
        {
            get { return Properties.Resources.SubscriptionMessage_ExpireSoon; }
        }

        /// <summary>
        /// 「この機能は使用できません。」
        /// </summary>
        public static String SubscriptionNotSupported
        {
            get { return Properties.Resources.SubscriptionMessage_NotSupported; }
        }
        
        #endregion

        #region Drawableから取得するメソッド

        /// <summary>
        /// Drawableフォルダ内に存在する画像ファイルから、Bitmapを作成する。
        /// </summary>
        /// <remarks>
        /// 修正時の注意点として、
        /// Resourcesにあるファイルを参照しているので、prefixとpostfixはこのメソッド内部で決めるのが良いと思われるため、
        /// 外部から取得する場合には、DrawableType以外に受け渡して、このメソッド内部で変更しないようにして下さい。
        /// </remarks>
        public static BitmapFrame GetImage(DrawableType drawableType)
        {
            // The DrawableType is turned into a file name, placed under the embedded-resource
            // prefix and loaded. For example, DrawableType.TS gives
            // ObveDex.Mobile.App.Resources.drawable.TS_SiteMeasure.
            string drawableTypeStr = DrawableTypeToString(drawableType);

            // Manifest resource names use dots in place of folders. This prefix therefore matches
            // images embedded from the Resources/drawable folder of this assembly.
            String resourceId = string.Format("ObveDex.Mobile.App.Resources.drawable.{0}", drawableTypeStr);

            // Returns null when no matching image is found or decoded, so callers must handle null
            // rather than an exception.
            return LoadIcon(resourceId);
        }
        
        /// <summary>
        /// DrawableType値から、ファイルの名前に変換する。
        /// </summary>
        /// <param name="drawableType">画像</param>
        /// <returns>ファイルの名前</returns>
        public static string DrawableTypeToString(DrawableType drawableType)
        {
            // The listed types map to their enum name plus the _SiteMeasure suffix; every other
            // type maps to the bare enum name.
            switch (drawableType)
            {
                case DrawableType.ObservationData:
                case DrawableType.MainMenu_StationSetup:
                case DrawableType.MainMenu_Survey:
                case DrawableType.StationKnown:
                case DrawableType.StationResectionPoints:
                case DrawableType.StationKnownLine:
                case DrawableType.StationBenchmark:
                case DrawableType.StationBSCheck:                
                case DrawableType.StationZeroSet:
                case DrawableType.SurveyBasicMeasure:
                case DrawableType.SurveyFormCtrl:
                case DrawableType.SurveyXSection:                
                case DrawableType.SurveyTsuikai:
                case DrawableType.SurveySlope:                
                case DrawableType.SurveyRemote:
                case DrawableType.SurveyOffsetLine:
                case DrawableType.SurveyOffsetArc:
                case DrawableType.SurveyAsBuilt:

                case DrawableType.OfsAngle:
                case DrawableType.OfsColumnCenterCalc:
                case DrawableType.OfsColumnCenterSight2:
                case DrawableType.SurveyTsuikaiAuto:
                case DrawableType.SurveyTsuikaiHalf:
                case DrawableType.SurveyREM:
                case DrawableType.SurveyRDMRadial:
                case DrawableType.SurveyRDMContinue:
                case DrawableType.MainMenu_XSectionRadialCoord:
                case DrawableType.MainMenu_XSectionRadialRoad:
                case DrawableType.MainMenu_XSectionRadialHight:

                case DrawableType.SurveyInspectorCheck:
                case DrawableType.MeasureList_TS:

                case DrawableType.StakeoutCoord:
                case DrawableType.StakeoutAngleDist:
                case DrawableType.StakeoutCoordPoint:

                case DrawableType.StakeoutRoadList:
                case DrawableType.MainMenu_StationSetupSettings:
                case DrawableType.TS:

                case DrawableType.Menu_Turn:

                case DrawableType.StatusBar_Connection_Lost:

                    // 接尾辞付きファイル名のアイコン。
                    return DrawableTypeToStringMain(drawableType, true);

                // A DrawableType member not listed above lands here, so its image must be stored
                // under the plain enum name.
                default:
                    // SiteMeasure本体用のアイコン。
                    return DrawableTypeToStringMain(drawableType);
            }
        }


        /// <summary>
        /// DrawableType値から、ファイルの名前に変換する。
        /// </summary>
        /// <param name="drawableType">画像</param>
        /// <returns>ファイルの名前</returns>
        private static string DrawableTypeToStringMain(DrawableType drawableType, bool mode = false)
        {
            // The enum member's name is the base of the file name. Renaming a DrawableType member
            // breaks its image lookup unless the resource file is renamed too.
            string transPrefix = drawableType.ToString();

            string transPostfix = string.Empty;

            transPostfix = "_SiteMeasure";

            // mode true appends the suffix and false returns the bare name. For example, SurveyREM
            // gives SurveyREM_SiteMeasure with true and SurveyREM with false.
            if (mode)
            {
                return string.Format("{0}{1}", transPrefix, transPostfix);
            }
            else
            {
                return transPrefix;
            }
        }


        /// <summary>
        /// メニューアイコン
        /// </summary>
        /// <param name="IconFile">ファイル名</param>
        /// <returns></returns>
        private static BitmapFrame LoadIcon(string IconFile)
        {
            // モジュール名称
            Assembly dllAssembly = Assembly.GetExecutingAssembly();
            // GetExecutingAssembly returns the assembly this code lives in, so only images
            // embedded there can be found.
            if (dllAssembly != null)
            {
                //// resourceを作る場合は右クリック→プロパティ→ビルドアクションで→組み込まれたリソース指定にすること。
                System.Collections.Generic.List<string> list =
                    System.Linq.Enumerable.ToList(dllAssembly.GetManifestResourceNames());

                // The .png extension is appended here, so the resource IDs passed in carry no
                // extension.
                string pngFile = string.Format("{0}.png", IconFile);

                // Both sides are lowered before comparing, so the name match ignores case. The
                // first match in manifest order wins, and a miss leaves transFileName null.
                string transFileName = list.Find(input => input.ToLower() == pngFile.ToLower());

                if (transFileName != null)
                {
                    System.IO.Stream imageStream = dllAssembly.GetManifestResourceStream(transFileName);
                    if (imageStream != null)
                    {
                        // PreservePixelFormat keeps the stored pixel format. Only the first
                        // decoded frame is returned below.
                        var sourceBitmapFrame
                            = new PngBitmapDecoder(imageStream,
                                                   BitmapCreateOptions.PreservePixelFormat,
                                                   BitmapCacheOption.Default);

                        // 正常にリソース情報が取得できた場合
                        if (sourceBitmapFrame != null &&
                            sourceBitmapFrame.Frames != null &&
                            sourceBitmapFrame.Frames.Count >= 1)
                        {
                            return sourceBitmapFrame.Frames[0];
                        }
                    }
                }
                else
                {
                    // ヘルプ時、pngとして格納されているボタンのアイコンを取得してくるのでここですみ分ける
                    // dllのリソースにpngファイルが存在していなかったらicoのファイルを探しに行く。
                    string icoFile = string.Format("{0}.ico", IconFile);

                    // The .ico fallback is tried only when no PNG name matched. A PNG that exists
                    // but yields no frame ends in null without trying .ico.
                    transFileName = list.Find(input => input.ToLower() == icoFile.ToLower());

                    if (transFileName != null)
                    {
                        System.IO.Stream imageStream = dllAssembly.GetManifestResourceStream(transFileName);

                        if (imageStream != null)
                        {
                            // For an icon holding several images, Frames[0] is the first one
                            // stored in the file, whatever its size.
                            var sourceBitmapFrame
                                = new IconBitmapDecoder(imageStream,
                                                        BitmapCreateOptions.PreservePixelFormat,
                                                        BitmapCacheOption.Default);

                            // 正常にリソース情報が取得できた場合
                            if (sourceBitmapFrame != null &&
                                sourceBitmapFrame.Frames != null &&
                                sourceBitmapFrame.Frames.Count >= 1)
                            {
                                return sourceBitmapFrame.Frames[0];
                            }
                        }
                    }
                }
            }

            // Reached whenever neither extension gives a frame.
            return null;
        }


        #endregion

        #region 画面間の戻り値 ID

        // ParcelableData.ID of the results the cross-section screens wait for; distinct from
        // ManualMeasureID (128) and MeasureSettingID (129) and from a view's own ID (0).
        public const int ID_XSectionNameCalc = 130;
        /// <summary>
        /// Values 131 to 133 follow on from 130. Any new ID must be a number not already listed
        /// here or in the note above.
        /// </summary>
        public const int ID_MeasurementTS = 131;
        public const int ID_MeasurementGNSS = 132;
        public const int ID_XSectionCopy = 133;

        #endregion
    }

}
