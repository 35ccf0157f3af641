/*
 * Turns a boolean into a grid row or column size. True yields the size written in the converter
 * parameter, while false, null or any non-bool value yields zero and collapses the row or column.
 * Only one-way bindings are supported.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace SiteMeasure
{
    public class GridLengthWidthConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return (new GridLength(0));
            return ((value is bool && (bool)value) ? Convertmain((string)parameter) : new GridLength(0));
        }

        public static GridLength Convertmain(string input)
        {
            if (input.ToUpper() == "AUTO")
                return (GridLength.Auto);

            double number = 0.0;
            // Accepts digits followed by asterisks: "120" gives 120 pixels and "2*" gives two star
            // units. "2**" also matches but becomes 2 pixels, while text such as "1.5*" or "*"
            // fails the match and gives Auto.
            Regex regex = new Regex(@"^(?<num>\d+)(?<aster>\**)$");
            Match match = regex.Match(input);
            if (match.Success)
            {
                string num = match.Groups["num"].Value;
                string aster = match.Groups["aster"].Value;
                if (!string.IsNullOrEmpty(num))
                    number = double.Parse(num);
                if (aster == "*")
                    return (new GridLength(number, GridUnitType.Star));
                else
                    return (new GridLength(number));
            }
            else
            {
                return (GridLength.Auto);
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
