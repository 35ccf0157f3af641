/*
 * Shows an element only when the long value shares a bit with the hex mask given as
 * ConverterParameter; a mask is required, because the overload without a parameter throws.
 */
namespace ProjectSally.Converter
{
    using System;
    using System.Windows;

    public class BitToVisibilityConverter : BaseConverter<long, Visibility>
    {
        protected override Visibility Convert(long value, object parameter)
        {
            long fromParam = System.Convert.ToInt64(((string)parameter).Replace("0x", ""), 16);
            return (value & fromParam) > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override Visibility Convert(long value)
        {
            throw new NotImplementedException();
        }
    }
}
