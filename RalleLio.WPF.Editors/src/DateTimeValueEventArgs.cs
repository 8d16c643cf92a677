using System;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents value for DateTimePicker text change event
    /// </summary>
    public class DateTimeValueEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new instance of the <see cref="DateTimeValueEventArgs"/> class.
        /// </summary>
        /// <param name="oldValue">Old value for DateTimePicker</param>
        /// <param name="newValue">New value for DateTimePicker</param>
        public DateTimeValueEventArgs(DateTime oldValue, DateTime newValue)
        {
            // Both values are fixed at construction, and the internal setters let only this
            // assembly change them. DateTime is a value type, so neither can be null.
            OldValue = oldValue;
            NewValue = newValue;
        }
        /// <summary>
        /// Gets the new value of the DateTimePicker.
        /// </summary>
        public DateTime NewValue { get; internal set; }
        /// <summary>
        /// Gets the old value of the DateTimePicker.
        /// </summary>
        public DateTime OldValue { get; internal set; }
    }
}
