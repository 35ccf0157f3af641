/*
 * Holds one target setting: averaging count, target type, prism constant, target height and
 * offset, accuracy, record type, selection marker and prism ID. Four of these values keep a cached
 * display or log string beside them. Each setter with a string partner recomputes that string at
 * once, so the read-only Str properties only reflect values assigned through their properties. The
 * constructor runs SetDefault through those setters, which is how a new instance gets its strings
 * filled. Copy assigns the four string-bearing values through their setters as well. Static
 * properties return the same resource texts without needing an instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class TargetSetData
    {
        /// <summary>
        /// SetDefault does not touch this, so a new instance keeps its true initializer. Copy
        /// transfers it, and TargetSetReg reads it per slot with true as the default and writes it
        /// back in Write.
        /// </summary>
        public bool IsMsrAccurateAutoLockChange { get; set; } = true;

        #region "Constructor desetructor"
        /// <summary>
        /// Field initializers run before this body, so the values SetDefault assigns are the ones a
        /// new instance ends up with, including the string partners that start empty.
        /// </summary>
        public TargetSetData()
        {
            SetDefault();
        }
        #endregion

        #region "Public fields"
        private int m_AverageCount = 1;
        /// <summary>
        /// Starts as "1" to match m_AverageCount before any setter runs; after that only the
        /// AverageCount setter updates it.
        /// </summary>
        private string m_AverageCountStr = "1";
        private TargetTypeDefinition m_TargetType;
        /// <summary>
        /// Holds the fixed log label from ConvertTargetTypeDefinitionToLogTargetTypeStr, not a
        /// localized name; only the TargetType setter refreshes it.
        /// </summary>
        private string m_TargetTypeStr = string.Empty;
        private Distance m_PrismConst = (Distance)0.0;
        private Distance m_HeightTarget = (Distance)0.0;
        private MeasureAccuracy m_Accuracy = MeasureAccuracy.Normal;
        private string m_AccuracyStr = string.Empty;
        private TargetSelectState m_TargetSelectedState;
        private TargetRecordType m_RecordType = TargetRecordType.Check;
        private string m_RecordTypeStr = string.Empty;
        /// <summary>
        /// Zero is the one special case and is shown as the TargetSet_Contious resource text. Any
        /// other value, negative included, is shown as its number, e.g. 3 gives "3" and -1 gives
        /// "-1". TargetSetReg treats a negative count read from a slot as an empty or unusable
        /// slot.
        /// </summary>
        public int AverageCount
        {
            get
            {
                return m_AverageCount;
            }
            set
            {
                m_AverageCount = value;
                if (value == 0)
                {
                    m_AverageCountStr =
                        Properties.Resources.TargetSet_Contious;
                }
                else
                {
                    m_AverageCountStr = m_AverageCount.ToString();
                }
            }
        }

        /// <summary>
        /// Setting the type stores its log label but does not recompute PrismConst. Code that
        /// changes the type must set the constant itself; TargetSetReg.Read does so through
        /// GetPrismConstByTargetType.
        /// </summary>
        public TargetTypeDefinition TargetType
        {
            get
            {
                return m_TargetType;
            }
            set
            {
                m_TargetType = value;
                m_TargetTypeStr = ConvertTargetTypeDefinitionToLogTargetTypeStr(m_TargetType);
            }
        }
        /// <summary>
        /// Returns a fixed label rather than a resource text. Prism gives "Prism", Target360 and
        /// Target360ID give "360Prism", and DirectReflection has its own label. Every other type,
        /// RefSheet included, falls to "Prism".
        /// </summary>
        private static string ConvertTargetTypeDefinitionToLogTargetTypeStr(TargetSetData.TargetTypeDefinition input)
        {
            switch (input)
            {
                case TargetSetData.TargetTypeDefinition.Prism:
                    return "Prism";
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                    return "360Prism";
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                    return "NonePrisme";
                case TargetSetData.TargetTypeDefinition.RefSheet:
                default:
                    return "Prism";
            }
        }

        /// <summary>
        /// プリズム定数
        /// </summary>
        public Distance PrismConst
        {
            get
            {
                return m_PrismConst;
            }
            set
            {
                m_PrismConst = value;
            }
        }

        /// <summary>
        /// ターゲット高
        /// </summary>
        public Distance HeightTarget
        {
            get
            {
                return m_HeightTarget;
            }
            set
            {
                m_HeightTarget = value;
            }
        }

        /// <summary>
        /// Derived on each read and never stored, using Distance's + operator; e.g. HeightTarget
        /// 1.500 plus HeightTargetOffset 0.038 gives 1.538.
        /// </summary>
        public Distance HeightTargetTotal
        {
            get
            {
                return this.HeightTarget + this.HeightTargetOffset;
            }
        }

        /// <summary>
        /// Has no string partner. SetDefault resets it to zero, and TargetSetReg stores it under a
        /// value name that can move into an Extention subkey depending on the connection style.
        /// </summary>
        public Distance HeightTargetOffset { get; set; }

        /// <summary>
        /// Also caches the localized text from AccuracyToString; any value outside the three named
        /// accuracies caches an empty string.
        /// </summary>
        public MeasureAccuracy Accuracy
        {
            get
            {
                return m_Accuracy;
            }
            set
            {
                m_Accuracy = value;
                m_AccuracyStr = AccuracyToString(m_Accuracy);
            }
        }

        /// <summary>
        /// TargetSetReg.Write does not store this marker; TargetSetReg.ReadList sets it to flag
        /// which list entries are Target1 and Target2.
        /// </summary>
        public TargetSelectState TargetSelectedState
        {
            get
            {
                return m_TargetSelectedState;
            }
            set
            {
                m_TargetSelectedState = value;
            }
        }

        /// <summary>
        /// Auto and OneDetail share Record's value, so they produce the Record text too.
        /// TargetSetReg keeps this per selected target rather than per slot, which is why its
        /// readers overwrite it after Read.
        /// </summary>
        public TargetRecordType RecordType
        {
            get
            {
                return m_RecordType;
            }
            set
            {
                m_RecordType = value;
                m_RecordTypeStr = RecordTypeToString(value);
            }
        }

        /// <summary>
        /// Plain auto-property: reset to 0 by SetDefault and stored per slot by TargetSetReg with 0
        /// as the read default.
        /// </summary>
        public int PrismID { get; set; }
        #endregion

        #region "Public string values"
        /// <summary>
        /// Read-only view of the cached text; it changes only when AverageCount is assigned.
        /// </summary>
        public string AverageCountStr
        {
            get
            {
                return m_AverageCountStr;
            }
        }

        public string TargetTypeStr
        {
            get
            {
                return m_TargetTypeStr;
            }
        }

        public string AccuracyStr
        {
            get
            {
                return m_AccuracyStr;
            }
        }

        public string RecordTypeStr
        {
            get
            {
                return m_RecordTypeStr;
            }
        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// Set default values.
        /// </summary>
        public void SetDefault()
        {

            // Each assignment goes through its setter so the cached strings are rebuilt.
            // IsMsrAccurateAutoLockChange keeps whatever value it already had.
            AverageCount = 1;
            TargetType = TargetSetData.TargetTypeDefinition.Prism;
            PrismConst = (Distance)0;
            HeightTarget = (Distance)0;
            HeightTargetOffset = (Distance)0;
            Accuracy = MeasureAccuracy.Normal;
            TargetSelectedState = TargetSelectState.None;
            RecordType = TargetRecordType.Check;
            PrismID = 0;
        }

        /// <summary>
        /// Copy data.
        /// </summary>
        /// <param name="input"></param>
        public void Copy(TargetSetData input)
        {
            // A null input throws NullReferenceException here. The four values with string
            // partners go through their setters, so this object's texts are rebuilt from the
            // copied values rather than taken from input.
            AverageCount = input.AverageCount;
            TargetType = input.TargetType;
            // Writing the fields directly has the same effect as the setters, which only assign.
            m_PrismConst = input.PrismConst;
            m_HeightTarget = input.HeightTarget;
            HeightTargetOffset = input.HeightTargetOffset;
            Accuracy = input.m_Accuracy;
            TargetSelectedState = input.TargetSelectedState;
            RecordType = input.RecordType;
            PrismID = input.PrismID;
            IsMsrAccurateAutoLockChange = input.IsMsrAccurateAutoLockChange;
        }

        // プリズム.
        private string TargetTypeToString(TargetTypeDefinition input)
        {
            // Maps eight types to localized names; every other value returns an empty string.
            switch (input)
            {
                case TargetTypeDefinition.Prism:
                    return Properties.Resources.TargetSet_TargetTypePrism;
                case TargetTypeDefinition.RefSheet:
                    return Properties.Resources.TargetSet_TargetTypeRefSheet;
                case TargetTypeDefinition.DirectReflection:
                    return Properties.Resources.TargetSet_TargetTypeDirectReflection;
                case TargetTypeDefinition.Target360:
                    return Properties.Resources.TargetSet_TargetTypePrism360;
                case TargetTypeDefinition.Target360ID:
                    return Properties.Resources.TargetSet_TargetTypePrism360ID;
                case TargetTypeDefinition.T360LED:
                    return Properties.Resources.TargetSet_TargetTypeT360LED;
                case TargetTypeDefinition.T360SL_LED:
                    return Properties.Resources.TargetSet_TargetTypeT360SL_LED;
                case TargetTypeDefinition.MT1000:
                    return Properties.Resources.TargetSet_TargetTypeMT1000;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Backs AccuracyStr: the three named accuracies get resource texts, and anything else gets
        /// an empty string.
        /// </summary>
        private static string AccuracyToString(MeasureAccuracy input)
        {
            switch (input)
            {
                case MeasureAccuracy.Normal:
                    return Properties.Resources.TargetSet_AccuracyNormal;
                case MeasureAccuracy.Accurate:
                    return Properties.Resources.TargetSet_AccuracyAccurate;
                case MeasureAccuracy.coarse:
                    return Properties.Resources.TargetSet_AccuracyCoarse;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Auto and OneDetail equal Record, so they land in the Record case. Only values outside 0
        /// to 2 yield an empty string.
        /// </summary>
        private static string RecordTypeToString(TargetRecordType input)
        {
            switch (input)
            {
                case TargetRecordType.Manual:
                    return Properties.Resources.TargetSet_RecordTypeManual;
                case TargetRecordType.Check:
                    return Properties.Resources.TargetSet_RecordTypeCheck;
                case TargetRecordType.Record:
                    return Properties.Resources.TargetSet_RecordTypeRecord;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each static property fetches its resource on every access rather than caching it. It
        /// returns the same text the matching instance mapping produces, e.g. Accuracy_Normal
        /// equals AccuracyStr after Accuracy is set to Normal.
        /// </summary>
        public static string Accuracy_Accurate
        {
            get
            {
                return Properties.Resources.TargetSet_AccuracyAccurate;
            }
        }
        public static string Accuracy_Coarse
        {
            get
            {
                return Properties.Resources.TargetSet_AccuracyCoarse;
            }
        }
        public static string Accuracy_Normal
        {
            get
            {
                return Properties.Resources.TargetSet_AccuracyNormal;
            }
        }
        public static string RecordType_Check
        {
            get
            {
                return Properties.Resources.TargetSet_RecordTypeCheck;
            }
        }
        public static string RecordType_Manual
        {
            get
            {
                return Properties.Resources.TargetSet_RecordTypeManual;
            }
        }
        public static string RecordType_Record
        {
            get
            {
                return Properties.Resources.TargetSet_RecordTypeRecord;
            }
        }
        /// <summary>
        /// Returns the DirectReflection resource text.
        /// </summary>
        public static string Target_NonePrism
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypeDirectReflection;
            }
        }
        public static string Target_Prism
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypePrism;
            }
        }
        public static string Target_Prism360
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypePrism360;
            }
        }
        public static string Target_RefSheet
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypeRefSheet;
            }
        }
        /// <summary>
        /// Same text AverageCountStr shows when AverageCount is set to 0.
        /// </summary>
        public static string Contious
        {
            get
            {
                return Properties.Resources.TargetSet_Contious;
            }
        }
        public static string Target_PrismT360LED
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypeT360LED;
            }
        }
        public static string Target_PrismT360SL_LED
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypeT360SL_LED;
            }
        }
        public static string Target_PrismMT1000
        {
            get
            {
                return Properties.Resources.TargetSet_TargetTypeMT1000;
            }
        }
        #endregion

        #region "Public enums"
        /// <summary>
        /// Members are numbered implicitly from 0 (Prism) to 21 (Ref_62mmPrism2); inserting or
        /// reordering a member changes the numbers of every member after it.
        /// </summary>
        public enum TargetTypeDefinition
        {
            Prism,
            DirectReflection,
            RefSheet,
            Target360,
            Target360ID,
            T360LED,
            T360SL_LED,
            MT1000,
            MultiTrack,
            Acryl,
            PrismPure,
            Servo,
            Unknown,
            Prism360Degree,
            Prism360DegreePrismConst,
            Cateye360Degree,
            ReflectiveFoilSticker,
            HighReflectiveFilm,
            Ts_350_HT,
            Ref_30mmPrism1,
            Ref_62mmPrism1,
            Ref_62mmPrism2,
        }

        /// <summary>
        /// Manual is 0, Check 1 and Record 2. Auto and OneDetail are aliases of Record, so no
        /// stored or compared value can tell the three apart.
        /// </summary>
        public enum TargetRecordType
        {
            Manual,
            Check,
            Record,
            Auto = Record,
            OneDetail = Record,
        }

        /// <summary>
        /// Explicit values 0 to 3. TargetSetReg turns the selection index 0, 1 or 2 into Target1,
        /// Target2 or Target3.
        /// </summary>
        public enum TargetSelectState
        {
            None = 0,
            Target1 = 1,
            Target2 = 2,
            Target3 = 3,
        }
        #endregion
    }
}
