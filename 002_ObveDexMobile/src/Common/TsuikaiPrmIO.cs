/*
 * Loads and saves survey-level parameters through RegistryMgr and RegistryAngle. These cover the
 * current survey type (KanKubun), the level chosen for each of three survey types, per-level
 * counts and nullable limits, and three start angles. ReadKubun and ReadLevel fill the properties
 * that SvyKubun combines into the active level. ReadParam takes a survey type and a level and
 * fills the count and limit properties: Class levels copy the built-in m_DefData rows, while User1
 * and User2 read stored values with those rows as defaults. GetRootKey builds the per-type,
 * per-level key shared by ReadParam and WriteParam. Nullable limits are stored as int, with 0
 * standing for null.
 */
using System;
using System.Collections.Generic;
using System.IO;


using ObveDex.Mobile;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
namespace ObveDex.Mobile.Common
{
    public class TsuikaiPrmIO
    {
        #region　値定義
        // 登録キー
        private const string m_KubunKey = @"App\Tsuikai";
        /// <summary>
        /// Value name under m_KubunKey that holds the current survey type for ReadKubun and
        /// WriteKubun.
        /// </summary>
        private const string m_KubunSec = @"Kansokukubun";

        private const string m_Settings = @"Settings\Tsuikai";
        /// <summary>
        /// Holds one stored level per survey type, under Takaku, Kyokai or Hosha. WriteLevel picks
        /// the name from KanKubun.
        /// </summary>
        private const string m_LevelKey = @"Settings\Tsuikai\Level";
        private const string m_Takaku = @"Takaku";
        private const string m_Kyokai = @"Kyokai";
        private const string m_Housya = @"Hosha";

        /// <summary>
        /// Root keys for ReadParam and WriteParam. GetRootKey chooses one by survey type and
        /// appends a level subkey.
        /// </summary>
        private const string m_TakakuKey = @"Settings\Tsuikai\Takaku";
        private const string m_KyokaiKey = @"Settings\Tsuikai\Kyokai";
        private const string m_HousyaKey = @"Settings\Tsuikai\Hosha";
        /// <summary>
        /// Level subkey names appended by GetRootKey. Class22 has none of its own and uses Class2.
        /// </summary>
        private const string m_strClass1 = @"Class1";
        private const string m_strClass2 = @"Class2";
        private const string m_strClass3 = @"Class3";
        private const string m_strClass4 = @"Class4";
        private const string m_strUser1 = @"User1";
        private const string m_strUser2 = @"User2";
        private const string m_strHTsuikaiNum = @"HTsuikaiNum";
        private const string m_strVTsuikaiNum = @"VTsuikaiNum";
        private const string m_strSdSetNum = @"SdSetNum";
        private const string m_strSdDokuteiNum = @"SdDokuteiNum";
        private const string m_strBaikakusa = @"Baikakusa";
        private const string m_strKansokusa = @"Kansokusa";
        private const string m_strJosuusa = @"Josuusa";
        private const string m_strHKakusa = @"HKakusa";
        private const string m_strSetnaiKakusa = @"SetnaiKakusa";
        private const string m_strSetkanKakusa = @"SetkanKakusa";
        /// <summary>
        /// ReadParam and WriteParam use this name for every level, not only User1 and User2.
        /// </summary>
        private const string m_strJosuu60 = @"JosusaOver60";

        /// <summary>
        /// The start angles live under their own root, apart from Settings\Tsuikai, and this key
        /// ends with a backslash.
        /// </summary>
        private const string m_strStartHA = @"Settings\App\Tsuikai\";
        private const string m_strStart2HAfor2H = "2HAfor2H";
        private const string m_strStart2HAfor3H = "2HAfor3H";
        private const string m_strStart3HAfor3H = "3HAfor3H";
        #endregion

        #region　値定義
        //========================================
        /// <summary>
        /// 追加計測区分定義
        /// </summary>
        //========================================
        public enum Level
        {
            /// <summary>
            /// UNKNOWN is 0, so the members that follow are numbered in order: Class1 = 1 through
            /// User2 = 6, and Class22 = 7.
            /// </summary>
            UNKNOWN = 0,        ///　なし
            Class1,             ///　1級基準点測量
            Class2,             ///　2級基準点測量
            Class3,             ///　3級基準点測量
            Class4,             ///　4級基準点測量
            User1,              ///　ユーザー定義1
            User2,              ///　ユーザー定義2
            /// <summary>
            /// Class22 has its own m_DefData row but shares the Class2 subkey in GetRootKey.
            /// ReadParam turns every Class2 request into Class22.
            /// </summary>
            Class22             ///　2級基準点結合多角
        }
        #endregion

