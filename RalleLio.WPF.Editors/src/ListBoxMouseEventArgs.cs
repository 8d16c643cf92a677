using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Defines object that holds information about an event that is raised by the listbox item.
    /// </summary>
    public class ListBoxMouseEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ListBoxMouseEventArgs"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="args">The args.</param>
        /// <param name="changedButton">The changed button.</param>
        public ListBoxMouseEventArgs(ListBoxItem item, MouseButtonEventArgs args, MouseButton changedButton)
        {
            // The button is passed separately rather than read from the args, so it may differ
            // from the button in the args.
            this.MouseArgs = args;
            this.HitItem = item;
            this.ChangedButton = changedButton;
        }

        /// <summary>
        /// Gets the mouse event args that were raised.
        /// </summary>
        /// <value>The mouse event args.</value>
        public MouseButtonEventArgs MouseArgs
        {
            // Handlers outside the assembly can read these but not replace them.
            get;
            internal set;
        }

        /// <summary>
        /// Gets the listbox item that was clicked.
        /// </summary>
        /// <value>The hit item.</value>
        public ListBoxItem HitItem
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the button that was clicked.
        /// </summary>
        /// <value>The changed button.</value>
        public MouseButton ChangedButton
        {
            get;
            // Only derived classes can reassign the button, unlike the other two properties, which
            // the assembly can set.
            protected set;
        }
    }
}
