/*
 * Window code-behind that loads its XAML layout, sets the main window as owner, and moves a text
 * box caret to the end when the handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Customers
{
    /// <summary>
    /// Interaction logic for CustomerUpdateView.xaml
    /// </summary>
    public partial class CustomerUpdateView : Window
    {
        public CustomerUpdateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Senders that are not a TextBox become null and are ignored; the caret lands after the
        /// last character.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var myTextBox = sender as TextBox;
            if (myTextBox != null && !string.IsNullOrEmpty(myTextBox.Text))
            {
                myTextBox.CaretIndex = myTextBox.Text.Length;
            }
        }
    }
}
