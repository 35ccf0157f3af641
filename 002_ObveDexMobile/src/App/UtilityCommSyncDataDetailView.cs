/*
 * Builds the rows of a detail screen that list each synced setting whose data recorder value and
 * TS value differ, read from the SyncData of the TSControl given at construction. OnInitialzeView
 * checks six settings in a fixed order (prism constant, target type, average count, temperature,
 * pressure, 0 direction). It adds one row per mismatch through Add, which shows the two values as
 * "DR / TS". The two ToString overloads turn enum values into resource text.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Communications.TSControlDR;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 通信 > データレコーダ接続時に、データレコーダ側と TS 側で違っていた設定の一覧ビュー
    /// （比べ方は Utility.IsSameSyncData と同じで、片方が空の値は違いに数えない）
    /// </summary>
    public class UtilityCommSyncDataDetailView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tsControl">TS通信コントロール</param>
        public UtilityCommSyncDataDetailView(TSControl tsControl)
        {
            TSControl = tsControl;
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.MainMenu_Utility_InitSett;
            LayoutType = LayoutType.Normal;
        }

        private TSControl TSControl { get; set; }

        public override void OnInitialzeView()
        {
            // The list is cleared first so that calling this again rebuilds the rows instead of
            // appending duplicates.
            ViewList.Clear();
            // If the control or its SyncData is null, the view stays with no rows.
            DoYouSetData sync = TSControl != null ? TSControl.SyncData : null;
            if (sync == null)
            {
                return;
            }

            if (sync.PrismConstDR != Distance.DataEmpty && sync.PrismConstTS != Distance.DataEmpty && sync.PrismConstDR != sync.PrismConstTS)
            {
                Add(Resources.TargetSet_PrismConst, AppResources.ToString(sync.PrismConstDR), AppResources.ToString(sync.PrismConstTS));
            }
            if (sync.TargetTypeDR != MeasureTarget.Unknown && sync.TargetTypeTS != MeasureTarget.Unknown && sync.TargetTypeDR != sync.TargetTypeTS)
            {
                Add(Resources.TargetSet_Target, ToString(sync.TargetTypeDR), ToString(sync.TargetTypeTS));
            }
            if (sync.AverageDR != Distance.DataEmpty && sync.AverageTS != Distance.DataEmpty && sync.AverageDR != sync.AverageTS)
            {
                // The average count is held as a Distance and is cut to an int for display, so 3.0
                // shows as "3" and 2.9 shows as "2".
                Add(Resources.TargetSet_AverageCount, ((int)(double)sync.AverageDR).ToString(), ((int)(double)sync.AverageTS).ToString());
            }
            if (sync.TemperatureDR != Temperature.DataEmpty && sync.TemperatureTS != Temperature.DataEmpty && sync.TemperatureDR != sync.TemperatureTS)
            {
                Add(Resources.SettingsCorrection_Temperature, new SelectItemData(sync.TemperatureDR).Text, new SelectItemData(sync.TemperatureTS).Text);
            }
            if (sync.PressureDR != Pressure.DataEmpty && sync.PressureTS != Pressure.DataEmpty && sync.PressureDR != sync.PressureTS)
            {
                Add(Resources.SettingsCorrection_Pressure, new SelectItemData(sync.PressureDR).Text, new SelectItemData(sync.PressureTS).Text);
            }
            if (sync.V0DirectionDR != Distance.DataEmpty && sync.V0DirectionTS != Distance.DataEmpty && sync.V0DirectionDR != sync.V0DirectionTS)
            {
                // The 0 direction value is held as a Distance and is cut to an int, then cast to
                // AngleV0Direction for its label.
                Add(Resources.UtilityInitSettAngle_0DirectionVA, ToString((AngleV0Direction)(int)(double)sync.V0DirectionDR), ToString((AngleV0Direction)(int)(double)sync.V0DirectionTS));
            }
        }

        /// <summary>
        /// 1 行追加（データレコーダ側 / TS 側）
        /// </summary>
        private void Add(string title, string valueDR, string valueTS)
        {
            // For example, DR "Prism" and TS "Sheet" give the value text "Prism / Sheet" under the
            // given title.
            ViewList.Add(new ViewDetail(title, string.Format("{0} / {1}", valueDR, valueTS)));
        }

        /// <summary>
        /// Any value other than DirectReflection or RefSheet falls to the default case and shows
        /// the prism label.
        /// </summary>
        private static string ToString(MeasureTarget target)
        {
            switch (target)
            {
                case MeasureTarget.DirectReflection:
                    return Resources.TargetSet_TargetTypeDirectReflection;
                case MeasureTarget.RefSheet:
                    return Resources.TargetSet_TargetTypeRefSheet;
                default:
                    return Resources.TargetSet_TargetTypePrism;
            }
        }

        /// <summary>
        /// Every value except Horizontal is shown with the top label.
        /// </summary>
        private static string ToString(AngleV0Direction direction)
        {
            return direction == AngleV0Direction.Horizontal
                ? Resources.UtilityInitSettAngle_0DirectionVA_Horizontal
                : Resources.UtilityInitSettAngle_0DirectionVA_Top;
        }
    }
}
