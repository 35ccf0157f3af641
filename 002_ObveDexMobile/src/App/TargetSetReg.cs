/*
 * Persists target settings as numbered slots under Settings\Measure and rebuilds them as
 * TargetSetData. Read fills one slot using index-dependent defaults and derives the prism constant
 * from the target type; ReadHead, ReadCurrent and ReadList add fallbacks and selection markers on
 * top. The record type is kept per selected target rather than per slot, so ReadHead and
 * ReadCurrent overwrite it after Read, and WriteCurrent stores it separately. The static
 * m_IsPrismDistance flag and the connection style checked in AddRegEntry both change value names,
 * so a write is only found again under the same settings.
 */
using Microsoft.Win32;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Communications.TSControl;
using System;
using System.Collections.Generic;
using System.IO;

namespace ObveDex.Mobile.App
{

    public class TargetSetReg
    {
        /// <summary>
        /// Root for every value name here. Slots live under Settings\Measure\TargetNN via
        /// GetValueName, while the selection and record-type values sit directly under the root.
        /// </summary>
        private const string m_RegRoot = @"Settings\Measure";
        private const string m_RegKey = @"Target";

        /// <summary>
        /// Index of the current slot. ReadCurrent resets it to 0 when that slot holds a negative
        /// average count.
        /// </summary>
        private const string regCurrent = "CurrentTarget";
        /// <summary>
        /// Which of the three selected targets (0, 1 or 2) is active; it picks which RecordType0,
        /// RecordType1 or RecordType2 value serves as the current record type.
        /// </summary>
        private const string regCurrentSelected = "CurrentSelected";
        private const string regTarget1Selected = "Target1Selected";
        private const string regTarget2Selected = "Target2Selected";
        private const string regTarget3Selected = "Target3Selected";

        /// <summary>
        /// Stored as 1 or 0; a missing value reads as 1, i.e. enabled.
        /// </summary>
        private const string regAngleUpdate = "AngleUpdate";

        // 平均回数
        private const string regAverageCount = "AverageTime";
        // 測定精度
        private const string regAccuracy = "Accuracy";
        // ターゲットの種類 (string)
        private const string regTargetType = "TargetType";
        // ターゲット高
        private const string regHT = "TargetHeight";
        // ターゲット高オフセット
        private const string regHTOffset = "TargetHeightOffset";
        // 定数 (mm)
        private const string regPrismConstInt = "PrismConstant_mm";
        // 定数 (0.1mm)
        private const string regPrismConstDist = "PrismConstant_submm";
        // 記録タイプ.
        private const string regRecordType = "RecordType";

        // ターゲットセット出力.
        private const string regLogoutput = "Logoutput";

        private const string regPrismID = "PrismID";

        /// <summary>
        /// 測定後に自動ロックモードに戻すか
        /// </summary>
        private const string regIsMsrAccurateAutoLockChange = "IsMsrAccurateAutoLockChange";

        #region "Target set read/write"
        /// <summary>
        /// Process-wide switch shared by every read and write of the prism constant. It picks both
        /// the value name (PrismConstDistReg) and the rounding step, so it must hold the same value
        /// when a constant is written and when it is read back.
        /// </summary>
        private static bool m_IsPrismDistance = false;
        
