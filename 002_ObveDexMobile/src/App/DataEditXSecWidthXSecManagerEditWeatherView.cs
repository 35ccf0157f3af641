/*
 * Edits weather, wind, temperature and pressure for a cross-section point set on a settings tab.
 * OnInitialzeView fills the four rows, taking weather and wind from the point set and temperature
 * and pressure from XSecManageData.ReadTempPressPrm. When an existing set is edited, it locks the
 * temperature and pressure rows. DoWork runs when the window closes and copies weather and wind
 * back to the point set. Temperature and pressure leave the screen only when a new set is
 * inserted, through the weather and correction parameters. Only the temperature and pressure rows
 * use stacks.
 */
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /*****************************************************************/
    /// <summary>
    /// 横断図管理設定画面クラス(天気タブ)
    /// </summary>
    /*****************************************************************/
    public class DataEditXSecWidthXSecManagerEditWeatherView : BaseView
    {
        /*****************************************************************/
        /// <summary>
        /// constructer
        /// </summary>
        /// <param name="xSecManageData">横断図管理設定データ</param>
        /*****************************************************************/
        public DataEditXSecWidthXSecManagerEditWeatherView(XSecWidthManageData xSecManageData)
        {
            // XSecManageData is stored first; Initialize only builds the rows and does not read
            // it.
            XSecManageData = xSecManageData;
            Initialize();
        }

        /*****************************************************************/
        /// <summary>
        /// 初期化
        /// </summary>
        /*****************************************************************/
        private void Initialize()
        {
            ViewList = new System.Collections.Generic.List<BaseViewObject>();
            // This tab uses the same title resource as the info tab.
            ViewTitle = Properties.Resources.RoadPlanXSection_Title;
            LayoutType = LayoutType.Setting;
            // The weather and wind rows get no stack path or arrow image, unlike the temperature
            // and pressure rows, and WriteStack and OnSetStackItems leave them out.
            ViewWeather = new ViewWeather { TextMain = Properties.Resources.SettingsWeatherCode };
            ViewList.Add(ViewWeather);
            ViewWind = new ViewWind { TextMain = Properties.Resources.SettingsWindCode };
            ViewList.Add(ViewWind);
            ViewTemperature = new ViewTemperature
            {
                TextMain = Properties.Resources.SettingsCorrection_Temperature,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"Common\Temperature")
            };
            ViewList.Add(ViewTemperature);
            ViewPressure = new ViewPressure
            {
                TextMain = Properties.Resources.SettingsCorrection_Pressure,
                ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow),
                StackPath = StackTool.GetStackPath(null, @"Common\Pressure")
            };
            ViewList.Add(ViewPressure);
        }

        /*****************************************************************/
        /// <summary>
        /// 横断図管理設定データ
        /// </summary>
        /*****************************************************************/
        private XSecWidthManageData XSecManageData { get; set; }

        /*****************************************************************/
        /// <summary>
        /// 天気
        /// </summary>
        /*****************************************************************/
        public ViewWeather ViewWeather { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 風力
        /// </summary>
        /*****************************************************************/
        public ViewWind ViewWind { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 温度
        /// </summary>
        /*****************************************************************/
        public ViewTemperature ViewTemperature { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// 気圧
        /// </summary>
        /*****************************************************************/
        public ViewPressure ViewPressure { get; private set; }

        /*****************************************************************/
        /// <summary>
        /// タブ名
        /// </summary>
        /*****************************************************************/
        public static string TabName
        {
            get { return Properties.Resources.DataEditXSecWidthTab_Weather; }
        }

        /*****************************************************************/
        /// <summary>
        /// Window Close時の処理
        /// </summary>
        /*****************************************************************/
        public void DoWork()
        {
            // Only weather and wind are stored on the point set; no temperature or pressure is
            // written to it here.
            var xMeasurePnts = XSecManageData.XMeasurePnts;
            xMeasurePnts.WeatherCode = ViewWeather.Item;
            xMeasurePnts.WindScale = ViewWind.Item;

            // In insert mode all four values are written to the stored parameters; each block is
            // read first, and only the named fields are replaced before Write.
            if (XSecManageData.XSectionManageType == XSectionManageType.Insert)
            {
                var weatherPrmIO = new WeatherPrmIO();
                weatherPrmIO.Read();
                weatherPrmIO.Weather = ViewWeather.Item;
                weatherPrmIO.Wind = ViewWind.Item;
                weatherPrmIO.Write();

                // Temperature and pressure go to the correction parameters, which are separate
                // from weather and wind.
                var correctionPrmIO = new CorrectionPrmIO();
                correctionPrmIO.Read();
                correctionPrmIO.Temperature = ViewTemperature.Item;
                correctionPrmIO.Pressure = ViewPressure.Item;
                correctionPrmIO.Write();
            }

            // The stack write happens in both modes, after any parameter writes.
            WriteStack();
        }

        /*****************************************************************/
        /// <summary>
        /// スタック処理
        /// </summary>
        /*****************************************************************/
        private void WriteStack()
        {
            // Only the two rows with stack paths take part, and each writes its stack before
            // either one reads its stack back.
            ViewTemperature.WriteStack();
            ViewPressure.WriteStack();

            ViewTemperature.ReadStack();
            ViewPressure.ReadStack();
        }

        /*****************************************************************/
        /// <summary>
        /// 初期表示処理
        /// </summary>
        /*****************************************************************/
        public override void OnInitialzeView()
        {
            // Edit mode makes temperature and pressure display-only; insert mode leaves them
            // editable.
            SetViewData(XSecManageData.XSectionManageType == XSectionManageType.Edit);
        }

        /*****************************************************************/
        /// <summary>
        /// 各画面項目へデータ設定
        /// </summary>
        /// <param name="isEdit">編集モードの場合、データを表示のみ</param>
        /*****************************************************************/
        private void SetViewData(bool isEdit)
        {
            // ReadTempPressPrm must assign both out values, so the rows show what it reads and the
            // initial values 20.0 and 1024.0 never reach them.
            Temperature temperature = (Temperature)20.0;
            Pressure pressure = (Pressure)1024.0;
            XSecManageData.ReadTempPressPrm(out temperature, out pressure);

            // A null WeatherCode or WindScale on the point set is shown as Undefined.
            ViewWeather.Item = XSecManageData.XMeasurePnts.WeatherCode ?? WeatherCode.Undefined;
            ViewWind.Item = XSecManageData.XMeasurePnts.WindScale ?? WindScale.Undefined;
            ViewTemperature.Item = temperature;
            ViewPressure.Item = pressure;

            // In edit mode only temperature and pressure are locked; weather and wind stay
            // editable, which matches DoWork writing those two back to the point set in both
            // modes.
            if (isEdit)
            {
                ViewTemperature.ReadOnly = true;
                ViewPressure.ReadOnly = true;
            }
        }

        /*****************************************************************/
        /// <summary>
        /// Data入力画面から戻ってきたときに、受け取ったデータをセット
        /// </summary>
        /// <param name="item">StackItemに設定する項目</param>
        /// <returns></returns>
        /*****************************************************************/
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Returned input goes to the temperature or pressure row only when that row is
            // SelItem; any other selection is ignored.
            if(SelItem == ViewTemperature)
            {
                await ViewTemperature.SetStackItem(item);
            }
            else if(SelItem == ViewPressure)
            {
                await ViewPressure.SetStackItem(item);
            }
        }
    }
}
