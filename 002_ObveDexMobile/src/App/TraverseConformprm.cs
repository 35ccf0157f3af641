/*
 * Holds the settings for checking a traverse: survey type, grade, level, set counts, six nullable
 * limit values, a flag and three start angles. The constructors that take an argument fill an
 * instance through the matching Copy overload. Both Copy overloads assign the same seventeen
 * properties, so a property added to the class must be added to each overload, or copies will keep
 * its default value.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class TraverseConformPrm
    {
        /// <summary>
        /// Leaves every property at its default: the limits are null, the counts are 0 and
        /// LevelSurvey is 0, which is UNKNOWN.
        /// </summary>
        public TraverseConformPrm()
        {

        }

        /// <summary>
        /// Takes every value from the IO object through Copy, so a null input throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public TraverseConformPrm(TraverseConformPrmIO input)
        {
            Copy(input);
        }

        /// <summary>
        /// Builds a second instance with the same property values as input; a null input throws
        /// just as in the IO constructor.
        /// </summary>
        public TraverseConformPrm(TraverseConformPrm input)
        {
            Copy(input);
        }
        public Mobile.DBManager.TkSurveyType TkSurveyType { get; set; }

        /// <summary>
        /// Values are numbered in declaration order after the alias: UNKNOWN and None are 0, Class1
        /// through Class4 are 1 to 4, User1 is 5, User2 is 6 and Class22 is 7.
        /// </summary>
        public enum Level
        {
            UNKNOWN,
            /// <summary>
            /// None shares the value 0 with UNKNOWN, so comparing against either name gives the
            /// same result.
            /// </summary>
            None = UNKNOWN,
            Class1,     //一等トラバース
            Class2,     //二等トラバース
            Class3,		//三等トラバース
            Class4,		//四等トラバース
            User1,      //任意
            User2,		//任意
            Class22,	//二等精密トラバース
        }

        public Level LevelSurvey { get; set; }

        public Mobile.Communications.TSControl.JPGradeType JPGrade { get; set; }

        /// <summary>
        /// トラバース計算書（p９）の観測手簿の観測セット数
        /// </summary>
        public int TraverseNumH { get; set; }

        /// <summary>
        /// トラバース計算書（p９）の観測手簿の、天頂角の観測セット数
        /// </summary>
        public int TraverseNumV { get; set; }

        public int SdSetNum { get; set; }

        public int SdDokuteiNum { get; set; }

        /// <summary>
        /// トラバース計算書（p16）制限値（倍角差）
        /// </summary>
        public int? LimitDiffBaikaku { get; set; }

        /// <summary>
        /// トラバース計算書（p16）制限値（観測差）
        /// </summary>
        public int? LimitDiffKansoku { get; set; }

        /// <summary>
        /// トラバース計算書（p16）制限値（錯誤差）
        /// </summary>
        public int? LimitDiffJosuu { get; set; }

        /// <summary>
        /// トラバース計算書（p17）制限値（第１から第４対回方向角　水平角　較差）
        /// </summary>
        public int? LimitDiffHKakusa { get; set; }

        /// <summary>
        /// トラバース計算書（p17）制限値（観測セット内較差）
        /// </summary>
        public int? LimitDiffSetnaiKakusa { get; set; }

        /// <summary>
        /// トラバース計算書（p17）制限値（観測セット間較差）
        /// </summary>
        public int? LimitDiffSetkanKakusa { get; set; }

        /// <summary>
        /// ２級のトラバースは必ず錯誤チェックを注視する、2級連続トラバースの場合２級３ｈでも錯誤チェックがスキップされる
        /// </summary>
        public bool JosusaOver60 { get; set; }

        public Mobile.Common.Angle Start2HAfor2H { get; set; }
        public Mobile.Common.Angle Start2HAfor3H { get; set; }
        /// <summary>
        /// この方向角指定が起動角２Ｈの開始方向角のトリガーです。
        /// </summary>
        public Mobile.Common.Angle Start3HAfor3H { get; set; }

        /// <summary>
        /// Assigns each of the seventeen properties from input in turn and does nothing else. The
        /// properties hold no dependency on one another, so the order of assignment does not
        /// matter.
        /// </summary>
        public void Copy(TraverseConformPrmIO input)
        {
            this.JPGrade = input.JPGrade;

            this.TkSurveyType = input.TkSurveyType;

            this.LevelSurvey = input.LevelSurvey;

            this.TraverseNumH = input.TraverseNumH;
            this.TraverseNumV = input.TraverseNumV;
            this.SdSetNum = input.SdSetNum;
            this.SdDokuteiNum = input.SdDokuteiNum;
            this.LimitDiffBaikaku = input.LimitDiffBaikaku;
            this.LimitDiffKansoku = input.LimitDiffKansoku;
            this.LimitDiffJosuu = input.LimitDiffJosuu;
            this.LimitDiffHKakusa = input.LimitDiffHKakusa;
            this.LimitDiffSetnaiKakusa = input.LimitDiffSetnaiKakusa;
            this.LimitDiffSetkanKakusa = input.LimitDiffSetkanKakusa;
            this.JosusaOver60 = input.JosusaOver60;

            this.Start2HAfor2H = input.Start2HAfor2H;
            this.Start2HAfor3H = input.Start2HAfor3H;
            this.Start3HAfor3H = input.Start3HAfor3H;

        }

        /// <summary>
        /// Repeats the IO overload property by property. Any change to one overload's list needs
        /// the same change here.
        /// </summary>
        public void Copy(TraverseConformPrm input)
        {
            this.JPGrade = input.JPGrade;

            this.TkSurveyType = input.TkSurveyType;

            this.LevelSurvey = input.LevelSurvey;

            this.TraverseNumH = input.TraverseNumH;
            this.TraverseNumV = input.TraverseNumV;
            this.SdSetNum = input.SdSetNum;
            this.SdDokuteiNum = input.SdDokuteiNum;
            this.LimitDiffBaikaku = input.LimitDiffBaikaku;
            this.LimitDiffKansoku = input.LimitDiffKansoku;
            this.LimitDiffJosuu = input.LimitDiffJosuu;
            this.LimitDiffHKakusa = input.LimitDiffHKakusa;
            this.LimitDiffSetnaiKakusa = input.LimitDiffSetnaiKakusa;
            this.LimitDiffSetkanKakusa = input.LimitDiffSetkanKakusa;
            this.JosusaOver60 = input.JosusaOver60;
            this.Start2HAfor2H = input.Start2HAfor2H;
            this.Start2HAfor3H = input.Start2HAfor3H;
            this.Start3HAfor3H = input.Start3HAfor3H;


        }
    }
}
