#region

using System;
using Ellenia.Pawnshop.Services.Model;

#endregion

namespace Ellenia.Pawnshop.Services.Helpers
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Zero yields DateTime.MinValue rather than an offset; values not listed return the date
		/// unchanged.
		/// </summary>
		public static DateTime GetDate(this DateTime date, ScheduleDays days)
		{
			switch (days)
			{
				case ScheduleDays.Zero:
					date = DateTime.MinValue;
					break;
				case ScheduleDays.First:
					date = date.AddDays(1);
					break;
				case ScheduleDays.Second:
					date = date.AddDays(2);
					break;
				case ScheduleDays.Third:
					date = date.AddDays(3);
					break;
				case ScheduleDays.Fourth:
					date = date.AddDays(4);
					break;
				case ScheduleDays.Fifth:
					date = date.AddDays(5);
					break;
				case ScheduleDays.Sixth:
					date = date.AddDays(6);
					break;
				case ScheduleDays.Seventh:
					date = date.AddDays(7);
					break;
				// Fourteenth through Eighth count backwards: Fourteenth is one day earlier, Eighth
				// seven days earlier.
				case ScheduleDays.Fourteenth:
					date = date.AddDays(-1);
					break;
				case ScheduleDays.Thirteenth:
					date = date.AddDays(-2);
					break;
				case ScheduleDays.Twelfth:
					date = date.AddDays(-3);
					break;
				case ScheduleDays.Eleventh:
					date = date.AddDays(-4);
					break;
				case ScheduleDays.Tenth:
					date = date.AddDays(-5);
					break;
				case ScheduleDays.Ninth:
					date = date.AddDays(-6);
					break;
				case ScheduleDays.Eighth:
					date = date.AddDays(-7);
					break;
			}

			return date;
		}
	}
}
