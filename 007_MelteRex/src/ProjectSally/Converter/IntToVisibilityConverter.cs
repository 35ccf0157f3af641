/*
 * Shows an element for any nonzero int. Without a parameter, zero collapses; with a parameter,
 * zero is Hidden unless the parameter parses as 1, which gives Collapsed.
 */
namespace ProjectSally.Converter
{
    using System.Windows;

    public class IntToVisibilityConverter : BaseConverter<int, Visibility>
    {
        protected override Visibility Convert(int value, object parameter)
        {
            int number = 0;
            if (int.TryParse((string)parameter, out number))
            {
                if (number == 1)
                    return value != 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            return value != 0 ? Visibility.Visible : Visibility.Hidden;
        }

        protected override Visibility Convert(int value)
        {
            return value != 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
