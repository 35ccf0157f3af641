/*
 * Edits the green laser pointer's beam strength and flashing setting. OnInitialzeView reads the
 * stored LaserPointerGreenPrmIO values and maps the stored operation mode onto the local
 * LaserGreenStrength choices. DoWork maps the choices back and saves them. When a TSControl was
 * supplied and its green laser switch is ON, DoWork also sends them to the instrument. The two
 * nested item classes hold a LaserGreenStrength value and a bool respectively.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System.Threading.Tasks;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.App
{
    public class UtilityLaserPointerGreenSettingView : BaseView
    {
        /// <summary>
        /// tsControl may be null, in which case DoWork only saves the settings.
        /// </summary>
        public UtilityLaserPointerGreenSettingView(ObveDex.Mobile.Communications.TSControl tsControl)
        {
            Initialize();
            TSControl = tsControl;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();

            // ビュー名
            ViewTitle = Properties.Resources.UtilityLaserPointerGreen_Title;

            // ビームの強度
            ViewLaserGreenStrengthStyle = new View_LaserGreenStrengthStyle();
            ViewList.Add(ViewLaserGreenStrengthStyle);

            // 点滅
            ViewLaserGreenFlushStyle = new View_LaserGreenFlushStyle();
            ViewList.Add(ViewLaserGreenFlushStyle);
        }

        private TSControl TSControl {get;set;}

        #region 表示項目の属性

        /// <summary>
        /// ビームの強度
        /// </summary>
        public View_LaserGreenStrengthStyle ViewLaserGreenStrengthStyle { get; private set; }
        /// <summary>
        /// 点滅
        /// </summary>
        public View_LaserGreenFlushStyle ViewLaserGreenFlushStyle { get; private set; }
        #endregion

        #region イベント

        public override void OnInitialzeView()
        {
            LaserPointerGreenPrmIO LaserPointerGreenPrmIO = new LaserPointerGreenPrmIO();
            LaserPointerGreenPrmIO.Read();

            // Any operation mode other than LowLight and Flash, including unlisted ones, is shown
            // as Standard.
            switch (LaserPointerGreenPrmIO.OperationMode)
            {
                case LaserPointerOperationMode.LowLight:
                    ViewLaserGreenStrengthStyle.Item = View_LaserGreenStrengthStyle.LaserGreenStrength.LowLight;
                    break;

                default:
                case LaserPointerOperationMode.Standard:
                    ViewLaserGreenStrengthStyle.Item = View_LaserGreenStrengthStyle.LaserGreenStrength.Standard;
                    break;

                case LaserPointerOperationMode.Flash:
                    ViewLaserGreenStrengthStyle.Item = View_LaserGreenStrengthStyle.LaserGreenStrength.Flash;
                    break;
            }

            ViewLaserGreenFlushStyle.Item = LaserPointerGreenPrmIO.FlashMode;
        }

        public async Task DoWork()
        {
            LaserPointerGreenPrmIO LaserPointerGreenPrmIO = new LaserPointerGreenPrmIO();
            LaserPointerGreenPrmIO.Read();

            // A strength outside the three cases leaves OperationMode as it was read from storage.
            switch (ViewLaserGreenStrengthStyle.Item)
            {
                case View_LaserGreenStrengthStyle.LaserGreenStrength.LowLight:
                    LaserPointerGreenPrmIO.OperationMode = LaserPointerOperationMode.LowLight;
                    break;

                case View_LaserGreenStrengthStyle.LaserGreenStrength.Standard:
                    LaserPointerGreenPrmIO.OperationMode = LaserPointerOperationMode.Standard;
                    break;

                case View_LaserGreenStrengthStyle.LaserGreenStrength.Flash:
                    LaserPointerGreenPrmIO.OperationMode = LaserPointerOperationMode.Flash;
                    break;
            }

            LaserPointerGreenPrmIO.FlashMode = ViewLaserGreenFlushStyle.Item;
            // The settings are saved before the instrument update and whether or not it happens.
            LaserPointerGreenPrmIO.Write();

            // Only a green laser that is switched on receives the new mode and flash setting at
            // once. Otherwise saving is the only effect.
            if (TSControl != null && TSControl.LaserPointerGreen == TSControl.HardwareSwitch.ON)
            {
                // Both values are written into the GreenLaserPrmSXSeries part of the parameter
                // object.
                TSControl.GreenLaserPrm greenLaserPrm = new TSControl.GreenLaserPrm();
                greenLaserPrm.GreenLaserPrmSXSeries.OperationMode = LaserPointerGreenPrmIO.OperationMode;
                greenLaserPrm.GreenLaserPrmSXSeries.FlashMode = LaserPointerGreenPrmIO.FlashMode;
                await TSControl.SetLaserPointerGreenStateAsync(greenLaserPrm);
            }
        }
        #endregion

        #region 各項目の定義

        /// <summary>
        /// ビームの強度
        /// </summary>
        public class View_LaserGreenStrengthStyle : ViewObject
        {
            public View_LaserGreenStrengthStyle()
            {
                TextMain = Properties.Resources.UtilityLaserPointerGreenStrength;
                ViewControlType = ViewControlType.Select;

                // AddStack clears the list first, so exactly three entries remain even if it is
                // called again.
                AddStack();
            }

            private void AddStack()
            {
                StackList.Clear();
                StackList.Add(new SelectItemData(LaserGreenStrength.LowLight, ToString(LaserGreenStrength.LowLight)));
                StackList.Add(new SelectItemData(LaserGreenStrength.Standard, ToString(LaserGreenStrength.Standard)));
                StackList.Add(new SelectItemData(LaserGreenStrength.Flash, ToString(LaserGreenStrength.Flash)));
            }

            public LaserGreenStrength Item
            {
                get { return (LaserGreenStrength)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }
            /// <summary>
            /// The display text is worked out from Item through the static ToString.
            /// </summary>
            public override string ToString() { return ToString(Item); }

            // modeに対応する表示文字
            private static string ToString(LaserGreenStrength mode)
            {
                switch (mode)
                {
                    case LaserGreenStrength.LowLight: return Properties.Resources.UtilityLaserPointerGreenStrength_LowLight;
                    // Unlisted values fall back to the Standard text.
                    default:
                    case LaserGreenStrength.Standard: return Properties.Resources.UtilityLaserPointerGreenStrength_Standard;
                    case LaserGreenStrength.Flash: return Properties.Resources.UtilityLaserPointerGreenStrength_Flash;
                }
            }

            /// <summary>
            /// Local choices for the strength item, converted to and from LaserPointerOperationMode
            /// by the switch statements in OnInitialzeView and DoWork.
            /// </summary>
            public enum LaserGreenStrength
            {
                LowLight = 0,
                Standard = 1,
                Flash    = 2,
            }
        }

        /// <summary>
        /// 点滅
        /// </summary>
        public class View_LaserGreenFlushStyle : ViewObject
        {
            public View_LaserGreenFlushStyle()
            {
                TextMain = Properties.Resources.UtilityLaserPointerGreenFlush;
                ViewControlType = ViewControlType.Select;

                AddStack();
            }

            private void AddStack()
            {
                StackList.Clear();
                // Off is listed first and on second.
                StackList.Add(new SelectItemData(false, ToString(false)));
                StackList.Add(new SelectItemData(true, ToString(true)));
            }

            public bool Item
            {
                get { return (bool)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }
            public override string ToString() { return ToString(Item); }

            // modeに対応する表示文字
            private static string ToString(bool mode)
            {
                // A false value shows the OFF text and a true value shows the ON text.
                if(mode == false)
                {
                    return Properties.Resources.UtilityLaserPointerGreenFlush_OFF;
                }

                return Properties.Resources.UtilityLaserPointerGreenFlush_ON;
            }
        }
        #endregion
    }
}
