/*
 * Labels a bound DateTime as a weekend: Saturday or Sunday gives "Weekend!", any other day gives
 * null, and a value that is not a DateTime throws InvalidCastException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ellenia.Core.Gui.Converters
{
    public class WeekendDaysConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (((DateTime)value).DayOfWeek == DayOfWeek.Saturday || ((DateTime)value).DayOfWeek == DayOfWeek.Sunday) ? "Weekend!" : null as string;
 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
    }
}
