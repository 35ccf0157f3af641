/*
 * Computes, from a grid of horizontal direction readings, the spread of pair sums and pair
 * differences for each target. Rows are successive readings and column 0 is the reference
 * direction. CalcTsuikaiH_Radian converts radian angles to whole tenths of a second through
 * GetSecondAngleWithResolution and then hands the grid to CalcTsuikaiH, which can also be called
 * directly with tenth-second integers. CalcTsuikaiH turns each reading into an angle from the
 * reference and keeps each target's values on one side of the 0°/360° seam. It then splits them
 * against a common degree-and-minute base, pairs consecutive rows into sums and differences, and
 * takes the max-minus-min of each per target. Null cells are carried through as gaps, not errors.
 */
namespace ObveDex.Mobile.Common.Calculation
{
    using System;

    /// <summary>
    /// 倍角差・観測差計算クラス
    /// </summary>
    public class CalcTsuikai
    {
        /// <summary>
        /// １秒ラジアン
        /// </summary>
        private const double OneSecond = (1.0 / 3600.0) * (Math.PI / 180.0);

        /// <summary>
        /// 倍角差・観測差計算
        /// </summary>
        /// <param name="angleArray">方向角配列 rad</param>
        /// <param name="DMSResolution">DMS分解能 </param>
        /// <param name="result">結果</param>
        /// <returns></returns>
        public static TsuikaiStatus CalcTsuikaiH_Radian(Angle[,] angleArray, int DMSResolution, out TsuikaiHResult result)
        {
            // CalcTsuikaiH assigns result again, so this instance is replaced before the method
            // returns.
            result = new TsuikaiHResult();

            // 入力値　角度(0.1秒単位）
            int?[,] angleArray_DMSResolution = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            // Each cell that has a value becomes tenths of a second at the requested resolution;
            // cells without a value stay null, so CalcTsuikaiH treats them as missing readings.
            // The grid keeps the input's shape, so the row pairing downstream is unchanged.
            for (int i = 0; i < angleArray.GetLength(0); i++)
            {
                for (int j = 0; j < angleArray.GetLength(1); j++)
                {
                    angleArray_DMSResolution[i, j] = null;
                    if (angleArray[i, j].HasValue)
                    {
                        angleArray_DMSResolution[i, j] = GetSecondAngleWithResolution(angleArray[i, j], DMSResolution);
                    }
                }
            }

            return CalcTsuikaiH(angleArray_DMSResolution, out result);
        }

        /// <summary>
        /// DMS分解能に該当する角度（秒）を返す
        /// </summary>
        /// <param name="radianAngle">ラジアン角度</param>
        /// <param name="DMSResolution">DMS分解能</param>
        /// <returns></returns>
        public static int GetSecondAngleWithResolution(Angle radianAngle, int DMSResolution)
        {
            int dmsAngle = 0;
            // The angle's own DMS rounding is applied first, then the value is turned into
            // seconds, scaled by 10 and rounded through decimal to the nearest integer, so 12.34
            // seconds comes out as 123 tenths.
            int secondAngle = (int)Math.Round((decimal)((double)(radianAngle.Round(AngleUnit.DMS, 0.5) / (Angle)OneSecond) * 10), 0);    // radian to ([0.1秒単位]))

            int secondMod = 0;

            // Sec01 and Sec1 both keep the full tenth-second value; any other resolution value is
            // handled as a 5-second or 10-second step.
            if (DMSResolution == (int)DMSResolutionMode.Sec01 || DMSResolution == (int)DMSResolutionMode.Sec1)
            {
                dmsAngle = secondAngle;
            }
            else
            {
                // Sec5 gives a 5-second step; every other mode that reaches this branch falls to
                // 10 seconds.
                int resolutionUnit = (DMSResolution == (int)DMSResolutionMode.Sec5) ? 5 : 10;
                // Integer division drops the tenths instead of rounding them, so 123459 tenths
                // becomes 12345 seconds before the step rounding below.
                secondAngle = secondAngle / 10; //小数点[ 0.1秒]となったものを[1秒]単位に変換
                secondMod = secondAngle % resolutionUnit;
                // Rounds to the nearest multiple of the step, with halves going up: the threshold
                // (unit+1)/2 is 3 for a 5-second step and 5 for a 10-second step. Example: 12348 s
                // with step 5 has remainder 3 and becomes 12350; 12344 s with step 10 has
                // remainder 4 and becomes 12340.
                dmsAngle = (secondMod >= (resolutionUnit + 1) / 2) ? secondAngle + (resolutionUnit - secondMod) : secondAngle - secondMod;
                dmsAngle = dmsAngle * 10; //[1秒]単位となったものを[0.1秒]単位に変換し計算値とする
            }

            // The result is in tenths of a second, and for the 5- and 10-second modes its last
            // digit is zero.
            return dmsAngle;
        }