        /// <summary>
        /// TargetSettingsRead
        /// </summary>
        /// <param name="index"></param>
        /// <param name="defAve"></param>
        /// <returns></returns>
        private static TargetSetData Read(int index, int defAve)
        {
            // The constructor's defaults are overwritten field by field below. RecordType and
            // TargetSelectedState are not read here, so they stay at Check and None.
            TargetSetData data = new TargetSetData();
            // e.g. index 3 gives Settings\Measure\Target03.
            string valueName = GetValueName(index);

            // 平均回数.
            data.AverageCount = RegistryMgr.GetValue(valueName, regAverageCount, defAve);

            // The default type depends on the slot: index 1 falls back to DirectReflection, every
            // other index to Prism.
            var defTypeValue = TargetSetData.TargetTypeDefinition.Prism;
            if (index == 1)
            {
                defTypeValue = TargetSetData.TargetTypeDefinition.DirectReflection;
            }
            // TargetType and the height offset go through AddRegEntry, so their value names may
            // sit under an Extention subkey; average count, height and accuracy do not. The prism
            // constant is derived from the type just read, so the type must be read first.
            data.TargetType = RegistryMgr.GetValue(valueName, TargetSetReg.AddRegEntry(regTargetType), defTypeValue);

            // PrismConstの取得.
            data.PrismConst = GetPrismConstByTargetType(data.TargetType, index);

            // ターゲットの高さを読む.
            data.HeightTarget = RegistryDistance.GetValue(valueName, regHT, (Distance)0.0);


            // ターゲットの高さのオフセットを読む.
            data.HeightTargetOffset = RegistryDistance.GetValue(valueName, TargetSetReg.AddRegEntry(regHTOffset), (Distance)0.0);

            // The default accuracy also depends on the slot: Normal for index 0, Accurate for any
            // other.
            MeasureAccuracy defAccuracy = MeasureAccuracy.Accurate;
            if (index == 0)
            {
                defAccuracy = MeasureAccuracy.Normal;
            }

            // 測定精度.
            data.Accuracy = RegistryMgr.GetValue(valueName, regAccuracy, defAccuracy);

            //　PrismIDの読み込み
            data.PrismID = RegistryMgr.GetValue(valueName, regPrismID, 0);


            // 自動ロック解除モード.
            data.IsMsrAccurateAutoLockChange = RegistryMgr.GetValue(valueName, regIsMsrAccurateAutoLockChange, true);
            return data;
        }


        /// <summary>
        /// TargetSettingsRead
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static TargetSetData Read(int index)
        {
            // Uses an average-count default of 1, so a never-written slot reads as a valid default
            // setting. Only ReadList passes -1 to detect where the list ends.
            return Read(index, 1);
        }

        /// <summary>
        /// Value name for the stored prism constant, switched by m_IsPrismDistance. A constant
        /// written under one name is not found after the flag changes.
        /// </summary>
        private static string PrismConstDistReg
        {
            get
            {
                if (m_IsPrismDistance == false)
                    return regPrismConstInt; // 旧成果と共通
                else
                    return regPrismConstDist;
            }
        }

        public static TargetSetData ReadCurrent()
        {
            TargetSetData data = new TargetSetData();

            // Index 0 is served by ReadHead, which repairs a negative average count in memory
            // instead of switching slot.
            int index = GetCurrentIndex();
            if (index == 0)
            {
                // 先頭はダイレクトレフレクターを取得し、RecordTypeだけカレントから引き継ぐ.
                data = ReadHead();
                data.RecordType = ReadCurrentRecordType();
                return data;
            }

            data = Read(index);
            // A missing value reads as 1 here, so only a stored negative count gets past this
            // check. In that case the current index is reset to 0 in the registry before falling
            // back to the head slot, so this read has a side effect.
            if (data.AverageCount < 0)
            {
                RegistryMgr.SetValue(m_RegRoot, regCurrent, 0);
                data = ReadHead(); // 先頭で代用
                data.RecordType = ReadCurrentRecordType();
                return data;
            }

            // The record type comes from the selected-target value, not from the slot.
            data.RecordType = ReadCurrentRecordType();
            return data;
        }


