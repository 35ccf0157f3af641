/*
 * Applies a target setting (TargetSetData) to a total station control (TSControl) and converts
 * between three target type enumerations. SetTSControl copies the averaging count and prism
 * constant and calls ConstApiTS.ClearTargetToolsInfo. For direct reflection it then turns the
 * servo off and sets the sensor target type. For any other type it sets the prism type and ID
 * through SetPrismTypeAndID, and outside data recorder mode it switches the laser pointer off and
 * applies the stored auto lock setting. The conversion methods fall back to a default for types
 * they do not list, so they are not exact inverses. For example, RefSheet converts to
 * MeasureTarget.RefSheet but back to DirectReflection.
 */
using ObveDex.Mobile.Communications;
using Logicross;
using API = Brimeto.Ssi.Interfaces.TotalStation.Targets;
using WK    = Brimeto.Ssi.Interfaces.TotalStation;
using TL    = Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ターゲットセット利用ツール
    /// </summary>
    public class TargetSetTool
    {
        /// <summary>
        /// ターゲット設定情報をTSに設定する
        /// </summary>
        /// <param name="tsConrtol"></param>
        /// <param name="targetSetData"></param>
        public static void SetTSControl(TSControl tsConrtol, TargetSetData targetSetData)
        {
            // If either argument is null, the method returns without changing anything or raising
            // an error.
            if ((tsConrtol != null) && (targetSetData != null))
            {
                //平均回数
                tsConrtol.AverageCount = targetSetData.AverageCount;

                //反射プリズム定数
                tsConrtol.PrismConst = targetSetData.PrismConst;

                // This runs on every call with non-null arguments, before the branch on target
                // type.
                ConstApiTS.ClearTargetToolsInfo();

                // ターゲットの状種類によって対応する
                if (targetSetData.TargetType == TargetSetData.TargetTypeDefinition.DirectReflection)
                {
                    // サーボオフ
                    tsConrtol.ServoMode = false;

                    // 測定タイプ設定
                    tsConrtol.TargetType = TargetTypeToMsrTarget(targetSetData.TargetType);

                    // データレコーダーでなければターゲットタイプを設定する
                    if (TSControl.IsDataRecorderMode == false)
                    {
                        // The sensor target type is sent only outside data recorder mode, while
                        // the TSControl properties above are set in both modes.
                        ConstApiTS.SetTargetType(tsConrtol.SensorData.Sensor, API.TargetType.DirectReflex);
                    }
                }
                else
                {
                    // 測定タイプ設定
                    tsConrtol.TargetType = TargetTypeToMsrTarget(targetSetData.TargetType);

                    // 反射プリズム設定
                    SetPrismTypeAndID(tsConrtol, targetSetData);

                    // データレコーダーでなければレーザーポインター、オートローク設定
                    if (TSControl.IsDataRecorderMode == false)
                    {
                        // The laser pointer is switched off only if it is currently ON; any other
                        // state is left as it is.
                        if (tsConrtol.LaserPointer == TSControl.HardwareSwitch.ON)
                        {
                            // レーザーポインター消灯
                            tsConrtol.LaserPointer = TSControl.HardwareSwitch.OFF;
                        }

                        // オートロック設定
                        HardwarePrmIO hardwarePrmIO = new HardwarePrmIO();
                        // The auto lock mode is read from HardwarePrmIO on every call rather than
                        // kept between calls.
                        hardwarePrmIO.Read();
                        tsConrtol.SetAutoLockMode(hardwarePrmIO.AutoLock);
                    }
                }
            }
        }


        /// <summary>
        /// 反射プリズム型式、IDを設定する
        /// </summary>
        /// <param name="tsConrtol"></param>
        /// <param name="targetSetData"></param>
        public static void SetPrismTypeAndID(TSControl tsConrtol, TargetSetData targetSetData)
        {
            // These defaults are IM_PRISM, ID 0 and not LED. Any target type not listed in the
            // switch below keeps them.
            TSControl.TPrismType prismType = TSControl.TPrismType.IM_PRISM;
            int id = 0;
            bool isLedTarget = false;

            // Each case picks the prism type and decides whether the stored PrismID is passed on.
            switch (targetSetData.TargetType)
            {
                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.Target360:
                    prismType = TSControl.TPrismType.IM_PRISM;
                    break;
                case TargetSetData.TargetTypeDefinition.Target360ID:
                    prismType = TSControl.TPrismType.IM_SPLIT;
                    // A stored PrismID of 0 turns IM_SPLIT back into IM_PRISM with ID 0. For
                    // example, PrismID 3 keeps IM_SPLIT with ID 3, while PrismID 0 ends up as
                    // IM_PRISM with ID 0.
                    id = targetSetData.PrismID;

                    //IMPrismType_Splitの場合、ターゲットのID番号を"0"(自動検出)にセットできません。0を設定されている場合とIMPrismType_Splitを設定している場合はディフォルト(プリズムターゲット）に設定する。
                    if (id == 0 && prismType == TSControl.TPrismType.IM_SPLIT) prismType = TSControl.TPrismType.IM_PRISM;
                    break;
                case TargetSetData.TargetTypeDefinition.T360LED:
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                    prismType = TSControl.TPrismType.IM_OSCAR;
                    // For both LED target types, an ID of 0 is replaced by 1 and the LED flag is
                    // set.
                    id = targetSetData.PrismID;
                    isLedTarget = true;
                    //IMPrismType_Oscarの場合、ターゲットのID番号を"0"(自動検出)にセットできません。
                    if (id == 0) id = 1;
                    break;
                case TargetSetData.TargetTypeDefinition.MT1000:
                    prismType = TSControl.TPrismType.IM_LIGHTHOUSE;
                    // The same ID rule applies here, so 0 becomes 1, but the LED flag stays false.
                    id = targetSetData.PrismID;

                    //IMPrismType_Lightの場合、ターゲットのID番号を"0"(自動検出)にセットできません。
                    if (id == 0)
                    {
                        id = 1;
                    }

                    break;
                case TargetSetData.TargetTypeDefinition.Prism360Degree:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                    prismType = TSControl.TPrismType.IM_360DEGREE;
                    break;

                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                    prismType = TSControl.TPrismType.IM_CATEYE360DEGREE;
                    break;
                case TargetSetData.TargetTypeDefinition.ReflectiveFoilSticker:
                    prismType = TSControl.TPrismType.IM_REFLECTIVEFOILSTICKER;
                    break;
            }
            // The last argument is always true, whatever the target type.
            tsConrtol.SetPrismTypeAndID(prismType, id, isLedTarget, true);
        }


        /// <summary>
        /// ターゲットタイプを測定ターゲットタイプに変換する
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static TSControl.MsrTarget TargetTypeToMsrTarget(TargetSetData.TargetTypeDefinition targetType)
        {
            // Only DirectReflection and RefSheet get their own value; every other type, including
            // Prism, gives TARGET_PR.
            switch (targetType)
            {
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                    return TSControl.MsrTarget.TARGET_DR;

                case TargetSetData.TargetTypeDefinition.RefSheet:
                    return TSControl.MsrTarget.TARGET_RS;
            }
            return TSControl.MsrTarget.TARGET_PR;
        }

        /// <summary>
        /// ターゲットタイプを測定ターゲットタイプに変換する
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static MeasureTarget TargetTypeToMeasureTarget(TargetSetData.TargetTypeDefinition targetType)
        {
            // Every prism-style type maps to Prism; ReflectiveFoilSticker is not listed, so it and
            // any other unlisted type give Unknown.
            switch (targetType) 
            {
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                    return MeasureTarget.DirectReflection;

                case TargetSetData.TargetTypeDefinition.Prism:
                case TargetSetData.TargetTypeDefinition.Target360:
                case TargetSetData.TargetTypeDefinition.Target360ID:
                case TargetSetData.TargetTypeDefinition.T360LED:
                case TargetSetData.TargetTypeDefinition.T360SL_LED:
                case TargetSetData.TargetTypeDefinition.MT1000:
                case TargetSetData.TargetTypeDefinition.Prism360Degree:
                case TargetSetData.TargetTypeDefinition.Prism360DegreePrismConst:
                case TargetSetData.TargetTypeDefinition.Cateye360Degree:
                    return MeasureTarget.Prism;

                case TargetSetData.TargetTypeDefinition.RefSheet:
                    return MeasureTarget.RefSheet;
            }
            return MeasureTarget.Unknown;
        }

        /// <summary>
        /// 測定ターゲットタイプをターゲットタイプに変換する
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static TargetSetData.TargetTypeDefinition MeasureTargetToTargetType(MeasureTarget targetType)
        {
            // RefSheet maps to DirectReflection, as the inline comment notes. Unknown and any
            // other unlisted value fall through to Prism.
            switch (targetType)
            {
                case MeasureTarget.DirectReflection:
                    return TargetSetData.TargetTypeDefinition.DirectReflection;

                case MeasureTarget.RefSheet:
                    return TargetSetData.TargetTypeDefinition.DirectReflection;      // 基準面に対応

                case MeasureTarget.Prism:
                    return TargetSetData.TargetTypeDefinition.Prism;
            }
            return TargetSetData.TargetTypeDefinition.Prism;
        }
    }
}
