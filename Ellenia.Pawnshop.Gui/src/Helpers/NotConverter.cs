using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    /// <summary>
    /// Negates a bool; with the parameter "Visibility" gives Visible for false and Collapsed for
    /// true.
    /// </summary>
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = !(value is bool && (bool)value);
            if ((parameter as string) == "Visibility")
                return result ? Visibility.Visible : Visibility.Collapsed;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