        #region 構造体
        /// <summary>
        /// One row of built-in values for a level. A null limit is the unset state, saved as 0 by
        /// SetValueNull.
        /// </summary>
        private struct KubunDef
        {
            /// <summary>
            /// The Class22 row sets this to Class2, not Class22.
            /// </summary>
            public Level SvyKubun;
            public int HTsuikaiNum;
            public int VTsuikaiNum;
            public int SdSetNum;
            public int SdDokuteiNum;
            public int? Baikakusa;
            public int? Kansokusa;
            public int? Josuusa;
            public int? HKakusa;
            public int? SetnaiKakusa;
            public int? SetkanKakusa;
            public bool JosusaOver60;
        }
        #endregion

        #region 規定値
        /// <summary>
        /// Defaults for the survey type and the three level choices. ReadParam takes its defaults
        /// from m_DefData instead.
        /// </summary>
        private static class DefaultValue
        {
            public static readonly TkSurveyType KanKubun = TkSurveyType.Traverse;
            /// <summary>
            /// Border and radial start on User1 and User2, the only levels whose counts and limits
            /// ReadParam loads from storage.
            /// </summary>
            public static readonly Level TakakuLevel = Level.Class4;
            public static readonly Level KyokaiLevel = Level.User1;
            public static readonly Level HousyaLevel = Level.User2;
            public static readonly int? Baikakusa = null;
            public static readonly int? Kansokusa = null;
            public static readonly int? Josuusa = null;
            public static readonly int? HKakusa = null;
            public static readonly int? SetnaiKakusa = null;
            public static readonly int? SetkanKakusa = null;
            public static readonly Angle Start2HAfor3H = 0.0;
            public static readonly Angle Start3HAfor3H = 0.0;
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// Built-in rows for every Level except UNKNOWN; indexing with UNKNOWN throws
        /// KeyNotFoundException, so ReadParam needs a real level. Class levels use these rows as
        /// they are, while User1 and User2 use them only as defaults for stored values. The table
        /// is static, shared by all instances and only read. Class1 to Class4 differ only in
        /// Baikakusa, Kansokusa and Josuusa, from 15/8/10 up to 60/40/60. User2 has zero horizontal
        /// and vertical counts.
        /// </summary>
        private static Dictionary<Level, KubunDef> m_DefData 
            = new Dictionary<Level, KubunDef>()

            { { Level.Class1, new KubunDef { 
                SvyKubun        = Level.Class1,
                HTsuikaiNum     = 2,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = 15,
                Kansokusa       = 8,
                Josuusa         = 10,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } },
            { Level.Class2, new KubunDef { 
                SvyKubun        = Level.Class2,
                HTsuikaiNum     = 2,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = 20,
                Kansokusa       = 10,
                Josuusa         = 15,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } },
            { Level.Class3, new KubunDef { 
                SvyKubun        = Level.Class3,
                HTsuikaiNum     = 2,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = 30,
                Kansokusa       = 20,
                Josuusa         = 30,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } },
            { Level.Class4, new KubunDef { 
                SvyKubun        = Level.Class4,
                HTsuikaiNum     = 2,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = 60,
                Kansokusa       = 40,
                Josuusa         = 60,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } },
            { Level.User1, new KubunDef { 
                SvyKubun        = Level.User1,
                HTsuikaiNum     = 1,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = null,
                Kansokusa       = null,
                Josuusa         = 60,
                HKakusa         = 60,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } },
            { Level.User2, new KubunDef { 
                SvyKubun        = Level.User2,
                HTsuikaiNum     = 0,
                VTsuikaiNum     = 0,
                SdSetNum        = 1,
                SdDokuteiNum    = 2,
                Baikakusa       = null,
                Kansokusa       = null,
                Josuusa         = null,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = null,
                JosusaOver60    = false,
            } },
            { Level.Class22, new KubunDef { 
                SvyKubun        = Level.Class2,
                HTsuikaiNum     = 3,
                VTsuikaiNum     = 1,
                SdSetNum        = 2,
                SdDokuteiNum    = 2,
                Baikakusa       = 30,
                Kansokusa       = 20,
                Josuusa         = 30,
                HKakusa         = null,
                SetnaiKakusa    = 20,
                SetkanKakusa    = 20,
                JosusaOver60    = true,
            } }
            };

