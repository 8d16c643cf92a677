using System;
using System.Windows.Controls;

namespace RalleLio.WPF.Controls {
    /// <summary>
    /// This class is used to provide data for a check change event.
    /// </summary>
    public class CheckedChangedEventArgs : EventArgs {
        /// <summary>
        /// The item is stored exactly as passed. Null is not rejected, so Item may be null.
        /// </summary>
        private CheckedListBoxItem checkedListBoxItem;
        /// <summary>
        /// Initializes a new instance of the CheckedChangedEventArgs class.
        /// </summary>
        /// <param name="checkedListBoxItem">The related check box item.</param>
        public CheckedChangedEventArgs(CheckedListBoxItem checkedListBoxItem) {
            this.checkedListBoxItem = checkedListBoxItem;
        }
        /// <summary>
        /// Gets the related check box item.
        /// </summary>
        public CheckedListBoxItem Item { get { return checkedListBoxItem; } }
    }
}
