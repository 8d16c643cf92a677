namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    using System;
    using System.Globalization;

    /// <summary>
    /// One parameter of a tab-separated frame: a two-letter id and its value as sent.
    /// </summary>
    public class Parameter
    {
        private const string DateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Date and time are separated by a semicolon.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd;HH:mm";

        private readonly string _value;

        public Parameter(string id, string value)
        {
            Id = id;
            _value = value;
        }

        /// <summary>
        /// Invariant culture, so no culture-specific signs are sent.
        /// </summary>
        public Parameter(string id, int value)
            : this(id, value.ToString(CultureInfo.InvariantCulture))
        { }

        /// <summary>
        /// Sent as "1" or "0". ToBoolean takes only "1" as true.
        /// </summary>
        public Parameter(string id, bool value)
            : this(id, value ? "1" : "0")
        { }

        public Parameter(string id, DateTime value, bool withTime)
            : this(id, value.ToString(withTime ? DateTimeFormat : DateFormat, CultureInfo.InvariantCulture))
        { }

        public string Id { get; private set; }

        public override string ToString()
        {
            return _value;
        }

        public DateTime ToDateTime()
        {
            // Accepts either format. Any other text throws FormatException.
            return DateTime.ParseExact(_value, new[] { DateTimeFormat, DateFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public bool ToBoolean()
        {
            return _value == "1";
        }

        public byte ToByte()
        {
            // Throws for text outside 0 to 255.
            return byte.Parse(_value, CultureInfo.InvariantCulture);
        }
    }
}
