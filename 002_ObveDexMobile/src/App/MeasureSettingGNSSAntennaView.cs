/*
 * Concrete antenna settings screen that loads saved GNSS measurement settings into the shared view
 * items and writes them back. On initialization it fills each item from storage and hides the
 * averaging, measure mode and bubble items for an RTK base. It also makes sure the shared
 * CommonData.MeasureSetting exists and holds the stored values. DoWork first saves the current
 * screen values and their edit history, then copies the main values into CommonData.MeasureSetting
 * and records them.
 */
using System;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class MeasureSettingGNSSAntennaView : BaseMeasureSettingGNSSView
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public MeasureSettingGNSSAntennaView(GNSSControl gnssControl) : base(gnssControl)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            //IOデータ
            MeasureSettingGNSSPrmIO io = new MeasureSettingGNSSPrmIO();
            io.Read();

            //画面のセットを行う
            ViewAverageCount.Item = io.AverageCount;

            // IsRTKBase and VisibleRecordType are read here, so they must be set before this
            // method runs.
            ViewAverageCount.Visible = !IsRTKBase;

            ViewAntennaHeight.Item = io.AntennaHeight;


            AntennaVM.Antenna_ID antennaid = GNSSControl != null ? (AntennaVM.Antenna_ID)GNSSControl.InstInformation.AntennaID : io.AntennaID;
            // The antenna is chosen again from the receiver when connected, so a stored ID only
            // applies when no receiver is present.
            ViewAntennaType.Item = new AntennaVM(antennaid);

            ViewRecordType.Item = io.RecordType;
            ViewRecordType.Visible = VisibleRecordType;

            ViewMeasureMode.Item = io.Measure;
            ViewMeasureMode.Visible = !IsRTKBase;

            ViewBubbleLimit.Item = io.BubbleLimit;
            ViewBubbleLimit.Visible = !IsRTKBase;

            ViewBubbleSence.Item = io.BubbleSence;
            ViewBubbleSence.Visible = !IsRTKBase;

            //記録データを覚えておく
            if (CommonData.MeasureSetting == null)
            {
                CommonData.MeasureSetting = new MeasureSettingGNSSPrmIO();
            }
            // Re-reading even an existing object resets the shared copy to what is stored,
            // discarding any earlier in-memory changes.
            CommonData.MeasureSetting.Read();
        }

        public async Task DoWork()
        {
            // Saving runs before the shared copy is updated, so storage already holds the screen
            // values when RecodeData is awaited.
            WriteAnttena();
            WriteStack();

            if (CommonData.MeasureSetting != null)
            {
                // Only average count, both heights, antenna ID and record type are copied into the
                // shared setting.
                CommonData.MeasureSetting.AverageCount = ViewAverageCount.Item;
                CommonData.MeasureSetting.AntennaHeight = ViewAntennaHeight.Item;
                CommonData.MeasureSetting.AntennaTotalHeight = ViewAntennaTotalHeight.Item;
                AntennaVM antenna = ViewAntennaType.Item;
                CommonData.MeasureSetting.AntennaID = antenna.AntennaId;
                CommonData.MeasureSetting.RecordType = ViewRecordType.Item;

                await CommonData.RecodeData();
            }
        }

        /// <summary>
        /// Changes a counter on the shared CommonData.
        /// </summary>
        public void TabCountUp()
        {
            CommonData.TabCount++;
        }

        #region "private メソッド"
        /// <summary>
        /// アンテナを書き込む
        /// </summary>
        private void WriteAnttena()
        {
            // A new object is filled from the screen alone, so the saved values come from what the
            // screen currently shows.
            MeasureSettingGNSSPrmIO io = new MeasureSettingGNSSPrmIO();

            io.AverageCount = ViewAverageCount.Item;
            io.AntennaHeight = ViewAntennaHeight.Item;
            // The total height stored is the value the change handlers computed, not a fresh sum.
            io.AntennaTotalHeight = ViewAntennaTotalHeight.Item;
            AntennaVM antenna = ViewAntennaType.Item;
            io.AntennaID = antenna.AntennaId;
            io.RecordType = ViewRecordType.Item;
            io.Measure = ViewMeasureMode.Item;
            io.BubbleLimit = ViewBubbleLimit.Item;
            io.BubbleSence = ViewBubbleSence.Item;
            io.WriteAnttena();
        }
        #endregion
    }
}
