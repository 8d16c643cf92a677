using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// One part of a date and time format as <see cref="DateTimeEditor"/> shows it: its kind, its
    /// format token (for example "dd" or "/"), and where its text stands in the editor's text.
    /// </summary>
    public class DateTimeEditorFormatItem
    {
        public DateTimeEditorFormatItem(DateTimeItemType itemType, string format)
        {
            ItemType = itemType;
            Format = format;
        }

        /// <summary>Gets the kind of the part.</summary>
        public DateTimeItemType ItemType { get; private set; }

        /// <summary>Gets the format token of the part.</summary>
        public string Format { get; private set; }

        /// <summary>Gets the index of the part's first character in the editor text.</summary>
        public int Start { get; internal set; }

        /// <summary>Gets the length of the part's text.</summary>
        public int Length { get; internal set; }

        /// <summary>Gets whether the part can be spun (literals and read-only parts cannot).</summary>
        public bool CanEdit
        {
            get { return ItemType != DateTimeItemType.Character && ItemType != DateTimeItemType.ReadOnly; }
        }

        /// <summary>Returns the date moved by offset units of this part (a literal leaves it unchanged).</summary>
        public DateTime SetItem(int offset, DateTime editedDateTime)
        {
            try
            {
                switch (ItemType)
                {
                    case DateTimeItemType.Year: return editedDateTime.AddYears(offset);
                    case DateTimeItemType.Month: return editedDateTime.AddMonths(offset);
                    case DateTimeItemType.Day: return editedDateTime.AddDays(offset);
                    case DateTimeItemType.FORMAT_hh:
                    case DateTimeItemType.FORMAT_HH: return editedDateTime.AddHours(offset);
                    case DateTimeItemType.Minute: return editedDateTime.AddMinutes(offset);
                    case DateTimeItemType.Second: return editedDateTime.AddSeconds(offset);
                    case DateTimeItemType.Millisecond: return editedDateTime.AddMilliseconds(offset);
                    case DateTimeItemType.FORMAT_AMPM: return editedDateTime.AddHours(12 * offset);
                    default: return editedDateTime;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return editedDateTime;
            }
        }

        /// <summary>
        /// Splits a custom date and time pattern into parts; quoted text and escaped characters
        /// become literal parts.
        /// </summary>
        public static IList<DateTimeEditorFormatItem> Parse(string pattern)
        {
            List<DateTimeEditorFormatItem> items = new List<DateTimeEditorFormatItem>();
            int i = 0;
            while (i < pattern.Length)
            {
                char c = pattern[i];
                if (c == '\'' || c == '"')
                {
                    int end = pattern.IndexOf(c, i + 1);
                    if (end < 0) end = pattern.Length;
                    items.Add(new DateTimeEditorFormatItem(DateTimeItemType.Character, pattern.Substring(i, Math.Min(end + 1, pattern.Length) - i)));
                    i = end + 1;
                    continue;
                }
                if (c == '\\' && i + 1 < pattern.Length)
                {
                    items.Add(new DateTimeEditorFormatItem(DateTimeItemType.Character, pattern.Substring(i, 2)));
                    i += 2;
                    continue;
                }
                int j = i;
                while (j < pattern.Length && pattern[j] == c) j++;
                string token = pattern.Substring(i, j - i);
                items.Add(new DateTimeEditorFormatItem(KindOf(c, token.Length), token));
                i = j;
            }
            return items;
        }

        private static DateTimeItemType KindOf(char c, int count)
        {
            switch (c)
            {
                case 'y': return DateTimeItemType.Year;
                case 'M': return DateTimeItemType.Month;
                case 'd': return count > 2 ? DateTimeItemType.ReadOnly : DateTimeItemType.Day;
                case 'h': return DateTimeItemType.FORMAT_hh;
                case 'H': return DateTimeItemType.FORMAT_HH;
                case 'm': return DateTimeItemType.Minute;
                case 's': return DateTimeItemType.Second;
                case 'f':
                case 'F': return DateTimeItemType.Millisecond;
                case 't': return DateTimeItemType.FORMAT_AMPM;
                case 'g':
                case 'z':
                case 'K': return DateTimeItemType.ReadOnly;
                default: return DateTimeItemType.Character;
            }
        }
    }

    /// <summary>
    /// A text box that edits a date and time in a format: typed text is read on Enter or when
    /// focus leaves, and the Up and Down keys (or <see cref="SpinUp"/> and <see cref="SpinDown"/>)
    /// step the part under the caret.
    /// </summary>
    public class DateTimeEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimeEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private CultureInfo culture = CultureInfo.CurrentCulture;
        private string formatValue = "d";
        private DefaultDateTimePatterns defaultDateTimeFormat = DefaultDateTimePatterns.Custom;
        private IList<DateTimeEditorFormatItem> items = new List<DateTimeEditorFormatItem>();

        /// <summary>Raised when <see cref="Value"/> changes.</summary>
        public event EventHandler<DateTimeValueEventArgs> ValueChanged;

        public DateTimeEditor()
        {
            UpdateText();
        }

        /// <summary>Gets or sets the edited date; null shows an empty text.</summary>
        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Gets or sets the culture of the format.</summary>
        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value ?? CultureInfo.CurrentCulture; UpdateText(); }
        }

        /// <summary>Gets or sets the format used when <see cref="DefaultDateTimeFormat"/> is Custom.</summary>
        public string FormatValue
        {
            get { return formatValue; }
            set { formatValue = string.IsNullOrEmpty(value) ? "d" : value; UpdateText(); }
        }

        /// <summary>Gets or sets a culture pattern to use instead of <see cref="FormatValue"/>.</summary>
        public DefaultDateTimePatterns DefaultDateTimeFormat
        {
            get { return defaultDateTimeFormat; }
            set { defaultDateTimeFormat = value; UpdateText(); }
        }

        /// <summary>Gets the parts of the current format with their places in the text.</summary>
        public IList<DateTimeEditorFormatItem> FormatItems
        {
            get { return items; }
        }

        /// <summary>Gets the custom pattern in force.</summary>
        public string EffectivePattern
        {
            get
            {
                DateTimeFormatInfo f = culture.DateTimeFormat;
                switch (defaultDateTimeFormat)
                {
                    case DefaultDateTimePatterns.RFC1123Pattern: return f.RFC1123Pattern;
                    case DefaultDateTimePatterns.SortableDateTimePattern: return f.SortableDateTimePattern;
                    case DefaultDateTimePatterns.UniversalSortableDateTimePattern: return f.UniversalSortableDateTimePattern;
                    case DefaultDateTimePatterns.YearMonthPattern: return f.YearMonthPattern;
                    case DefaultDateTimePatterns.ShortDatePattern: return f.ShortDatePattern;
                    case DefaultDateTimePatterns.LongDatePattern: return f.LongDatePattern;
                    case DefaultDateTimePatterns.ShortTimePattern: return f.ShortTimePattern;
                    case DefaultDateTimePatterns.LongTimePattern: return f.LongTimePattern;
                    case DefaultDateTimePatterns.FullDateTimePattern: return f.FullDateTimePattern;
                    case DefaultDateTimePatterns.MonthDayPattern: return f.MonthDayPattern;
                }
                if (formatValue.Length == 1)
                {
                    // A standard format letter stands for the culture pattern it names.
                    string[] patterns = f.GetAllDateTimePatterns(formatValue[0]);
                    if (patterns.Length > 0) return patterns[0];
                }
                return formatValue;
            }
        }

        /// <summary>Moves the part under the caret one step up.</summary>
        public void SpinUp()
        {
            Spin(1);
        }

        /// <summary>Moves the part under the caret one step down.</summary>
        public void SpinDown()
        {
            Spin(-1);
        }

        private void Spin(int offset)
        {
            if (IsReadOnly) return;
            CommitText();
            DateTime current = Value ?? DateTime.Today;
            DateTimeEditorFormatItem item = ItemAt(CaretIndex);
            int caret = CaretIndex;
            Value = item != null ? item.SetItem(offset, current) : current.AddDays(offset);
            CaretIndex = Math.Min(caret, Text.Length);
        }

        /// <summary>Returns the editable part at or just before the text position, if any.</summary>
        public DateTimeEditorFormatItem ItemAt(int position)
        {
            DateTimeEditorFormatItem found = null;
            foreach (DateTimeEditorFormatItem item in items)
            {
                if (!item.CanEdit) continue;
                if (item.Start <= position) found = item;
                if (position <= item.Start + item.Length && item.Start <= position) return item;
            }
            if (found != null) return found;
            foreach (DateTimeEditorFormatItem item in items)
                if (item.CanEdit) return item;
            return null;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimeEditor editor = (DateTimeEditor)d;
            editor.UpdateText();
            EventHandler<DateTimeValueEventArgs> handler = editor.ValueChanged;
            if (handler != null)
            {
                DateTime? oldValue = (DateTime?)e.OldValue;
                DateTime? newValue = (DateTime?)e.NewValue;
                handler(editor, new DateTimeValueEventArgs(oldValue ?? DateTime.MinValue, newValue ?? DateTime.MinValue));
            }
        }

        private void UpdateText()
        {
            string pattern = EffectivePattern;
            items = DateTimeEditorFormatItem.Parse(pattern);
            DateTime? value = Value;
            if (!value.HasValue)
            {
                Text = string.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (DateTimeEditorFormatItem item in items)
            {
                // A one-letter token alone would be read as a standard format, hence the "%".
                string token = item.Format.Length == 1 && item.ItemType != DateTimeItemType.Character ? "%" + item.Format : item.Format;
                string part;
                try { part = value.Value.ToString(token, culture); }
                catch (FormatException) { part = item.Format; }
                item.Start = sb.Length;
                item.Length = part.Length;
                sb.Append(part);
            }
            Text = sb.ToString();
        }

        /// <summary>Reads the typed text; text that does not parse is replaced by the current value.</summary>
        private void CommitText()
        {
            string text = Text.Trim();
            if (text.Length == 0)
            {
                Value = null;
                return;
            }
            DateTime parsed;
            if (DateTime.TryParseExact(text, EffectivePattern, culture, DateTimeStyles.AllowWhiteSpaces, out parsed)
                || DateTime.TryParse(text, culture, DateTimeStyles.AllowWhiteSpaces, out parsed))
            {
                if (Value != parsed) Value = parsed;
                else UpdateText();
            }
            else
            {
                UpdateText();
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            CommitText();
            base.OnLostKeyboardFocus(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    SpinUp();
                    e.Handled = true;
                    break;
                case Key.Down:
                    SpinDown();
                    e.Handled = true;
                    break;
                case Key.Enter:
                    CommitText();
                    break;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
