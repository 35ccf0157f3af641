/*
 * Maps a bool to Visibility, hiding false as Hidden, which keeps its layout space, unless the
 * ConverterParameter parses as the integer 1, which picks Collapsed instead.
 */
namespace ProjectSally.Converter
{
    using System.Windows;

    public class BoolToVisibilityConverter : BaseConverter<bool, Visibility>
    {
        protected override Visibility Convert(bool value)
        {
            return value ? Visibility.Visible : Visibility.Hidden;
        }

        protected override Visibility Convert(bool value, object parameter)
        {
            int number = 0;
            // Text that is not a number, or any other number such as "0", falls through to Hidden.
            if (int.TryParse((string)parameter, out number))
            {
                if (number == 1)
                    return value ? Visibility.Visible : Visibility.Collapsed;
            }
            return value ? Visibility.Visible : Visibility.Hidden;
        }

        protected override bool ConvertBack(Visibility value)
        {
            return value == Visibility.Visible;
        }
    }
}
