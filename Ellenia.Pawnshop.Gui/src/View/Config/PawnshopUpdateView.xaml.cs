/*
 * Code-behind for a dialog owned by the main window; when a text box gains focus with text in it,
 * the caret moves to the end.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class PawnshopUpdateView
    {
        public PawnshopUpdateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                var textBox = sender as TextBox;
                // Empty text is skipped, leaving the caret where it is.
                if (!String.IsNullOrEmpty(textBox.Text))
                    textBox.CaretIndex = textBox.Text.Length;
            }
        }
    }
}
