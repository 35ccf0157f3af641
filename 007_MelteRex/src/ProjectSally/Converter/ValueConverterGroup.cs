/*
 * Chains IValueConverters that are declared as XAML content, since ContentProperty names
 * Converters. Convert passes each converter's output to the next one in list order, and
 * ConvertBack runs the list in reverse to mirror that order. Every stage gets the same targetType,
 * parameter and culture, so intermediate converters also see the final target type.
 */
namespace ProjectSally.Converter
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;

    [ContentProperty("Converters")]
    public class ValueConverterGroup : IValueConverter
    {
        private Collection<IValueConverter> converters = new Collection<IValueConverter>();
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = value;
            // An empty collection also returns the value unchanged, because the loop never runs.
            if (Converters == null)
            {
                return result;
            }
            foreach (IValueConverter converter in Converters)
            {
                result = converter.Convert(result, targetType, parameter, culture);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = value;
            if (Converters == null)
            {
                return result;
            }
            foreach (IValueConverter converter in Converters.Reverse())
            {
                result = converter.ConvertBack(result, targetType, parameter, culture);
            }
            return result;
        }

        public Collection<IValueConverter> Converters
        {
            get { return converters; }
        }

        #endregion
    }
}