        #region プロパティ
        /// <summary>
        /// 観測区分
        /// </summary>
        public TkSurveyType KanKubun
        { get; set; }

        /// <summary>
        /// 高区観測　観測レベル
        /// </summary>
        public TsuikaiPrmIO.Level TakakuLevel
        { get; set; }

        /// <summary>
        /// 境区観測　観測レベル
        /// </summary>
        public TsuikaiPrmIO.Level KyokaiLevel
        { get; set; }

        /// <summary>
        /// 放射観測　観測レベル
        /// </summary>
        public TsuikaiPrmIO.Level HousyaLevel
        { get; set; }

        /// <summary>
        /// 観測区分から求めた追加観測パラメータ用観測区分
        /// </summary>
        public TsuikaiPrmIO.Level SvyKubun
        {
            // Returns the level chosen for the current survey type. For example, KanKubun = Radial
            // with HousyaLevel = User2 returns User2.
            get
            {
                switch (KanKubun)
                {
                    case TkSurveyType.Traverse:
                        return TakakuLevel;
                        
                    case TkSurveyType.Brder:
                        return KyokaiLevel;

                    case TkSurveyType.Radial:
                        return HousyaLevel;
                }

                // Reached when KanKubun matches none of the three cases, giving the same result as
                // Traverse.
                return TakakuLevel;
            }
        }

        /// <summary>
        /// 水平追加観測回数
        /// </summary>
        public int HTsuikaiNum
        { get; set; }

        /// <summary>
        /// 鉛直追加観測回数
        /// </summary>
        public int VTsuikaiNum
        { get; set; }

        /// <summary>
        /// 素測(E)の回数
        /// </summary>
        public int SdSetNum
        { get; set; }

        /// <summary>
        /// 素測(B,F)の回数
        /// </summary>
        public int SdDokuteiNum
        { get; set; }

        /// <summary>
        /// 倍角差上限値
        /// </summary>
        public Nullable<int> Baikakusa
        { get; set; }

        /// <summary>
        /// 観測差上限値
        /// </summary>
        public Nullable<int> Kansokusa
        { get; set; }

        /// <summary>
        /// 徴収差上限値
        /// </summary>
        public Nullable<int> Josuusa
        { get; set; }

        /// <summary>
        /// 標高較差上限値
        /// </summary>
        public Nullable<int> HKakusa
        { get; set; }

        /// <summary>
        /// セット内較差の上限値
        /// </summary>
        public Nullable<int> SetnaiKakusa
        { get; set; }

        /// <summary>
        /// セット間較差の上限値
        /// </summary>
        public Nullable<int> SetkanKakusa
        { get; set; }

        /// <summary>
        /// 徴収差60秒超えの可否
        /// </summary>
        public bool JosusaOver60
        { get; set; }

        /// <summary>
        /// 放射方向へのデフォルトの読み込み方向 
        /// </summary>
        public Angle Start2HAfor2H
        { get; set; }

        /// <summary>
        /// 放射方向へのデフォルトの読み込み方向 
        /// </summary>
        public Angle Start2HAfor3H
        { get; set; }

        /// <summary>
        /// 放射方向へのデフォルトの読み込み方向 
        /// </summary>
        public Angle Start3HAfor3H
        { get; set; }

        #endregion

        #region 読み込み and 書き込み
        /// <summary>
        /// SvyKubun and WriteLevel both branch on KanKubun, so it must be loaded here or set before
        /// they are used.
        /// </summary>
        public void ReadKubun()
        {
            KanKubun = RegistryMgr.GetValue<TkSurveyType>(m_KubunKey, m_KubunSec, DefaultValue.KanKubun);
        }

        public void WriteKubun()
        {
            RegistryMgr.SetValue<TkSurveyType>(m_KubunKey, m_KubunSec, KanKubun);
        }