        /// <summary>
        /// 倍角差・観測差計算
        /// </summary>
        /// <param name="angleArray">方向角配列 0.1秒単位</param>
        /// <param name="result">結果</param>
        /// <returns>解析結果</returns>
        public static TsuikaiStatus CalcTsuikaiH(int?[,] angleArray, out TsuikaiHResult result)
        {
            // Result arrays have one column per target (input columns minus the reference column)
            // and one row per pair of readings; with an odd row count the last row gets no pair.
            result = new TsuikaiHResult();
            result.SrcAngle = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            result.Baikaku = new int?[angleArray.GetLength(0) / 2, angleArray.GetLength(1) - 1];
            result.Kakusa = new int?[angleArray.GetLength(0) / 2, angleArray.GetLength(1) - 1];
            result.BaikatuSa = new int?[angleArray.GetLength(1) - 1];
            result.KansokuSa = new int?[angleArray.GetLength(1) - 1];

            // 倍角差観測差用出力値　初期化
            for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
            {
                for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
                {
                    result.Baikaku[i, j] = null;
                    result.Kakusa[i, j] = null;
                    if (i == 0)
                    {
                        result.BaikatuSa[j] = null;
                        result.KansokuSa[j] = null;
                    }
                }
            }

            // 角度減算値
            int?[,] kaku_genzanHK;
            // Four parallel grids shaped like the input. HK holds each reading's angle from its
            // row's reference in tenths of a second, and DK, MK and BK hold that angle split into
            // degrees, minutes and the tenths left inside the minute.
            int?[,] kaku_genzanDK;
            int?[,] kaku_genzanMK;
            int?[,] kaku_genzanBK;
            kaku_genzanHK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            kaku_genzanDK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            kaku_genzanMK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            kaku_genzanBK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];

            for (int i = 0; i < angleArray.GetLength(0); i++)
            {
                for (int j = 0; j < angleArray.GetLength(1); j++)
                {
                    kaku_genzanHK[i, j] = null;
                    kaku_genzanDK[i, j] = null;
                    kaku_genzanMK[i, j] = null;
                    kaku_genzanBK[i, j] = null;
                }
            }

            // 0.1秒単位 方向観測化
            for (int i = 0; i < angleArray.GetLength(0); i++)
            {
                for (int j = 0; j < angleArray.GetLength(1); j++)
                {
                    // Any reading present in column 0 becomes 0. A target reading is reduced only
                    // when its own row's reference is also present; otherwise it stays null.
                    if (j == 0)
                    {
                        if (angleArray[i, j] != null)
                        {
                            kaku_genzanHK[i, j] = 0; //基準
                        }
                    }
                    else
                    {
                        if (angleArray[i, j] != null && angleArray[i, 0] != null)
                        {
                            // Example: a reference of 350° (12600000) and a target of 10° (360000)
                            // give -12240000, which the step below lifts to 720000, i.e. 20°.
                            kaku_genzanHK[i, j] = angleArray[i, j] - angleArray[i, 0];

                            // 減算値がマイナス値である場合には360度（0.1秒単位）を加算する
                            if (kaku_genzanHK[i, j] < 0)
                            {
                                kaku_genzanHK[i, j] = kaku_genzanHK[i, j] + 12960000;
                            }
                        }
                    }

                    // 表示用
                    if (kaku_genzanHK[i, j] != null)
                    {
                        // Example: HK 4567890 splits into DK 126 (4536000), MK 53 (31800 of the
                        // 31890 left) and BK 90, i.e. 126°53'09.0".
                        kaku_genzanDK[i, j] = (int)(kaku_genzanHK[i, j] / 36000);
                        kaku_genzanMK[i, j] = (int)((kaku_genzanHK[i, j] - (kaku_genzanDK[i, j] * 60 * 60 * 10)) / 600);
                        kaku_genzanBK[i, j] = (int)(kaku_genzanHK[i, j] % 600);
                    }
                }
            }

