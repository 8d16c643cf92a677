/*
 * Turns a semicolon-separated list of auction ids into a comma-separated string of their
 * descriptions, looking each id up in Global.Auctions by its string form.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.Helpers
{
	public class AuctionDescConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var str = value?.ToString();
			if (string.IsNullOrEmpty(str)) 
				return null;

			// This is an inner join, so ids with no matching auction drop out and the output
			// follows the order of the ids; for example, "3;9" with only auction 3 known gives one
			// description.
			return string.Join(", ", str.Split(';')
				.Join(Global.Auctions, x => x, y => y.Id.ToString(), (x, y) => y.Description));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
