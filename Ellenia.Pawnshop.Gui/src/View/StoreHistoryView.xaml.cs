/*
 * Code-behind for a WPF user control that loads its XAML and suppresses mouse-wheel input on a
 * combo box.
 */
using Ellenia.Pawnshop.Services.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for StoreHistoryView.xaml
    /// </summary>
    public partial class StoreHistoryView : UserControl
    {
        public StoreHistoryView()
        {
            InitializeComponent();
        }

        private void ComboBoxEx_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the tunneling preview event handled stops the wheel from changing the combo
            // box selection and blocks the ordinary bubbling MouseWheel handlers.
            e.Handled = true;
        }
    }
}
