/*
 * Code-behind for a dialog owned by the main window whose text box accepts only certain typed
 * characters.
 */
using System.Windows;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class SettingUpdateView
    {
        public SettingUpdateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int value;
            // Setting Handled to true drops the input, so only "z", "w" or text that int.TryParse
            // accepts gets through.
            e.Handled = !(e.Text == "z" || e.Text == "w" || int.TryParse(e.Text, out value));
        }
    }
}
