/*
 * Base class for typed WPF converters that can be written inline in XAML, because ProvideValue
 * returns the instance itself, so the markup extension is the converter. Convert and ConvertBack
 * cast the boxed value to the typed side. They call the overload that takes a parameter when a
 * ConverterParameter is set, and the one without it otherwise.
 */
namespace ProjectSally.Converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Globalization;

    public abstract class BaseConverter<TFrom, TTo> : MarkupExtension, IValueConverter
    {
        protected abstract TTo Convert(TFrom value);
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs the exact type, so a boxed int passed to a long converter throws
            // InvalidCastException. A parameter overload that is not overridden returns
            // default(TTo) or throws.
            if (parameter != null)
                return Convert((TFrom)value, parameter);
            return this.Convert((TFrom)value);
        }
        protected virtual TTo Convert(TFrom value, object parameter)
        {
            return default(TTo);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
                return ConvertBack((TTo)value, parameter);
            return this.ConvertBack((TTo)value);
        }

        protected virtual TFrom ConvertBack(TTo value)
        {
            throw new NotImplementedException();
        }

        protected virtual TFrom ConvertBack(TTo value, object parameter)
        {
            throw new NotImplementedException();
        }
    }

}
