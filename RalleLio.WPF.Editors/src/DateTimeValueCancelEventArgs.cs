/*
 * Cancellable event data for a DateTime change that holds the old and new values; NewValue has a
 * public setter, while OldValue can be set only inside this assembly.
 */
namespace RalleLio.WPF.Controls
{
    using System;

    public class DateTimeValueCancelEventArgs : System.ComponentModel.CancelEventArgs
    {

        public DateTimeValueCancelEventArgs(DateTime oldValue, DateTime newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DateTime OldValue { get; internal set; }

        public DateTime NewValue { get; set; }

    }
}
