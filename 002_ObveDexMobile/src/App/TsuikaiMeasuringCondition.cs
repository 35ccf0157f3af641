/*
 * Exposes a traverse measuring-condition record as typed properties: counts of rounds, sets and
 * readings, and angle and distance tolerances. Each property reads and writes through the held
 * DbTkMeasuringCondition. StatusFlags converts between TKStatus and the stored int.
 * CheckVaDifferanceFlag packs one boolean into a single bit of the stored ExSettingsFlags integer
 * and leaves the other bits untouched. The constructor creates a fresh record so the properties
 * work at once, and assigning DbTkMeasuringCondition swaps the record that all of them see.
 */
using System;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Calculation;

namespace ObveDex.Mobile.App
{
    public class TsuikaiMeasuringCondition
    {
        /// <summary>
        /// 内部保持の点検計測条件情報へのリンク
        /// </summary>
        internal DbTkMeasuringCondition DbTkMeasuringCondition { get; set; }
        /// <summary>
        /// Gives names to bits within the stored ExSettingsFlags integer. Any new option needs its
        /// own power-of-two value so it does not overlap 0x00000001.
        /// </summary>
        [Flags]
        enum ExSettingFlags
        {
            CheckVADifferance = 0x00000001,//鉛直角較差のチェック
        }
        /// <summary>
        /// 状態フラグ
        /// </summary>
        public TKStatus StatusFlags
        {
            // The record holds the flags as an int. The cast does not check that the value matches
            // a defined TKStatus member.
            get { return (TKStatus)DbTkMeasuringCondition.StatusFlags; }
            set { DbTkMeasuringCondition.StatusFlags = (int)value; }
        }

        /// <summary>
        /// 測量タイプ
        /// </summary>
        public TkSurveyType SurveyType
        {
            get { return DbTkMeasuringCondition.SurveyType; }
            set { DbTkMeasuringCondition.SurveyType = value; }
        }

        /// <summary>
        /// 対回数
        /// </summary>
        public int TraverseNumH
        {
            get { return DbTkMeasuringCondition.HTsuikai; }
            set { DbTkMeasuringCondition.HTsuikai = value; }
        }

        /// <summary>
        /// 動回数
        /// </summary>
        public int TraverseNumV
        {
            get { return DbTkMeasuringCondition.VTsuikai; }
            set { DbTkMeasuringCondition.VTsuikai = value; }
        }

        /// <summary>
        /// セット回数
        /// </summary>
        public int SdSetNum
        {
            get { return DbTkMeasuringCondition.MsrSet; }
            set { DbTkMeasuringCondition.MsrSet = value; }
        }

        /// <summary>
        /// 読定回数
        /// </summary>
        public int SdDokuteiNum
        {
            get { return DbTkMeasuringCondition.Dokutei; }
            set { DbTkMeasuringCondition.Dokutei = value; }
        }

        /// <summary>
        /// 最大倍角差
        /// </summary>
        public ObveDex.Mobile.Common.Angle MaxBaikakusa
        {
            get { return DbTkMeasuringCondition.MaxBaikakusa; }
            set { DbTkMeasuringCondition.MaxBaikakusa = value; }
        }

        /// <summary>
        /// 最大観測差
        /// </summary>
        public ObveDex.Mobile.Common.Angle MaxKansokusa
        {
            get { return DbTkMeasuringCondition.MaxKansokusa; }
            set { DbTkMeasuringCondition.MaxKansokusa = value; }
        }

        /// <summary>
        /// 最大水平角逆転差
        /// </summary>
        public ObveDex.Mobile.Common.Angle MaxHKakusa
        {
            get { return DbTkMeasuringCondition.MaxHKakusa; }
            set { DbTkMeasuringCondition.MaxHKakusa = value; }
        }

        /// <summary>
        /// 最大上数隅差
        /// </summary>
        public ObveDex.Mobile.Common.Angle MaxJousuusa
        {
            get { return DbTkMeasuringCondition.MaxJousuusa; }
            set { DbTkMeasuringCondition.MaxJousuusa = value; }
        }

        /// <summary>
        /// 最大セット内較差
        /// </summary>
        public ObveDex.Mobile.Common.Distance MaxSetnaiKakusa
        {
            get { return DbTkMeasuringCondition.MaxSetnaiKakusa; }
            set { DbTkMeasuringCondition.MaxSetnaiKakusa = value; }
        }

        /// <summary>
        /// 最大セット間較差
        /// </summary>
        public ObveDex.Mobile.Common.Distance MaxSetkanKakusa
        {
            get { return DbTkMeasuringCondition.MaxSetkanKakusa; }
            set { DbTkMeasuringCondition.MaxSetkanKakusa = value; }
        }

        /// <summary>
        /// 鉛直角較差のチェック
        /// </summary>
        public bool CheckVaDifferanceFlag
        {
            get
            {
                // True only when the bit is set. For example, a stored value of 0b101 has bit 0x1
                // set and returns true, while 0b100 returns false.
                return (DbTkMeasuringCondition.ExSettingsFlags & (int)ExSettingFlags.CheckVADifferance) == (int)ExSettingFlags.CheckVADifferance;
            }
            set
            {
                if (value == true)
                {
                    // OR sets only this bit. For example, 0b100 becomes 0b101.
                    DbTkMeasuringCondition.ExSettingsFlags |= (int)ExSettingFlags.CheckVADifferance;
                }
                else
                {
                    // AND with the complement clears only this bit. For example, 0b101 becomes
                    // 0b100.
                    DbTkMeasuringCondition.ExSettingsFlags &= ~(int)ExSettingFlags.CheckVADifferance;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TsuikaiMeasuringCondition()
        {
            // Without this record, every property would fail until DbTkMeasuringCondition was
            // assigned.
            DbTkMeasuringCondition = new DbTkMeasuringCondition();
        }
    }
}
