/*
 * A date-time editor segment that cannot be edited: it shows the format text it was given, refuses
 * inserted text and up or down steps by returning false, and reports -1 as its numeric value.
 */
namespace RalleLio.WPF.Controls {
    public class DisabledEditor : IDateTimeEditor {

        private string formatValue;
        private int basevalue;
        private DateTimeEditorFormatItem item;

        public DisabledEditor(string formatValue, int baseValue, DateTimeEditorFormatItem item)
            : base() {
            this.formatValue = formatValue;
            this.basevalue = baseValue;
            this.item = item;
        }
        #region IDateTimeEditor Members

        /// <summary>
        /// Gets TextValue.
        /// </summary>
        public string TextValue {
            get { return this.formatValue; }
        }

        public bool InsertString(string inserted) {
            return false;
        }

        public long GetTextValue() {
            return -1;
        }

        public bool Up() {
            return false;
        }

        public bool Down() {
            return false;
        }

        /// <summary>
        /// Returns the format item passed to the constructor, so callers can still tell which part
        /// of the format this segment stands for.
        /// </summary>
        public DateTimeEditorFormatItem GetDateTimeItem() {
            return item;
        }

        #endregion
    }
}
