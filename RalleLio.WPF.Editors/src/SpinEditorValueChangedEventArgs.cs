using System;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Defines object that holds information about the value changed event.
    /// </summary>
    public class SpinEditorValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The value is a decimal, while the changing args use a double, so the same step can
        /// differ slightly between the two events.
        /// </summary>
        private decimal value;

        /// <summary>
        /// Initializes an instance of the <typeref name="SpinEditorValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="value">The new value.</param>
        public SpinEditorValueChangedEventArgs(decimal value)
        {
            // The value is stored once and only exposed through a getter, so handlers cannot
            // change it.
            this.value = value;
        }

        /// <summary>
        /// Gets the new value of the spin editor.
        /// </summary>
        /// <value>The value.</value>
        public decimal Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
