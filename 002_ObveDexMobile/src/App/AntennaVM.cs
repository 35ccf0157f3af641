/*
 * Describes the receiver antennas the app knows about, each with a numeric ID, a display name, a
 * vertical offset and a short code. A fixed static table is the single source of these records,
 * and the public constructor copies the entry whose ID matches either the ID it is given or the ID
 * reported by a connected receiver. Two static checks map a raw integer ID to capability flags,
 * one for IMU support and one for whether averaging is needed. Callers elsewhere use these checks
 * to decide which measurement options to offer.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Every instance's properties are set only in constructors, so an instance never changes once
    /// it is built.
    /// </summary>
    public class AntennaVM
    {
        #region 内部アンテナリストの設定

        /// <summary>
        /// 内部アンテナリスト
        /// </summary>
        private static readonly AntennaVM[] m_InternalAntennas =
        {
            new AntennaVM(Antenna_ID.SP80, @"SP80", (Distance)0.0846, "CV"),
            new AntennaVM(Antenna_ID.SP85, @"SP85", (Distance)0.0846, "CV"),  // アンテナリストに無いアンテナは定数を書いて対応している
            new AntennaVM(Antenna_ID.R12i, @"Brimeto R12i", (Distance)0.12930, "KI"),  // アンテナリストに無いアンテナは定数を書いて対応している
            new AntennaVM(Antenna_ID.R4s, @"Brimeto R4s", (Distance)0.06870, "IW"),
            new AntennaVM(Antenna_ID.DA2, @"Brimeto DA2", (Distance)0.05400, "KW"),
            new AntennaVM(Antenna_ID.R580, @"Brimeto R580", (Distance)0.09430, "IQ"),// アンテナリストに無いアンテナは定数を書いて対応している
            new AntennaVM(Antenna_ID.R780, @"Brimeto R780", (Distance)0.12483, "IO"),
            new AntennaVM(Antenna_ID.R780_2, @"Brimeto R780-2", (Distance)0.12488, "IP"),
            new AntennaVM(Antenna_ID.R980, @"Brimeto R980", (Distance)0.13106, "KL")
        };

        /// <summary>
        /// アンテナID
        /// </summary>
        public enum Antenna_ID
        {
            /// <summary>
            /// These values are compared with the integer ID that the receiver reports, so a value
            /// must match what the device sends for that antenna to be found in the table.
            /// </summary>
            SP80 = 468,
            SP85 = 662,
            R12i = 610,
            R4s = 608,
            DA2 = 669,
            R580 = 763,
            R780 = 721,
            R780_2 = 758,
            R980 = 720
        }

        #endregion

        #region 静的メソッド

        /// <summary>
        /// IMU機構に対応しているかどうかを取得する
        /// </summary>
        /// <param name="antennaID"></param>
        /// <returns></returns>
        public static bool IsSupportedIMU(int antennaID)
        {
            // Any integer can be cast even if it names no member; such an ID matches no branch and
            // gives false.
            Antenna_ID id = (Antenna_ID)antennaID;
            // Only four IDs pass this check; for example 610 casts to R12i and returns true, while
            // 608 (R4s) returns false.
            if (id == Antenna_ID.R12i || id == Antenna_ID.R780 || id == Antenna_ID.R980 || id == Antenna_ID.R780_2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 平均化計算が必要かどうかを確認する
        /// </summary>
        /// <param name="antennaID"></param>
        /// <returns></returns>
        public static bool IsNeedCalcAverage(int antennaID)
        {
            Antenna_ID id = (Antenna_ID)antennaID;
            // These three IDs are exactly the ones not listed by IsSupportedIMU other than DA2 and
            // R580, which appear in neither list.
            if (id == Antenna_ID.SP80 || id == Antenna_ID.R4s || id == Antenna_ID.SP85)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 引数なしコンストラクタ
        /// </summary>
        public AntennaVM()
        {
            // Builds an empty record with ID 0, which matches no table entry; View_AntenaType uses
            // it only to reach InternalAntennas.
            this.AntennaId = (Antenna_ID)0;
            this.AntennaName = string.Empty;
            this.AntennaOffset = (Distance)0;
            this.AntennaCode = string.Empty;
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public AntennaVM(Antenna_ID antennaID, GNSSControl gnsscontrol = null)
        {
            // <引数の補正>
            Antenna_ID id = gnsscontrol != null ? (Antenna_ID)gnsscontrol.InstInformation.AntennaID : antennaID;

            // <本体から取得したアンテナ情報を読み込む>

            AntennaVM antenna = InternalAntennas.Find(input => input.AntennaId == id);
            // When no entry matches, every property keeps its type default (ID 0, null name and
            // code), and no exception is raised.
            if (antenna != null)
            {
                // Copies each value out of the table entry instead of keeping a reference to it,
                // so this record stands apart from the shared table.
                this.AntennaId = antenna.AntennaId;
                this.AntennaName = antenna.AntennaName;
                this.AntennaOffset = antenna.AntennaOffset;
                this.AntennaCode = antenna.AntennaCode;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="antennaID"></param>
        /// <param name="antennaName"></param>
        /// <param name="offset"></param>
        private AntennaVM(Antenna_ID antennaID, string antennaName, Distance offset, string antennaCode)
        {
            // Used only by the static table initializer to build the fixed entries.
            this.AntennaId = antennaID;
            this.AntennaName = antennaName;
            this.AntennaOffset = offset;
            this.AntennaCode = antennaCode;
        }
        #endregion

        #region アンテナ一覧
        /// <summary>
        /// 内部アンテナリスト
        /// </summary>
        public List<AntennaVM> InternalAntennas
        {
            get
            {
                // Each call returns a new list, so adding to it or removing from it never alters
                // the static table; the elements themselves are the shared table objects.
                List<AntennaVM> antennas = new List<AntennaVM>();
                foreach (AntennaVM item in m_InternalAntennas)
                {
                    antennas.Add(item);
                }
                return antennas;
            }
        }
        #endregion

        /// <summary>
        /// アンテナID
        /// </summary>
        public Antenna_ID AntennaId
        {
            get; private set;
        }

        /// <summary>
        /// アンテナ名称
        /// </summary>
        public string AntennaName
        {
            get; private set;
        }

        /// <summary>
        /// アンテナオフセット
        /// </summary>
        public Distance AntennaOffset
        {
            get; private set;
        }

        /// <summary>
        /// アンテナコード
        /// </summary>
        public string AntennaCode
        {
            get; private set;
        }
    }
}
