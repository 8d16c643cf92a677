/*
 * Stores one configurable setting of a pawnshop as a string Value with typed int, decimal and bool
 * views. Parameters serves different purposes depending on the setting: a number of decimal
 * places, a maximum length, or a semicolon-separated list whose items are keyed from 0. ToString
 * uses Type to choose between showing a list item, "zw" for a negative decimal, or the raw value
 * with its unit. Equality and hashing use only the pawnshop and Id.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class Setting
    {
        private int _id;

        public Setting()
        {
            _id = 0;
        }

        public int Id
        {
            get { return _id; }
        }

        public int IdPawnshop { get; set; }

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

        public int IntValue
        {
            get
            {
                int i = 0;
                // A null or non-numeric Value gives 0, because TryParse sets the out value to 0 on
                // failure.
                int.TryParse(Value, out i);
                return i;
            }
            set
            {
                this.Value = value.ToString();
            }
        }

        public decimal DecimalValue
        {
            get
            {
                decimal d = 0m;
                // A null or non-numeric Value gives 0; parsing uses the current culture, as does
                // the setter's ToString.
                decimal.TryParse(Value, out d);
                return d;
            }
            set
            {
                this.Value = value.ToString();
            }
        }

        public int DecimalPlaces
        {
            get
            {
                int i = 0;
                int.TryParse(Parameters, out i);
                return i;
            }
        }

        public bool BoolValue
        {
            get
            {
                // Any value other than "0", including null or empty, counts as true.
                return this.Value != "0";
            }
            set
            {
                this.Value = value ? "1" : "0";
            }
        }

        public int MaxLength
        {
            get
            {
                // The 50 is returned when Parameters is not a number.
                int i = 50;
                // TryParse sets i to 0 on failure, so the default has to be restored after the
                // call.
                if (!int.TryParse(Parameters, out i))
                    i = 50;
                return i;
            }
        }

        public IDictionary<int, string> Items
        {
            get
            {
                if (!string.IsNullOrEmpty(Parameters))
                    return Parameters.Split(';').Select((v, i) => new { Key = i, Value = v }).ToDictionary(x => x.Key, y => y.Value);

                return null;
            }
        }

        public override string ToString()
        {
            string s = string.Empty;

            if (Type == 1 && !string.IsNullOrEmpty(Parameters))
            {
                // For list settings Value holds an item index; a non-numeric Value reads as 0, and
                // the index must be one of the Items keys.
                return Items[IntValue];
            }

            // For type 3 a negative amount is shown as "zw" instead of a number.
            if (Type == 3 && DecimalValue < 0)
            {
                return "zw";
            }

            s = Value;

            // The unit follows after a space, e.g. Value "5" and Unit "%" give "5 %".
            if (!string.IsNullOrEmpty(Unit))
                s += " " + Unit;

            return s;
        }

        public override bool Equals(object obj)
        {
            Setting t = obj as Setting;

            if (t == null)
                return false;

            // Only pawnshop and Id are compared, so two new settings of the same pawnshop, both
            // with Id 0, are equal whatever their names.
            return t.IdPawnshop == IdPawnshop && t.Id == Id;
        }

        public override int GetHashCode()
        {
            // Hashes a string of the same two fields, e.g. "0|3", which keeps it consistent with
            // Equals.
            return (this.Id.ToString() + '|' + this.IdPawnshop.ToString()).GetHashCode();
        }
    }
}
