/*
 * Represents a document number with a prefix in one of three shapes: sequence per month, sequence
 * per year, or free-form text. Every constructor ends in CodeNumber, which fills the canonical raw
 * form, and setting RawNumber runs DecodeNumber to rebuild the fields from it, keeping both in
 * step. The static helpers turn user input into raw forms, some with '%' in place of parts, and
 * build first and neighbouring numbers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ellenia.Core.Services.Model
{
	[Serializable()]
	public class Number
	{
		/// <summary>
		/// Display forms sequence/MM/yyyy and sequence/yyyy; the sequence character class accepts
		/// digits, '%' and '|'.
		/// </summary>
		private const string NUMBER_MONTH_YEAR = @"(^[0-9|%]+)/([0-9]{2})/([0-9]{4})$";
		private const string NUMBER_YEAR = @"(^[0-9|%]+)/([0-9]{4})$";

		/// <summary>
		/// Canonical form "yyyy/MM/sssssss/prefix", or "unspecified/prefix" when _unspecified is
		/// set.
		/// </summary>
		private string _rawNumber;

		private int _year;
		private int _month;
		private int _sequence;
		private string _unspecified;

		public Number()
		{}

		/// <summary>
		/// Tries the yearly pattern first, then monthly, else keeps the text as free-form:
		/// "12/2023" gives sequence 12 and year 2023; "5/03/2023" gives 5, 3, 2023; a '%' sequence
		/// parses to 0.
		/// </summary>
		public Number(string formatedNumber, string prefix)
		{
			Prefix = prefix;

			Regex regex = new Regex(NUMBER_YEAR);

			if (regex.IsMatch(formatedNumber))
			{
				var m = regex.Match(formatedNumber).Groups;
				_month = 0;
				_unspecified = null;

				int.TryParse(m[1].Value, out _sequence);
				int.TryParse(m[2].Value, out _year);
			}
			else
			{
				regex = new Regex(NUMBER_MONTH_YEAR);

				if (regex.IsMatch(formatedNumber))
				{
					var m = regex.Match(formatedNumber).Groups;
					_unspecified = null;

					int.TryParse(m[1].Value, out _sequence);
					int.TryParse(m[2].Value, out _month);
					int.TryParse(m[3].Value, out _year);
				}
				else
				{
					_unspecified = formatedNumber;
				}
			}
			CodeNumber();
		}

		public Number(string prefix, int year, int month, int sequence)
		{
			Prefix = prefix;
			_year = year;
			_month = month;
			_sequence = sequence;

			CodeNumber();
		}

		public Number(string prefix, int year, int sequence)
		{
			Prefix = prefix;
			_year = year;
			_month = 0;
			_sequence = sequence;

			CodeNumber();
		}

		public Number(string prefix, string unspecified, int size)
		{
			Prefix = prefix;
			_year = 0;
			_month = 0;
			_sequence = 0;
			// Left-pads with zeros, e.g. "7" with size 3 becomes "007".
			_unspecified = unspecified.PadLeft(size, '0');

			CodeNumber();
		}

		public string RawNumber
		{
			get
			{
				return _rawNumber;
			}
			set
			{
				// Decoding overwrites year, month, sequence and Prefix from the new raw text.
				_rawNumber = value;
				DecodeNumber();
			}
		}

		public string Prefix
		{
			get;
			private set;
		}

		/// <summary>
		/// Monthly numbers step the sequence within the same month; numeric free-form text keeps
		/// its width, "0099" becoming "0100"; anything else falls through to the yearly form.
		/// </summary>
		public Number Next()
		{
			if (_month != 0)
			{
				return new Number(Prefix, _year, _month, _sequence + 1);
			}
			else
			{
				long unspValue;
				if ((_unspecified != null) && long.TryParse(_unspecified, out unspValue))
				{
					return new Number(Prefix, string.Format("{0}", unspValue + 1), _unspecified.Length);
				}

				return new Number(Prefix, _year, _sequence + 1);				
			}
		}

		public Number Prev()
		{
			if (_month != 0)
			{
				return new Number(Prefix, _year, _month, _sequence - 1);
			}
			else
			{
				long unspValue;
				if ((_unspecified != null) && long.TryParse(_unspecified, out unspValue))
				{
					return new Number(Prefix, string.Format("{0}", unspValue - 1), _unspecified.Length);
				}

				return new Number(Prefix, _year, _sequence - 1);
			}
		}

		public bool IsValidFormat
		{
			get
			{
				// Free-form numbers never pass, because their sequence and year stay 0.
				return !string.IsNullOrEmpty(Prefix) && (_sequence != 0) && (_year != 0);
			}
		}

		public string ToShortString()
		{
			if (_unspecified != null)
			{
				return _unspecified;
			}

			if (_month != 0)
			{
				return string.Format("{0}/{1:00}/{2}", _sequence, _month, _year);
			}
			
			return string.Format("{0}/{1}", _sequence, _year);
		}

		public override string ToString()
		{
			if (string.IsNullOrEmpty(Prefix))
				return ToShortString();

			return Prefix + " " + ToShortString();
		}

		/// <summary>
		/// Appends the current identity's company symbol, e.g. "FV 12/2023 ABC"; without an
		/// identity it equals ToString.
		/// </summary>
		public string ToFullString()
		{
			var identity = Core.Services.Model.PrincipalHelper.Identity;
			if (identity != null)
				return ToFullString(identity.Company.Symbol);
			else
				return ToString();
		}

		public string ToFullString(string symbol)
		{
			if (!string.IsNullOrEmpty(symbol))
				return ToString() + " " + symbol;

			return ToString();
		}

		private void DecodeNumber()
		{
			// Only fully numeric raw forms match; wildcard forms such as "2023/00/%/FV" go to the
			// else branch, which zeroes the fields and splits at the last '/', giving free-form
			// "2023/00/%" with prefix "FV".
			var regex = new Regex(@"(^[0-9]{4})/([0-9]{2})/([0-9]{7})/(.*)$");

			if (_rawNumber != null && regex.IsMatch(_rawNumber))
			{
				var m = regex.Match(_rawNumber).Groups;

				_year = int.Parse(m[1].Value);
				_month = int.Parse(m[2].Value);
				_sequence = int.Parse(m[3].Value);
				Prefix = m[4].Value;
			}
			else
			{
				_year = 0;
				_month = 0;
				_sequence = 0;
				this.Prefix = null;

				if (!string.IsNullOrEmpty(_rawNumber))
				{
					int indexOf = _rawNumber.LastIndexOf("/");
					if (indexOf >= 0)
					{
						_unspecified = _rawNumber.Substring(0, indexOf);
						Prefix = _rawNumber.Substring(indexOf + 1);
					}
				}
			}
		}

		private void CodeNumber()
		{
			// Year 2023, month 3, sequence 5, prefix "FV" gives "2023/03/0000005/FV"; yearly
			// numbers carry month 00.
			_rawNumber = _unspecified != null
				? (_unspecified + "/" + Prefix)
				: string.Format("{0:0000}/{1:00}/{2:0000000}/{3}", _year, _month, _sequence, Prefix)
			;
		}

		public static bool IsValidNumber(string number, NumberingType? numberingType, int minNumberLength)
		{
			// A null number skips this check, since the lifted comparison with null is false.
			if (number?.Length < minNumberLength)
				return false;

			if (numberingType != null)
			{
				switch (numberingType)
				{
					case NumberingType.Monthly:
						return new Regex(NUMBER_MONTH_YEAR).IsMatch(number);

					case NumberingType.Yearly:
						return new Regex(NUMBER_YEAR).IsMatch(number);

					case NumberingType.Unspecified:
						return !string.IsNullOrEmpty(number);
				}
			}

			// A null or unlisted numbering type is never valid.
			return false;
		}

		public static bool IsValidNumber(string number)
		{
			// Any non-empty text passes through the Unspecified case.
			return IsValidNumber(number, NumberingType.Yearly, 0)
				|| IsValidNumber(number, NumberingType.Monthly, 0)
				|| IsValidNumber(number, NumberingType.Unspecified, 0);
		}

		public static Number AllInYear(int year, string prefix)
		{
			return new Number { RawNumber = string.Format("{0:0000}/00/%/{1}", year, prefix) };
		}

		public static Number AllInMonth(int year, int month, string prefix)
		{
			return new Number { RawNumber = string.Format("{0:0000}/{1:00}/%/{2}", year, month, prefix) };
		}

		public static Number All(string prefix)
		{
			return new Number { RawNumber = "%/" + prefix };
		}

		public static Number AllIn(NumberingType? numberingType, DateTime date, string prefix)
		{
			if (numberingType != null)
			{
				switch (numberingType)
				{
					case NumberingType.Yearly:

						return AllInYear(date.Year, prefix);

					case NumberingType.Monthly:

						return AllInMonth(date.Year, date.Month, prefix);

					case NumberingType.Unspecified:

						return All(prefix);
				}
			}

			return null;
		}

		/// <summary>
		/// Splits a prefix off at the first space, else takes the leading letters, then reads slash
		/// parts from the right as year, month and sequence, padding them and using '%' for missing
		/// ones. "FV 12/2023" gives raw "2023/00/0000012/FV" and alternate "2023/12/%/FV", which
		/// reads the parts as month 12 of 2023.
		/// </summary>
		public static Number Parse(string txt, out Number alternateNumber)
		{
			alternateNumber = null;
			if (string.IsNullOrWhiteSpace(txt))
				return new Number();

			var items = txt.Split(' ');

			var prefix = items.Length > 1
				? items[0]
				: new string(txt.TakeWhile(c => char.IsLetter(c)).ToArray())
			;

			var txt2 = txt.Substring(prefix.Length).Trim();

			// Replaced only after its length was used to cut txt2, so an empty prefix cuts
			// nothing.
			if (string.IsNullOrEmpty(prefix))
				prefix = "%";

			Func<string, int, string> fill = (t, c) => string.IsNullOrEmpty(t) ? "%" : t.PadLeft(c, '0');
			var raw = "";
			var alt = "";
			items = txt2.Split('/');
			if (items.Length > 2)
			{
				raw = fill(items[2], 4) + "/" + fill(items[1], 2) + "/" + fill(items[0], 7) + "/" + prefix;
			}
			else if (items.Length > 1)
			{
				if (items[1].Length == 4)
				{
					raw = fill(items[1], 2) + "/" + "00" + "/" + fill(items[0], 7) + "/" + prefix;
					alt = fill(items[1], 2) + "/" + fill(items[0], 2) + "/" + "%" + "/" + prefix;
				}
				else
				{
					// Two parts without a four-digit second one are read as sequence and month in
					// any year: "5/03" gives "%/03/0000005/FV".
					raw = "%" + "/" + fill(items[1], 2) + "/" + fill(items[0], 7) + "/" + prefix;
				}
			}
			else if (items.Length > 0)
			{
				// One part: "12" gives "%/%/0000012/FV" and the alternate free-form "12/FV".
				raw = "%" + "/" + "%" + "/" + fill(items[0], 7) + "/" + prefix;
				alt = items[0] + "/" + prefix;
			}
			else
			{
				raw = "%" + "/" + "%" + "/" + "%" + "/" + prefix;
			}

			if (!string.IsNullOrEmpty(alt))
			{
				alternateNumber = new Number() { RawNumber = alt };
			}
			return new Number() { RawNumber = raw };
		}

		public static Number Parse(string txt)
		{
			Number alternateNumber;
			return Parse(txt, out alternateNumber);
		}

		/// <summary>
		/// Uses the strict constructor patterns instead of wildcards; any exception, such as from
		/// null text, yields null.
		/// </summary>
		public static Number ParseExact(string txt)
		{
			try
			{
				var items = txt.Split(' ');

				var prefix = items.Length > 1
					? items[0]
					: new string(txt.TakeWhile(c => char.IsLetter(c)).ToArray())
				;

				var txt2 = txt.Substring(prefix.Length).Trim();

				return new Number(txt2, prefix);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Sequence 1 in the date's year or month with an empty prefix; Unspecified gives an empty
		/// Number and a null type gives null.
		/// </summary>
		public static Number First(NumberingType? numberingType, DateTime date)
		{
			if (numberingType != null)
			{
				switch (numberingType)
				{
					case NumberingType.Yearly:
						return new Number("", date.Year, 1);
					case NumberingType.Monthly:
						return new Number("", date.Year, date.Month, 1);
					case NumberingType.Unspecified:
						return new Number();
				}
			}
			return null;
		}
	}
}
