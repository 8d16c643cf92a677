/*
 * Code-behind for a dialog owned by the main window; its button opens ProfileCommands.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class UserUpdateView
    {
        public UserUpdateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // ProfileCommands is anchored to this window before it opens.
            ProfileCommands.PlacementTarget = this;
            ProfileCommands.IsOpen = true;
        }
    }
}