        /// <summary>
        /// リストを読む.
        /// </summary>
        /// <returns></returns>
        public static List<TargetSetData> ReadList()
        {
            // Builds at most 20 entries: the head slot, then slots 1 to 19 until the first one
            // with a negative average count.
            var settingList = new List<TargetSetData>();

            settingList.Add(ReadHead());

            // 2番目から順に読む.
            for (int i = 1; i < 20; i++)
            {
                TargetSetData data = new TargetSetData();

                // TargetSetMinCount is 1 and i starts at 1, so the default here is always -1 and a
                // slot whose average count was never written ends the list. For example, with
                // Target01 and Target02 stored but not Target03, the list holds three entries.
                int defAve = TargetSetMinCount <= i ? -1 : 1;

                data = Read(i, defAve);
                if (data.AverageCount < 0)
                {
                    break;
                }

                settingList.Add(data);
            }


            // 規定件数に満たないときは1を補う.
            if (settingList.Count <= 1)
            {
                // A list holding only the head slot gets one default TargetSetData (Prism, count
                // 1), so it always has at least two entries. The added entry is not written back.
                TargetSetData dummy = new TargetSetData();
                settingList.Add(dummy);
            }

            // ターゲット1の選択状態をセットする.
            int targetSelected = Target1Selected;
            // A selection index at or beyond the list length is skipped.
            if (targetSelected < settingList.Count)
            {
                settingList[targetSelected].TargetSelectedState = TargetSetData.TargetSelectState.Target1;
            }

            // ターゲット2の選択状態をセットする.
            targetSelected = Target2Selected;
            // If Target2Selected equals Target1Selected, this overwrites the Target1 marker on
            // that same entry.
            if (targetSelected < settingList.Count)
            {
                settingList[targetSelected].TargetSelectedState = TargetSetData.TargetSelectState.Target2;
            }
            return settingList;
        }
        
