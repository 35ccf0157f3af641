/*
 * Shows live TS angles and offers commands that turn the instrument. The constructor turns on
 * angle updates and subscribes to AngleChanged. Each event formats the angles into ViewAngleData,
 * records the first reading as the start position, and passes the angles to SensorManager. The
 * turn methods each issue a single TurnTo or Flip, and Dispose undoes the subscription and
 * switches angle updates off.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ProjectSally.Ssi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brimeto.Ssi;

namespace ObveDex.Mobile.App
{
    public class UtilityJoystickView : BaseView
    {

        #region パブリック メソッド・プロパティ

        /// <summary>
        /// Becomes true on the first angle event, once _InitAngleData holds a reading.
        /// TurnInitPosition does nothing until then.
        /// </summary>
        bool _IsGetMeasureData;

        public UtilityJoystickView(DataCenter dataCenter, TSControl tsControl)
        {
            // Initialize runs before the subscription, so ViewAngleData already exists when the
            // first AngleChanged event arrives.
            Initialize();


            this.DataCenter = dataCenter;
            TSControl = tsControl;

            if (tsControl != null) {
                tsControl.AngleUpdateEnabled = true;
                tsControl.AngleChanged += TsControl_AngleChanged;
            }
        }

        private DataCenter DataCenter { get; set; }
        private TSControl TSControl { get; set; }

        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;

            ViewTitle = Resources.UtilityHardwareSettingSubMenu_JoyStick;

            ViewAngleData = new BaseViewObject();
            ViewAngleData.ViewControlType = ViewControlType.Angle;
            ViewAngleData.TextTemp1 = Resources.CommonAngle_HA;
            ViewAngleData.TextTemp2 = string.Empty;
            ViewAngleData.TextTemp3 = Resources.CommonAngle_VA;
            ViewAngleData.TextTemp4 = string.Empty;

            ViewList.Add(ViewAngleData);
        }
        /// <summary>
        /// The first angle reading seen after construction, used as the return point by
        /// TurnInitPosition.
        /// </summary>
        private TSControl.TMeasureAngleData _InitAngleData { get; set; }
        public override void OnInitialzeView()
        {
        }
        /// <summary>
        /// Updates the displayed angles and notifies sensors each time TSControl reports a new
        /// angle.
        /// </summary>
        private void TsControl_AngleChanged(object sender, EventArgs e)
        {
            string strHA = string.Empty;
            string strVA = string.Empty;

            Angle ha = Angle.DataEmpty;
            Angle va = Angle.DataEmpty;

            if (TSControl != null) {
                var angleData = TSControl.MeasureAngleData;
                var oldHA = Angle.DataEmpty;

                // With a current station, HA is shown and passed on relative to that station's
                // backsight angle.
                if (this.DataCenter != null && this.DataCenter.CurrentStation != null) {
                    strHA = AppResources.ToStringHA(angleData.HA,
                        this.DataCenter.CurrentStation.BackSightAngle);

                    oldHA = AppResources.ConvertHA(angleData.HA,
                        this.DataCenter.CurrentStation.BackSightAngle);

                    ha = AppResources.ConvertHA(angleData.HA,
                        this.DataCenter.CurrentStation.BackSightAngle);
                } else {
                    // Without a station, the text uses a zero backsight, and the raw HA is passed
                    // to SensorManager.
                    strHA = AppResources.ToStringHA(angleData.HA, 0.0);
                    oldHA = AppResources.ConvertHA(angleData.HA, 0.0);
                    ha = angleData.HA;

                }
                strVA = AppResources.ToStringVA(angleData.VA);
                va = AppResources.ConvertVA(angleData.VA);

                // Captures only the first reading, so later events never move the start position.
                if (!_IsGetMeasureData) {
                    _InitAngleData = new TSControl.TMeasureAngleData() {
                        HA = angleData.HA,
                        VA = angleData.VA
                    };
                    _IsGetMeasureData = true;
                }

                ViewAngleData.TextTemp2 = ToString(strHA);
                ViewAngleData.TextTemp4 = ToString(strVA);

                // Listeners receive the converted VA, and the HA chosen above.
                SensorManager.Notify(SensorEventType.IdleAngles, new HaVaAngles(ha, va));

            }


        }
        /// <summary>
        /// Right-aligns to a width of 15. For example, a 7-character angle string gets 8 leading
        /// spaces, so the values line up in the view.
        /// </summary>
        static string ToString(string str)
        {
            return string.Format("{0,15}", str);
        }
        public BaseViewObject ViewAngleData { get; private set; }
        public static string TabName {
            get { return Resources.UtilityHardwareSettingSubMenu_JoyStick; }
        }
        public enum OptionMenuItem
        {
            InitPosition,Sttings,
            /// <summary>
            /// Aliases share the values of InitPosition and Sttings, so either name selects the
            /// same menu entry.
            /// </summary>
            UtilityRotateInitSetting = InitPosition,
            UtilityRotateCenterSetting = Sttings,
        }
        public override List<SelectItemData> OptionMenuDatas {
            get {
                List<SelectItemData> datas = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.JoyStick_InitTurn, OptionMenuItem.InitPosition, ref datas);
                SelectItemData.AddMenuItem(Resources.CommonCaption_Settings, OptionMenuItem.Sttings, ref datas);
                return datas;
            }
        }
        #endregion


        #region プレゼンターメソッド

        public void TurnToFlip()
        {
            if(TSControl != null) {
                TSControl.Flip(false, null);
            }
        }
        /// <summary>
        /// Keeps the current VA and turns HA to zero. With a station that is set up, the target is
        /// the backsight angle, unless the H0 direction setting is Instrument.
        /// </summary>
        public void TurnToHa0()
        {
            if (TSControl != null) {
                Angle va = TSControl.MeasureAngleData.VA;
                double ha = 0;

                if (this.DataCenter.CurrentStation != null && this.DataCenter.CurrentStation.SetupDone) {
                    AnglePrmIO prmIo = new AnglePrmIO();
                    prmIo.Read();
                    ha = prmIo.H0Direction == H0DirectionType.Instrument ? 0.0 : this.DataCenter.CurrentStation.BackSightAngle;
                }

                TSControl.TurnTo(ha, va, false, null);
            }
        }

        public void TurnToVa90()
        {
            if (TSControl != null) {
                Angle ha = TSControl.MeasureAngleData.HA;
                // Math.PI/2 is 90 degrees in radians; HA stays where it is.
                TSControl.TurnTo(ha, Math.PI/2, false, null);
            }
        }

        public static string CaptureRotateFlip {
            get { return Resources.SurveyTraverseMenuItem_Flip; }
        }

        public static string CaptureRotateHA0 {
            get { return Resources.UtilityJoystick_RotateHA0; }
        }

        public static string CaptureRotateVA90 {
            get { return Resources.UtilityJoystick_RotateVA90; }
        }

        /// <summary>
        /// Turns back to the first recorded angles. In auto lock mode it then waits briefly for the
        /// target lock.
        /// </summary>
        public async Task TurnInitPosition() 
        {
            try {
                if (_IsGetMeasureData && TSControl != null) {
                    TSControl.TurnTo(_InitAngleData.HA, _InitAngleData.VA, true, null);

                    if (TSControl.IsAutoLockMode()) {
                        int count = 0;
                        // Polls every 100 ms and stops after 10 waits, so it waits about 1 second
                        // at most. It continues without error if the lock never comes.
                        while (!TSControl.IsTargetIdLocked) {
                            if (count == 10) {
                                //カウント数が規定値以上であれば、抜ける
                                break;
                            }
                            await Task.Delay(100);
                            count++;
                        }
                    }

                }
            } catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Reverses the constructor's setup, so this view stops receiving angle events and
        /// TSControl stops angle updates.
        /// </summary>
        public void Dispose()
        {
            var tsControl = this.TSControl;
            if(tsControl != null) {
                tsControl.AngleUpdateEnabled = false;
                tsControl.AngleChanged -= TsControl_AngleChanged;
            }
        }
        #endregion

    }
}