            // 方向観測化表示用
            int?[,] kaku_HK_DK;
            // These grids receive each reading expressed against a per-target base degree and
            // minute, which are filled in after the seam handling below.
            int?[,] kaku_HK_MK;
            int?[,] kaku_HK_BK;
            kaku_HK_DK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            kaku_HK_MK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            kaku_HK_BK = new int?[angleArray.GetLength(0), angleArray.GetLength(1)];
            for (int i = 0; i < angleArray.GetLength(0); i++)
            {
                for (int j = 0; j < angleArray.GetLength(1); j++)
                {
                    kaku_HK_DK[i, j] = null;
                    kaku_HK_MK[i, j] = null;
                    kaku_HK_BK[i, j] = null;
                }
            }

            // 観測点毎の基準値
            int?[] max_HK;
            // Indexed by target, so input column j+1 is stored at j. After the scan below, max_HK
            // holds the smallest relative angle and min_HK the largest, because max_HK is replaced
            // by smaller values and min_HK by larger ones.
            int?[] min_HK;
            max_HK = new int?[angleArray.GetLength(1) - 1];
            min_HK = new int?[angleArray.GetLength(1) - 1];
            for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
            {
                max_HK[j] = null;
                min_HK[j] = null;
            }

            // 観測回数毎の最大差と最小差を求める
            for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
            {
                // 比較用を最初の対回を初期値とする
                for (int i = 0; i < angleArray.GetLength(0); i++)
                {
                    // The first row with a reading seeds both bounds. A target with no readings
                    // leaves both null, and later steps then skip it.
                    if (kaku_genzanHK[i, j + 1] != null)
                    {
                        max_HK[j] = kaku_genzanHK[i, j + 1];
                        min_HK[j] = kaku_genzanHK[i, j + 1];
                        break;
                    }
                }

                // Starting at row 1 is enough, because row 0, if it had a reading, already seeded
                // the bounds.
                for (int i = 1; i < angleArray.GetLength(0); i++)
                {
                    if (kaku_genzanHK[i, j + 1] != null)
                    {
                        // 最小差を求める
                        if (kaku_genzanHK[i, j + 1] < max_HK[j])
                        {
                            max_HK[j] = kaku_genzanHK[i, j + 1];
                        }
                    }

                    if (kaku_genzanHK[i, j + 1] != null)
                    {
                        // 最大差を求める
                        if (kaku_genzanHK[i, j + 1] > min_HK[j])
                        {
                            min_HK[j] = kaku_genzanHK[i, j + 1];
                        }
                    }

                }
            }