        /// <summary>
        /// TargetSetMinCount
        /// </summary>
        private static int TargetSetMinCount
        {
            // Fixed at 1, which makes every slot after the head optional in ReadList.
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// 現在のターゲット
        /// </summary>
        /// <param name="data"></param>
        public static void WriteCurrent(TargetSetData data)
        {
            // Writes to whatever slot CurrentTarget names, without checking that it exists, then
            // stores RecordType under the selected-target value.
            int index = GetCurrentIndex();
            Write(index, data);
            WriteCurrentRecordType(data);
        }

        // ターゲット高が変わったときだけ書き込む.
        public static void WriteCurrent(Distance heigntTarget)
        {
            // ReadCurrent can reset CurrentTarget to 0 before the comparison. The slot is
            // rewritten only when the height differs, so an equal height causes no registry write.
            TargetSetData data = ReadCurrent();
            if (data.HeightTarget != heigntTarget)
            {
                data.HeightTarget = heigntTarget;
                WriteCurrent(data);
            }
        }

        /// <summary>
        /// レジストリへ書き込む
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        public static void Write(int index, TargetSetData data)
        {
            // Uses the same value names Read uses, including those that depend on AddRegEntry.
            // RecordType goes to the selected-target value instead, and TargetSelectedState is not
            // stored.
            string valueName = GetValueName(index);

            // 平均回数
            RegistryMgr.SetValue(valueName, regAverageCount, data.AverageCount);
            // ターゲット種類
            RegistryMgr.SetValue(valueName, TargetSetReg.AddRegEntry(regTargetType), data.TargetType);

            // プリズム定数はプリズムのときだけ書き込む.
            if (data.TargetType == TargetSetData.TargetTypeDefinition.Prism)
            {
                // Only Prism stores its constant; other types have theirs derived from the type by
                // GetPrismConstByTargetType on read. The rounding step is 0.0001 when
                // m_IsPrismDistance is set, otherwise ConstantData.DistanceCoordinateRound.
                Distance digits = (Distance)(m_IsPrismDistance ? 0.0001 : ConstantData.DistanceCoordinateRound);
                RegistryDistance.SetValue(valueName, PrismConstDistReg, data.PrismConst, (double)digits, DistanceUnit.Meter);
            }

            // ターゲット高.
            RegistryDistance.SetValue(valueName, regHT, data.HeightTarget);

            // ターゲット高オフセット.
            RegistryDistance.SetValue(valueName, TargetSetReg.AddRegEntry(regHTOffset), data.HeightTargetOffset);

            // 測定精度
            RegistryMgr.SetValue(valueName, regAccuracy, data.Accuracy);

            // PrismIDの書き込み
            RegistryMgr.SetValue(valueName, regPrismID, data.PrismID);

            // 自動ロックモード.
            RegistryMgr.SetValue(valueName, regIsMsrAccurateAutoLockChange, data.IsMsrAccurateAutoLockChange, true);
        }

        /// <summary>
        /// A missing value reads as 0, the head slot.
        /// </summary>
        public static int GetCurrentIndex()
        {
            return RegistryMgr.GetValue(m_RegRoot, regCurrent, 0);
        }

        public static void SetCurrentIndex(int index)
        {
            RegistryMgr.SetValue(m_RegRoot, regCurrent, index);
        }

        /// <summary>
        /// 0, 1 or 2 selects Target1, Target2 or Target3 in the record-type helpers; any other
        /// number is treated as Target1.
        /// </summary>
        public static int CurrentSelected
        {
            get
            {
                return RegistryMgr.GetValue(m_RegRoot, regCurrentSelected, 0);
            }
            set
            {
                RegistryMgr.SetValue(m_RegRoot, regCurrentSelected, value);
            }
        }

        /// <summary>
        /// The defaults give Target1 slot 0, Target2 slot 1 and Target3 slot 2. ReadList uses the
        /// first two to mark list entries.
        /// </summary>
        public static int Target1Selected
        {
            get
            {
                return RegistryMgr.GetValue(m_RegRoot, regTarget1Selected, 0);
            }
            set
            {
                RegistryMgr.SetValue(m_RegRoot, regTarget1Selected, value);
            }
        }

        public static int Target2Selected
        {
            get
            {
                return RegistryMgr.GetValue(m_RegRoot, regTarget2Selected, 1);
            }
            set
            {
                RegistryMgr.SetValue(m_RegRoot, regTarget2Selected, value);
            }
        }

        public static int Target3Selected
        {
            get
            {
                return RegistryMgr.GetValue(m_RegRoot, regTarget3Selected, 2);
            }
            set
            {
                RegistryMgr.SetValue(m_RegRoot, regTarget3Selected, value);
            }
        }

        /// <summary>
        /// 距離プリズム対応か.
        /// </summary>
        public static bool IsPrismDistance
        {
            get { return m_IsPrismDistance; }
            set { m_IsPrismDistance = value; }
        }

        /// <summary>
        /// get target setting
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="targetIndex">必要以上にレジストリを読まないよう</param>
        /// <returns></returns>
        public static Distance GetPrismConstByTargetType(TargetSetData.TargetTypeDefinition targetType, int targetIndex)
        {
            // Fixed types return -1.0 times a magnitude, e.g. T360LED gives -0.025. The second
            // group gets zero. Prism and every type not listed, such as Prism360Degree, Unknown or
            // the Ref_ members, read the slot's stored value with a default of 0.
            Distance prismConst;

            Distance minus = (Distance)(-1.0);
            switch (targetType)
            {
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                    prismConst = minus * (Distance)0.002;
                    break;
                case TargetSetData.TargetTypeDefinition.T360LED:
                    prismConst = minus * (Distance)0.025;
                    break;
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                    prismConst = minus * (Distance)0.027;
                    break;
                case TargetSetData.TargetTypeDefinition.MT1000:
                    prismConst = minus * (Distance)0.010;
                    break;
                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                    prismConst = minus * (Distance)0.023;
                    break;

                // 測距部から値がない場合にあらかじめ設定する分
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                case TargetSetData.TargetTypeDefinition.RefSheet:
                case TargetSetData.TargetTypeDefinition.MultiTrack:
                case TargetSetData.TargetTypeDefinition.Acryl:
                case TargetSetData.TargetTypeDefinition.PrismPure:
                case TargetSetData.TargetTypeDefinition.Servo:
                case TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker:
                    prismConst = minus * (Distance)0.000;
                    break;

                case TargetSetData.TargetTypeDefinition.Prism:
                default:
                    // This is the only branch that touches the registry, which is why the slot
                    // index is passed in. It reads PrismConstDistReg without AddRegEntry and
                    // rounds to the same step Write uses.
                    string valueName = GetValueName(targetIndex);
                    Distance digits = (Distance)(m_IsPrismDistance ? 0.0001 : ConstantData.DistanceCoordinateRound);
                    prismConst = RegistryDistance.GetValue(valueName, PrismConstDistReg, (Distance)0.0, (double)digits, DistanceUnit.Meter);
                    break;
            }
            return prismConst;
        }

        /// <summary>
        /// ターゲット高オフセット取得
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="targetIndex">必要以上にレジストリを読まないよう</param>
        /// <returns></returns>
        public static Distance GetTargethHeightOffset(TargetSetData.TargetTypeDefinition targetType, int targetIndex)
        {
            // Every type gets zero except Cateye360Degree, which gets 0.038; the long case list
            // shares one branch with default.
            Distance targetHeightOffset = (Distance)0.0;

            switch (targetType)
            {
                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                case TargetSetData.TargetTypeDefinition.RefSheet:
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                case TargetSetData.TargetTypeDefinition.T360LED:
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                case TargetSetData.TargetTypeDefinition.MT1000:
                case TargetSetData.TargetTypeDefinition.MultiTrack:
                case TargetSetData.TargetTypeDefinition.Acryl:
                case TargetSetData.TargetTypeDefinition.PrismPure:
                case TargetSetData.TargetTypeDefinition.Servo:
                case TargetSetData.TargetTypeDefinition.Unknown:
                case TargetSetData.TargetTypeDefinition.Prism360Degree:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                case TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker:
                default:
                    targetHeightOffset = (Distance)0.0; break;
                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                    targetHeightOffset = (Distance)0.038; break;
            }
            return targetHeightOffset;
        }

        /// <summary>
        /// TargetTypeDefinition → MsrTarget
        /// 測定設定画面のターゲット種類をコントローラの値に変更する.
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static MsrTarget TargetTypeToMsrTarget(TargetSetData.TargetTypeDefinition targetType)
        {
            // Collapses the types into three controller values: DirectReflection to TARGET_DR,
            // RefSheet to TARGET_RS, and all others, including values outside the enum, to
            // TARGET_PR.
            switch (targetType)
            {
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                    return MsrTarget.TARGET_DR;
                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.T360LED:
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                case TargetSetData.TargetTypeDefinition.MT1000:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                case TargetSetData.TargetTypeDefinition.Prism360Degree:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                case TargetSetData.TargetTypeDefinition.MultiTrack:
                case TargetSetData.TargetTypeDefinition.Acryl:
                case TargetSetData.TargetTypeDefinition.PrismPure:
                case TargetSetData.TargetTypeDefinition.Servo:
                case TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker:
                case TargetSetData.TargetTypeDefinition.Unknown:
                default:
                    return MsrTarget.TARGET_PR;
                case TargetSetData.TargetTypeDefinition.RefSheet:
                    return MsrTarget.TARGET_RS;
            }
        }

        /// <summary>
        /// TargetTypeDefinition → MeasureTarget
        /// 測定設定画面のターゲット種類をObveDex独自のターゲット種類に変更
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static MeasureTarget TargetTypeToMeasureTarget(TargetSetData.TargetTypeDefinition targetType)
        {
            // Unlike TargetTypeToMsrTarget, types such as MultiTrack, Acryl, PrismPure, Servo,
            // HighReflectiveFilm, Ts_350_HT and the Ref_ members fall to Unknown here rather than
            // to a prism kind.
            switch (targetType)
            {
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                    return MeasureTarget.DirectReflection;
                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.T360LED:
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                case TargetSetData.TargetTypeDefinition.MT1000:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                case TargetSetData.TargetTypeDefinition.Prism360Degree:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                case TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker:
                    return MeasureTarget.Prism;
                case TargetSetData.TargetTypeDefinition.RefSheet:
                    return MeasureTarget.RefSheet;
                default:
                    return MeasureTarget.Unknown;
            }
        }

        /// <summary>
        /// 記録タイプを読む.
        /// </summary>
        /// <returns></returns>
        private static TargetSetData.TargetRecordType ReadCurrentRecordType()
        {
            // Maps CurrentSelected to a select state, treating any value other than 1 or 2 as
            // Target1, then reads the matching record type.
            int targetSelected = CurrentSelected;


            TargetSetData.TargetSelectState selectState = TargetSetData.TargetSelectState.Target1;
            if (targetSelected == 0)
            {
                selectState = TargetSetData.TargetSelectState.Target1;
            }
            else if (targetSelected == 1)
            {
                selectState = TargetSetData.TargetSelectState.Target2;
            }
            else if (targetSelected == 2)
            {
                selectState = TargetSetData.TargetSelectState.Target3;
            }

            return ReadRecordType(selectState);
        }

        /// <summary>
        /// 記録タイプを保存.
        /// </summary>
        /// <returns></returns>
        private static void WriteCurrentRecordType(TargetSetData data)
        {
            // Uses the same mapping as ReadCurrentRecordType, so a write lands on the value a
            // later read checks.
            int targetSelected = CurrentSelected;

            TargetSetData.TargetSelectState selectState = TargetSetData.TargetSelectState.Target1;
            if (targetSelected == 0)
            {
                selectState = TargetSetData.TargetSelectState.Target1;
            }
            else if (targetSelected == 1)
            {
                selectState = TargetSetData.TargetSelectState.Target2;
            }
            else if (targetSelected == 2)
            {
                selectState = TargetSetData.TargetSelectState.Target3;
            }

            WriteRecordType(selectState, data.RecordType);
        }

        /// <summary>
        /// ReadHead
        /// </summary>
        /// <returns></returns>
        private static TargetSetData ReadHead()
        {
            // Reads the head slot with an average default of 1. A stored negative count is
            // replaced by 1 in memory only, so the head is always usable while the registry keeps
            // its value.
            TargetSetData data = new TargetSetData();

            data = Read(0);
            if (data.AverageCount < 0)
            {
                // 万一の例外時だけ、初期値を入れる.
                data.AverageCount = 1;
            }


            // The record type comes from the selected target, as in ReadCurrent.
            data.RecordType = ReadCurrentRecordType();
            return data;
        }
        #endregion

        #region "Read/Write TargetRecordType"
        /// <summary>
        /// レジストリから読む(自動/チェック/記入).
        /// </summary>
        /// <param name="type"></param>
        public static TargetSetData.TargetRecordType ReadRecordType(TargetSetData.TargetSelectState type)
        {
            // The value name is RecordType plus the digit 0, 1 or 2, e.g. Target2 gives
            // RecordType1 under the root. None and any unlisted state fall to 0, and a missing
            // value reads as Check.
            string regRecordTypeWithindex = regRecordType;
            switch (type)
            {
                case TargetSetData.TargetSelectState.Target1:
                default:
                    regRecordTypeWithindex += "0";
                    break;
                case TargetSetData.TargetSelectState.Target2:
                    regRecordTypeWithindex += "1";
                    break;
                case TargetSetData.TargetSelectState.Target3:
                    regRecordTypeWithindex += "2";
                    break;
            }

            return RegistryMgr.GetValue(m_RegRoot, regRecordTypeWithindex, TargetSetData.TargetRecordType.Check);
        }

        /// <summary>
        /// レジストリへ書き込む(自動/チェック/記入).
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public static void WriteRecordType(TargetSetData.TargetSelectState type, TargetSetData.TargetRecordType data)
        {
            string regRecordTypeWithindex = regRecordType;
            switch (type)
            {
                case TargetSetData.TargetSelectState.Target1:
                default:
                    regRecordTypeWithindex += "0";
                    break;
                case TargetSetData.TargetSelectState.Target2:
                    regRecordTypeWithindex += "1";
                    break;
                case TargetSetData.TargetSelectState.Target3:
                    regRecordTypeWithindex += "2";
                    break;
            }

            // Stored as its integer, e.g. Record is 2; Auto and OneDetail store the same 2.
            RegistryMgr.SetValue(m_RegRoot, regRecordTypeWithindex, (int)data);
        }
        #endregion

        #region Read/Write Angle Update
        /// <summary>
        /// 視準角度表示（常時表示）
        /// </summary>
        /// <returns></returns>
        public static bool ReadAngleUpdate()
        {
            // Any non-zero stored value counts as enabled.
            return (RegistryMgr.GetValue(m_RegRoot, regAngleUpdate, 1) != 0);
        }
        /// <summary>
        /// 視準角度表示（常時表示）
        /// </summary>
        /// <param name="AngleUpdateEnable"></param>
        public static void WriteAngleUpdate(bool AngleUpdateEnable)
        {
            int val = AngleUpdateEnable ? 1 : 0;
            RegistryMgr.SetValue(m_RegRoot, regAngleUpdate, val);
        }
        #endregion

        /// <summary>
        /// ターゲットの種類がダイレクトレフレクター系かどうか.
        /// </summary>
        /// <param name="brand"></param>
        /// <returns></returns>
        public static bool IsUseDirectReflection(int brand)
        {
            // Tests the bits above the low 16 and, in one case, bits 8 to 15. Upper values
            // 0x10000, 0x20000 and 0x30000 return true. 0x40000 returns true unless bits 8 to 15
            // equal 0x02, e.g. 0x40100 gives true and 0x40200 gives false. Anything else is false.
            switch (brand & ~0xFFFF) {
                case 0x10000:
                case 0x20000:
                case 0x30000:
                    return true;

                case 0x40000:
                    int mode = brand & 0xFF00; // 型番抽出
                    if (mode != 0x0200)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Output target set to log.
        /// </summary>
        /// <param name="instance"></param>
        public static void LogOutTargetSet(DataCenter instance)
        {

            // Reads the current target setting and the correction parameters, then writes one log
            // record for the current station. Reading the current setting can reset CurrentTarget,
            // as in ReadCurrent.
            LogRecord record = new LogRecord(instance.LogWriter, instance.CurrentStation);


            TargetSetData data = TargetSetReg.ReadCurrent();
            CorrectionPrmIO cor = new CorrectionPrmIO();
            cor.Read();

            // A height without a value is logged as zero; the change is made on the local copy
            // only and nothing is written back.
            if (!data.HeightTarget.HasValue)
            {
                data.HeightTarget = (Distance)0.0;
            }

            // The target type goes out as the fixed log label from TargetTypeStr. Accuracy goes
            // out as the enum member name from ToString rather than the localized AccuracyStr.
            record.LogOutTargetSet(data.AverageCount, data.PrismConst,
                1.0, data.TargetTypeStr, data.HeightTarget, data.Accuracy.ToString(), cor.Temperature, cor.Pressure);
        }
        #region パス

        /// <summary>
        /// 値名を作成
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private static string GetValueName(int index)
        {
            // Pads the slot index to two digits and appends it directly to the key, e.g. 7 gives
            // Settings\Measure\Target07 and 12 gives Target12; Path.Combine inserts the separator
            // between root and key.
            return Path.Combine(m_RegRoot, m_RegKey) + index.ToString("00");
        }

        private static string AddRegEntry(string input)
        {
            // Reads the connection-style parameters on every call, so each Read or Write goes
            // through this read twice, once for the target type and once for the height offset.
            var cis = new ConnectInstrumnetStylePrmIO();
            cis.Read();

            // Both TSMotor styles put the value under an Extention subkey, e.g. TargetType becomes
            // Extention\TargetType. Any other style keeps the plain name, so values saved under
            // one kind of style are not seen under the other.
            switch (cis.ConnectInstrumnetStyle)
            {
                case ConnectInstrumnetStyle.TSMotor:
                    {
                        return Path.Combine("Extention", input);
                    }
                case ConnectInstrumnetStyle.TSMotorNoBT:
                    {
                        return Path.Combine("Extention", input);
                    }
            }

            //　TSManual,GNSS,Scan
            return input;
        }
        #endregion
    }
}
