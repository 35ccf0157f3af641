/*
 * Bubble sensitivity selector that offers a fixed list of four sensitivity levels and starts on
 * the 40-minute level. The selected enum value and its label are stored together through SetData,
 * and Item reads the value back by casting the stored data. A private static mapping turns each
 * level into its label.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 気泡管感度
    /// </summary>  
    public class View_BubbleSence : ViewObject
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public View_BubbleSence()
        {
            // スタック項目を設定
            StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.Bubble.Sense20min, ToString(MeasureSettingGNSSPrmIO.Bubble.Sense20min)));
            // Items are added in rising order of sensitivity, which is the order shown to the
            // user.
            StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.Bubble.Sense40min, ToString(MeasureSettingGNSSPrmIO.Bubble.Sense40min)));
            StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.Bubble.Sense60min, ToString(MeasureSettingGNSSPrmIO.Bubble.Sense60min)));
            StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.Bubble.Sense80min, ToString(MeasureSettingGNSSPrmIO.Bubble.Sense80min)));

            // 表示項目に設定
            TextMain = Properties.Resources.ViewTitle_BubbleSense;
            // Sets the default so Item has a value before any saved setting is applied.
            Item = MeasureSettingGNSSPrmIO.Bubble.Sense40min;
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// 気泡管感度
        /// </summary>
        public MeasureSettingGNSSPrmIO.Bubble Item
        {
            // The direct cast assumes the stored data is a Bubble value set through this property.
            get => (MeasureSettingGNSSPrmIO.Bubble)SelectItemData.Data;
            set
            {
                SetData(value, ToString(value));
            }
        }

        /// <summary>
        /// Override To String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return SelectItemData.Text;
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string ToString(MeasureSettingGNSSPrmIO.Bubble input)
        {
            // Known levels get fixed minute labels; any other value gets an empty label.
            switch (input)
            {
                case MeasureSettingGNSSPrmIO.Bubble.Sense8min:
                    return @"8分";

                case MeasureSettingGNSSPrmIO.Bubble.Sense20min:
                    return @"20分";

                case MeasureSettingGNSSPrmIO.Bubble.Sense40min:
                    return @"40分";

                case MeasureSettingGNSSPrmIO.Bubble.Sense60min:
                    return @"60分";

                case MeasureSettingGNSSPrmIO.Bubble.Sense80min:
                    return @"80分";

                default:
                    return string.Empty;
            }
        }
    }
}
