/*
 * Holds the options for filtering a log when it is converted to HTML: a date range and a
 * class/family pair chosen by the user. It also holds a static table mapping each log element name
 * to a packed category code. The 32-bit code keeps the class flags in its upper 16 bits and the
 * family number in its lower 16, so ContainsTag can unpack both from one dictionary lookup.
 * HtmlTransform reads ShowRange, StartDate and EndDate to bound records by date. It calls
 * ContainsTag for each record element when a class other than All is selected.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    public class LogSettings
    {
        /// <summary>
        /// ログ検索日付Fromの開始日付を初期化時に設定する。
        /// </summary>
        DateTime startDateField;

        /// <summary>
        /// ログ検索日付Toの最終日付を初期化時に設定する。
        /// </summary>
        DateTime endDateField;
        
        /// <summary>
        /// HtmlTransform reads this field; any value other than All turns on date filtering.
        /// </summary>
        RangeType rangeField;
        /// <summary>
        /// Holds the class flags; All (0xffff) matches every element name found in the map.
        /// </summary>
        LogClassCode classField;
        /// <summary>
        /// Holds the family number; All (0) skips the family check.
        /// </summary>
        LogFamilyCode familyField;

        /// <summary>
        /// コンストラクタメソッド
        /// </summary>
        public LogSettings()
        {
            // The defaults select today's records for every class and family, because Today is a
            // date-filtered range.
            this.startDateField = this.endDateField = DateTime.Today;
            this.rangeField = RangeType.Today;
            this.classField = LogClassCode.All;
            this.familyField = LogFamilyCode.All;
        }

        public static bool GetCategoryCode(string tagName, out uint categoryCode)
        {
            // The lookup uses the exact element name and is case-sensitive with the default
            // comparer. An unknown name returns false and sets the code to 0.
            return LogSettings.categoryCodeMapField.TryGetValue(tagName, out categoryCode);
        }

        /// <summary>
        /// An element passes when its name is in the map, its class flags overlap the selected
        /// class, and, unless the family is All, its family equals the selected one.
        /// </summary>
        public static bool ContainsTag(string tag, LogClassCode classCode, LogFamilyCode familyCode)
        {
            uint categoryCode;
            if (GetCategoryCode(tag, out categoryCode) == false) return false;

            var tmpClass = GetClassCode(categoryCode);
            // This checks bitwise overlap, not equality. Selecting Measurement (1) matches
            // StnSetKpt, whose class is Measurement|StakeOut (3), because 3 & 1 = 1. Selecting All
            // (0xffff) overlaps every class stored in the map.
            if ((classCode & tmpClass) == 0) return false;

            if (familyCode != LogFamilyCode.All) // All == 0
            {
                var tmpFamily = GetFamilyCode(categoryCode);
                // Families are plain numbers, not flags, so this check is exact equality.
                if (familyCode != tmpFamily) return false;
            }

            return true;
        }

        private static LogClassCode GetClassCode(uint categoryCode)
        {
            // Shifting right by 16 recovers the class from the upper half. For StnSetKpt,
            // 0x00030011 >> 16 = 0x0003.
            return (LogClassCode)(categoryCode >> 16);
        }

        private static LogFamilyCode GetFamilyCode(uint categoryCode)
        {
            // The mask keeps the lower half. For StnSetKpt, 0x00030011 & 0xffff = 0x0011, which is
            // StnSetup.
            return (LogFamilyCode)(categoryCode & 0x0000ffff);
        }

        #region Public

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public DateTime StartDate
        {
            get { return startDateField; }
            // These dates are used only when ShowRange is Span. HtmlTransform compares dates only,
            // so any time part is ignored.
            set { startDateField = value; }
        }

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public DateTime EndDate
        {
            get { return endDateField; }
            set { endDateField = value; }
        }

        #endregion

        #region internal

        /// <summary>
        /// 何々前とかに出来るように持っておく
        /// </summary>
        internal RangeType ShowRange
        {
            // Setting this to Span is what makes StartDate and EndDate take effect.
            get { return rangeField; }
            set { rangeField = value; }
        }
        
        /// <summary>
        /// ログ分類：測定、ステーキングの分類選択
        /// </summary>
        internal LogClassCode SelectedClass
        {
            // ContainsTag compares this by flag overlap, so a combination such as
            // Measurement|StakeOut selects elements of either class.
            get { return classField; }
            set { classField = value; }
        }

        internal LogFamilyCode SelectedFamily
        {
            get { return familyField; }
            set { familyField = value; }
        }

        #endregion

        #region enumeration

        /// <summary>
        /// ログ検索対象サーチ日を指定する
        /// </summary>
        public enum RangeType
        {
            /// <summary>
            /// In HtmlTransform these values mean: All, no date filter; Today, only today; Week,
            /// today and the six days before; Span, StartDate to EndDate with both ends included.
            /// </summary>
            All = 0,
            Today = 1,
            Week = 2,
            Span = 3
        };

        /// <summary>
        /// 類型コード
        /// </summary>
        [Flags]
        public enum LogClassCode
        {
            /// <summary>
            /// All sets every bit of the 16-bit class half, so it overlaps any class in
            /// ContainsTag. The three named classes are single bits that can be combined, as the
            /// station setup entries do.
            /// </summary>
            All = 0xffff,
            Measurement = 0x0001,
            StakeOut = 0x0002,
            COGO = 0x0004,
        };

        public enum LogFamilyCode
        {
            /// <summary>
            /// Zero is reserved for All, so real family numbers start at 1. They must stay below
            /// 0x10000 to fit the lower half of the category code.
            /// </summary>
            All = 0x0000,

            /// <summary>
            /// SvyForm through SvyBasic appear in the map only with the Measurement class.
            /// </summary>
            SvyForm = 0x0001,
            SvyUserForm = 0x0002,
            SvyCheckForm = 0x0003,
            SvyCollection = 0x0004,
            SvySlope = 0x0005,
            SvyRemote = 0x0006,
            SvyOffset = 0x0007,
            SvyAsBuil = 0x0008,
            SvyBasic = 0x0009,

            /// <summary>
            /// BatterRail through StkCorner appear in the map only with the StakeOut class.
            /// </summary>
            BatterRail = 0x000A,
            StkRoad = 0x000B,
            StkCoord = 0x000C,
            StkAngDist = 0x000D,
            StkDivision = 0x000E,
            StkOffset = 0x000F,
            StkCorner = 0x0010,

            /// <summary>
            /// StnSetup entries carry both the Measurement and StakeOut flags, so they pass either
            /// selection.
            /// </summary>
            StnSetup = 0x0011,

            /// <summary>
            /// The Cogo families appear in the map only with the COGO class.
            /// </summary>
            CogoIntersection = 0x0012,
            CogoOffset = 0x0013,
            CogoArea = 0x0014,
            CogoCoord2Raw = 0x0015,
            CogoRefPt = 0x0016,
            CogoRoadPt = 0x0017,
            CogoDivision = 0x0018,

            SvyTk = 0x0019,
            SvyXSectCoord = 0x001A,
            SvyXSectRoad = 0x001B,
            SvyXSectWidth = 0x001C,

            /// <summary>
            /// Like StnSetup, GNSSSetting is paired with both Measurement and StakeOut in the map.
            /// </summary>
            GNSSSetting = 0x001D,
            SvySurface = 0x001E,
        }

        /// <summary>
        /// The uint cast happens before the shift, so the class fills bits 16 to 31 and the family
        /// is ORed into bits 0 to 15. Example: Measurement|StakeOut with StnSetup gives 3 &lt;&lt;
        /// 16 | 0x11 = 0x00030011.
        /// </summary>
        private static uint MakeCategoryCode(LogClassCode classCode, LogFamilyCode familyCode)
        {
            return (uint)classCode << 16 | (uint)familyCode;
        }

        /// <summary>
        /// Several element names can share one code, such as the Calc and Data records of a family.
        /// The collection initializer adds keys one by one, so a repeated name would throw when the
        /// type is first used. A name missing from this table is dropped by ContainsTag whenever a
        /// class other than All is selected.
        /// </summary>
        private static readonly Dictionary<string, uint> categoryCodeMapField = new Dictionary<string, uint>
        {
            { "SvyFormObsCalc",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyForm) },
            { "SvyFormObsData",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyForm) },
            { "SvyFormObsExtraCalc",                MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyUserForm) },
            { "SvyFormUserObsData",                 MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyUserForm) },
            { "SvyFormChkCalc",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyCheckForm) },
            { "SvyFormChkData",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyCheckForm) },
            { "SvyCollectionCalc",                  MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyCollection) },
            { "SvyCollectionData",                  MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyCollection) },
            { "SvySlope",                           MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvySlope) },
            { "SvyRDMCalc",                         MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyRemote) },
            { "SvyRDMData",                         MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyRemote) },
            { "SvyREMCalc",                         MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyRemote) },
            { "SvyREMData",                         MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyRemote) },
            { "SvyOfsLineCalc",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyOffset) },
            { "SvyOfsLineData",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyOffset) },
            { "SvyOfsCurvCalc",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyOffset) },
            { "SvyOfsCurvData",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyOffset) },
            { "SvyAsBuiltCalc",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyAsBuil) },
            { "SvyAsBuiltData",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyAsBuil) },
            { "SvyAsBuiltRefPt",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyAsBuil) },
            { "FobsBase",                           MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "TargetSet",                          MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsTape",                            MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsAngle",                           MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsTarget",                          MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsHD",                              MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsSD",                              MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },
            { "OfsCylinder",                        MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyBasic) },

            { "BatterRailCalc",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.BatterRail) },
            { "BatterRailData",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.BatterRail) },
            { "StkRoadCalc",                        MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkRoad) },
            { "StkRoadData",                        MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkRoad) },
            { "StkCoord",                           MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkCoord) },
            { "StkCd2RwData",                       MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkAngDist) },
            { "StkDivisionCalc",                    MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkDivision) },
            { "StkDivisionData",                    MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkDivision) },
            { "StkOfsLineCalc",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkOffset) },
            { "StkOfsLineData",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkOffset) },
            { "StkCnrLineCalc",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkCorner) },
            { "StkCnrLineData",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkCorner) },
            { "StkCnrCurvCalc",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkCorner) },
            { "StkCnrCurvData",                     MakeCategoryCode(LogClassCode.StakeOut, LogFamilyCode.StkCorner) },

            { "StnSetKpt",                          MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.StnSetup) },
            { "StnSetRsct",                         MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.StnSetup) },
            { "StnSetBM",                           MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.StnSetup) },
            { "StnSetBS",                           MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.StnSetup) },
            { "StnSetKln",                          MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.StnSetup) },

            { "CogoInt4P",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoIntersection) },
            { "CogoInt2L",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoIntersection) },
            { "CogoIntCL",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoIntersection) },
            { "CogoInt2C",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoIntersection) },
            { "CogoIntPT",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoIntersection) },
            { "CogoOfsLen",                         MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoOffset) },
            { "CogoOfsCurve",                       MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoOffset) },
            { "CogoArea",                           MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoArea) },
            { "CogoCd2Rw",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoCoord2Raw) },
            { "CogoRw2Cd",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoCoord2Raw) },
            { "CogoRefPt",                          MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoRefPt) },
            { "CogoRoadPt",                         MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoRoadPt) },
            { "CogoDivision",                       MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoDivision) },
            { "CogoDivisionCircle",                 MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoDivision) },
            { "CogoDivisionCurve",                  MakeCategoryCode(LogClassCode.COGO, LogFamilyCode.CogoDivision) },

            { "SvyTsuikaiSetting", MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyTk) },
            { "SvyTsuikaiData", MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyTk) },

            { "SvyXSectionCrt",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionEdit",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionDel",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionSel",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionStn",                     MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionFprm",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionPram",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectWidth) },
            { "SvyXSectionPole",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectRoad) },
            { "SvyXSectionRoad",                    MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectRoad) },
            { "SvyXSectionRoadCoord",               MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectRoad) },
            { "SvyXSectionCoordCoord",              MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvyXSectCoord) },

            { "SvyMen" ,                            MakeCategoryCode(LogClassCode.Measurement, LogFamilyCode.SvySurface) },

            { "GnssBaseSet",                        MakeCategoryCode(LogClassCode.Measurement | LogClassCode.StakeOut, LogFamilyCode.GNSSSetting) },
        };

        #endregion
    }
}
