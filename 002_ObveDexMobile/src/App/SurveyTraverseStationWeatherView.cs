/*
 * Lets the user edit weather code, wind scale, temperature and pressure for a traverse station.
 * Values are loaded from the station's database row, or from the weather and correction parameters
 * for a station with no row yet. DoWork copies the edited values onto
 * TraverseData.TraverseStation. It also computes an atmospheric PPM value through the TSControl
 * sensor data when meteorological correction is enabled. When StationID is 0, it writes weather,
 * wind, temperature, pressure and PPM back to the parameter stores. Only temperature and pressure
 * have input stacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class SurveyTraverseStationWeatherView : BaseView
    {
        /// <summary>
        /// The tsControl may be null. GetViewData then leaves PPM at 0.
        /// </summary>
        public SurveyTraverseStationWeatherView(TraverseData data, TSControl tsControl)
        {
            TraverseData = data;
            TSControl = tsControl;
            Initalize();
        }

        /// <summary>
        /// Weather and wind get no stack path or drop-down image, so WriteStack and OnSetStackItems
        /// handle only temperature and pressure.
        /// </summary>
        private void Initalize()
        {
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Setting;
            ViewTitle = Resources.SurveyTraverseTitle_Settings;

            ViewWeather = new ViewWeather();
            ViewWeather.TextMain = Resources.SettingsWeatherCode;
            ViewList.Add(ViewWeather);

            ViewWind = new ViewWind();
            ViewWind.TextMain = Resources.SettingsWindCode;
            ViewList.Add(ViewWind);

            ViewTemperature = new ViewTemperature();
            ViewTemperature.TextMain = Resources.SettingsCorrection_Temperature;
            ViewTemperature.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewTemperature.StackPath = StackTool.GetStackPath(null, "Common\\Temperature");
            ViewList.Add(ViewTemperature);

            ViewPressure = new ViewPressure();
            ViewPressure.TextMain = Resources.SettingsCorrection_Pressure;
            ViewPressure.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPressure.StackPath = StackTool.GetStackPath(null, "Common\\Pressure");
            ViewList.Add(ViewPressure);
        }

        protected TraverseData TraverseData { get; set; }
        /// <summary>
        /// Passed to GetStationID when the screen opens. A value of 0 makes GetViewData write the
        /// edited values back to the weather and correction parameters.
        /// </summary>
        public int StationID { get; set; }
        public TSControl TSControl { get; set; }
        public ViewWeather ViewWeather { get; private set; }
        public ViewWind ViewWind { get; private set; }
        public ViewTemperature ViewTemperature { get; private set; }
        public ViewPressure ViewPressure { get; private set; }

        public override void OnInitialzeView()
        {
            TsuikaiStation traverseStation = TraverseData.TraverseStation;
            if (traverseStation != null)
            {
                // StationIDを求める
                int stationID = SurveyTraverseStationInfoView.GetStationID(traverseStation, this.StationID);

                // Station情報読み込み
                WeatherCode weather;
                WindScale wind;
                Temperature temp;
                Pressure press;
                // The resolved stationID picks the database row to read.
                ReadTempPressPrm(TraverseData.DataCenter, stationID, out weather, out wind, out temp, out press);

                // 読み込んだ情報を元に画面表示データを作成する
                ViewWeather.Item = weather;
                ViewWind.Item = wind;
                ViewTemperature.Item = temp;
                ViewPressure.Item = press;
            }
        }

        /// <summary>
        /// Sets weather and wind to Undefined and temperature and pressure to 20 and 1024. Those
        /// defaults are kept only when dataCenter is null. Otherwise they are replaced from the
        /// station row or from the parameter stores.
        /// </summary>
        private static void ReadTempPressPrm(DataCenter dataCenter, int stationID, out WeatherCode weather, out WindScale wind, out Temperature temp, out Pressure press)
        {
            weather = WeatherCode.Undefined;
            wind = WindScale.Undefined;
            temp = (Temperature)20d;
            press = (Pressure)1024d;

            if (dataCenter != null)
            {
                DbTkStation dbStation = DbTkStation.SearchDB(dataCenter.DBConnection, stationID);
                if (dbStation != null)
                {
                    // 継続後視の場合はDBから情報を得る
                    weather = dbStation.WeatherCode;
                    // The database value is cast to WindScale because the row's field is not
                    // stored as that type.
                    wind = (WindScale)dbStation.WindScale;
                    temp = dbStation.Temperature;
                    press = dbStation.Pressure;
                }
                else
                {
                    // 新規の場合は機器設定パラメータから情報を得る
                    WeatherPrmIO weatherPrm = new WeatherPrmIO();
                    weatherPrm.Read();
                    weather = weatherPrm.Weather;
                    wind = weatherPrm.Wind;

                    CorrectionPrmIO corrPrm = new CorrectionPrmIO();
                    corrPrm.Read();
                    temp = corrPrm.Temperature;
                    press = corrPrm.Pressure;
                }
            }
        }

        /// <summary>
        /// Returns false without side effects when there is no current traverse station. Otherwise
        /// it copies the screen values, saves the stack entries, and returns true.
        /// </summary>
        public bool DoWork()
        {
            TsuikaiStation traverseStation = TraverseData.TraverseStation;
            if (traverseStation != null)
            {
                // 画面からデータを取得する
                GetViewData(TSControl, ref traverseStation);

                // データをスタックに格納する
                WriteStack();

                return true;
            }

            return false;
        }

        private void GetViewData(TSControl tsControl, ref TsuikaiStation traverseStation)
        {
            if (traverseStation != null)
            {
                // 画面上のデータを写し取る
                traverseStation.WeatherCode = ViewWeather.Item;
                traverseStation.WindCode = ViewWind.Item;
                traverseStation.Temparature = ViewTemperature.Item;
                traverseStation.Pressure = ViewPressure.Item;

                // Stays 0 unless CorrectionMeteorological is set and both tsControl and its
                // SensorData are present. In that case GetPPM fills it from the station's
                // temperature and pressure.
                double ppm = 0;

                // This instance is used only to read the CorrectionMeteorological flag. A separate
                // CorrectionPrmIO is read again below for the write-back.
                CorrectionPrmIO corrPrm = new CorrectionPrmIO();
                corrPrm.Read();
                if (corrPrm.CorrectionMeteorological && tsControl != null && tsControl.SensorData != null)
                    tsControl.SensorData.GetPPM(traverseStation.Temparature, traverseStation.Pressure, ref ppm);
                // The PPM goes onto the station in every case, including the 0 produced when no
                // correction is computed.
                traverseStation.PPM = ppm;

                // For StationID 0, each store is read before its fields are changed, so Write
                // keeps that store's other settings.
                if (StationID == 0)
                {
                    // 機器設定パラメータにも反映する
                    WeatherPrmIO weatherPrm = new WeatherPrmIO();
                    weatherPrm.Read();
                    weatherPrm.Weather = ViewWeather.Item;
                    weatherPrm.Wind = ViewWind.Item;
                    weatherPrm.Write();

                    CorrectionPrmIO prm = new CorrectionPrmIO();
                    prm.Read();
                    prm.Temperature = ViewTemperature.Item;
                    prm.Pressure = ViewPressure.Item;
                    // Stores the same PPM just put on the station, so the correction parameters
                    // match the values entered here.
                    prm.PPM = ppm;
                    prm.Write();
                }
            }
        }

        /// <summary>
        /// Only temperature and pressure have stacks. Each is written and then read back.
        /// </summary>
        private void WriteStack()
        {
            ViewTemperature.WriteStack();
            ViewPressure.WriteStack();

            ViewTemperature.ReadStack();
            ViewPressure.ReadStack();
        }

        /// <summary>
        /// Only temperature or pressure can take a picked stack entry. Any other selected field is
        /// ignored.
        /// </summary>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            if (SelItem == ViewTemperature)
                await ViewTemperature.SetStackItem(item);
            else if (SelItem == ViewPressure)
                await ViewPressure.SetStackItem(item);
        }
    }
}