        /// <summary>
        /// Loads all three level choices, and SvyKubun then picks one by KanKubun.
        /// </summary>
        public void ReadLevel()
        {
            TakakuLevel = RegistryMgr.GetValue<Level>(m_LevelKey, m_Takaku, DefaultValue.TakakuLevel);
            KyokaiLevel = RegistryMgr.GetValue<Level>(m_LevelKey, m_Kyokai, DefaultValue.KyokaiLevel);
            HousyaLevel = RegistryMgr.GetValue<Level>(m_LevelKey, m_Housya, DefaultValue.HousyaLevel);
        }

        /// <summary>
        /// Stores svyKubun under the value name picked by the current KanKubun, not by a parameter,
        /// so KanKubun must be set first. The matching TakakuLevel, KyokaiLevel or HousyaLevel
        /// property is not updated. SvyKubun therefore keeps returning the earlier level until that
        /// property is set or ReadLevel runs.
        /// </summary>
        public void WriteLevel(Level svyKubun)
        {
            string Topic = "";

            switch (KanKubun)
            {
                case TkSurveyType.Traverse:
                    Topic = m_Takaku;
                    break;
                case TkSurveyType.Brder:
                    Topic = m_Kyokai;
                    break;
                case TkSurveyType.Radial:
                    Topic = m_Housya;
                    break;
            }

            RegistryMgr.SetValue<Level>(m_LevelKey, Topic, svyKubun);
        }

        /// <summary>
        /// パラメータ読込み
        /// </summary>
        /// <remarks></remarks>
        public void ReadParam(TkSurveyType kanKubun, Level svyKubun)
        {
            Level dispLevel = Level.Class2;

            // dispLevel is always Class2, so this test reduces to svyKubun == Class2. Every Class2
            // request reads the Class22 row (3 horizontal sets, limits 30/20/30) instead of the
            // Class2 row (2 sets, 20/10/15). The key is unchanged because GetRootKey maps both
            // levels to the Class2 subkey.
            if (svyKubun == Level.Class2 && dispLevel == Level.Class2) { svyKubun = Level.Class22; }

            //　観測レベルが未定義なので、レジストリ登録されているデータから読み込む。
            String fullKey = GetRootKey(kanKubun, svyKubun);
            
            // Only User1 and User2 read counts and limits from storage, with their m_DefData row
            // as the default argument. Class levels take the row directly and ignore stored counts
            // and limits, which WriteParam never writes for them.
            if (svyKubun == Level.User1 || svyKubun == Level.User2)
            {
                HTsuikaiNum     = RegistryMgr.GetValue<int>(fullKey, m_strHTsuikaiNum, 
                                                            m_DefData[svyKubun].HTsuikaiNum);

                VTsuikaiNum     = RegistryMgr.GetValue<int>(fullKey, m_strVTsuikaiNum, 
                                                            m_DefData[svyKubun].VTsuikaiNum);

                SdSetNum        = RegistryMgr.GetValue<int>(fullKey, m_strSdSetNum, 
                                                            m_DefData[svyKubun].SdSetNum);

                SdDokuteiNum    = RegistryMgr.GetValue<int>(fullKey, m_strSdDokuteiNum, 
                                                            m_DefData[svyKubun].SdDokuteiNum);

                // GetValueNull turns a stored 0 into null, and the cast to int? unboxes either a
                // boxed int or null. For example, a stored 0 gives null and a stored 25 gives 25.
                Baikakusa       = (int?)GetValueNull(fullKey, m_strBaikakusa, 
                                                    m_DefData[svyKubun].Baikakusa);

                Kansokusa       = (int?)GetValueNull(fullKey, m_strKansokusa, 
                                                    m_DefData[svyKubun].Kansokusa);

                Josuusa         = (int?)GetValueNull(fullKey, m_strJosuusa, 
                                                    m_DefData[svyKubun].Josuusa);

                HKakusa         = (int?)GetValueNull(fullKey, m_strHKakusa, 
                                                    m_DefData[svyKubun].HKakusa);

                SetnaiKakusa    = (int?)GetValueNull(fullKey, m_strSetnaiKakusa, 
                                                    m_DefData[svyKubun].SetnaiKakusa);

                SetkanKakusa    = (int?)GetValueNull(fullKey, m_strSetkanKakusa, 
                                                    m_DefData[svyKubun].SetkanKakusa);
            }
            else
            {
                //　観測レベルが決まっているものは、デフォルト値を適用する
                HTsuikaiNum     = m_DefData[svyKubun].HTsuikaiNum;
                VTsuikaiNum     = m_DefData[svyKubun].VTsuikaiNum;
                SdSetNum        = m_DefData[svyKubun].SdSetNum;
                SdDokuteiNum    = m_DefData[svyKubun].SdDokuteiNum;
                Baikakusa       = m_DefData[svyKubun].Baikakusa;
                Kansokusa       = m_DefData[svyKubun].Kansokusa;
                Josuusa         = m_DefData[svyKubun].Josuusa;
                HKakusa         = m_DefData[svyKubun].HKakusa;
                SetnaiKakusa    = m_DefData[svyKubun].SetnaiKakusa;
                SetkanKakusa    = m_DefData[svyKubun].SetkanKakusa;
            }

            // This check runs after both branches, so it sees the VTsuikaiNum just loaded. With
            // zero vertical sets, JosusaOver60 is forced false and its stored value is skipped.
            // User2's row has VTsuikaiNum 0, so it ends false unless a nonzero count was stored.
            if (VTsuikaiNum == 0)
            {
                JosusaOver60 = false;
                return;
            }

            // Read for every level, Class ones included, from the same per-level key that
            // WriteParam writes to.
            JosusaOver60 = RegistryMgr.GetValue<bool>(fullKey, m_strJosuu60, m_DefData[svyKubun].JosusaOver60);
        }

