/*
 * Converts a WPF or System.Drawing colour into a SolidColorBrush for bindings, and converts a
 * SolidColorBrush back into its WPF colour. Null or any other input yields
 * DependencyProperty.UnsetValue, so the binding falls back to its fallback or default value.
 */
namespace SiteMeasure
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// ColorToBrushConverter Class
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">color</param>
        /// <param name="targetType">brush</param>
        /// <param name="parameter">none</param>
        /// <param name="culture">culture</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            Color converted;
            if (value is Color)
            {
                converted = (Color)value;
            }
            else if (value is System.Drawing.Color)
            {
                var drawingColor = (System.Drawing.Color)value;
                // Channels are copied byte for byte, alpha included: a drawing colour with A=128,
                // R=255, G=0, B=0 becomes a half-transparent red brush.
                converted = Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            }
            else
                return DependencyProperty.UnsetValue;

            return new SolidColorBrush(converted);
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">brush</param>
        /// <param name="targetType">color</param>
        /// <param name="parameter">none</param>
        /// <param name="culture">culture</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only solid brushes convert back; gradient and other brush types give UnsetValue.
            var translated = value as SolidColorBrush;
            return translated == null ? DependencyProperty.UnsetValue : translated.Color;
        }
    }
}
