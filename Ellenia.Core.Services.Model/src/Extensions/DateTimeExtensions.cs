/*
 * Gives the number of days in a date's year: 366 in leap years, otherwise 365.
 */
using System;

namespace Ellenia.Core.Services.Model.Extensions
{
  public static class DateTimeExtensions
  {
    public static int DaysInYear(this DateTime date)
    {
      return DateTime.IsLeapYear(date.Year) ? 366 : 365;
    }
  }
}
