using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Defines object that holds information about the value changing event.
    /// </summary>
    public class SpinEditorValueChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The value is a double, unlike the decimal in the changed args, so callers convert
        /// between the two.
        /// </summary>
        private double value;

        /// <summary>
        /// Initializes an instance of the <typeref name="SpinEditorValueChangingEventArgs"/> class.
        /// </summary>
        /// <param name="value">The new value.</param>
        public SpinEditorValueChangingEventArgs(double value)
        {
            // The inherited Cancel flag starts false; the raiser must check it after the handlers
            // run.
            this.value = value;
        }

        /// <summary>
        /// Gets the new value of the spin editor.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