        /// <summary>
        /// パラメータ書込み
        /// </summary>
        /// <remarks></remarks>
        public void WriteParam(TkSurveyType kanKubun, Level svyKubun)
        {
            // Unlike ReadParam, this does not turn Class2 into Class22. GetRootKey gives both the
            // same Class2 subkey, so the key still matches.
            String fullKey = GetRootKey(kanKubun, svyKubun);
            
            // Counts and limits are written only for User1 and User2, the levels ReadParam reads
            // them for. Limits pass through SetValueNull, so null is saved as 0.
            if (svyKubun == Level.User1 || svyKubun == Level.User2)
            {
                RegistryMgr.SetValue<int>(fullKey, m_strHTsuikaiNum, HTsuikaiNum);
                RegistryMgr.SetValue<int>(fullKey, m_strVTsuikaiNum, VTsuikaiNum);
                RegistryMgr.SetValue<int>(fullKey, m_strSdSetNum, SdSetNum);
                RegistryMgr.SetValue<int>(fullKey, m_strSdDokuteiNum, SdDokuteiNum);
                SetValueNull(fullKey, m_strBaikakusa, Baikakusa);
                SetValueNull(fullKey, m_strKansokusa, Kansokusa);
                SetValueNull(fullKey, m_strJosuusa, Josuusa);
                SetValueNull(fullKey, m_strHKakusa, HKakusa);
                SetValueNull(fullKey, m_strSetnaiKakusa, SetnaiKakusa);
                SetValueNull(fullKey, m_strSetkanKakusa, SetkanKakusa);
            }

            // Written for every level, even when VTsuikaiNum is 0 and ReadParam would skip reading
            // it back.
            RegistryMgr.SetValue<bool>(fullKey, m_strJosuu60, JosusaOver60);
        }

        /// <summary>
        /// 観測区分ルートキー名称を取得
        /// </summary>>
        private String GetRootKey(TkSurveyType kanKubun , Level svyKubun)
        {
            //　観測区分ルートキーの取得
            String rootKey = "";
            String localKey = "";

            //　観測区分ルートキーの取得
            switch (kanKubun)
            {
                case TkSurveyType.Traverse:
                    rootKey = m_TakakuKey;
                    break;

                case TkSurveyType.Brder:
                    rootKey = m_KyokaiKey;
                    break;

                case TkSurveyType.Radial:
                    rootKey = m_HousyaKey;
                    break;
            }

            // Class22 shares Class2's subkey, so both levels reach the same stored values.
            switch (svyKubun)
            {
                case Level.Class1:
                    localKey = m_strClass1;
                    break;

                case Level.Class2:
                case Level.Class22:
                    localKey = m_strClass2;
                    break;

                case Level.Class3:
                    localKey = m_strClass3;
                    break;

                case Level.Class4:
                    localKey = m_strClass4;
                    break;

                case Level.User1:
                    localKey = m_strUser1;
                    break;

                case Level.User2:
                    localKey = m_strUser2;
                    break;
            }

            // Path.Combine inserts the directory separator. With a backslash separator, Traverse
            // and Class22 give Settings\Tsuikai\Takaku\Class2.
            return Path.Combine(rootKey, localKey);
        }

