/*
 * Holds one configurable value as text, with typed views over Value and over Parameters, whose
 * meaning depends on Type. Two settings are equal when Id and IdCompany match, and the hash
 * combines the same two fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Services.Model
{
	[Serializable()]
	public class Setting
	{
		public Setting()
		{
			Id = 0;
		}

		public Setting(int id, string value)
		{
			Id = id;
			Value = value;
		}

		public int Id { get; set; }

		public int IdCompany { get; set; }
		
		public string Kind { get; set; }

		public int Type { get; set; }

		public bool CanEdit { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Parameters { get; set; }

		public string Value { get; set; }

		public string Unit { get; set; }

		public bool Visible { get; set; }

		public int SortBy { get; set; }

		public bool GlobalOnly { get; set; }

		/// <summary>
		/// Unparsable or null Value reads as 0.
		/// </summary>
		public int IntValue
		{
			get
			{
				int intValue;
				Int32.TryParse(Value, out intValue);
				return intValue;
			}
			set
			{
				Value = value.ToString();
			}
		}

		/// <summary>
		/// Parsing and formatting use the current culture.
		/// </summary>
		public decimal DecimalValue
		{
			get
			{
				decimal decValue;
				decimal.TryParse(Value, out decValue);
				return decValue;
			}
			set
			{
				Value = value.ToString();
			}
		}

		/// <summary>
		/// Parameters is read as a count here, as a length in MaxLength and as a list in Items;
		/// unparsable text gives 0.
		/// </summary>
		public int DecimalPlaces
		{
			get
			{
				int decPlaces;
				Int32.TryParse(Parameters, out decPlaces);
				return decPlaces;
			}
		}

		public bool BoolValue
		{
			get
			{
				// Anything but "0", including null or empty, reads as true.
				return Value != "0";
			}
			set
			{
				Value = value ? "1" : "0";
			}
		}

		public int MaxLength
		{
			get
			{
				int maxLength;
				int.TryParse(Parameters, out maxLength);
				return maxLength;
			}
		}

		public IDictionary<int, string> Items
		{
			get
			{
				if (!string.IsNullOrEmpty(Parameters))
				{
					// "a;b;c" gives {0: "a", 1: "b", 2: "c"}; the dictionary is rebuilt on every
					// access.
					return Parameters
					.Split(';')
					.Select((v, i) => new { Val = v, Idx = i })
					.ToDictionary(x => x.Idx, y => y.Val);
				}

				return null;
			}
		}

		public override string ToString()
		{
			if (Type == 1 && !string.IsNullOrEmpty(Parameters))
			{
				// Type 1 shows the item indexed by IntValue; an index missing from Items throws
				// KeyNotFoundException.
				return Items[IntValue];
			}
			else if (Type == 3 && DecimalValue<0)
			{
				// Type 3 with a negative value: -1 shows "zw", any other negative "nd".
				if (DecimalValue == -1)
					return "zw";
				else
					return "nd";
			}
			else if (Type == 6)
			{
				// Type 6 masks any non-empty value.
				return !string.IsNullOrEmpty(Value) ? "***" : "";
			}
			else
			{
				string retVal = Value;
				if (!string.IsNullOrEmpty(Unit))
				{
					retVal = retVal + " " + Unit;
				}
				return retVal;
			}
		}

		public override bool Equals(object obj)
		{
			var typedObj = obj as Setting;
			return typedObj != null && typedObj.IdCompany == IdCompany && typedObj.Id == Id;
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.Get(Id, IdCompany);
		}
	}
}
