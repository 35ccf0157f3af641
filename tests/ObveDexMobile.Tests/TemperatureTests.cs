/*
 * Checks that Temperature keeps Celsius as its value: parsing 68 °F gives 20, format F1 prints
 * Fahrenheit and C1 Celsius, and Round works in the display unit before converting back, leaving
 * DataEmpty without a value.
 */
using ObveDex.Mobile.Common;
using Xunit;

namespace ObveDexMobile.Tests
{
    public class TemperatureTests
    {
        [Fact]
        public void FahrenheitIsConvertedOnParseAndOnOutput()
        {
            Temperature t = Temperature.Parse("68", TemperatureUnit.Fahrenheit);
            Assert.Equal(20.0, (double)t, 9);
            Assert.Equal(68.0, t.ToFahrenheit(), 9);
            Assert.Equal("68.0", t.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("20.0", t.ToString("C1", System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void RoundWorksInTheDisplayUnit()
        {
            // 21.3 °C = 70.34 °F, rounded to 1 °F = 70 °F = 21.111 °C.
            Assert.Equal((70.0 - 32.0) * 5.0 / 9.0, (double)Temperature.Round((Temperature)21.3, TemperatureUnit.Fahrenheit, 1), 9);
            Assert.False(Temperature.Round(Temperature.DataEmpty, TemperatureUnit.Celsius, 0.1).HasValue);
        }
    }
}
