/*
 * Converts latitude and longitude in radians to and from plane rectangular X/Y for zones 1 to 19,
 * sharing one routine for both directions. It also turns latitude, longitude and height into
 * geocentric XYZ, and interpolates geoid height from a grid file. The series helpers run in a
 * fixed order: n, then the b coefficients and origin arc S0, then the footpoint latitude for XY
 * input, then the radii. An .isg grid is loaded once into AllDataLines until InitGSIGEO2024 clears
 * it. Other files are read by seeking, with the last four corner heights cached.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// All geoid state lives in instance fields, and the constructor is private, so callers share
    /// one instance obtained from GetInstance.
    /// </summary>
    public class CoordinateManager
    {
        #region 定数

        #region PI値
        /// <summary>PI値</summary>
        private const double EXAMINATION_PI = 3.141592653589793;
        #endregion

        #region １秒度を求める定数
        /// <summary>１秒度を求める定数</summary>
        private const double EXAMINATION_RHO = 4.84813681109536E-06;
        #endregion

        #region 投影における中央経線上の縮尺係数
        /// <summary>投影における中央経線上の縮尺係数</summary>
        private const double EXAMINATION_M0 = 0.9999;
        #endregion

        #region 地球の長半径(GRS80楕円体の場合)
        /// <summary>地球の長半径(GRS80楕円体の場合)</summary>
        private const double EXAMINATION_A = 6378137;
        #endregion

        #region 地球の逆扁平率(GRS80楕円体の場合)
        /// <summary>地球の逆扁平率(GRS80楕円体の場合)</summary>
        private const double EXAMINATION_F = 298.257222101;
        #endregion

        #region 座標系原点の緯度(秒)
        /// <summary>座標系原点の緯度(秒)</summary>
        private double[] B0 = new double[20]
        {
            0,
            118800,
            118800,
            129600,
            118800,
            129600,
            129600,
            129600,
            129600,
            129600,
            144000,
            158400,
            158400,
            158400,
            93600,
            93600,
            93600,
            93600,
            72000,
            93600
        };
        #endregion

        #region 座標系原点の経度(秒)
        /// <summary>座標系原点の経度(秒)</summary>
        private double[] L0 = new double[20]
        {
            0,
            466200,
            471600,
            475800,
            480600,
            483600,
            489600,
            493800,
            498600,
            503400,
            507000,
            504900,
            512100,
            519300,
            511200,
            459000,
            446400,
            471600,
            489600,
            554400
        };
        #endregion

        #region ジオイドデータを格納するファイル名
        /// <summary>ジオイドデータを格納するファイル名</summary>
        private const string GEOID_FILENAME = "gsigeo2011_ver1.asc";
        #endregion

        #region 1行の文字数
        /// <summary>1行の文字数</summary>
        private const int GEOID_LINESIZE = 254;
        #endregion

        #region ジオイドデータの１行より抜粋したファイルを读取する行
        /// <summary>ジオイドデータの１行より抜粋したファイルを读取する行</summary>
        private int m_LineNumber;
        #endregion

        #region 経度の開始地点のインデックス
        /// <summary>經度の開始地点のインデックス</summary>
        private int m_OffsetNumber;
        #endregion

        #region ジオイドデータの4隅（のジオイド）の保存配列
        /// <summary>ジオイドデータの4隅（のジオイド）の保存配列</summary>
        private double[,] m_FourCornersGeoidHeight;
        #endregion

        #region ジオイドのマトリックス初期点の緯度
        /// <summary>ジオイドのマトリックス初期点の緯度</summary>
        private double m_Geoid_glamn;
        #endregion

        #region ジオイドのマトリックス初期点の経度
        /// <summary>ジオイドのマトリックス初期点の経度</summary>
        private double m_Geoid_glomn;
        #endregion

        #region ジオイドのマトリックスの緯度方向の区切り
        /// <summary>ジオイドのマトリックスの緯度方向の区切り</summary>
        private double m_Geoid_dgla;
        #endregion

        #region ジオイドのマトリックスの経度方向の区切り
        /// <summary>ジオイドのマトリックスの経度方向の区切り</summary>
        private double m_Geoid_dglo;
        #endregion

        #endregion

        #region  新ジオイドの補正に使用するファイル
        /// <summary>
        /// InterpolateGeoidValue treats AllDataLines as Nla rows and rejects any data line that
        /// does not hold exactly Nlo values.
        /// </summary>
        int    Nla;             // 緯度方向要素数
        int    Nlo;             // 経度方向要素数
        /// <summary>
        /// Held in decimal degrees: AnalysisHeader parses the header's degree-minute-second text
        /// into radians and converts back to degrees.
        /// </summary>
        double GlamN;           // 南西隅の緯度
        double GlomN;           // 南西隅の経度
        double Dgla;            // 補間を行った２点間の緯度差
        double Dglo;            // 補完を行った２点間の経度差
        /// <summary>
        /// Returned by InterpolateGeoidValue for any point it cannot interpolate; the public
        /// GetGeoidHeight maps it to NaN. It keeps the double default of 0 until a nodata header
        /// line sets it.
        /// </summary>
        double InvalidValue;    // 格子点が存在しない区域の値
        double[,] geoData;
        /// <summary>
        /// Once true, InitializeGeoidParameters skips loading any .isg path, including a different
        /// one, until InitGSIGEO2024 resets it.
        /// </summary>
        bool IsInitial = false; //ジオイドデータが初期化されているか評価
        const string GeoidExtenstion = ".isg";
        #endregion

        #region 角度管理メソッド
        /// <summary>
        /// 角度管理に使用するメソッド
        /// </summary>
        internal class AngleManager
        {
            /// <summary>
            /// 度分秒表記の角度（文字列）をラジアン（実数）へ変換する
            /// </summary>
            /// <param name="angleString">度分秒表記の角度文字列</param>
            /// <returns>変換したラジアン角</returns>
            /// <exception cref="System.Exception">変換に失敗した際に発生</exception>
            /// <remarks>
            ///  角度文字列の仕様 [符号<+|->]DDDMMSS.SSSS or [符号<+|->]DDDMMSS
            /// </remarks>
            public static double ConvertDmsToRadian(string angleString)
            {
                // Null or empty input yields NaN, while text that does not fit the pattern yields
                // 0.
                if (string.IsNullOrEmpty(angleString))  // null, empty, ""
                {
                    return double.NaN;
                }

                double dRet = 0;
                int iSgn;
                int iMinute = 0, iSeconds = 0;
                double dSubseconds = 0;

                // Degrees take one to three digits and minutes and seconds exactly two each. A
                // literal dot after the seconds is required, and up to four fraction digits may
                // follow. Backtracking reads 453015.0 as 45°30'15.0", but 453015 without a dot
                // does not match and gives 0. The pattern is anchored only at the start, so
                // trailing text is ignored.
                Regex rgx = new Regex(@"^\s*(?<sgn>[-+]{0,1})(?<deg>\d{1,3})(?<min>\d{2})(?<sec>\d{2})(?:[.]{1})(?<sub>\d{0,4}){0,1}");   // とりあえず必須項目だけ解析させる

                Match mch = rgx.Match(angleString);
                if (mch.Success)
                {
                    // Only a leading minus makes the result negative, and the sign multiplies the
                    // whole total: -0003000.0 gives -1800 seconds, that is -0.5°.
                    iSgn = (!string.IsNullOrEmpty(mch.Groups["sgn"].Value) && (mch.Groups["sgn"].Value == "-")) ? -1 : 1;
                    int iTmpDegree = int.Parse(mch.Groups["deg"].Value);
                    iMinute = (!string.IsNullOrEmpty(mch.Groups["min"].Value)) ? int.Parse(mch.Groups["min"].Value) : 0;
                    iSeconds = (!string.IsNullOrEmpty(mch.Groups["sec"].Value)) ? int.Parse(mch.Groups["sec"].Value) : 0;
                    // The fraction digits are rejoined with the current culture's separator
                    // because double.Parse uses the current culture; under a comma culture the
                    // text becomes 0,5.
                    string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    dSubseconds = (!string.IsNullOrEmpty(mch.Groups["sub"].Value)) ? double.Parse("0" + decimalSeparator + mch.Groups["sub"].Value) : 0;   // カットされた値を補う

                    // Worked example: 453015.0 gives 45*3600 + 30*60 + 15 = 163815 seconds, about
                    // 0.7942 rad.
                    dRet = DmsToRadian(((iTmpDegree * 3600) + (iMinute * 60) + iSeconds + dSubseconds) * iSgn);
                }

                return dRet;
            }

            /// <summary>
            /// 秒単位の角度をラジアン角に変換する。
            /// </summary>
            /// <param name="dms">秒単位の角度</param>
            /// <returns>ラジアン角</returns>
            public static double DmsToRadian(double dms)
            {
                // 648000 arcseconds make 180 degrees, so 648000 maps to π and 3600, one degree, to
                // about 0.017453.
                return dms * EXAMINATION_PI / 648000;
            }

            /// <summary>
            /// ラジアン角を度に変換する。
            /// </summary>
            /// <param name="rad">ラジアン角</param>
            /// <returns>度</returns>
            public static double Rad2deg(double rad)
            {
                // Inverse of the degree scale used by DmsToRadian: π gives 180.
                return rad / EXAMINATION_PI * 180.0;
            }
        }
        #endregion

        #region プライベートコンストラクタ
        private CoordinateManager()
        {

        }
        #endregion

        #region シングルトンメソッド
        private static CoordinateManager m_Instance = null;
        /// <summary>
        /// Creates the instance lazily on the first call, without locking; all later callers share
        /// its geoid fields and corner cache.
        /// </summary>
        public static CoordinateManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new CoordinateManager();
            }
            return m_Instance;
        }
        #endregion

        #region BL→XY系変換共通公式の事前処理で使用するメソッド
        #region 変数nの算出
        /// <summary>
        /// 変数nを算出する
        /// </summary>
        /// <returns>n</returns>
        private double calc_base_n()
        {
            // With inverse flattening F this is 1/(2F-1), equal to f/(2-f) for f = 1/F; for the
            // GRS80 value it is about 0.0016792.
            return 1 / (2 * EXAMINATION_F - 1);
        }
        #endregion

        #region 基準面に沿った仮想弧長長を算出する
        /// <summary>
        /// 基準面に沿った仮想弧長長(子午線線長に相当する)を算出する
        /// </summary>
        /// <remarks>
        ///  円弧長 = Sp * ラジアン角
        /// </remarks>
        /// <param name="n">n</param>
        /// <returns>基準面に沿った仮想弧長Sp</returns>
        private double calc_base_Sp(double n)
        {
            // This is the meridian arc from the equator to the pole, about 10,001,966 m.
            // calc_xy_change_bl divides an arc by it to get the rectifying latitude.
            return (EXAMINATION_PI / 2) * (EXAMINATION_A / (1 + n)) * (1 + Math.Pow(n, 2) / 4 + Math.Pow(n, 4) / 64);
        }
        #endregion

        #region a項の算出
        /// <summary>
        /// a項を算出する
        /// </summary>
        /// <param name="n">n</param>
        /// <param name="a2">a2</param>
        /// <param name="a4">a4</param>
        /// <param name="a6">a6</param>
        /// <param name="a8">a8</param>
        /// <param name="a10">a10</param>
        private void calc_base_a(double n, out double a2, out double a4, out double a6, out double a8, out double a10)
        {
            // Coefficients of the series that turns rectifying latitude into latitude; only the
            // XY-to-BL direction uses them, through calc_closs_phai.
            a2 = 1.5 * n - 0.84375 * Math.Pow(n, 3) + 0.525390625 * Math.Pow(n, 5);
            a4 = 1.3125 * Math.Pow(n, 2) - 1.71875 * Math.Pow(n, 4);
            a6 = 1.5729166666666667 * Math.Pow(n, 3) - 3.2578125 * Math.Pow(n, 5);
            a8 = 2.142578125 * Math.Pow(n, 4);
            a10 = 3.129296875 * Math.Pow(n, 5);
        }
        #endregion

        #region b項の算出
        /// <summary>
        /// b項を算出する
        /// </summary>
        /// <param name="n">n</param>
        /// <param name="b0">b0</param>
        /// <param name="b2">b2</param>
        /// <param name="b4">b4</param>
        /// <param name="b6">b6</param>
        /// <param name="b8">b8</param>
        /// <param name="b10">b10</param>
        private void calc_base_b(double n, out double b0, out double b2, out double b4, out double b6, out double b8, out double b10)
        {
            // Coefficients of the meridian-arc series in calc_curve_fromredline; at the pole the
            // sine terms vanish and A/(1+n)·b0·π/2 reproduces calc_base_Sp.
            b0 = 1 + Math.Pow(n, 2) / 4 + Math.Pow(n, 4) / 64;
            b2 = -1.5 * (n - Math.Pow(n, 3) / 8 - Math.Pow(n, 5) / 64);
            b4 = 0.9375 * (Math.Pow(n, 2) - Math.Pow(n, 4) / 4);
            b6 = -0.72916666666666663 * (Math.Pow(n, 3) - 0 * Math.Pow(n, 5));
            b8 = 0.615234375 * Math.Pow(n, 4);
            b10 = -0.5414062500 * Math.Pow(n, 5);
        }
        #endregion

        #region 緯度θに近い子午線弧長円緯度φを算出する
        /// <summary>
        /// 緯度θに近い子午線弧長円緯度φを算出する
        /// </summary>
        /// <remarks>
        /// [(Sp * θ)/(M0 * a)] / (PI/2) * 90°≒子午線弧長円緯度φ(°)
        /// 
        /// 円弧長＝PI/2 * A(空間に向いている部分の円弧の半径) * ラジアン角
        /// ラジアン角≒ラジアン角(子午線弧長円緯度φ) + a2 * sin(2 * ラジアン角(子午線弧長円緯度φ)) + a4 * sin(4 * ラジアン角(子午線弧長円緯度φ)) + a6 * sin(6 * ラジアン角(子午線弧長円緯度φ)) + a8 * sin(8 * ラジアン角(子午線弧長円緯度φ)) + a10 * sin(10 * ラジアン角(子午線弧長円緯度φ))
        ///     → 緯度θに近い子午線弧長円緯度φ
        /// </remarks>
        /// <param name="a2">a2</param>
        /// <param name="a4">a4</param>
        /// <param name="a6">a6</param>
        /// <param name="a8">a8</param>
        /// <param name="a10">a10</param>
        /// <param name="radTheta">ラジアン角θ</param>
        /// <returns>ラジアン角θに近い子午線弧長円緯度φ</returns>
        private double calc_closs_phai(double a2, double a4, double a6, double a8, double a10, double radTheta)
        {
            // The input is the rectifying latitude z in radians, and the result is the footpoint
            // latitude whose meridian arc matches it. At z = 0 every sine vanishes and the result
            // is 0.
            return radTheta + a2 * Math.Sin(2 * radTheta) + a4 * Math.Sin(4 * radTheta) + a6 * Math.Sin(6 * radTheta) + a8 * Math.Sin(8 * radTheta) + a10 * Math.Sin(10 * radTheta);
        }
        #endregion

        #region 仮想弧長を算出する
        /// <summary>
        /// 仮想弧長を算出する
        /// </summary>
        /// <remarks>
        /// 平面直角座標系系原点上から見た変化◎◎◎≠x・y座標系原点上から見た変化○○○
        /// 平面直角座標系系原点上弧長△△△≠平面直角座標系原点から弧長◇◇◇((Sp * θ)/(M0 * a))*180(°)/π
        ///                                    ↓↓↓
        ///                                仮想弧長□□□
        /// </remarks>
        /// <param name="flat_len">○○○</param>
        /// <returns>仮想弧長□□□</returns>
        private double calc_virtual_curve(double flat_len)
        {
            // Removes the central-meridian scale 0.9999 from a grid distance: 9999 m becomes 10000
            // m.
            return flat_len / EXAMINATION_M0;
        }
        #endregion

        #region 第二離心率e'を算出する
        /// <summary>
        /// 第二離心率e'を算出する
        /// </summary>
        /// <returns>第二離心率e'</returns>
        private double calc_second_eccentricity()
        {
            // With b = a(F-1)/F, sqrt(F²-(F-1)²)/(F-1) equals sqrt(a²-b²)/b. Its square is
            // (2F-1)/(F-1)², about 0.0067395 for GRS80.
            double eccent_1 = Math.Sqrt((EXAMINATION_F * EXAMINATION_F) - ((EXAMINATION_F - 1) * (EXAMINATION_F - 1)));

            return eccent_1 / (EXAMINATION_F - 1);
        }
        #endregion

        #region 緯度の高い場所での経度、緯度の算出
        /// <summary>
        /// 緯度の高い場所での経度、緯度の算出
        /// </summary>
        /// <remarks>
        /// ラジアン角φ1 - x^2tanφ1 / 2M1N1 * y^2 + tanφ1 / 24M1N1^3 * (5 + 3tan^2φ1 + η^2 - 9η^2tan^2φ1 - 4η^4)y^4 - tanφ1 / 720M1N1^5 * (61 + 90tan^2φ1 + 45tan^4φ1)y^6
        /// 及びλ0 + 1 / cosφ1 * 1 / N1 * y - (1 + 2tan^2φ1 + η^2) / 6N1^3cosφ1 * y^3 + (5 + 28tan^2φ1 + 24tan^4φ1) / 120N1^5cosφ1 * y^5
        /// </remarks>
        /// <param name="radPhai1">ラジアン角(φ1)</param>
        /// <param name="M1">M1</param>
        /// <param name="N1">N1</param>
        /// <param name="curve_y">y</param>
        /// <param name="eta_square">η^2</param>
        private double calc_ido(double radPhai1, double M1, double N1, double curve_y, double eta_square)
        {
            // Latitude from footpoint latitude φ1 as a series in even powers of y;
            // calc_xy_change_bl passes the meridian radius as M1 and the prime-vertical radius as
            // N1. At y = 0 the result is φ1 itself.
            double tanphai1 = Math.Tan(radPhai1);
            double tansqrphai1 = Math.Pow(tanphai1, 2);
            double curveysqr = Math.Pow(curve_y, 2);

            return radPhai1
                - ((tanphai1 / (2 * M1 * N1)) * curveysqr)
                + ((tanphai1 / (24 * M1 * Math.Pow(N1, 3))) * (5 + (3 * tansqrphai1) + eta_square - (9 * eta_square * tansqrphai1) - (4 * Math.Pow(eta_square, 2))) * Math.Pow(curveysqr, 2))
                - ((tanphai1 / (720 * M1 * Math.Pow(N1, 5))) * (61 + (90 * tansqrphai1) + (45 * Math.Pow(tansqrphai1, 2))) * Math.Pow(curveysqr, 3));
        }
        /// <summary>
        /// Longitude is the zone's central-meridian longitude plus odd powers of y, so y = 0
        /// returns radLambda0 exactly.
        /// </summary>
        private double calc_keido(double radLambda0, double radPhai1, double N1, double curve_y, double eta_square)
        {
            double cosphai1 = Math.Cos(radPhai1);
            double tansqrphai1 = Math.Pow(Math.Tan(radPhai1), 2);

            return radLambda0
                + ((1 / (N1 * cosphai1)) * curve_y)
                - (((1 + (2 * tansqrphai1) + eta_square) / (6 * Math.Pow(N1, 3) * cosphai1)) * Math.Pow(curve_y, 3))
                + (((5 + (28 * tansqrphai1) + (24 * Math.Pow(tansqrphai1, 2))) / (120 * Math.Pow(N1, 5) * cosphai1)) * Math.Pow(curve_y, 5));
        }
        /// <summary>
        /// Meridian convergence from grid coordinates, returned negated; it is zero on the central
        /// meridian where y = 0.
        /// </summary>
        private double calc_north_byxy(double radPhai1, double N1, double curve_y, double eta_square)
        {
            double tanphai1 = Math.Tan(radPhai1);
            double tansqrphai1 = Math.Pow(tanphai1, 2);

            return -((tanphai1 / N1 * curve_y)
                - ((tanphai1 / (3 * Math.Pow(N1, 3))) * (1 + tansqrphai1 - eta_square) * Math.Pow(curve_y, 3))
                + ((tanphai1 / (15 * Math.Pow(N1, 5))) * (1 + tansqrphai1) * (2 + (3 * tansqrphai1)) * Math.Pow(curve_y, 5)));
        }
        #endregion

        #region 座標変換における縮尺係数を求める
        /// <summary>
        /// 座標変換における縮尺係数を求める
        /// </summary>
        /// <remarks>
        /// M0 (1 + y^2 / 2 * M1 * N1 * M0^2 + y^4 / 24 * M1^2 * N1^2 * M0^4)
        /// </remarks>
        /// <param name="y">y</param>
        /// <param name="M1">M1</param>
        /// <param name="N1">N1</param>
        /// <returns>縮尺係数</returns>
        private double calc_syuku(double y, double M1, double N1)
        {
            // Point scale factor: exactly 0.9999 on the central meridian (y = 0), growing with y²
            // away from it.
            return EXAMINATION_M0
                * (1 + (Math.Pow(y, 2) / (2 * M1 * N1 * Math.Pow(EXAMINATION_M0, 2)))
                    + (Math.Pow(y, 4) / (24 * Math.Pow(M1, 2) * Math.Pow(N1, 2) * Math.Pow(EXAMINATION_M0, 4))));
        }
        #endregion

        #region BL→XY系変換共通公式の中の仮想弧長□□□を赤道から求めるメソッド
        /// <summary>
        /// 仮想弧長を求める
        /// </summary>
        /// <param name="n">n</param>
        /// <param name="b0">b0</param>
        /// <param name="b2">b2</param>
        /// <param name="b4">b4</param>
        /// <param name="b6">b6</param>
        /// <param name="b8">b8</param>
        /// <param name="b10">b10</param>
        /// <param name="radPhi0">ラジアン角φ</param>
        /// <returns>仮想弧長□□□</returns>
        private double calc_curve_fromredline(double n, double b0, double b2, double b4, double b6, double b8, double b10, double radPhi0)
        {
            // Meridian arc length from the equator to radPhi0: zero at the equator and equal to
            // calc_base_Sp at the pole.
            return (EXAMINATION_A / (1 + n)) * (b0 * radPhi0 + b2 * Math.Sin(2 * radPhi0) + b4 * Math.Sin(4 * radPhi0) + b6 * Math.Sin(6 * radPhi0) + b8 * Math.Sin(8 * radPhi0) + b10 * Math.Sin(10 * radPhi0));
        }
        #endregion

        #region 直角座標変換における公式の中の緯度方向距離を算出するメソッド
        /// <summary>
        /// 直角座標変換における公式の中の緯度方向距離を算出する
        /// </summary>
        /// <param name="S">S</param>
        /// <param name="S0">S0</param>
        /// <param name="sinPhai">sinPhai</param>
        /// <param name="cosPhai">cosPhai</param>
        /// <param name="tanPhai_square">tanPhai_square</param>
        /// <param name="delta_Lambda">delta_Lambda</param>
        /// <param name="eta_square">eta_square</param>
        /// <param name="N">N</param>
        /// <returns>緯度方向距離(X)</returns>
        private double calc_x(double S, double S0, double sinPhai, double cosPhai, double tanPhai_square, double delta_Lambda, double eta_square, double N)
        {
            // Grid X is the arc difference S - S0 plus terms in even powers of the longitude
            // difference, all scaled by 0.9999; on the central meridian it reduces to (S -
            // S0)·0.9999.
            return ((S - S0 + (N * sinPhai * cosPhai * Math.Pow(delta_Lambda, 2)) / 2 + (N * sinPhai * Math.Pow(cosPhai, 3) * (5 - tanPhai_square + 9 * eta_square + 4 * Math.Pow(eta_square, 2)) * Math.Pow(delta_Lambda, 4)) / 24 + (N * sinPhai * Math.Pow(cosPhai, 5) * (61 - 58 * tanPhai_square + Math.Pow(tanPhai_square, 2)) * Math.Pow(delta_Lambda, 6)) / 720)) * EXAMINATION_M0;
        }
        #endregion

        #region 直角座標変換公式の中の経度方向距離を算出するメソッド
        /// <summary>
        /// 直角座標変換公式の中の経度方向距離を算出する
        /// </summary>
        /// <param name="cosPhai">cosPhai</param>
        /// <param name="tanPhai_square">tanPhai_square</param>
        /// <param name="delta_Lambda">delta_Lambda</param>
        /// <param name="eta_square">eta_square</param>
        /// <param name="N">N</param>
        private double calc_y(double cosPhai, double tanPhai_square, double delta_Lambda, double eta_square, double N)
        {
            // Grid Y uses only odd powers of the longitude difference, so it is 0 on the central
            // meridian and positive to its east.
            return (N * cosPhai * delta_Lambda + (N * Math.Pow(cosPhai, 3) * (1 - tanPhai_square + eta_square) * Math.Pow(delta_Lambda, 3)) / 6 + (N * Math.Pow(cosPhai, 5) * (5 - 18 * tanPhai_square + Math.Pow(tanPhai_square, 2)) * Math.Pow(delta_Lambda, 5)) / 120) * EXAMINATION_M0;
        }
        #endregion

        #region 符号を求める北緯



        private double calc_north_bybl(double sinPhai, double cosPhai, double tanPhai_square, double delta_Lambda, double eta_square)
        {
            // Meridian convergence from latitude and longitude difference, negated in the same way
            // as calc_north_byxy and zero on the central meridian.
            return -(sinPhai * delta_Lambda + (sinPhai * Math.Pow(cosPhai, 2) * (1 + 3 * eta_square - 2 * Math.Pow(eta_square, 2)) * Math.Pow(delta_Lambda, 3)) / 3 + (sinPhai * Math.Pow(cosPhai, 4) * (2 - tanPhai_square) * Math.Pow(delta_Lambda, 5)) / 15);
        }
        #endregion
        #endregion

        #region 座標変換メソッド
        #region 緯度を求める
        /// <summary>
        /// 緯度を求める
        /// </summary>
        /// <param name="z_kei">係数</param>
        /// <param name="x">平面直角座標のX</param>
        /// <param name="y">平面直角座標のY</param>
        /// <param name="radIdo">緯度</param>
        /// <param name="radKeido">経度</param>
        /// <param name="radNorth"></param>
        /// <param name="syuku">縮尺係数</param>
        /// <param name="xytobl">XYから算出する場合はtrue、BLから算出する場合はfalse</param>
        /// <returns>緯度</returns>
        private bool calc_xy_change_bl(int z_kei, ref double x, ref double y, ref double radIdo, ref double radKeido, ref double? radNorth, ref double? syuku, bool xytobl)
        {
            double radB0, radL0, M, n, b0, b2, b4, b6, b8, b10, S0, a2, a4, a6, a8, a10, neta2, z, abplus, N, N1, S;
            double curveplus = 0;
            double phiplus = 0;
            double curve_y = 0;

            #region 現在地の平面直角座標系のゾーンNを求める
            // Zones outside 1 to 19 return false before any output is written, so callers see the
            // zeros preset by the public wrappers; index 0 of B0 and L0 is never read.
            if (z_kei < 1 || z_kei > 19)
            {
                return false;
            }
            #endregion

            #region 座標系原点の算出
            // Zone origins are kept in arcseconds, and EXAMINATION_RHO is one arcsecond in radians
            // (π/648000): B0[1] = 118800 s is 33°, about 0.5760 rad.
            radB0 = B0[z_kei] * EXAMINATION_RHO;
            radL0 = L0[z_kei] * EXAMINATION_RHO;
            #endregion

            #region L形→XY系変換共通公式の事前処理
            n = calc_base_n();
            calc_base_b(n, out b0, out b2, out b4, out b6, out b8, out b10);
            // S0 is the meridian arc from the equator to the zone origin latitude; both directions
            // measure X relative to it.
            S0 = calc_curve_fromredline(n, b0, b2, b4, b6, b8, b10, radB0);
            #endregion

            #region 緯度θに近い子午線弧長円緯度φを算出する
            if (xytobl)
            {
                // Footpoint step: the arc to the point is S0 plus x/0.9999, z = (π/2)·arc/Sp is
                // its rectifying latitude, and the a-series turns z into φ1. Y is unscaled by
                // 0.9999 the same way.
                curveplus = S0 + calc_virtual_curve(x);
                M = calc_base_Sp(n);
                z = EXAMINATION_PI * curveplus / (2 * M);
                calc_base_a(n, out a2, out a4, out a6, out a8, out a10);
                phiplus = calc_closs_phai(a2, a4, a6, a8, a10, z);
                curve_y = calc_virtual_curve(y);
            }
            #endregion

            #region 第二離心率e'の二乗を算出する
            neta2 = Math.Pow(calc_second_eccentricity(), 2.0);
            #endregion

            #region ηの利便性用値算出
            // η² and the radii are evaluated at φ1 when converting from XY and at the input
            // latitude when converting from BL.
            abplus = xytobl ? phiplus : radIdo;
            double value = neta2 * Math.Pow(Math.Cos(abplus), 2.0);
            // aa = a·sqrt(1+e'²) is the polar radius of curvature. Dividing it by sqrt(1+η²) gives
            // the prime-vertical radius N, and by (1+η²)^1.5 the meridian radius held in N1.
            double aa = EXAMINATION_A * Math.Sqrt(1.0 + neta2);
            N = aa / Math.Sqrt(1.0 + value);
            N1 = aa / Math.Sqrt(Math.Pow((1.0 + value), 3));
            #endregion

            #region 測地座標を平面直角座標に変換
            if (xytobl)
            {
                radIdo = calc_ido(phiplus, N1, N, curve_y, value);
                radKeido = calc_keido(radL0, phiplus, N, curve_y, value);
                // radNorth and syuku are requests: they are filled only when the caller passes a
                // non-null value and stay null otherwise.
                if (radNorth.HasValue)
                    radNorth = calc_north_byxy(phiplus, N, curve_y, value);
                if (syuku.HasValue)
                    syuku = calc_syuku(y, N1, N);
            }
            else
            {
                double sinIdo = Math.Sin(radIdo);
                double cosIdo = Math.Cos(radIdo);
                double tanIdoPow2 = Math.Pow(Math.Tan(radIdo), 2.0);
                // Longitude difference from the zone's central meridian, in radians.
                double dKeido = radKeido - radL0;
                S = calc_curve_fromredline(n, b0, b2, b4, b6, b8, b10, radIdo);
                x = calc_x(S, S0, sinIdo, cosIdo, tanIdoPow2, dKeido, value, N);
                y = calc_y(cosIdo, tanIdoPow2, dKeido, value, N);
                if (radNorth.HasValue)
                    radNorth = calc_north_bybl(sinIdo, cosIdo, tanIdoPow2, dKeido, value);
                // Uses y as just computed above, so the scale factor belongs to the output point.
                if (syuku.HasValue)
                    syuku = calc_syuku(y, N1, N);
            }
            #endregion
            return true;
        }
        #endregion

        #region XY座標系からBL座標系
        /// <summary>
        /// XY座標系からBL座標系変換を行う(日本のゾーン)
        /// </summary>
        /// <param name="z_kei">ゾーン番号</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <returns>ブール値</returns>
        public bool Examination_XYtoBL(int z_kei, double x, double y, out double radIdo, out double radKeido, ref double? radNorth, ref double? syuku)
        {
            radIdo = 0;
            radKeido = 0;
            // x and y go by ref only because the shared routine serves both directions; they are
            // local copies, so nothing flows back to the caller through them.
            return calc_xy_change_bl(z_kei, ref x, ref y, ref radIdo, ref radKeido, ref radNorth, ref syuku, true);
        }
        #endregion

        #region BL座標系からXY座標系
        /// <summary>
        /// BL座標系からXY座標系変換を行う(日本のゾーン)
        /// </summary>
        /// <param name="z_kei">ゾーン番号</param>
        /// <param name="radIdo">緯度</param>
        /// <param name="radKeido">経度</param>
        /// <param name="x">緯度方向距離</param>
        /// <param name="y">経度方向距離</param>
        /// <returns></returns>
        public bool Examination_BLtoXY(int z_kei, double radIdo, double radKeido, out double x, out double y, ref double? radNorth, ref double? syuku)
        {
            x = 0;
            y = 0;
            // radIdo and radKeido are local copies here, so the shared routine's writes to them do
            // not reach the caller.
            return calc_xy_change_bl(z_kei, ref x, ref y, ref radIdo, ref radKeido, ref radNorth, ref syuku, false);
        }
        #endregion

        #region BLからXYZへ対応
        /// <summary>
        /// 緯度と経度からXYZ値に変換する
        /// </summary>
        /// <param name="radIdo">ラジアン角(度-分-秒)</param>
        /// <param name="radKeido">ラジアン角(度-分-秒)</param>
        /// <param name="ellip">楕円体高</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="z">Z座標</param>
        public bool Examination_BLtoXYZ(double radIdo, double radKeido, double ellip, out double x, out double y, out double z)
        {
            double a = EXAMINATION_A;                                      // GRS80楕円体の長半径(単位：m)
            double f = EXAMINATION_F;                                      // GRS80楕円体の逆扁平率
            double fi = 1 / f;                                             // 扁平率
            double EccentricitySquare = (2 - fi) * fi;                     // 離心率の自乗
            // Prime-vertical radius at the latitude, with e² = (2-f)f. At the equator N = a, so
            // longitude 0 and height h give x = a + h, y = 0 and z = 0.
            double N = a / Math.Sqrt(1 - EccentricitySquare * Math.Sin(radIdo) * Math.Sin(radIdo));

            // 座標変換
            x = (N + ellip) * Math.Cos(radIdo) * Math.Cos(radKeido);
            y = (N + ellip) * Math.Cos(radIdo) * Math.Sin(radKeido);
            z = (N * (1 - EccentricitySquare) + ellip) * Math.Sin(radIdo);

            return true;
        }
        #endregion

        #region ジオイド高取得
        /// <summary>
        /// ジオイド高を求める
        /// </summary>
        /// <param name="latitude">緯度</param>
        /// <param name="longitude">経度</param>
        /// <param name="geoidHeight">ジオイド高</param>
        /// <returns>ジオイド高を取得できたらtrue、それ以外はfalse</returns>
        public bool GetGeoidHeight(double latitude, double longitude, out double geoidHeight, string filePath)
        {
            // Runs InitializeGeoidParameters on every call. For .asc files this resets the
            // corner-cache keys; for .isg files it loads only until IsInitial is set.
            geoidHeight = double.NaN;
            // ジオイドの初期化
            if (!InitializeGeoidParameters(filePath))
            {
                //ジオイド初期化エラー
                return false;
            }

            // This returns true only for a non-NaN height. For .isg files, an out-of-area result
            // is the header's nodata value, which is turned into NaN here.
            geoidHeight = this.GetGeoidHeight(latitude, longitude, filePath);
            if (Path.GetFileName(filePath).EndsWith(GeoidExtenstion) && geoidHeight == InvalidValue)
                geoidHeight = double.NaN;
            return !(double.IsNaN(geoidHeight));
        }
        #endregion

        #region ジオイドパラメータの初期化
        /// <summary>
        /// 四隅のジオイドを算出するために、ファイルを分析を初期化する。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>初期化できたらtrue、それ以外はfalse</returns>
        /// <remarks>
        /// 有効ファイル
        ///     .isg
        ///     .asc
        /// </remarks>
        public bool InitializeGeoidParameters(string filePath)
        {
            try
            {
                // A missing file leaves every field unchanged and still returns true; the later
                // lookup gives NaN because it checks File.Exists again.
                if (File.Exists(filePath))
                {
                    if (Path.GetFileName(filePath).EndsWith(GeoidExtenstion))
                    {
                        // Only IsInitial records the load result, so a failed load is attempted
                        // again on the next call while this method still returns true.
                        if (!IsInitial)
                            IsInitial = LoadGeoidData(filePath);
                    }
                    else
                    {
                        using (StreamReader sr = new StreamReader(filePath))
                        {
                            // The first line holds four whitespace-separated values in degrees:
                            // origin latitude, origin longitude and the two spacings. They are
                            // stored in arcseconds, and the int cast cuts the spacings to whole
                            // seconds: 0.016667° becomes 60.0012, then 60.
                            string[] temp = sr.ReadLine().Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries);
                            this.m_Geoid_glamn = double.Parse(temp[0]) * 3600;
                            this.m_Geoid_glomn = double.Parse(temp[1]) * 3600;
                            this.m_Geoid_dgla = (int)(double.Parse(temp[2]) * 3600);
                            this.m_Geoid_dglo = (int)(double.Parse(temp[3]) * 3600);

                            // -1 never equals a computed line or offset, so the first lookup after
                            // this always reads the file.
                            this.m_LineNumber = -1;
                            this.m_OffsetNumber = -1;
                            this.m_FourCornersGeoidHeight = new double[2, 2];
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region ジオイドデータ取得
        /// <summary>
        /// Chooses by file extension: .isg looks up the rows already in AllDataLines, while any
        /// other file is read directly with seeks.
        /// </summary>
        private double GetGeoidHeight(double latitude, double longitude, string filePath)
        {
            if (!(File.Exists(filePath)))
                return double.NaN;

            if (Path.GetFileName(filePath).EndsWith(GeoidExtenstion))
            {
                return InterpolateGeoidValue(latitude, longitude);
            }
            else // old .asc
            {
                // Each grid latitude row spans 43 text lines of 28 values, and a cell's line is
                // row·43 + column/28 + 1, where 1 skips the header. For row 2, column 60: 86 + 2 +
                // 1 = 89, with offset 60 % 28 = 4.
                int numberOfData_GeoidMatrix = 43;

                // 経度方向へ何個ずつのデータが入っているのかを表す個数（緯度差1廣による変化から導出）
                int NumberOfData_LongitudinalDirectionInOneLine = 28;
                //あるジオイド高の行
                double latitudeBySecond = latitude * 180 / EXAMINATION_PI * 3600; //緯度毎秒（s）角
                double longitudeBySecond = longitude * 180 / EXAMINATION_PI * 3600; //経度毎秒（s）角

                //処理する行数
                int numberOfMatrix = (int)((latitudeBySecond - m_Geoid_glamn) / m_Geoid_dgla);
                int numberOfModMatrix = (int)((longitudeBySecond - m_Geoid_glomn) / m_Geoid_dglo);
                int _lineNumber = numberOfMatrix * numberOfData_GeoidMatrix + numberOfModMatrix / NumberOfData_LongitudinalDirectionInOneLine + 1;
                int _offsetNumber = numberOfModMatrix % NumberOfData_LongitudinalDirectionInOneLine;

                //前後比較する行が違う場合のみデータを取得する
                if (m_LineNumber != _lineNumber || m_OffsetNumber != _offsetNumber) //取得する項目がジオイド取得の時に一回のみデータを取得するため有効
                {
                    m_LineNumber = _lineNumber;
                    m_OffsetNumber = _offsetNumber;
                    try
                    {
                        if (File.Exists(filePath))
                        {
                            using (StreamReader sr = new StreamReader(filePath))
                            {
                                for (int column = 0; column < 2; column++)
                                {
                                    sr.DiscardBufferedData();
                                    // Lines have a fixed width, so the byte offset is
                                    // GEOID_LINESIZE times the line index. DiscardBufferedData
                                    // must come before each Seek, or ReadLine would return text
                                    // buffered from the old position.
                                    sr.BaseStream.Seek(GEOID_LINESIZE * _lineNumber, SeekOrigin.Begin);
                                    string temp = sr.ReadLine();
                                    for (int row = 0; row < 2; row++)
                                    {
                                        int counter = _offsetNumber + row;
                                        // When the east neighbour falls past the 28th value, it is
                                        // taken as the first value of the next text line.
                                        if (NumberOfData_LongitudinalDirectionInOneLine <= counter)
                                        {
                                            sr.DiscardBufferedData();
                                            sr.BaseStream.Seek(GEOID_LINESIZE * (_lineNumber + 1), SeekOrigin.Begin);
                                            temp = sr.ReadLine();
                                            counter = 0;
                                        }
                                        string x = temp.Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries)[counter];
                                        // A node written as 999.0000 carries no height, and the
                                        // whole lookup returns NaN.
                                        if (x.Equals("999.0000"))
                                        {
                                            return double.NaN;
                                        }
                                        else
                                        {
                                            m_FourCornersGeoidHeight[column, row] = double.Parse(x);
                                        }
                                    }
                                    // Adding 43 lines moves to the same longitude one grid step
                                    // higher in latitude, which fills corner row 1.
                                    _lineNumber = _lineNumber + numberOfData_GeoidMatrix;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return double.NaN;
                    }
                }
                double phai_sub = numberOfMatrix * m_Geoid_dgla + m_Geoid_glamn; //正しい緯度
                double lambda_sub = numberOfModMatrix * m_Geoid_dglo + m_Geoid_glomn; //正しい経度
                // Cell fractions measured from the south-west node (phai_sub, lambda_sub), each in
                // [0, 1) for a point inside the grid.
                double latitude_offset = (latitudeBySecond - phai_sub) / m_Geoid_dgla; //対象区域北東の格子からの距離
                double longitude_offset = (longitudeBySecond - lambda_sub) / m_Geoid_dglo;//対象区域北東の格子からの距離
                // Bilinear weights: latitude fraction 0.25 and longitude fraction 0.5 give 0.375,
                // 0.375, 0.125 and 0.125, where row 1 is the higher-latitude pair.
                return (1 - latitude_offset) * (1 - longitude_offset) * m_FourCornersGeoidHeight[0, 0] + (1 - latitude_offset) * longitude_offset * m_FourCornersGeoidHeight[0, 1] + latitude_offset * (1 - longitude_offset) * m_FourCornersGeoidHeight[1, 0] + latitude_offset * longitude_offset * m_FourCornersGeoidHeight[1, 1];
            }
        }
        #endregion

        #region 位置初期化
        public void InitLocation()
        {
        }
        #endregion

        #region ゾーン番号
        public int GetZoneNumber()
        {
            return 0;
        }
        public int CurrentZone { get; set; }
        #endregion

        #region ジオイドGSIGEO2024対応

        public void InitGSIGEO2024()
        {
            // Call this before loading a different .isg file, because LoadGeoidData appends to
            // AllDataLines and IsInitial blocks reloading.
            IsInitial = false;
            AllDataLines.Clear();
        }

        private List<string> AllDataLines = new List<string>();
        public bool LoadGeoidData(string filePath)
        {
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    // Lines go to AnalysisHeader until it sees end_of_head, and each later
                    // non-blank line is kept in file order, so AllDataLines[0] is the file's first
                    // data row.
                    bool isHeader = false;
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        if (!isHeader)
                        {
                            AnalysisHeader(line, ref isHeader);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                                AllDataLines.Add(line);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Lines read before the failure remain in AllDataLines.
                MesBox.ShowUnexpected(ex);
                this.geoData = null;
                return false;
            }
        }
        private bool AnalysisHeader(string line, ref bool isEnd)
        {
            // LoadGeoidData ignores the return value; only isEnd matters, and only an end_of_head
            // line sets it true.
            if (string.IsNullOrEmpty(line))
            {
                return false;
            }
            isEnd = false;
            if (line.StartsWith("begin_of_head"))
            {
                return true;
            }
            if (line.StartsWith("end_of_head"))
            {
                isEnd = true;
                return true;
            }

            // Only key=value lines are parsed; a line with no '=' or more than one is skipped.
            string[] splittedLine = line.Split(new char[] { '=' });
            if (splittedLine.Length == 2)
            {
                switch (splittedLine[0].Trim())
                {
                    case "creation date":
                        break;
                    case "ISG format":
                        // 特に使用しない
                        break;
                    case "lat min":
                        // Degree, minute and second marks are stripped and .0 appended to satisfy
                        // ConvertDmsToRadian's required dot. 45°30'15" becomes 453015.0 and is
                        // stored as about 45.504167 degrees.
                        splittedLine[1] = splittedLine[1].Replace("°", "");
                        splittedLine[1] = splittedLine[1].Replace("'", "");
                        splittedLine[1] = splittedLine[1].Replace("\"", "");
                        if (!splittedLine[1].Contains("."))
                        {
                            splittedLine[1] = splittedLine[1] + ".0";
                        }
                        double deg = CoordinateManager.AngleManager.ConvertDmsToRadian(splittedLine[1]);
                        deg = CoordinateManager.AngleManager.Rad2deg(deg);
                        GlamN = deg;
                        break;
                    case "lon min":
                        splittedLine[1] = splittedLine[1].Replace("°", "");
                        splittedLine[1] = splittedLine[1].Replace("'", "");
                        splittedLine[1] = splittedLine[1].Replace("\"", "");
                        if (!splittedLine[1].Contains("."))
                        {
                            splittedLine[1] = splittedLine[1] + ".0";
                        }
                        deg = CoordinateManager.AngleManager.ConvertDmsToRadian(splittedLine[1]);
                        deg = CoordinateManager.AngleManager.Rad2deg(deg);
                        GlomN = deg;
                        break;
                    case "delta lat":
                        splittedLine[1] = splittedLine[1].Replace("°", "");
                        splittedLine[1] = splittedLine[1].Replace("'", "");
                        splittedLine[1] = splittedLine[1].Replace("\"", "");
                        if (!splittedLine[1].Contains("."))
                        {
                            splittedLine[1] = splittedLine[1] + ".0";
                        }
                        deg = CoordinateManager.AngleManager.ConvertDmsToRadian(splittedLine[1]);
                        deg = CoordinateManager.AngleManager.Rad2deg(deg);
                        Dgla = deg;
                        break;
                    case "delta lon":
                        splittedLine[1] = splittedLine[1].Replace("°", "");
                        splittedLine[1] = splittedLine[1].Replace("'", "");
                        splittedLine[1] = splittedLine[1].Replace("\"", "");
                        if (!splittedLine[1].Contains("."))
                        {
                            splittedLine[1] = splittedLine[1] + ".0";
                        }
                        deg = CoordinateManager.AngleManager.ConvertDmsToRadian(splittedLine[1]);
                        deg = CoordinateManager.AngleManager.Rad2deg(deg);
                        Dglo = deg;
                        break;
                    case "nrows":
                        // An unparsable count leaves Nla or Nlo at its previous value.
                        if (int.TryParse(splittedLine[1], out int tempInt))
                            Nla = tempInt;
                        break;
                    case "ncols":
                        if (int.TryParse(splittedLine[1], out tempInt))
                            Nlo = tempInt;
                        break;
                    case "nodata":
                        if (double.TryParse(splittedLine[1], out double nodata))
                            InvalidValue = nodata;
                        break;
                    default:
                        break;
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        public double InterpolateGeoidValue(double latitude, double longitude)
        {
            try
            {
                // Inputs are radians, while the header origin and spacing are held in degrees.
                double latDeg = CoordinateManager.AngleManager.Rad2deg(latitude);
                double lonDeg = CoordinateManager.AngleManager.Rad2deg(longitude);

                // Calculate the indices of the matrix grid points
                int indexLatitude = (int)((latDeg - GlamN) / Dgla);
                int indexLongitude = (int)((lonDeg - GlomN) / Dglo);

                // Stopping one short of Nla and Nlo guarantees that the east and north neighbour
                // nodes exist.
                if (indexLatitude < 0 || indexLatitude >= Nla - 1 || indexLongitude < 0 || indexLongitude >= Nlo - 1)
                {
                    return InvalidValue; // Point is outside the geoid data area
                }

                double H11, H12, H21, H22;
                // Data rows run north to south, so latitude index i is text row Nla-1-i and its
                // northern neighbour is the row before it. With Nla = 10 and index 3, H11 and H12
                // come from row 6 and H21 and H22 from row 5.
                int startIndex_H11 = Nla - 1 - indexLatitude;//上から数えるため、-1
                int startIndex_H12 = indexLongitude;
                // |H11  H12|
                // |H21  H22|

                string[] temp = this.AllDataLines[startIndex_H11].Trim().Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries);

                // A row whose value count differs from Nlo is rejected instead of being read at
                // shifted positions.
                if (temp.Length != Nlo)
                {
                    return InvalidValue;
                }

                if (double.TryParse(temp[startIndex_H12], out double value))
                    H11 = value;
                else
                    return InvalidValue;

                if (double.TryParse(temp[startIndex_H12 + 1], out value))
                    H12 = value;
                else
                    return InvalidValue;

                temp = this.AllDataLines[startIndex_H11 - 1].Trim().Split(new char[] { }, StringSplitOptions.RemoveEmptyEntries);

                if (temp.Length != Nlo)
                {
                    return InvalidValue;
                }

                if (double.TryParse(temp[startIndex_H12], out value))
                    H21 = value;
                else
                    return InvalidValue;

                if (double.TryParse(temp[startIndex_H12 + 1], out value))
                    H22 = value;
                else
                    return InvalidValue;

                // Any nodata corner makes the whole point invalid instead of interpolating across
                // the gap.
                if (H11 == InvalidValue || H12 == InvalidValue || H21 == InvalidValue || H22 == InvalidValue)
                {
                    return InvalidValue;
                }

                // ここから内挿演算を実施
                double latGrid = GlamN + indexLatitude * Dgla;
                double lonGrid = GlomN + indexLongitude * Dglo;

                double offsetLat = (latDeg - latGrid) / Dgla;
                double offsetLon = (lonDeg - lonGrid) / Dglo;

                // Uses the same bilinear weighting as the .asc path, with H21 and H22 as the
                // northern corners, and rounds to four decimals.
                return Math.Round((1 - offsetLat) * (1 - offsetLon) * H11 + (1 - offsetLat) * offsetLon * H12 + offsetLat * (1 - offsetLon) * H21 + offsetLat * offsetLon * H22, 4);
            }
            catch (Exception ex)
            {
                // Any exception is shown and turned into InvalidValue, which callers then treat
                // like an out-of-area point.
                MesBox.ShowUnexpected(ex);
                return InvalidValue;
            }
        }
        #endregion
        #endregion
    }
}
