#region

using System;
using Ellenia.Pawnshop.Services.Model;

#endregion

namespace Ellenia.Pawnshop.Services.Helpers
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Shifts the date by the reminder offset: N days before gives N days later, N days after
		/// gives N days earlier. Today and values not listed return the date unchanged.
		/// </summary>
		public static DateTime GetDate(this DateTime date, ScheduleDays days)
		{
			switch (days)
			{
				case ScheduleDays.OneDayBefore:
					date = date.AddDays(1);
					break;
				case ScheduleDays.TwoDaysBefore:
					date = date.AddDays(2);
					break;
				case ScheduleDays.ThreeDaysBefore:
					date = date.AddDays(3);
					break;
				case ScheduleDays.FourDaysBefore:
					date = date.AddDays(4);
					break;
				case ScheduleDays.FiveDaysBefore:
					date = date.AddDays(5);
					break;
				case ScheduleDays.SixDaysBefore:
					date = date.AddDays(6);
					break;
				case ScheduleDays.SevenDaysBefore:
					date = date.AddDays(7);
					break;
				case ScheduleDays.OneDayAfter:
					date = date.AddDays(-1);
					break;
				case ScheduleDays.TwoDaysAfter:
					date = date.AddDays(-2);
					break;
				case ScheduleDays.ThreeDaysAfter:
					date = date.AddDays(-3);
					break;
				case ScheduleDays.FourDaysAfter:
					date = date.AddDays(-4);
					break;
				case ScheduleDays.FiveDaysAfter:
					date = date.AddDays(-5);
					break;
				case ScheduleDays.SixDaysAfter:
					date = date.AddDays(-6);
					break;
				case ScheduleDays.SevenDaysAfter:
					date = date.AddDays(-7);
					break;
			}

			return date;
		}
	}
}
