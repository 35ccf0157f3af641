/*
 * Turns a long flag value into a bool by testing it against a hex mask given as
 * ConverterParameter, or, without a parameter, by testing whether the value is positive.
 */
namespace ProjectSally.Converter
{
    using System;

    public class BitToBoolConverter : BaseConverter<long, bool>
    {
        protected override bool Convert(long value)
        {
            return value > 0;
        }

        protected override bool Convert(long value, object parameter)
        {
            long fromParam = System.Convert.ToInt64(((string)parameter).Replace("0x", ""), 16);
            // With mask "0x4", value 6 gives 6 & 4 = 4 and so true, value 8 is true through the
            // second test (8 > 4), and value 3 is false.
            return (value & fromParam) > 0 || value > fromParam;
        }

        protected override long ConvertBack(bool value, object parameter)
        {
            return System.Convert.ToInt64(((string)parameter).Replace("0x", ""), 16);
        }
    }
}
