using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    /// <summary>
    /// Interaction logic for PawnshopPosUpdateView.xaml
    /// </summary>
    public partial class PawnshopPosUpdateView : Window
    {
        /// <summary>
        /// Setting Owner here, before Show, opens this dialog over the main window.
        /// </summary>
        public PawnshopPosUpdateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
        #region Events

        /// <summary>
        /// Event for getting focus
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">property changed event arguments</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The MaskEditor shares this handler, so sender is not always a TextBox. Any sender
            // that is not a TextBox is left unchanged.
            if (sender is TextBox)
            {
                var myTextBox = sender as TextBox;
                // An empty field needs no caret move.
                if (!string.IsNullOrEmpty(myTextBox.Text))
                {
                    myTextBox.CaretIndex = myTextBox.Text.Length;
                }
            }
        }
        #endregion
    }
}
