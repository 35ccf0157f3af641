/*
 * Loads and saves traverse conformance settings through RegistryMgr under the App\Traverse key,
 * filling the inherited TraverseConformPrm properties. A survey type is read first, then the
 * stored level for that type, and that level picks a row of the built-in m_DefData table. For the
 * User1 and User2 levels, counts and limits are read from or written to a subkey per type and
 * level, while fixed levels take the table row as it stands. The JP grade given to the constructor
 * caps traverse levels and swaps Class2 for the Class22 row. Start horizontal angles are stored
 * separately, directly under the root key.
 */
using System.Collections.Generic;
using System.IO;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Communications.TSControl;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class TraverseConformPrmIO : TraverseConformPrm
    {
        /// <summary>
        /// Fallbacks used when the registry has no value, or holds Level.None, for the survey type
        /// and for the three per-type levels.
        /// </summary>
        private static class DefaultValue
        {
            /// <summary>
            /// Traverse is assumed when no survey type has been stored.
            /// </summary>
            public static readonly TkSurveyType TkSurveyType = TkSurveyType.Traverse;
            /// <summary>
            /// Default levels per type; the traverse default of Class2 is still passed through the
            /// grade cap in ReadLevelSurvey.
            /// </summary>
            public static readonly TraverseConformPrm.Level LevelTraverse = Level.Class2;
            public static readonly TraverseConformPrm.Level LevelBrder = Level.User1;
            public static readonly TraverseConformPrm.Level LevelRadial = Level.User2;
            public static readonly Angle Start2HAfor3H = 0;
            public static readonly Angle Start3HAfor3H = 0;
        }

        /// <summary>区分定義</summary>
        private static Dictionary<TraverseConformPrm.Level, KubunDef> m_DefData = new Dictionary<Level, KubunDef>
        {
            //1級
            { Level.Class1,
              new KubunDef(){ LevelSurvey = Level.Class1,
                              TraverseNumH = 2, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = 15, DiffKansoku = 8, DiffJosuu = 10, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},
            //2級
            { Level.Class2,
              new KubunDef(){ LevelSurvey = Level.Class2,
                              TraverseNumH = 2, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = 20, DiffKansoku = 10, DiffJosuu = 15, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},
            //3級
            { Level.Class3,
              new KubunDef(){ LevelSurvey = Level.Class3,
                              TraverseNumH = 2, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = 30, DiffKansoku = 20, DiffJosuu = 30, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},
            //4級
            { Level.Class4,
              new KubunDef(){ LevelSurvey = Level.Class4,
                              TraverseNumH = 2, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = 60, DiffKansoku = 40, DiffJosuu = 60, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},

            //ブランク編集
            { Level.User1,
              new KubunDef(){ LevelSurvey = Level.User1,
                              TraverseNumH = 1, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = null, DiffKansoku = null, DiffJosuu = 60, DiffHKakusa = 60, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},
            //ブランク編集
            { Level.User2,
              new KubunDef(){ LevelSurvey = Level.User2,
                              TraverseNumH = 0, TraverseNumV = 0, SdSetNum = 1, SdDokuteiNum = 2,
                              DiffBaikaku = null, DiffKansoku = null, DiffJosuu = null, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = null, JosusaOver60 = true }},

            //GRADEが3.5″と10″の場合
            { Level.Class22,
              new KubunDef(){ LevelSurvey = Level.Class2,
                              TraverseNumH = 3, TraverseNumV = 1, SdSetNum = 2, SdDokuteiNum = 2,
                              DiffBaikaku = 30, DiffKansoku = 20, DiffJosuu = 30, DiffHKakusa = null, DiffSetnaiKakusa = 20, DiffSetkanKakusa = 20, JosusaOver60 = true }},
        };


        /// <summary>
        /// Root key under which every other key of this class is built; Initalize deletes it with
        /// all its children.
        /// </summary>
        private const string RegKey = @"App\Traverse";
        private const string RegTkSurveyType = "TkSurveyType";

        /// <summary>
        /// Holds one stored level per survey type, under the value names given by the next three
        /// constants.
        /// </summary>
        private const string LevelKey = RegKey + @"\Level";
        private const string RegLevelTraverse = "Traverse";
        private const string RegLevelBrder = "Brder";
        private const string RegLevelRadial = "Radial";

        /// <summary>
        /// Last segment of a level's parameter subkey, chosen in GetRootKey.
        /// </summary>
        private const string RegClass1 = "Class1";
        private const string RegClass2 = "Class2";
        private const string RegClass3 = "Class3";
        private const string RegClass4 = "Class4";
        private const string RegUser1 = "User1";
        private const string RegUser2 = "User2";

        /// <summary>
        /// Value names inside a level subkey; counts and limits are only read and written there for
        /// User1 and User2, while JosusaOver60 is read and written under any level's subkey.
        /// </summary>
        private const string RegTraverseNumH = "TraverseNumH";
        private const string RegTraverseNumV = "TraverseNumV";
        private const string RegSdSetNum = "SdSetNum";
        private const string RegSdDokuteiNum = "SdDokuteiNum";
        private const string RegDiffBaikaku = "DiffBaikaku";
        private const string RegDiffKansoku = "DiffKansoku";
        private const string RegDiffJosuu = "DiffJosuu";
        private const string RegDiffHKakusa = "DiffHKakusa";
        private const string RegDiffSetnaiKakusa = "DiffSetnaiKakusa";
        private const string RegDiffSetkanKakusa = "DiffSetkanKakusa";
        private const string RegJosusaOver60 = "JosusaOver60";

        /// <summary>
        /// Value names for the three start angles, which sit directly under RegKey rather than
        /// under a type or level subkey.
        /// </summary>
        private const string RegStart2HAfor2H = "2HAfor2H";
        private const string RegStart2HAfor3H = "2HAfor3H";
        private const string RegStart3HAfor3H = "3HAfor3H";

        /// <summary>                                                                                                             
        /// コンストラクタ            
        /// </summary>                                                                                                            
        /// <param name="jpGrade"></param>
        public TraverseConformPrmIO(JPGradeType jpGrade)
        {
            // The grade stays fixed for the object's life: ReadLevelSurvey uses it to cap the
            // traverse level, and every table lookup and key build uses it to choose Class22 over
            // Class2.
            this.JPGrade = jpGrade;
        }

        #region プロパティ

        /// <summary>トラバース規定区分</summary>
        public Level LevelTraverse { get; set; }
        /// <summary>路線規定区分</summary>
        public Level LevelBrder { get; set; }
        /// <summary>放射規定区分</summary>
        public Level LevelRadial { get; set; }

        #endregion

        #region Read

        /// <summary>
        /// 測量種類読み込み
        /// </summary>
        public void ReadTkSurveyType()
        {
            // Only sets the in-memory type; that type then decides which of the three stored
            // levels ReadLevelSurvey hands to LevelSurvey.
            TkSurveyType = RegistryMgr.GetValue<TkSurveyType>(RegKey, RegTkSurveyType, DefaultValue.TkSurveyType);
        }

        /// <summary>
        /// 規定区分読み込み
        /// </summary>
        /// <param name="tkSurveyType"></param>
        public void ReadLevelSurvey(TkSurveyType tkSurveyType)
        {
            // All three stored levels are loaded on every call, whatever the argument, so
            // LevelTraverse, LevelBrder and LevelRadial mirror the registry afterwards.
            LevelTraverse = RegistryMgr.GetValue<Level>(LevelKey, RegLevelTraverse, DefaultValue.LevelTraverse);
            // A stored None would find no table row later, so it is replaced by the default level.
            if (LevelTraverse == Level.None)
            {
                LevelTraverse = DefaultValue.LevelTraverse;
            }
            // The grade cap is applied to a copy, so LevelTraverse keeps the stored value and only
            // LevelSurvey gets the capped one; for example, grade Class2 with a stored Class1
            // leaves LevelTraverse at Class1 but sets LevelSurvey to Class2.
            Level levelTraverse = LevelTraverse;
            // Example for a grade other than Class1 or Class2: a stored Class3 reaches LevelSurvey
            // as Class4.
            CheckJPClassAndSetLevel(JPGrade, ref levelTraverse);

            LevelBrder = RegistryMgr.GetValue<Level>(LevelKey, RegLevelBrder, DefaultValue.LevelBrder);
            if (LevelBrder == Level.None)
            {
                LevelBrder = DefaultValue.LevelBrder;
            }

            LevelRadial = RegistryMgr.GetValue<Level>(LevelKey, RegLevelRadial, DefaultValue.LevelRadial);
            if (LevelRadial == Level.None)
            {
                LevelRadial = DefaultValue.LevelRadial;
            }

            // For a type other than these three, LevelSurvey keeps whatever value it had before
            // the call.
            switch (tkSurveyType)
            {
                case TkSurveyType.Traverse:
                    this.LevelSurvey = levelTraverse;
                    break;
                case TkSurveyType.Brder:
                    this.LevelSurvey = LevelBrder;
                    break;
                case TkSurveyType.Radial:
                    this.LevelSurvey = LevelRadial;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Grade Class1 allows any level, and grade Class2 only lowers Class1 to Class2. Every
        /// other grade lowers Class1, Class2 and Class3 to Class4. Class4, User1, User2 and any
        /// other level pass through unchanged.
        /// </summary>
        private static void CheckJPClassAndSetLevel(JPGradeType jpGrade, ref Level levelTraverse)
        {
            switch (jpGrade)
            {
                case JPGradeType.Class1:
                    return;
                case JPGradeType.Class2:
                    if (levelTraverse == Level.Class1)
                    {
                        levelTraverse = Level.Class2;
                    }
                    return;
            }

            switch (levelTraverse)
            {
                case Level.Class1:
                case Level.Class2:
                case Level.Class3:
                    levelTraverse = Level.Class4;
                    break;
            }
        }

        /// <summary>
        /// パラメータ読み込み
        /// </summary>
        /// <param name="tkSurveyType"></param>
        /// <param name="levelSurvey"></param>
        public void ReadParam(TkSurveyType tkSurveyType, Level levelSurvey)
        {
            // Fills only TraverseNumH, TraverseNumV, SdSetNum and SdDokuteiNum; the level passed
            // in is normally LevelSurvey as set by ReadLevelSurvey.
            ReadParamMain(JPGrade, tkSurveyType, levelSurvey);
        }
        private void ReadParamMain(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            // A level with no table row, such as None, gives null here, and every property is left
            // untouched.
            KubunDef? data = GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);

                // Only the user levels are editable, so only they consult the registry, with the
                // table row supplying each missing value.
                if (levelSurvey == Level.User1 || levelSurvey == Level.User2)
                {
                    //読み込む
                    this.TraverseNumH = RegistryMgr.GetValue<int>(localKey, RegTraverseNumH, defaultValue.TraverseNumH);
                    this.TraverseNumV = RegistryMgr.GetValue<int>(localKey, RegTraverseNumV, defaultValue.TraverseNumV);
                    this.SdSetNum = RegistryMgr.GetValue<int>(localKey, RegSdSetNum, defaultValue.SdSetNum);
                    this.SdDokuteiNum = RegistryMgr.GetValue<int>(localKey, RegSdDokuteiNum, defaultValue.SdDokuteiNum);
                }
                else
                {
                    //規定のまま
                    this.TraverseNumH = defaultValue.TraverseNumH;
                    this.TraverseNumV = defaultValue.TraverseNumV;
                    this.SdSetNum = defaultValue.SdSetNum;
                    this.SdDokuteiNum = defaultValue.SdDokuteiNum;
                }
            }
        }

        /// <summary>
        /// ローカルキー取得
        /// </summary>
        /// <param name="tkSurveyType"></param>
        /// <param name="levelSurvey"></param>
        /// <returns></returns>
        private static string GetRootKey(JPGradeType jpGrade, string key, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            // Converting first keeps the key in step with the table lookup made by the caller.
            levelSurvey = ConvertLevelSurvey(jpGrade, levelSurvey);

            // Example: type Radial and level User1 give the segments App\Traverse, Radial and
            // User1, joined by Path.Combine.
            string kubunRoot = string.Empty;
            string levelRoot = string.Empty;

            switch (tkSurveyType)
            {
                case TkSurveyType.Traverse:
                    kubunRoot = RegLevelTraverse;
                    break;
                case TkSurveyType.Brder:
                    kubunRoot = RegLevelBrder;
                    break;
                case TkSurveyType.Radial:
                    kubunRoot = RegLevelRadial;
                    break;
            }

            // Class22 shares the Class2 segment, so a JosusaOver60 flag saved at Class2 is the
            // same stored value whatever the grade.
            switch (levelSurvey)
            {
                case Level.Class1:
                    levelRoot = RegClass1;
                    break;
                case Level.Class2:
                case Level.Class22:
                    levelRoot = RegClass2;
                    break;
                case Level.Class3:
                    levelRoot = RegClass3;
                    break;
                case Level.Class4:
                    levelRoot = RegClass4;
                    break;
                case Level.User1:
                    levelRoot = RegUser1;
                    break;
                case Level.User2:
                    levelRoot = RegUser2;
                    break;
            }

            //レジストリキー
            string localKey = Path.Combine(key, kubunRoot, levelRoot);
            return localKey;
        }

        /// <summary>
        /// Class2 under grade Class2 becomes Class22, whose table row has TraverseNumH 3 and limits
        /// 30, 20 and 30 instead of the Class2 row's 2 and 20, 10 and 15. The row's own LevelSurvey
        /// field still reads Class2.
        /// </summary>
        private static Level ConvertLevelSurvey(JPGradeType jpGrade, Level levelSurvey)
        {
            if (levelSurvey == Level.Class2 && jpGrade == JPGradeType.Class2)
            {
                //GRADEが3.5″と10″
                levelSurvey = Level.Class22;
            }

            return levelSurvey;
        }

        /// <summary>
        /// Reads a nullable limit, with 0 standing for null in both directions: a null default is
        /// passed as 0, and a stored or defaulted 0 comes back as null. Example: User2's DiffJosuu
        /// default is null, so with nothing stored it reads 0 and returns null; User1's default of
        /// 60 with a stored 45 returns 45.
        /// </summary>
        private static int? GetValueNull(string localKey, string name, int? defaultValue)
        {
            int defaultValueTemp = defaultValue.HasValue ? defaultValue.Value : 0;

            // The object-returning overload lets the value be set to null before the final cast to
            // int?.
            object data = RegistryMgr.GetValue(localKey, name, defaultValueTemp);
            //Nullに変換
            if (data != null && (int)data == 0) data = null;
            return (int?)data;
        }

        /// <summary>
        /// Returns the table row for the grade-adjusted level, or null when m_DefData has no row
        /// for it; every Read and Write main method stops on null.
        /// </summary>
        private KubunDef? GetDefaultValue(JPGradeType jpGrade, Level levelSurvey)
        {
            levelSurvey = ConvertLevelSurvey(jpGrade, levelSurvey);

            if (m_DefData.ContainsKey(levelSurvey))
            {
                return m_DefData[levelSurvey];
            }
            return null;
        }

        /// <summary>
        /// 差読み込み
        /// </summary>
        /// <param name="tkSurveyType"></param>
        public void ReadDiff(TkSurveyType tkSurveyType)
        {
            // The property is set first because the following calls read this.TkSurveyType, not
            // the argument.
            this.TkSurveyType = tkSurveyType;
            // Order matters: ReadLevelSurvey sets LevelSurvey, which ReadParam and ReadDiffMain
            // then use.
            this.ReadLevelSurvey(TkSurveyType);
            this.ReadParam(TkSurveyType, LevelSurvey);
            ReadDiffMain(JPGrade, TkSurveyType, LevelSurvey);
        }

        /// <summary>
        /// 差読み込み
        /// </summary>
        public void ReadDiff()
        {
            // The survey type is taken from the registry, replacing the current property value.
            this.ReadTkSurveyType();

            ReadDiff(TkSurveyType);
        }

        /// <summary>
        /// Fills the six LimitDiff properties. For user levels each one goes through GetValueNull,
        /// so a stored 0 reads as null; fixed levels copy the table row, whose null entries stay
        /// null.
        /// </summary>
        public void ReadDiffMain(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            KubunDef? data = GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);

                if (levelSurvey == Level.User1 || levelSurvey == Level.User2)
                {
                    //読み込む
                    this.LimitDiffBaikaku = GetValueNull(localKey, RegDiffBaikaku, defaultValue.DiffBaikaku);
                    this.LimitDiffKansoku = GetValueNull(localKey, RegDiffKansoku, defaultValue.DiffKansoku);
                    this.LimitDiffJosuu = GetValueNull(localKey, RegDiffJosuu, defaultValue.DiffJosuu);
                    this.LimitDiffHKakusa = GetValueNull(localKey, RegDiffHKakusa, defaultValue.DiffHKakusa);
                    this.LimitDiffSetnaiKakusa = GetValueNull(localKey, RegDiffSetnaiKakusa, defaultValue.DiffSetnaiKakusa);
                    this.LimitDiffSetkanKakusa = GetValueNull(localKey, RegDiffSetkanKakusa, defaultValue.DiffSetkanKakusa);
                }
                else
                {
                    //規定のまま
                    this.LimitDiffBaikaku = defaultValue.DiffBaikaku;
                    this.LimitDiffKansoku = defaultValue.DiffKansoku;
                    this.LimitDiffJosuu = defaultValue.DiffJosuu;
                    this.LimitDiffHKakusa = defaultValue.DiffHKakusa;
                    this.LimitDiffSetnaiKakusa = defaultValue.DiffSetnaiKakusa;
                    this.LimitDiffSetkanKakusa = defaultValue.DiffSetkanKakusa;
                }
            }
        }


        /// <summary>
        /// HV=1の時の60″以上
        /// </summary>
        public void ReadJosusaOver60()
        {
            // Type and level are refreshed from the registry first, overwriting TkSurveyType and
            // LevelSurvey.
            ReadTkSurveyType();
            ReadLevelSurvey(TkSurveyType);
            ReadJosusaOver60Main(JPGrade, TkSurveyType, LevelSurvey);
        }
        /// <summary>
        /// As a side effect, this also overwrites TraverseNumV, from the registry for user levels
        /// or from the table otherwise.
        /// </summary>
        public void ReadJosusaOver60Main(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            KubunDef? data = GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);

                if (levelSurvey == TraverseConformPrm.Level.User1 || levelSurvey == TraverseConformPrm.Level.User2)
                {
                    TraverseNumV = RegistryMgr.GetValue(localKey, RegTraverseNumV, defaultValue.TraverseNumV);
                }
                else
                {
                    TraverseNumV = defaultValue.TraverseNumV;
                }

                // With no vertical sets, the flag is forced off and its stored value is ignored.
                // User2, whose default TraverseNumV is 0, ends here unless a nonzero count was
                // saved.
                if (TraverseNumV == 0)
                {
                    //1測回目が反正観測ではないので無効にする
                    JosusaOver60 = false;
                    return;
                }

                // Unlike the counts and limits, the flag is read from the registry for fixed
                // levels too, under that level's subkey.
                JosusaOver60 = RegistryMgr.GetValue<bool>(localKey, RegJosusaOver60, defaultValue.JosusaOver60);
            }
        }
        #endregion

        #region Write

        /// <summary>
        /// パラメータ書き込み
        /// </summary>
        public void WriteParam()
        {
            // The type is saved first, then LevelSurvey under the value name for that type only;
            // the stored levels of the other two types are left alone. A traverse level capped by
            // ReadLevelSurvey is saved as capped.
            RegistryMgr.SetValue<TkSurveyType>(RegKey, RegTkSurveyType, this.TkSurveyType, DefaultValue.TkSurveyType);
            TraverseConformPrm.Level levelSurvey = LevelSurvey;
            switch (TkSurveyType)
            {
                case TkSurveyType.Traverse:
                    RegistryMgr.SetValue<TraverseConformPrm.Level>(LevelKey, RegLevelTraverse, levelSurvey, DefaultValue.LevelTraverse);
                    break;
                case TkSurveyType.Brder:
                    RegistryMgr.SetValue<TraverseConformPrm.Level>(LevelKey, RegLevelBrder, levelSurvey, DefaultValue.LevelBrder);
                    break;
                case TkSurveyType.Radial:
                    RegistryMgr.SetValue<TraverseConformPrm.Level>(LevelKey, RegLevelRadial, levelSurvey, DefaultValue.LevelRadial);
                    break;
                default:
                    break;
            }

            // Counts are written only for user levels, so for a fixed level nothing more is
            // stored.
            WriteParamMain(JPGrade, TkSurveyType, LevelSurvey);
        }
        private void WriteParamMain(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            KubunDef? data = GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);

                if (levelSurvey == Level.User1 || levelSurvey == Level.User2)
                {
                    RegistryMgr.SetValue<int>(localKey, RegTraverseNumH, TraverseNumH, defaultValue.TraverseNumH);
                    RegistryMgr.SetValue<int>(localKey, RegTraverseNumV, TraverseNumV, defaultValue.TraverseNumV);
                    RegistryMgr.SetValue<int>(localKey, RegSdSetNum, SdSetNum, defaultValue.SdSetNum);
                    RegistryMgr.SetValue<int>(localKey, RegSdDokuteiNum, SdDokuteiNum, defaultValue.SdDokuteiNum);
                }
            }
        }

        /// <summary>
        /// Mirror of GetValueNull: a null value or null default is written as 0, so a limit cleared
        /// to null reads back as null. A null int? arrives here as a null object, which the as-cast
        /// turns into a null int?.
        /// </summary>
        private static void SetValueNull(string locakKey, string name, object data, object defaultValue)
        {
            //Nullを変換
            int dataTemp = (data as int?).HasValue ? (int)data : 0;
            int defaultValueTemp = (defaultValue as int?).HasValue ? (int)defaultValue : 0;
            RegistryMgr.SetValue<int>(locakKey, name, dataTemp, defaultValueTemp);
        }

        /// <summary>
        /// 差書き込み
        /// </summary>
        public void WriteDiff()
        {
            // Type and level are re-read from the registry, so the limits go to the stored level's
            // subkey. A level changed in memory but not yet saved with WriteParam is replaced
            // here.
            ReadTkSurveyType();
            ReadLevelSurvey(TkSurveyType);
            WriteDiffMain(JPGrade, TkSurveyType, LevelSurvey);
        }
        private void WriteDiffMain(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            KubunDef? data = GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                // Only user levels store limits; fixed levels keep their table values and write
                // nothing.
                if (levelSurvey == Level.User1 || levelSurvey == Level.User2)
                {
                    string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);
                    SetValueNull(localKey, RegDiffBaikaku, this.LimitDiffBaikaku, defaultValue.DiffBaikaku);
                    SetValueNull(localKey, RegDiffKansoku, this.LimitDiffKansoku, defaultValue.DiffKansoku);
                    SetValueNull(localKey, RegDiffJosuu, this.LimitDiffJosuu, defaultValue.DiffJosuu);
                    SetValueNull(localKey, RegDiffHKakusa, this.LimitDiffHKakusa, defaultValue.DiffHKakusa);
                    SetValueNull(localKey, RegDiffSetnaiKakusa, this.LimitDiffSetnaiKakusa, defaultValue.DiffSetnaiKakusa);
                    SetValueNull(localKey, RegDiffSetkanKakusa, this.LimitDiffSetkanKakusa, defaultValue.DiffSetkanKakusa);
                }
            }
        }

        /// <summary>
        /// HV=1の時の60″以上
        /// </summary>
        public void WriteJosusaOver60()
        {
            // As in WriteDiff, the stored type and level, not the in-memory ones, choose the
            // target subkey.
            ReadTkSurveyType();
            ReadLevelSurvey(TkSurveyType);
            WriteJosusaOver60Main(JPGrade, TkSurveyType, LevelSurvey);
        }
        private void WriteJosusaOver60Main(JPGradeType jpGrade, TkSurveyType tkSurveyType, Level levelSurvey)
        {
            KubunDef? data = this.GetDefaultValue(jpGrade, levelSurvey);
            if (data != null)
            {
                KubunDef defaultValue = (KubunDef)data;
                string localKey = GetRootKey(jpGrade, RegKey, tkSurveyType, levelSurvey);

                // Written for any level that has a table row, matching ReadJosusaOver60Main, which
                // reads it for any such level.
                RegistryMgr.SetValue<bool>(localKey, RegJosusaOver60, this.JosusaOver60, defaultValue.JosusaOver60);
            }
        }
        #endregion

        /// <summary>
        /// レジストリ初期化
        /// </summary>
        public static void Initalize()
        {
            // Removes RegKey and everything beneath it, so later reads find no stored values and
            // take their defaults.
            RegistryMgr.DeleteKeys(RegKey);
        }

        public void ReadStartHA()
        {
            // Defaults are 270, 240 and 120 degrees, converted to radians before being handed to
            // RegistryAngle.
            Start2HAfor2H = RegistryAngle.GetValue(RegKey, RegStart2HAfor2H, Angle.DegreeToRadian(270));
            Start2HAfor3H = RegistryAngle.GetValue(RegKey, RegStart2HAfor3H, Angle.DegreeToRadian(240));
            Start3HAfor3H = RegistryAngle.GetValue(RegKey, RegStart3HAfor3H, Angle.DegreeToRadian(120));
        }

        public void WriteStartHA()
        {
            // Written without a default argument, unlike the other setters in this class.
            RegistryAngle.SetValue(RegKey, RegStart2HAfor2H, this.Start2HAfor2H);
            RegistryAngle.SetValue(RegKey, RegStart2HAfor3H, this.Start2HAfor3H);
            RegistryAngle.SetValue(RegKey, RegStart3HAfor3H, this.Start3HAfor3H);
        }

        /// <summary>
        /// Copies the survey type, level, counts, limits and flag. JPGrade, the three per-type
        /// levels and the start angles are not copied.
        /// </summary>
        public void Copy(TraverseConformPrmIO input)
        {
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
        }
        
        /// <summary>
        /// One row of m_DefData. Counts are plain ints; the limits are nullable, where null means
        /// the row sets no limit, stored as 0 in the registry.
        /// </summary>
        private struct KubunDef
        {
            public Level LevelSurvey;
            public int TraverseNumH;
            public int TraverseNumV;
            public int SdSetNum;
            public int SdDokuteiNum;
            public int? DiffBaikaku;
            public int? DiffKansoku;
            public int? DiffJosuu;
            public int? DiffHKakusa;
            public int? DiffSetnaiKakusa;
            public int? DiffSetkanKakusa;
            public bool JosusaOver60;
        }
    }
}
