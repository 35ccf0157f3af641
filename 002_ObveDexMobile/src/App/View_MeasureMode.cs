/*
 * Measure mode selector whose options depend on the connected receiver. Normal is always offered,
 * bubble measurement is added for a receiver whose antenna is not one of three IDs, and IMU
 * measurement is added only when the antenna supports IMU and the receiver's inertial navigation
 * mode is survey pole. With no receiver, only Normal is listed. The selection starts on Normal,
 * and Item stores and reads the mode through SetData and SelectItemData.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測定方法
    /// </summary>  
    public class View_MeasureMode : ViewObject
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public View_MeasureMode(GNSSControl gnssControl)
        {
            // スタック項目を設定
            StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.MeasureMode.Normal, ToString(MeasureSettingGNSSPrmIO.MeasureMode.Normal)));
            // 気泡管測定
            if (gnssControl != null 
                && gnssControl.InstInformation.AntennaID != 608         // 608番AntennaID
                && gnssControl.InstInformation.AntennaID != 669        // 669番AntennaID
                && gnssControl.InstInformation.AntennaID != 763) // 763番AntennaID
            {
                // The three excluded IDs match the R4s, DA2 and R580 values in
                // AntennaVM.Antenna_ID.
                StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.MeasureMode.Bubble, ToString(MeasureSettingGNSSPrmIO.MeasureMode.Bubble)));
            }
            // IMUが接続されている場合のみIMU測定を追加する
            if (gnssControl != null && AntennaVM.IsSupportedIMU(gnssControl.InstInformation.AntennaID) && gnssControl.GetInertialNavigationMode() == GNSSControl.InertialNavigationMode.SurveyPole)
            {
                // For example, a receiver reporting 720 (R980) in survey pole mode gets Normal,
                // Bubble and IMU, while one reporting 608 gets only Normal.
                StackList.Add(new SelectItemData(MeasureSettingGNSSPrmIO.MeasureMode.IMU, ToString(MeasureSettingGNSSPrmIO.MeasureMode.IMU)));
            }

            // 表示項目に設定
            TextMain = Properties.Resources.ViewTitle_MeasureStart;
            // Normal is chosen by default because it is the only option that is always present.
            Item = MeasureSettingGNSSPrmIO.MeasureMode.Normal;
            ViewControlType = ViewControlType.Select;
        }

        /// <summary>
        /// 測定方法
        /// </summary>
        public MeasureSettingGNSSPrmIO.MeasureMode Item
        {
            get => (MeasureSettingGNSSPrmIO.MeasureMode)SelectItemData.Data;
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
        private static string ToString(MeasureSettingGNSSPrmIO.MeasureMode input)
        {
            // Any mode outside the three known values gets an empty label.
            switch (input)
            {
                case MeasureSettingGNSSPrmIO.MeasureMode.Normal:
                    return Properties.Resources.Common_Normal;

                case MeasureSettingGNSSPrmIO.MeasureMode.Bubble:
                    return Properties.Resources.Common_Bubble;

                case MeasureSettingGNSSPrmIO.MeasureMode.IMU:
                    return Properties.Resources.Common_IMU;

                default:
                    return string.Empty;
            }
        }
    }
}
