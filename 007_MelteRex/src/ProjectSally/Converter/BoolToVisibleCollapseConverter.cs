/*
 * Maps true to Visible and false to Collapsed, and back again; when a ConverterParameter is set,
 * the base overloads run instead.
 */
namespace ProjectSally.Converter
{
    using System.Windows;

    public class BoolToVisibleCollapseConverter : BaseConverter<bool, Visibility>
    {
        protected override Visibility Convert(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override bool ConvertBack(Visibility value)
        {
            return value == Visibility.Visible;
        }
    }
}