            // 180度を越えた場合には、360度符号変換して直す
            for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
            {
                if (min_HK[j] != null && max_HK[j] != null)
                {
                    // A spread over 180° (6480000 tenths) means the readings straddle the 0°/360°
                    // seam. Example: 359°59'50" (12959900) and 0°00'10" (100) differ by 12959800,
                    // so 100 is lifted to 12960100 and its DK from 0 to 360, leaving both readings
                    // 20" apart near 360°.
                    if (System.Math.Abs((int)min_HK[j] - (int)max_HK[j]) > 6480000)
                    {
                        // max_HK restarts from the largest value and is lowered to the smallest
                        // adjusted reading, so after the shift it again holds the column's
                        // minimum. Null cells compare false in both tests and are left untouched.
                        max_HK[j] = min_HK[j];
                        for (int i = 0; i < angleArray.GetLength(0); i++)
                        {
                            // Only readings under 180° move. MK and BK stay valid because adding
                            // 360° changes only the degree part.
                            if (kaku_genzanHK[i, j + 1] < 6480000)
                            {
                                kaku_genzanHK[i, j + 1] = kaku_genzanHK[i, j + 1] + 12960000;
                                kaku_genzanDK[i, j + 1] = kaku_genzanDK[i, j + 1] + 360;
                            }

                            if (kaku_genzanHK[i, j + 1] < max_HK[j])
                            {
                                max_HK[j] = kaku_genzanHK[i, j + 1];
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < angleArray.GetLength(0); i++)
            {
                for (int j = 0; j < angleArray.GetLength(1); j++)
                {
                    if (j == 0)
                    {
                        if (kaku_genzanHK[i, j] != null)
                        {
                            kaku_HK_DK[i, j] = 0; //基準
                            kaku_HK_MK[i, j] = 0;
                            kaku_HK_BK[i, j] = 0;
                        }
                    }
                    else
                    {
                        if (kaku_genzanHK[i, j] != null && max_HK[j - 1] != null)
                        {
                            // The base degrees and minutes come from the target's max_HK value.
                            // The degree/minute/tenths split from the earlier loop is moved by
                            // 360° for rows adjusted there, so it matches the adjusted value.
                            kaku_HK_DK[i, j] = (int)(max_HK[j - 1] / 36000);
                            // Continuing the seam example, the base 12959900 gives 359° and 59'.
                            // The reading with DK 359, MK 59, BK 500 becomes 500, and the lifted
                            // one with DK 360, MK 0, BK 100 becomes 36000 - 35400 + 100 = 700. BK
                            // therefore counts tenths past the base minute and can exceed 600.
                            kaku_HK_MK[i, j] = (int)((max_HK[j - 1] - (kaku_HK_DK[i, j] * 60 * 60 * 10)) / 600);//60秒単位で表示

                            //観測値－基準値（0.1秒単位）
                            kaku_HK_BK[i, j] = (int)(kaku_genzanDK[i, j] - kaku_HK_DK[i, j]) * 3600 * 10 + (kaku_genzanMK[i, j] - kaku_HK_MK[i, j]) * 60 * 10 + kaku_genzanBK[i, j];
                        }
                    }
                }
            }

            // 結果
            if (angleArray.GetLength(0) == 1)
            {
                // A single row leaves nothing to pair. The result built at the start is returned:
                // SrcAngle stays all null, and Baikaku and Kakusa have zero rows.
                return TsuikaiStatus.General;
            }

            // 点毎の倍角差
            int?[,] baikaku;
            int?[,] kansoku;
            int?[,] BaikakuRemove;
            baikaku = new int?[angleArray.GetLength(0) / 2, angleArray.GetLength(1) - 1];
            kansoku = new int?[angleArray.GetLength(0) / 2, angleArray.GetLength(1) - 1];
            BaikakuRemove = new int?[angleArray.GetLength(0) / 2, angleArray.GetLength(1) - 1];

            // 入力値初期化
            int?[] result_BaikatuSa;
            int?[] result_KansokuSa;
            result_BaikatuSa = new int?[angleArray.GetLength(1) - 1];
            result_KansokuSa = new int?[angleArray.GetLength(1) - 1];

            for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
            {
                for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
                {
                    baikaku[i, j] = null;
                    kansoku[i, j] = null;
                    BaikakuRemove[i, j] = null;
                    result_BaikatuSa[j] = null;
                    result_KansokuSa[j] = null;
                }
            }
            for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
            {
                for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
                {
                    // Rows 2i and 2i+1 form pair i: the sum goes to baikaku and first-minus-second
                    // goes to kansoku. A pair missing either reading stays null. Example: BK
                    // values 500 and 520 give 1020 and -20.
                    int index = i * 2;
                    if (kaku_HK_BK[index, j + 1] != null && kaku_HK_BK[index + 1, j + 1] != null)
                    {
                        baikaku[i, j] = kaku_HK_BK[index, j + 1] + kaku_HK_BK[index + 1, j + 1];
                        kansoku[i, j] = kaku_HK_BK[index, j + 1] - kaku_HK_BK[index + 1, j + 1];
                    }
                }
            }

            // 倍角差観測差の最大値と最小値
            int?[] max_baikaku;
            int?[] min_baikaku;
            int?[] max_kansoku;
            int?[] min_kansoku;
            max_baikaku = new int?[angleArray.GetLength(1) - 1];
            min_baikaku = new int?[angleArray.GetLength(1) - 1];
            max_kansoku = new int?[angleArray.GetLength(1) - 1];
            min_kansoku = new int?[angleArray.GetLength(1) - 1];
            for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
            {
                max_baikaku[j] = null;
                min_baikaku[j] = null;
                max_kansoku[j] = null;
                min_kansoku[j] = null;
            }

            // 基準のデータ数を数える
            int[] kijun_num;
            // Counts complete pairs per target. Fewer than two leaves both spreads null, because a
            // max-minus-min needs at least two values.
            kijun_num = new int[angleArray.GetLength(1) - 1];
            for (int j = 0; j < angleArray.GetLength(1) - 1; j++)
            {
                for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
                {
                    if (baikaku[i, j] != null)
                    {
                        kijun_num[j]++;
                    }
                }
                if (kijun_num[j] == 0 || kijun_num[j] == 1)
                {
                    result_BaikatuSa[j] = null;
                    result_KansokuSa[j] = null;

                }
                else
                { // 2点以上なら計算を行う

                    // 点ごとの倍角差の最大差と最小差を求める

                    // 比較用を最初の対回を初期値とする
                    for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
                    {
                        // kansoku is non-null exactly when baikaku is, so the same seed row serves
                        // all four bounds.
                        if (baikaku[i, j] != null)
                        {
                            max_baikaku[j] = baikaku[i, j];
                            min_baikaku[j] = baikaku[i, j];
                            max_kansoku[j] = kansoku[i, j];
                            min_kansoku[j] = kansoku[i, j];
                            break;
                        }
                    }

                    // Starting again at row 0 rechecks the seed row, which changes nothing.
                    for (int i = 0; i < angleArray.GetLength(0) / 2; i++)
                    {
                        if (baikaku[i, j] != null)
                        {
                            if (baikaku[i, j] > max_baikaku[j])
                            {
                                max_baikaku[j] = baikaku[i, j];
                            }
                        }

                        if (baikaku[i, j] != null)
                        {
                            // 最小差を求める
                            if (baikaku[i, j] < min_baikaku[j])
                            {
                                min_baikaku[j] = baikaku[i, j];
                            }
                        }

                        if (kansoku[i, j] != null)
                        {
                            // 最大差を求める
                            if (kansoku[i, j] > max_kansoku[j])
                            {
                                max_kansoku[j] = kansoku[i, j];
                            }
                        }

                        if (kansoku[i, j] != null)
                        {
                            // 最小差を求める
                            if (kansoku[i, j] < min_kansoku[j])
                            {
                                min_kansoku[j] = kansoku[i, j];
                            }
                        }
                    }

                    // Example: pair sums 1020, 1035 and 1012 give 23 tenths (2.3"); differences
                    // -20, 5 and -8 give 25.
                    result_BaikatuSa[j] = max_baikaku[j] - min_baikaku[j];
                    result_KansokuSa[j] = max_kansoku[j] - min_kansoku[j];
                }
            }



            // 結果を設定
            result.SrcAngle = kaku_genzanHK;
            // SrcAngle receives the relative angles, including any +360° seam shift, not the raw
            // input; the split degree/minute grids are not returned.
            result.Baikaku = baikaku;
            result.Kakusa = kansoku;
            result.BaikatuSa = result_BaikatuSa;
            result.KansokuSa = result_KansokuSa;

            // Both return paths give General, so missing or insufficient data shows up only as
            // null entries.
            return TsuikaiStatus.General;
        }

        /// <summary>
        /// 単体テスト用プログラム
        /// </summary>
        public static void TestProgram()
        {
        }
    }
}
