/*
 * Converts between DateTime values and text using the given culture's short date pattern. Text is
 * parsed against that one pattern, and dates are written back with the same pattern. A round trip
 * therefore keeps only the date: the time of day is dropped when writing, and a parsed value is at
 * midnight.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RalleLio.WPF.Controls
{
    public class DateTimeTypeConverter : TypeConverter
    {
        public DateTimeTypeConverter()
        {

        }
        //Overrides the CanConvertFrom
        //method of TypeConverter.
        // The ITypeDescriptorContext interface 
        // provides the context for the
        // conversion. Typically, this interface 
        // is used at design time to 
        // provide information about the design-time 
        // container.
        public override bool CanConvertFrom(ITypeDescriptorContext context,
        Type sourceType)
        {

            // Only string sources are accepted, matching the single parse path in ConvertFrom.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;

        }
        //Overrides the ConvertFrom 
        //method of TypeConverter.
        public override object ConvertFrom(ITypeDescriptorContext context,
        CultureInfo culture, object value)
        {
            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Both conversions read the pattern from the culture's own DateTimeFormatInfo, so they
            // stay symmetric for the same culture.
            DateTimeFormatInfo dateTimeFormat = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));

            // ParseExact needs the whole text to match the pattern, so text with a trailing time
            // part throws FormatException.
            return DateTime.ParseExact(value.ToString(), dateTimeFormat.ShortDatePattern, culture);
        }
        //Overrides the 
        //CanConvertTo method of TypeConverter.
        public override bool CanConvertTo(ITypeDescriptorContext context,
        Type destinationType)
        {

            if (destinationType == typeof(string))
            {
                return true;
            }
            return false;
        }
        //Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context,
        CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (culture == null)
            {
                throw new ArgumentNullException("culture");
            }

            // The cast yields no value for null or for any non-DateTime input, which then reaches
            // the NotSupportedException below.
            DateTime? nullableDateTime = value as DateTime?;

            if (nullableDateTime.HasValue == true && destinationType == typeof(string))
            {
                DateTimeFormatInfo dateTimeFormat = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));

                // The pattern has no time fields, so any time of day is left out of the text.
                return nullableDateTime.Value.ToString(dateTimeFormat.ShortDatePattern, culture);
            }
            throw new NotSupportedException();
        }
    }
}
