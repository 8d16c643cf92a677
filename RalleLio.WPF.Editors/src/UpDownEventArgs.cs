using System.Windows;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Defines object that holds information about the sender and the action that the up-down buttons should perform.
    /// </summary>
    public class UpDownEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Gets the direction of the click.
        /// </summary>
        /// <value>The direction of the click.</value>
        public UpDownDirection Direction { get; private set; }

        /// <summary>
        /// Initializes an instance of the <typeref name="UpDownEventArgs"/> class.
        /// </summary>
        /// <param name="direction">The direction.</param>
        public UpDownEventArgs(UpDownDirection direction)
        {
            // The routed event is left unset here, so whoever raises these args must assign it
            // before use.
            this.Direction = direction;
        }
    }
}
