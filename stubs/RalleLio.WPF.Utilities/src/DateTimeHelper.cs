// Stands in for part of the vendor's RalleLio.WPF.Utilities assembly (no registry serves it):
// only the DateTimeHelper members that RalleLio.WPF.Editors' DateTimePicker calls.
using System;
using System.Globalization;

namespace RalleLio.Utilities
{
    /// <summary>Date helpers that DateTimePicker calls.</summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// Returns the date format of the current culture; a culture whose calendar is not
        /// Gregorian gives the invariant culture's format with the current first day of week.
        /// </summary>
        public static DateTimeFormatInfo GetCurrentDateFormat()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            if (culture.Calendar is GregorianCalendar)
                return culture.DateTimeFormat;
            foreach (Calendar calendar in culture.OptionalCalendars)
            {
                if (calendar is GregorianCalendar)
                {
                    DateTimeFormatInfo format = new CultureInfo(culture.Name).DateTimeFormat;
                    format.Calendar = calendar;
                    return format;
                }
            }
            DateTimeFormatInfo invariant = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            invariant.FirstDayOfWeek = culture.DateTimeFormat.FirstDayOfWeek;
            return invariant;
        }

        /// <summary>Compares two dates by year and month only: negative, zero or positive.</summary>
        public static int CompareYearMonth(DateTime first, DateTime second)
        {
            return ((first.Year - second.Year) * 12) + (first.Month - second.Month);
        }
    }
}
