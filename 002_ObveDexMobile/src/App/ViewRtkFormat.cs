/*
 * Provides a selection item for the RTK correction data format. It offers CMRplus, CMR, RTCM30 and
 * RTCM32, in that order, with fixed upper-case labels. Item reads the selected
 * CorrectionDataFormat from SelectItemData and stores a new one with its label.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using Brimeto.Ssi.Interfaces.Gnss.Rtk;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    public class ViewRtkFormat : ViewObject
    {
        public ViewRtkFormat()
        {
            StackList.Add(GetSelectItemData(CorrectionDataFormat.CMRplus));
            StackList.Add(GetSelectItemData(CorrectionDataFormat.CMR));
            StackList.Add(GetSelectItemData(CorrectionDataFormat.RTCM30));
            StackList.Add(GetSelectItemData(CorrectionDataFormat.RTCM32));

            TextMain = Resources.DataEditFormCtrlList_Data;
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// The setter accepts any CorrectionDataFormat, not only the four listed, and labels it
        /// through ToString.
        /// </summary>
        public CorrectionDataFormat Item
        {
            get => (CorrectionDataFormat)SelectItemData.Data;
            set => SetData(value, ToString(value));
        }

        public override string ToString() => ToString(Item);

        /// <summary>
        /// RTCM23 has a label even though it is not offered. Any value without its own case is
        /// shown as CMRX.
        /// </summary>
        private static string ToString(CorrectionDataFormat input)
        {
            switch (input)
            {
                case CorrectionDataFormat.RTCM32:
                    return "RTCM32";
                case CorrectionDataFormat.RTCM30:
                    return "RTCM30";
                case CorrectionDataFormat.RTCM23:
                    return "RTCM23";
                case CorrectionDataFormat.CMR:
                    return "CMR";
                case CorrectionDataFormat.CMRplus:
                    return "CMRPLUS";
                default:
                    return "CMRX";
            }
        }

        private static SelectItemData GetSelectItemData(CorrectionDataFormat input) => new SelectItemData(input, ToString(input));
    }
}