        /// <summary>
        /// Null付きデータをレジストリから取得する
        /// </summary>>
        /// <param name="localKey"></param>
        /// <param name="name"></param>
        /// <param name="defaultData"></param>
        /// <returns></returns>
        private Object GetValueNull(String localKey, String name, Object defaultData)
        {
            // The non-generic read returns Object. The next line unboxes it as int, so a non-null
            // result must be a boxed int; a null result passes through unchanged.
            Object data = RegistryMgr.GetValue(localKey, name, defaultData);
            // 0 stands for null, so a limit of 0 cannot be kept: saving 0 reads back as null.
            if (data != null && (int)data == 0) { data = null; }

            return data;
        }

        /// <summary>
        /// 値取得正規化処理
        /// </summary>>
        /// <param name="locakKey"></param>
        /// <param name="name"></param>
        /// <param name="data"></param>
        private void SetValueNull(String locakKey, String name, object data)
        {
            // The reverse of GetValueNull: null is saved as 0 and any other value as itself. For
            // example, null gives 0 and 20 gives 20.
            int saveData = (!((int?)data).HasValue) ? 0 : (int)data;
            RegistryMgr.SetValue<int>(locakKey, name, saveData);
        }
        #endregion

        #region 放射条件値の読み込みおよび書き込み

        /// <summary>
        /// Uses RegistryAngle with literal defaults converted from degrees: 270° ≈ 4.712, 240° ≈
        /// 4.189 and 120° ≈ 2.094 radians.
        /// </summary>
        public void ReadStartHA()
        {
            Start2HAfor2H = RegistryAngle.GetValue(m_strStartHA, m_strStart2HAfor2H, Angle.DegreeToRadian(270));
            Start2HAfor3H = RegistryAngle.GetValue(m_strStartHA, m_strStart2HAfor3H, Angle.DegreeToRadian(240));
            Start3HAfor3H = RegistryAngle.GetValue(m_strStartHA, m_strStart3HAfor3H, Angle.DegreeToRadian(120));
        }

        /// <summary>
        /// Writes the three angles under the same key and names that ReadStartHA reads.
        /// </summary>
        public void WriteStartHA()
        {
            RegistryAngle.SetValue(m_strStartHA, m_strStart2HAfor2H, Start2HAfor2H);
            RegistryAngle.SetValue(m_strStartHA, m_strStart2HAfor3H, Start2HAfor3H);
            RegistryAngle.SetValue(m_strStartHA, m_strStart3HAfor3H, Start3HAfor3H);
        }

        #endregion

        #endregion

        #region コピー
        /// <summary>
        /// インスタンス コピー
        /// </summary>
        /// <param name="input"></param>
        public void Copy(TsuikaiPrmIO input)
        {
            // Copies only the survey type and the per-level parameters. TakakuLevel, KyokaiLevel,
            // HousyaLevel and the three start angles keep the target's values, so the target's
            // SvyKubun combines the copied KanKubun with its own level choices. A null input
            // throws NullReferenceException here.
            KanKubun = input.KanKubun;
            HTsuikaiNum = input.HTsuikaiNum;
            VTsuikaiNum = input.VTsuikaiNum; 
            SdSetNum = input.SdSetNum;
            SdDokuteiNum = input.SdDokuteiNum;
            Baikakusa = input.Baikakusa;
            Kansokusa = input.Kansokusa;
            Josuusa = input.Josuusa;
            HKakusa = input.HKakusa;
            SetnaiKakusa = input.SetnaiKakusa;
            SetkanKakusa = input.SetkanKakusa;
            JosusaOver60 = input.JosusaOver60;
        }
        #endregion

    }
}
