/*
 * Select-type view object that lists the weather codes as choices and maps each code to a
 * localized label from the app resources. The stack list is filled in the order Undefined, Fine,
 * Cloudy, Rain, Snow, and Item stores the chosen code with its label. The instance ToString
 * returns the current label, while the static ToString maps any code.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Common
{
    public class ViewWeather : ViewObject
    {

        public ViewWeather()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.ViewControlType = ViewControlType.Select;
            this.StackList.Add(GetSelectItemData(WeatherCode.Undefined));
            this.StackList.Add(GetSelectItemData(WeatherCode.Fine));
            this.StackList.Add(GetSelectItemData(WeatherCode.Cloudy));
            this.StackList.Add(GetSelectItemData(WeatherCode.Rain));
            this.StackList.Add(GetSelectItemData(WeatherCode.Snow));
        }

        private static SelectItemData GetSelectItemData(WeatherCode type)
        {
            return new SelectItemData(type, ToString(type));
        }

        public WeatherCode Item
        {
            get
            {
                return (WeatherCode)SelectItemData.Data;
            }
            set
            {
                SetData(value, ToString(value));
            }
        }

        public override string ToString()
        {
            return SelectItemData.Text;
        }

        /// <summary>
        /// Public and static, so other code can label a weather code without an instance.
        /// </summary>
        public static string ToString(WeatherCode weatherCode)
        {
            switch (weatherCode)
            {
                case WeatherCode.Fine:
                    {
                        return ObveDex.Mobile.App.Properties.Resources.SettingsWeatherCode_Fine;
                    }
                case WeatherCode.Cloudy:
                    {
                        return ObveDex.Mobile.App.Properties.Resources.SettingsWeatherCode_Cloudy;
                    }
                case WeatherCode.Rain:
                    {
                        return ObveDex.Mobile.App.Properties.Resources.SettingsWeatherCode_Rain;
                    }
                case WeatherCode.Snow:
                    {
                        return ObveDex.Mobile.App.Properties.Resources.SettingsWeatherCode_Snow;
                    }
                // Undefined and any code not listed above share the Undefined label.
                case WeatherCode.Undefined:
                default:
                    {
                        return ObveDex.Mobile.App.Properties.Resources.SettingsWeatherCode_Undefined;
                    }
            }
        }
    }
}
